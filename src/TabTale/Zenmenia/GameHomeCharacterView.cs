using UnityEngine;
using TabTale;

namespace TabTale.Zenmenia
{
	/// <summary>
	/// The home scene's UI entry for one character. The role scene finds these under its UI root and
	/// sends the one whose characterType was picked on GameRoleUiSwitchButtonSignal.
	/// </summary>
	public class GameHomeCharacterView : GameView
	{
		public GameCharacterTypes characterType;
	}
}
