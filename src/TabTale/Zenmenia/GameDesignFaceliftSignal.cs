/*
 * Declares a signal carrying a character type and its character controller.
 */
using UnityEngine;

namespace TabTale.Zenmenia 
{
	public class GameDesignFaceliftSignal : strange.extensions.signal.impl.Signal<GameCharacterTypes,GameCharacterController> {}
	
	
	
	
} // namespace TabTale
