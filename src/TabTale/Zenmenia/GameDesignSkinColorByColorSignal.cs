/*
 * Declares a signal carrying the character type and controller that the skin colour command
 * injects.
 */
using UnityEngine;

namespace TabTale.Zenmenia 
{
	public class GameDesignSkinColorByColorSignal : strange.extensions.signal.impl.Signal<GameCharacterTypes,GameCharacterController> {}
	

	
	
} // namespace TabTale
