namespace TabTale.Zenmenia
{
	/// <summary>
	/// Asks to show the picture selection.
	/// </summary>
	public class GameShowSelectPicSignal : strange.extensions.signal.impl.Signal {}
}
