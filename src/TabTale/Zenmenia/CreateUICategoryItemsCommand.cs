/*
 * Builds the item buttons for a regular category, with the same guard and Retain/Release flow as
 * the nail variant. While the build runs it detaches the ScrollRect content and collapses the
 * grid's height and cell size. Items are parented straight under the grid and an init signal is
 * dispatched for each. Once every item has reported finished, the command restores the cell layout
 * and computes the height from the row count. It then reattaches the content and releases itself.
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
    public class CreateUICategoryItemsCommand : Command
    {
        [Inject]
        public TallenorUICategoryData targetCategoryData { get;set;}

        [Inject]
        public ItemConfigModel itemConfigModel {get;set;}

        [Inject]
        public InitUICategoryItemButtonSignal dressupItemInitSignal { get;set;}  
        
        [Inject]
		public UIItemInitFinishedSignal itemInitFinishedSigal {get;set;}

        [Inject]
        public GameMainController mainController { get; set; }

        [Inject]
        public GameData gameData { get; set; }

        [Inject]
        public ChangeColorButtonSignal changeColorButtonSignal { get; set; }

        [Inject]
        public UICategoryButtonSelectSignal categoryButtonSelectSignal { get; set; }

        /// <summary>
        /// Grid that holds the item buttons; it is found by name inside the coroutine.
        /// </summary>
        private GridLayoutGroup itemParentGride;
		/// <summary>
		/// Raised by OnItemInitFinishedEvent; the coroutine waits until it equals the number of
		/// items created.
		/// </summary>
		private int finishedItemCount = 0;
		private GameObject oldParent;
		/// <summary>
		/// Holds one entry per created item; it is used only to test whether a finish signal's type
		/// belongs to this build.
		/// </summary>
		private List<AssetCategoryType> finishedCategoryTypes;

        /// <summary>
        /// The busy flag blocks overlapping builds, and selecting the category that was built last
        /// does nothing. Retain keeps the command alive for the coroutine until Release.
        /// </summary>
        public override void Execute()
        {
			if (gameData.processNewCategoryItem)
				return;

			if (gameData.lastSceneUICategoryData != null)
			{
				if(gameData.lastSceneUICategoryData.categoryName == targetCategoryData.categoryName)
					return;
			}

			gameData.lastSceneUICategoryData = targetCategoryData;
            gameData.processNewCategoryItem = true;
            Retain();
            
            mainController.StartCoroutine(CreateItemsProgress());
        }

		IEnumerator CreateItemsProgress()
		{
			yield return new WaitForEndOfFrame ();
            changeColorButtonSignal.Dispatch(ChangeColorType.Disappear);

            categoryButtonSelectSignal.Dispatch (targetCategoryData);
            // Without an item prefab name, the category is only selected and the command is
            // released at once.
            if (string.IsNullOrEmpty (targetCategoryData.itemPrefabName)) 
			{
				OnCreateFinished ();
				yield break;
			}
				
			itemParentGride = GameObject.Find ("Gride_CategoryItems").GetComponent<GridLayoutGroup> ();
			ScrollRect targetScroll = itemParentGride.GetComponentInParent<ScrollRect> ();
			// Content is detached so the ScrollRect does not move the grid during the rebuild; it
			// is reattached once layout is done.
			targetScroll.content = null;
			RectTransform gridTransform = itemParentGride.GetComponent<RectTransform> ();

			//when recreate ui, destroy old objects
			var oldItems = itemParentGride.transform.GetChildren().ToList();
			if (oldItems.Count > 0)
			{
				oldParent = new GameObject("OldItems_" + oldItems.Count);
				oldParent.transform.SetParent(gridTransform.parent);
				oldParent.layer = gridTransform.gameObject.layer;
				//Move to below;
				oldParent.transform.localPosition = gridTransform.localPosition;
				for (int i = 0; i < oldItems.Count; i++)
					oldItems[i].transform.SetParent(oldParent.transform);

				float moveValue = -gridTransform.GetHeight () * 1.5f;
				LeanTween.moveLocalY(oldParent, moveValue, 0.2f);
				GameObject.Destroy(oldParent, 0.2f);
			}

			// The grid collapses to zero height and is parked at y = -10000 while it is being
			// filled.
			gridTransform.SetHeight (0);
			Vector3 localPos = itemParentGride.transform.localPosition;
			localPos.y = -10000;
			itemParentGride.transform.localPosition = localPos;

			changeColorButtonSignal.Dispatch (ChangeColorType.BeDefault);

			// The listener is added before the dispatches so finish signals raised synchronously
			// are counted.
			itemInitFinishedSigal.AddListener(OnItemInitFinishedEvent);

			int itemCount = 0;
			finishedCategoryTypes = new List<AssetCategoryType>();
			var categoryArray = targetCategoryData.assetCategoryTypes;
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
					instance.transform.SetParent (itemParentGride.transform);
					instance.transform.localScale = Vector3.one;
					instance.name = item;
					dressupItemInitSignal.Dispatch (itemConfigModel.GetTallenorAssetDataById(item));
				}
			}

            // 调整Gride信息
            itemParentGride.cellSize = Vector2.zero;
            while (finishedItemCount < itemCount)
            {
                yield return new WaitForEndOfFrame ();
            }
			gameData.processNewCategoryItem = false;
			itemInitFinishedSigal.RemoveListener(OnItemInitFinishedEvent);
			// Objects destroyed during the wait compare equal to null in Unity; in that case only
			// the release runs.
			if (null == targetScroll || null == itemParentGride|| null == gridTransform)
			{
				OnCreateFinished ();
				yield break;
			}
			itemParentGride.cellSize = targetCategoryData.itemGrideCellVec;
			itemParentGride.spacing = targetCategoryData.itemGrideSpace;
			// x comes from the category data, while y and z are kept.
			itemParentGride.transform.localPosition = new Vector3(targetCategoryData.itemGrideX,itemParentGride.transform.localPosition.y,itemParentGride.transform.localPosition.z);

			// For example, 10 items with constraint count 3 give 4 rows; cell height 200 and
			// spacing 20 give 800 + 60 = 860, so the height is 860 and y becomes -1290. With zero
			// items the sum is negative, which falls back to 700.
			int constraintRowCount = Mathf.CeilToInt((float)itemCount/itemParentGride.constraintCount);
			float totalHeight = constraintRowCount * itemParentGride.cellSize.y + (constraintRowCount - 1) * itemParentGride.spacing.y;
			if (totalHeight > 700) 
			{
				gridTransform.SetHeight (totalHeight);
				Vector3 localPos1 = gridTransform.localPosition;
				localPos1.y = -gridTransform.GetHeight () * 1.5f;
				gridTransform.localPosition = localPos1;
			} 
			else 
			{
				gridTransform.SetHeight (700);
			}

			// When old items existed, y is set to -1.5 times the height even for a 700-high grid,
			// giving -1050.
			if (oldItems.Count > 0)
			{
				Vector3 localPos1 = gridTransform.localPosition;
				localPos1.y = -gridTransform.GetHeight () * 1.5f;
				gridTransform.localPosition = localPos1;
			}
            targetScroll.content = gridTransform;
			// The colour button appears only for categories that allow colour changes, after the
			// layout is final.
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
		/// Every exit path of the coroutine ends here, pairing Release with the Retain in Execute.
		/// </summary>
		private void OnCreateFinished()
		{
			gameData.processNewCategoryItem = false;
			Release ();
		}
    }
}
