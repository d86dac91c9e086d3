/*
 * Signal whose only payload is a scene id, the type that CreateUICategoryCommand injects.
 */
using strange.extensions.signal.impl;

namespace TabTale.Zenmenia
{
	public class CreateUICategorySignal : Signal<GameSceneID>
	{
		
	}
}
