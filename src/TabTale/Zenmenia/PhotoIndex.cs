/*
 * Photo slots named by photo signals; None is the zero default.
 */
namespace TabTale.Zenmenia
{
	public enum PhotoIndex
	{
		None,
		Photo0_ID,
		Photo1_ID,
		Photo2_ID,
	}
}
