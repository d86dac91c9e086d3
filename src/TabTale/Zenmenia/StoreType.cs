/*
 * Two store kinds; Normal is zero and therefore the default.
 */
namespace TabTale.Zenmenia
{
	public enum StoreType
	{
		Normal,
		Mini,
	}
}
