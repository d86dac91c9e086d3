/*
 * Two StrangeIoC signals, each carrying a single string to their listeners.
 */
namespace TabTale.Zenmenia
{
	public class GameCommonNameButtonSignal: strange.extensions.signal.impl.Signal<string>
	{
	}
	
	public class HandleCommonNameButtonSignal : strange.extensions.signal.impl.Signal<string>
	{
	}

}
