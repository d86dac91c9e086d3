/*
 * Game stages in declared order; None is zero, the default value.
 */
namespace TabTale.Zenmenia
{
	public enum SceneProgress
	{
		None,
		Start,
		SelectCharacter,
		Dress,
		DesignScene,
		PlayDance,
		Finished,
	}
}
