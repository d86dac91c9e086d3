/*
 * Builds the item buttons for one nail-screen category over several frames and then slides the
 * filled grid into view. Execute turns the request away while another build is running or when the
 * same category was the last one built. Otherwise it marks gameData busy, retains the command and
 * starts the coroutine on the main controller. The coroutine moves the old children away, inserts
 * one prefab per item through the scroll control and dispatches an init signal for each. It then
 * counts finish signals until they match the item count, tweens the grid in, and releases the
 * command.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using strange.extensions.command.impl;
using UnityEngine;
using UnityEngine.UI;

namespace TabTale.Zenmenia
{
    public class CreateNailUICategoryItemsCommand : Command
    {
        [Inject]
        public TallenorUICategoryData targetCategoryData { get; set; }

        [Inject]
        public ItemConfigModel itemConfigModel { get; set; }

        [Inject]
        public InitUICategoryItemButtonSignal dressupItemInitSignal { get; set; }

        [Inject]
        public UIItemInitFinishedSignal itemInitFinishedSigal { get; set; }

        [Inject]
        public GameMainController mainController { get; set; }

        [Inject]
        public GameData gameData { get; set; }

        [Inject]
        public ChangeColorButtonSignal changeColorButtonSignal { get; set; }

        [Inject]
        public UICategoryButtonSelectSignal categoryButtonSelectSignal { get; set; }

        /// <summary>
        /// Grid that holds the item buttons; it is found by name inside the coroutine, not
        /// injected.
        /// </summary>
        private GridLayoutGroup itemParentGride;
        /// <summary>
        /// Raised by OnItemInitFinishedEvent; the coroutine waits until it reaches the number of
        /// instantiated items.
        /// </summary>
        private int finishedItemCount = 0;
        private GameObject oldParent;
        /// <summary>
        /// Holds one entry per instantiated item, so a type repeats once per item; it is used only
        /// for membership tests.
        /// </summary>
        private List<AssetCategoryType> finishedCategoryTypes;

        private CCScrollControl scrollControl;

        [Inject]
        public ShowOrHideToolTipSignal showToolTipSignal { get; set; }

        /// <summary>
        /// Both guards return before any state changes. The busy flag blocks a second build while
        /// one is running, and the name check makes a repeated click on the current category do
        /// nothing. Retain keeps the command alive after Execute returns, until OnCreateFinished
        /// calls Release.
        /// </summary>
        public override void Execute()
        {
            if (gameData.processNewCategoryItem)
                return;

            if (gameData.lastSceneUICategoryData != null)
            {
                if (gameData.lastSceneUICategoryData.categoryName == targetCategoryData.categoryName)
                    return;
            }

            gameData.lastSceneUICategoryData = targetCategoryData;
            gameData.processNewCategoryItem = true;
            Retain();

            mainController.StartCoroutine(CreateItemsProgress());
        }


		IEnumerator CreateItemsProgress()
		{
			showToolTipSignal.Dispatch (AssetCategoryType.None, false);
			yield return new WaitForEndOfFrame ();
            changeColorButtonSignal.Dispatch(ChangeColorType.Disappear);

            categoryButtonSelectSignal.Dispatch (targetCategoryData);
			// Without an item prefab name, the category is only selected: the grid is left
			// untouched, the busy flag is cleared and the command is released.
			if (string.IsNullOrEmpty (targetCategoryData.itemPrefabName)) 
			{
				OnCreateFinished ();
				yield break;
			}

			// GameObject.Find only returns active objects, so the grid must be active in the scene
			// at this point.
			itemParentGride = GameObject.Find ("Gride_CategoryItems").GetComponent<GridLayoutGroup> ();
			ScrollRect targetScroll = itemParentGride.GetComponentInParent<ScrollRect> ();
			scrollControl = itemParentGride.GetComponentInParent<CCScrollControl>();
			RectTransform gridTransform = itemParentGride.GetComponent<RectTransform> ();

			//when recreate ui, destroy old objects
			var oldItems = itemParentGride.transform.GetChildren().ToList();
			// Old items move under a temporary parent, which slides down 1.5 times the grid height
			// in 0.2 s and is destroyed at the same moment; with a height of 400 it moves to y =
			// -600.
			if (oldItems.Count > 0)
			{
				oldParent = new GameObject("OldItems_" + oldItems.Count);
				oldParent.transform.SetParent(gridTransform.parent);
				oldParent.layer = gridTransform.gameObject.layer;
				for (int i = 0; i < oldItems.Count; i++)
					oldItems[i].transform.SetParent(oldParent.transform);

				float moveValue = -gridTransform.GetHeight () * 1.5f;
				LeanTween.moveLocalY(oldParent, moveValue, 0.2f);
				GameObject.Destroy(oldParent, 0.2f);
			}

			// Scrolling is turned off and the grid is pushed 10000 units down while it is being
			// filled; the tween below later brings it to y = 384.
			targetScroll.enabled = false;
			itemParentGride.transform.localPosition -= Vector3.up *10000;

			changeColorButtonSignal.Dispatch (ChangeColorType.BeDefault);

			itemParentGride.cellSize = targetCategoryData.itemGrideCellVec;
			itemParentGride.spacing = targetCategoryData.itemGrideSpace;

			// The listener is added before any init signal is dispatched, so finish signals raised
			// during those dispatches are still counted.
			itemInitFinishedSigal.AddListener(OnItemInitFinishedEvent);

			int itemCount = 0;
			finishedCategoryTypes = new List<AssetCategoryType>();
			var categoryArray = targetCategoryData.assetCategoryTypes;
			// Each type's items are ordered by their index. The MakeUp scene queries by category
			// alone, and other scenes query by category and scene.
			for (int typeIndex = 0; typeIndex < categoryArray.Length; typeIndex++)
			{
				var targetType = categoryArray[typeIndex];
				List<string> items = null;
				switch (targetCategoryData.targetSceneId) {
				case GameSceneID.MakeUp:
					items = itemConfigModel.GetItemsByCategory (targetType).OrderBy ((item) => {
						return item.index;
					}).Select ((item) => {
						return item.id;
					}).ToList (); 
					break;
				default:
					items = itemConfigModel.GetItemsByCategoryAndScene (targetType, targetCategoryData.targetSceneId).OrderBy ((item) => {
						return item.index;
					}).Select ((item) => {
						return item.id;
					}).ToList ();
					break;
				}

				GameObject prefab = Resources.Load (targetCategoryData.itemPrefabName, typeof(GameObject)) as GameObject;

				foreach (string item in items) 
				{
					itemCount++;
					finishedCategoryTypes.Add (targetType);
					GameObject instance = GameObject.Instantiate (prefab);
					// The insert position runs across all types: if the first type has 3 items
					// they take 0 to 2, and the next type starts at 3.
					scrollControl.Insert (instance, itemCount - 1);
					instance.transform.localScale = Vector3.one;
					instance.name = item;
					dressupItemInitSignal.Dispatch (itemConfigModel.GetTallenorAssetDataById(item));
				}

				scrollControl.UpdateGrid ();
			}
			// With zero items this loop is skipped; otherwise it waits one frame at a time for the
			// count to catch up.
			while (finishedItemCount < itemCount)
            {
                yield return new WaitForEndOfFrame ();
			}

			// Unity objects that were destroyed during the wait compare equal to null, so these
			// checks skip work on a torn-down scene.
			if (itemParentGride != null)
				LeanTween.moveLocalY (itemParentGride.gameObject, 384, 0.2f);

			// Matches the 0.2 s tween, so scrolling comes back only after the grid has arrived.
			yield return new WaitForSeconds (0.2f);

			if (targetScroll != null)
				targetScroll.enabled = true;
			gameData.processNewCategoryItem = false;
			itemInitFinishedSigal.RemoveListener(OnItemInitFinishedEvent);
			// If the scene was torn down, the colour button stays hidden and the command still
			// releases.
			if (null == targetScroll || null == itemParentGride|| null == gridTransform)
			{
				OnCreateFinished ();
				yield break;
			}
			if(targetCategoryData.canChangeColor)
            {
				changeColorButtonSignal.Dispatch(ChangeColorType.Appear);
			}

	        OnCreateFinished ();
		}

		/// <summary>
		/// Counts every finish signal whose type belongs to this build, whichever item raised it.
		/// </summary>
		private void OnItemInitFinishedEvent(AssetCategoryType pTargetType)
		{
			if (finishedCategoryTypes.Contains (pTargetType))
			{
				finishedItemCount += 1;
			}

		}

		/// <summary>
		/// Every exit path of the coroutine ends here, so Release always pairs with the Retain in
		/// Execute.
		/// </summary>
		private void OnCreateFinished()
		{
			gameData.processNewCategoryItem = false;
			Release ();
		}
	}
}
