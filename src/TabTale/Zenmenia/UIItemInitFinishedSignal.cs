/*
 * Signal carrying a category type; item-build commands count the ones whose type matches.
 */
using strange.extensions.signal.impl;

namespace TabTale.Zenmenia
{
	public class UIItemInitFinishedSignal : Signal<AssetCategoryType>
	{
		
	}
}
