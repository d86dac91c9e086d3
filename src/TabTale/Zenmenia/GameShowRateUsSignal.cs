/*
 * Declares a signal with no payload, dispatched without arguments.
 */
using UnityEngine;

namespace TabTale.Zenmenia 
{
	public class GameShowRateUsSignal : strange.extensions.signal.impl.Signal {}
	
	
	
	
} // namespace TabTale
