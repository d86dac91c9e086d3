/*
 * Declares a signal with one bool payload, matching the mini store command's isScene flag.
 */
using UnityEngine;

namespace TabTale.Zenmenia 
{
	public class GameShowMiniStoreSignal : strange.extensions.signal.impl.Signal<bool> {}
	
	
	
	
} // namespace TabTale
