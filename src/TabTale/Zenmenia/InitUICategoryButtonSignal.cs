namespace TabTale.Zenmenia
{
	/// <summary>
	/// Hands a newly made category button its data.
	/// </summary>
	public class InitUICategoryButtonSignal : strange.extensions.signal.impl.Signal<TallenorUICategoryData> {}
}
