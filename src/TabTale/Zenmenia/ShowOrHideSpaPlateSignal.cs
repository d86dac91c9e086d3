namespace TabTale.Zenmenia
{
	/// <summary>
	/// Whether to show the spa plate, and for which category.
	/// </summary>
	public class ShowOrHideSpaPlateSignal : strange.extensions.signal.impl.Signal<bool,AssetCategoryType> {}
}
