using strange.extensions.signal.impl;

namespace TabTale.Zenmenia
{
    ///
    /// Request asset bundle signal
    ///
    public class RequestClothAssetBundleSignal : Signal<TallenorAssetData>
    {
    }
}
