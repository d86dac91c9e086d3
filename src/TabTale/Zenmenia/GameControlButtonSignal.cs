namespace TabTale.Zenmenia
{
	/// <summary>
	/// Whether the load-level buttons take touches.
	/// </summary>
	public class GameControlButtonSignal : strange.extensions.signal.impl.Signal<bool> {}
}
