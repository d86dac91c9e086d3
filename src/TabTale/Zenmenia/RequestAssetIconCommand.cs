using UnityEngine;
using strange.extensions.command.impl;
using System.Collections;

namespace TabTale.Zenmenia
{
    ///
    /// Command for requesting asset icon
    ///
    public class RequestAssetIconCommand : Command
    {
        [Inject]
        public TallenorAssetData tallenorAssetData { get; set; }

        [Inject]
        public ResultAssetIconSignal resultIconSignal { get; set; }

        [Inject]
        public GamePlayerDressController dressController { get; set; }

        // Execute Command
        public override void Execute()
        {
            // Keep the command alive until all request is complete (Tricky part)
            Retain();
            dressController.StartCoroutine(DownloadAssetIconProcess());
        }

        private IEnumerator DownloadAssetIconProcess()
        {
            // Index i matches path i; empty paths, errors and non-texture bundles leave null.
            tallenorAssetData.targetIcons = new Texture2D[tallenorAssetData.targetIconPaths.Length];
            for (int i = 0; i < tallenorAssetData.targetIconPaths.Length; ++i)
            {
                if (string.IsNullOrEmpty(tallenorAssetData.targetIconPaths[i]))
                    continue;

                // Album images are read directly from a file URL instead of from an asset bundle.
                if (tallenorAssetData.targetCategoryType == AssetCategoryType.Photo_AlbumImage)
                {
                    string pHeadString = (Application.platform == RuntimePlatform.Android) ? "file://" : "file://";
                    string pIconPath = pHeadString + tallenorAssetData.targetIconPaths[i];
                    Debug.LogWarning("RequestAssetIconCommand {" + pIconPath + " : " + pIconPath + "}");
                    WWW www = new WWW(pIconPath);
                    yield return www;
                    // On an error the slot stays null and the loop moves on to the next path.
                    if (www.error != null)
                        Debug.LogWarning("www error : " + www.error);
                    else
                        tallenorAssetData.targetIcons[i] = www.texture;
                    www.Dispose();
                }
                else
                {
                    string pIconPath = dressController.assetBundlePath + tallenorAssetData.targetIconPaths[i];
                    yield return dressController.StartCoroutine(dressController.DownloadAssetBundle(tallenorAssetData.targetAssetId, pIconPath, tallenorAssetData.targetVersion));


                    AssetBundle pAssetBundle = dressController.GetAssetBundle(pIconPath, tallenorAssetData.targetVersion);
                    // Only a Texture2D main asset is stored in the slot.
                    if (pAssetBundle != null && pAssetBundle.mainAsset != null && pAssetBundle.mainAsset is Texture2D)
                        tallenorAssetData.targetIcons[i] = (Texture2D)pAssetBundle.mainAsset;

                    // The unload starts only after the current frame has ended.
                    yield return new WaitForEndOfFrame();
                    dressController.StartCoroutine(dressController.UnloadByCoro(pIconPath, tallenorAssetData.targetVersion, false));
                }
            }

            // Dispatch Signal
            resultIconSignal.Dispatch(tallenorAssetData);

            // Runs after the dispatch, so listeners receive the data before the command is
            // released.
            OnDownloadIconFinished();
        }

        private void OnDownloadIconFinished()
        {
            // Cleanup. Call when command is done with its task
            Release();
        }
    }
}
