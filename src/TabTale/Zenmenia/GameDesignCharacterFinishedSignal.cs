/*
 * Declares a signal that carries no data to its listeners.
 */
using UnityEngine;

namespace TabTale.Zenmenia 
{
	public class GameDesignCharacterFinishedSignal : strange.extensions.signal.impl.Signal {}
	
	
	
	
} // namespace TabTale
