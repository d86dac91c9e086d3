/*
 * Signal whose only payload is an item's asset data.
 */
using strange.extensions.signal.impl;

namespace TabTale.Zenmenia
{
	public class UICategoryItemButtonSelectSignal : Signal <TallenorAssetData>
	{

	}
}
