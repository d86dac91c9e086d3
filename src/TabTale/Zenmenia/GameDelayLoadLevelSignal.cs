/*
 * Declares a bool signal; while it last sent true, the scene-load command holds its finish.
 */
using UnityEngine;

namespace TabTale.Zenmenia 
{
	public class GameDelayLoadLevelSignal : strange.extensions.signal.impl.Signal<bool> {}
	
	
	
	
} // namespace TabTale
