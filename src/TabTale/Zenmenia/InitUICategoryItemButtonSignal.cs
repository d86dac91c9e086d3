namespace TabTale.Zenmenia
{
	/// <summary>
	/// Hands a newly made item button its asset data.
	/// </summary>
	public class InitUICategoryItemButtonSignal : strange.extensions.signal.impl.Signal<TallenorAssetData> {}
}
