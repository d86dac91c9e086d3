namespace TabTale.Zenmenia
{
	/// <summary>
	/// The role, its character controller, and whether it is the current role.
	/// </summary>
	public class GameRoleSignal : strange.extensions.signal.impl.Signal<GameCharacterTypes,GameCharacterController,bool> {}
}
