/*
 * Declares a parameterless signal, which the scene-loading command dispatches for the Store scene
 * id.
 */
using UnityEngine;

namespace TabTale.Zenmenia 
{	
	public class GameShowNormalStoreSignal : strange.extensions.signal.impl.Signal {}
}
