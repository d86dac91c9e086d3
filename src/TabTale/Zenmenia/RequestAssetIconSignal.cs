using strange.extensions.signal.impl;

namespace TabTale.Zenmenia
{
    ///
    /// Request asset icon signal
    ///
    public class RequestAssetIconSignal : Signal<TallenorAssetData>
    {
    }
}
