namespace TabTale.Zenmenia
{
	/// <summary>
	/// The home character view whose button was clicked.
	/// </summary>
	public class GameRoleUiSwitchButtonSignal : strange.extensions.signal.impl.Signal<GameHomeCharacterView> {}
}
