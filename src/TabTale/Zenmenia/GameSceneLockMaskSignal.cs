namespace TabTale.Zenmenia
{
	/// <summary>
	/// Whether the scene lock mask is shown.
	/// </summary>
	public class GameSceneLockMaskSignal : strange.extensions.signal.impl.Signal<bool> {}
}
