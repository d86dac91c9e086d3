/*
 * Declares no named values, so a ButtonLayerType can only come from an int cast.
 */
namespace TabTale.Zenmenia
{
	public enum ButtonLayerType
	{
	}
}
