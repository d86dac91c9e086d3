/*
 * Store platforms; TallenorAdHelper maps each to a key suffix, GooglePlay to "googleplay".
 */
namespace RenreRia.GlobalCommon
{
	public enum TallenorPlatform
	{
		iOS,
		GooglePlay,
		Amazon,
	}
}
