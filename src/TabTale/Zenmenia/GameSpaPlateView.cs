using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TabTale;

namespace TabTale.Zenmenia
{
    /// <summary>
    /// The spa's tool plate: when a category's plate opens it shows only the tools of that
    /// category, each at its full size; when the plate closes it hides.
    /// </summary>
    public class GameSpaPlateView : GameView
    {
        [Inject]
        public ShowOrHideSpaPlateSignal showOrHideSpaPlateSignal { get; set; }

        [Inject]
        public GameData gameData { get; set; }

        // Each tool on the plate with its category, and the full size of each tool view that sits in a holder on the plate (the
        // nose strips, which shrink themselves at every plate event). What a tool's own code hides stays hidden.
        private Dictionary<Transform, AssetCategoryType> toolCategoryTypes = new Dictionary<Transform, AssetCategoryType>();
        private Dictionary<Transform, Vector3> toolScales = new Dictionary<Transform, Vector3>();

        protected override void OnRegister()
        {
            base.OnRegister();

            foreach (GameSpaDragItemView tTool in GetComponentsInChildren<GameSpaDragItemView>())
                AddTool(tTool.transform, tTool.targetCategoryType);
            foreach (GameSpaDropItemView tTool in GetComponentsInChildren<GameSpaDropItemView>())
                AddTool(tTool.transform, tTool.targetCategoryType);
            foreach (GameSpaDropPaintItemView tTool in GetComponentsInChildren<GameSpaDropPaintItemView>())
                AddTool(tTool.transform, tTool.targetCategoryType);
            showOrHideSpaPlateSignal.AddListener(ShowOrHideSpaPlateEvent);
        }

        protected override void OnUnRegister()
        {
            showOrHideSpaPlateSignal.RemoveListener(ShowOrHideSpaPlateEvent);
            base.OnUnRegister();
        }

        private void AddTool(Transform pToolTrans, AssetCategoryType pCategoryType)
        {
            Transform tPlateChild = pToolTrans;
            while (tPlateChild.parent != transform)
                tPlateChild = tPlateChild.parent;

            toolCategoryTypes[tPlateChild] = pCategoryType;
            if (tPlateChild != pToolTrans)
                toolScales[pToolTrans] = pToolTrans.localScale;
        }

        private void ShowOrHideSpaPlateEvent(bool pIsShow, AssetCategoryType pCategoryType)
        {
            gameObject.SetActive(pIsShow);
            if (!pIsShow)
                return;

            // The plate is opened for the first asset type of a category; the category's other
            // types share its plate.
            TallenorUICategoryData tCategoryData = gameData.SceneUIBigCategoryGroup.Find(c => c.assetCategoryTypes[0] == pCategoryType);
            foreach (KeyValuePair<Transform, AssetCategoryType> tTool in toolCategoryTypes)
                tTool.Key.gameObject.SetActive(tCategoryData != null && tCategoryData.assetCategoryTypes.Contains(tTool.Value));
            StartCoroutine(ShowToolsAtFullSize());
        }

        // The tools that shrink themselves at a plate event are set back once every listener has heard it.
        private IEnumerator ShowToolsAtFullSize()
        {
            yield return new WaitForEndOfFrame();
            foreach (KeyValuePair<Transform, Vector3> tTool in toolScales)
                tTool.Key.localScale = tTool.Value;
        }
    }
}
