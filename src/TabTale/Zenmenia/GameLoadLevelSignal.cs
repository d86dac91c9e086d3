/*
 * Declares a signal whose payload is a single GameSceneID value.
 */
using UnityEngine;

namespace TabTale.Zenmenia 
{
	public class GameLoadLevelSignal : strange.extensions.signal.impl.Signal<GameSceneID> {}
	
	
	
	
} // namespace TabTale
