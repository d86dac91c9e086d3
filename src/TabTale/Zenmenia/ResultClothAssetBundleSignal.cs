using strange.extensions.signal.impl;

namespace TabTale.Zenmenia
{
    ///
    /// Result asset bundle signal
    ///
    public class ResultClothAssetBundleSignal : Signal<TallenorAssetData>
    {
    }
}
