namespace TabTale.Zenmenia
{
	/// <summary>
	/// The id of the button that was clicked.
	/// </summary>
	public class GameCommonIdButtonSignal : strange.extensions.signal.impl.Signal<GameButtonID> {}
}
