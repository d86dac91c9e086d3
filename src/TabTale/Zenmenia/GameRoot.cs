using strange.extensions.context.impl;

namespace TabTale.Zenmenia
{
	/// <summary>
	/// The context view on the main scene's root: starts the game's context when the main scene wakes.
	/// </summary>
	public class GameRoot : ContextView
	{
		void Awake ()
		{
			context = new GameContext (this);
		}
	}
}
