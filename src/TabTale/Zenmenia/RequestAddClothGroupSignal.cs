/*
 * Signal that sends a string and a GameDressGroup to its listeners.
 */
using strange.extensions.signal.impl;

namespace TabTale.Zenmenia
{
	public class RequestAddClothGroupSignal : Signal<string, GameDressGroup>	
	{
	}
}
