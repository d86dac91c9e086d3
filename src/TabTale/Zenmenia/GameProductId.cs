/*
 * Product ids of the game; DressupItem comes first, so it is the default.
 */
namespace TabTale.Zenmenia
{
	public enum GameProductId
	{
		DressupItem,
		Party,
		FullVersion,
		Pillow,
		NoAds,
		Photo,
		Spa,
	}
}
