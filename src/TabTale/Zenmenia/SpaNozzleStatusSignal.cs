namespace TabTale.Zenmenia
{
	/// <summary>
	/// Whether the spa nozzle is running.
	/// </summary>
	public class SpaNozzleStatusSignal : strange.extensions.signal.impl.Signal<bool> {}
}
