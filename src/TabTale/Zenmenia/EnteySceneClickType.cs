/*
 * What led into a scene; From_Other is 0, the default value.
 */
namespace TabTale.Zenmenia
{
	public enum EnteySceneClickType
	{
		From_Other,
		From_Thought_Bubble_Click,
		From_Invite_Click,
		From_Map_Click,
		From_Done_Click,
	}
}
