namespace TabTale.Zenmenia
{
	/// <summary>
	/// Asks to clean the main paint of the given spa category.
	/// </summary>
	public class SpaCleanMainPaintSignal : strange.extensions.signal.impl.Signal<AssetCategoryType> {}
}
