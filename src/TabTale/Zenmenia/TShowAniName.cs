/*
 * Unlike TPoesAniValue, AniName_TPoes1 here is 6, not 1; Stand is 0.
 */
namespace TabTale.Zenmenia
{
	public enum TShowAniName
	{
		AniName_Stand,
		AniName_Walk,
		AniName_Error,
		AniName_Win,
		AniName_Fall,
		AniName_Fall1,
		AniName_TPoes1,
		AniName_TPoes2,
		AniName_TPoes3,
		AniName_TPoes4,
		AniName_TPoes5,
	}
}
