using strange.extensions.signal.impl;

namespace TabTale.Zenmenia
{
    ///
    /// Result asset icon signal
    ///
    public class ResultAssetIconSignal : Signal<TallenorAssetData>
    {
    }
}
