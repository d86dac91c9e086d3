/*
 * Signal carrying one bool, dispatched false when the cover page unregisters.
 */
using UnityEngine;
using strange.extensions.signal.impl;

namespace TabTale.Zenmenia
{
    public class ShowOrHideMoreAppsSignal : Signal<bool>
    {
    }
}
