/*
 * Declares three signals: one carrying a string, a parameterless album-pick request, and a pick
 * result carrying TallenorAssetData.
 */
using UnityEngine;


public class PhotoAlbumSaveImageSignal : strange.extensions.signal.impl.Signal<string> {}



public class RequestPickImageByAlbumSignal : strange.extensions.signal.impl.Signal {}


public class ResultPickImageByAlbumSignal : strange.extensions.signal.impl.Signal<TabTale.Zenmenia.TallenorAssetData> {}
