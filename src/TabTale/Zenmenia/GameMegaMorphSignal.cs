/*
 * Declares a signal carrying the controller, role type, index and value that the morph command
 * injects.
 */
using UnityEngine;

namespace TabTale.Zenmenia 
{
	public class GameMegaMorphSignal : strange.extensions.signal.impl.Signal<GameCharacterController,RoleMegaTypes,int,float> {}
	
	
	
	
} // namespace TabTale
