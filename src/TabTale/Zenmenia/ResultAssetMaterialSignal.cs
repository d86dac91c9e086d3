using strange.extensions.signal.impl;

namespace TabTale.Zenmenia
{
    ///
    /// Result asset material signal
    ///
    public class ResultAssetMaterialSignal : Signal<TallenorAssetData>
    {
    }
}
