/*
 * Declares a parameterless signal that the level-loading command dispatches when a switch
 * completes.
 */
using UnityEngine;

namespace TabTale.Zenmenia 
{
	public class GameLoadLevelFinishedSignal : strange.extensions.signal.impl.Signal {}
	
	
	
	
} // namespace TabTale
