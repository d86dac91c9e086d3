/*
 * Signal carrying the category whose nail item buttons should be built.
 */
using strange.extensions.signal.impl;

namespace TabTale.Zenmenia
{
	public class CreateNailUICategoryItemsSignal : Signal<TallenorUICategoryData>
	{
		
	}
}
