/*
 * Fills targetMats from asset bundles, one slot per material path, then dispatches the result
 * signal and releases the retained command. One coroutine on the dress controller handles each
 * path in order: it waits for the download, reads the bundle, and starts an unload that is not
 * awaited. Unlike the material coroutine in RequestAssetBundleCommand, it stores the bundle's main
 * asset directly, without instantiating it or looking up its shader.
 */
using UnityEngine;
using strange.extensions.command.impl;
using System.Collections;

namespace TabTale.Zenmenia
{
    ///
    /// Command for requesting asset material
    ///
    public class RequestAssetMaterialCommand : Command
    {
        [Inject]
        public TallenorAssetData tallenorAssetData { get; set; }

        [Inject]
        public ResultAssetMaterialSignal resultMaterialSignal { get; set; }

        [Inject]
        public GamePlayerDressController dressController { get; set; }

        // Execute Command
        public override void Execute()
        {
            // Keep the command alive until all request is complete (Tricky part)
            Retain();
            dressController.StartCoroutine(DownloadMaterialProcess());
        }

        private IEnumerator DownloadMaterialProcess()
        {
            // Replaces any earlier array; empty paths and bundles without a Material main asset
            // leave null at their index.
            tallenorAssetData.targetMats = new Material[tallenorAssetData.targetMatPaths.Length];
            for (int i = 0; i < tallenorAssetData.targetMatPaths.Length; ++i)
            {
                if (string.IsNullOrEmpty(tallenorAssetData.targetMatPaths[i]))
                    continue;

                string pMaterialPath = dressController.assetBundlePath + tallenorAssetData.targetMatPaths[i];
                yield return dressController.StartCoroutine(dressController.DownloadAssetBundle(tallenorAssetData.targetAssetId, pMaterialPath, tallenorAssetData.targetVersion));


                AssetBundle pAssetBundle = dressController.GetAssetBundle(pMaterialPath, tallenorAssetData.targetVersion);
                // Only a main asset that is a Material fills the slot.
                if (pAssetBundle != null && pAssetBundle.mainAsset != null && pAssetBundle.mainAsset is Material)
                    tallenorAssetData.targetMats[i] = (Material)pAssetBundle.mainAsset;

                // Not awaited, so the next path's download starts while this unload runs.
                dressController.StartCoroutine(dressController.UnloadByCoro(pMaterialPath, tallenorAssetData.targetVersion, false));
            }

            // Dispatch Signal
            resultMaterialSignal.Dispatch(tallenorAssetData);

            // Called after the dispatch, so the command stays retained until every listener has
            // run.
            OnDownloadFinished();
        }

        private void OnDownloadFinished()
        {
            // Cleanup. Call when command is done with its task
            Release();
        }
    }
}
