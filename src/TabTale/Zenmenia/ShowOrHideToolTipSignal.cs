namespace TabTale.Zenmenia
{
	/// <summary>
	/// The category whose tool tip is meant, and whether to show it.
	/// </summary>
	public class ShowOrHideToolTipSignal : strange.extensions.signal.impl.Signal<AssetCategoryType,bool> {}
}
