using strange.extensions.signal.impl;

namespace TabTale.Zenmenia
{
    ///
    /// Request asset material signal
    ///
    public class RequestAssetMaterialSignal : Signal<TallenorAssetData>
    {
    }
}
