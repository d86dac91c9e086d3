/*
 * Loads clothing models and materials for the injected asset data from asset bundles, then
 * dispatches the result signal once both kinds are done. Execute retains the command and starts
 * two coroutines on the dress controller that run side by side: one fills targetSMRs,
 * targetGameObjs and targetTempBones, and the other fills targetMats. For each path, a coroutine
 * waits for the download, reads the bundle back by the same path and version, and starts its
 * unload without waiting. Each coroutine ends by calling OnDownloadFinished, which dispatches and
 * releases only on its second call, whichever coroutine finishes first.
 */
using UnityEngine;
using strange.extensions.command.impl;
using System.Collections;
using System.Collections.Generic;

namespace TabTale.Zenmenia
{
    ///
    /// Command for requesting asset bundle
    ///
    public class RequestAssetBundleCommand : Command
    {
        [Inject]
        public TallenorAssetData clothAssetData { get; set; }

        [Inject]
        public ResultClothAssetBundleSignal resultBundleSignal { get; set; }

        [Inject]
        public GamePlayerDressController dressController { get; set; }

        /// <summary>
        /// Counts the coroutines that have finished, starting at 0; when it reaches 2,
        /// OnDownloadFinished dispatches the signal and releases the command.
        /// </summary>
        private int downloadMessionFinishNum;


        // Execute Command
        public override void Execute()
        {
            // Keep the command alive until all request is complete (Tricky part)
            Retain();

            // The two coroutines run on the dress controller and are not ordered relative to each
            // other, so neither may depend on fields the other one writes.
            dressController.StartCoroutine(DownloadModelAssetsBundleProcess());
            dressController.StartCoroutine(DownloadMaterialAssetsBundleProcess());
        }

        private IEnumerator DownloadModelAssetsBundleProcess()
        {
            for (int i = 0; i < clothAssetData.targetSMRPaths.Length; ++i)
            {
                // An empty or null path is skipped, so it adds no models and starts no download or
                // unload.
                if (string.IsNullOrEmpty(clothAssetData.targetSMRPaths[i]))
                    continue;

                string pModelPath = dressController.assetBundlePath + clothAssetData.targetSMRPaths[i];
                // The loop waits for the download to complete before GetAssetBundle reads the
                // bundle, using the same path and version as the download.
                yield return dressController.StartCoroutine(dressController.DownloadAssetBundle(clothAssetData.targetAssetId, pModelPath, clothAssetData.targetVersion));

                AssetBundle pAssetBundle = dressController.GetAssetBundle(pModelPath, clothAssetData.targetVersion);
                if (pAssetBundle != null)
                {
                    // Starts from the current targetSMRs so renderers from earlier bundles are
                    // kept; a null array counts as empty.
                    List<SkinnedMeshRenderer> pAllSMRsList = new List<SkinnedMeshRenderer>(clothAssetData.targetSMRs ?? new SkinnedMeshRenderer[0]);
                    GameObject[] pAllModels = pAssetBundle.LoadAllAssets<GameObject>();
                    // These arrays grow with each loaded bundle, so when several model paths are
                    // set the earlier bundles' models and renderers stay in the asset data.
                    int pBoneStart = clothAssetData.targetTempBones == null ? 0 : clothAssetData.targetTempBones.Length;
                    // For example, with 2 stored models and a bundle of 3, the array grows to 5
                    // and the new clones go to indices 2 through 4.
                    System.Array.Resize(ref clothAssetData.targetTempBones, pBoneStart + pAllModels.Length);
                    for (int j = 0; j < pAllModels.Length; ++j)
                    {
                        // The clone is stored in targetTempBones, while each of its renderers is
                        // moved under the dress controller's transform and collected.
                        GameObject pModelObj = GameObject.Instantiate(pAllModels[j]);
                        SkinnedMeshRenderer[] pAllSMRsArray = pModelObj.GetComponentsInChildren<SkinnedMeshRenderer>();
                        foreach (SkinnedMeshRenderer pSMR in pAllSMRsArray)
                        {
                            pSMR.transform.SetParent(dressController.transform);
                            pAllSMRsList.Add(pSMR);
                        }
                        clothAssetData.targetTempBones[pBoneStart + j] = pModelObj;
                    }

                    // Both arrays are rebuilt in full after each bundle, with index j pairing a
                    // renderer with its own GameObject; every object is renamed to the asset id
                    // and deactivated.
                    clothAssetData.targetSMRs = new SkinnedMeshRenderer[pAllSMRsList.Count];
                    clothAssetData.targetGameObjs = new GameObject[pAllSMRsList.Count];
                    for (int j = 0; j < pAllSMRsList.Count; ++j)
                    {
                        clothAssetData.targetGameObjs[j] = pAllSMRsList[j].gameObject;
                        clothAssetData.targetGameObjs[j].name = clothAssetData.targetAssetId;
                        clothAssetData.targetSMRs[j] = pAllSMRsList[j];
                        clothAssetData.targetGameObjs[j].SetActive(false);
                    }
                }

                // The unload is started but not awaited, so the loop goes straight on to the next
                // path.
                dressController.StartCoroutine(dressController.UnloadByCoro(pModelPath, clothAssetData.targetVersion, false));
            }

            // Also reached at once when every path is empty or the array has no entries.
            OnDownloadFinished();
        }

        private IEnumerator DownloadMaterialAssetsBundleProcess()
        {
            // Sized to the path list so that index i matches path i; skipped paths and failed
            // loads leave null in their slots.
            clothAssetData.targetMats = new Material[clothAssetData.targetMatPaths.Length];
            for (int i = 0; i < clothAssetData.targetMatPaths.Length; ++i)
            {
                if (string.IsNullOrEmpty(clothAssetData.targetMatPaths[i]))
                    continue;

                string pMaterialPath = dressController.assetBundlePath + clothAssetData.targetMatPaths[i];
                yield return dressController.StartCoroutine(dressController.DownloadAssetBundle(clothAssetData.targetAssetId, pMaterialPath, clothAssetData.targetVersion));


                AssetBundle pAssetBundle = dressController.GetAssetBundle(pMaterialPath, clothAssetData.targetVersion);
                // Only a bundle whose main asset is a Material fills the slot.
                if (pAssetBundle != null && pAssetBundle.mainAsset != null && pAssetBundle.mainAsset is Material)
                {
                    // The copy's shader is looked up again by name, and it is replaced only when
                    // Shader.Find returns a shader; otherwise the bundled shader stays.
                    Material pMaterial = GameObject.Instantiate(pAssetBundle.mainAsset) as Material;
                    Shader pShader = Shader.Find(pMaterial.shader.name);
                    if (pShader != null)
                        pMaterial.shader = pShader;
                    clothAssetData.targetMats[i] = pMaterial;
                }

                dressController.StartCoroutine(dressController.UnloadByCoro(pMaterialPath, clothAssetData.targetVersion, false));
            }

            OnDownloadFinished();
        }

        private void OnDownloadFinished()
        {
            downloadMessionFinishNum ++;
            // The first call only counts; the second call sees the data from both coroutines.
            if (downloadMessionFinishNum < 2)
                return;

            // Dispatch Signal
            resultBundleSignal.Dispatch(clothAssetData);
            // Cleanup. Call when command is done with its task
            Release();
        }
    }
}
