/*
 * Signal carrying the category whose regular item buttons should be built.
 */
using strange.extensions.signal.impl;

namespace TabTale.Zenmenia
{
	public class CreateUICategoryItemsSignal : Signal<TallenorUICategoryData>
	{
		
	}
}
