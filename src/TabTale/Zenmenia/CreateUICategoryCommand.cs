/*
 * Rebuilds the column of big-category buttons for one scene and then starts the item build for
 * that scene's first category. Execute gathers the matching categories from gameData, destroys the
 * existing buttons, instantiates one prefab per category and dispatches an init signal for each.
 * It then sizes the grid to fit the buttons. Finally it picks the nail or the regular item signal
 * from gameData's current scene, not from the injected scene id.
 */
using System.Collections.Generic;
using strange.extensions.command.impl;
using UnityEngine;
using UnityEngine.UI;

namespace TabTale.Zenmenia
{
	public class CreateUICategoryCommand : Command 
	{
		[Inject]
		public GameSceneID targetSceneId { get; set; }

		[Inject]
		public GameData gameData { get; set;}

		[Inject]
		public InitUICategoryButtonSignal  initCategoryButtonSignal {get;set;}

		[Inject]
		public CreateUICategoryItemsSignal  createDressupItemsSignal {get;set;}

		[Inject]
		public CreateNailUICategoryItemsSignal  createNailItemsSignal {get;set;}

		public override void Execute()
		{
			var bigCategoryGroup = gameData.SceneUIBigCategoryGroup;
			// With no categories for this scene, nothing is cleared or built.
			if (!bigCategoryGroup.Exists (c => c.targetSceneId == targetSceneId))
				return;

			List<TallenorUICategoryData> targetCategoryList = new List<TallenorUICategoryData> ();

			// Keeps the group's order, so the first matching category is the one whose items are
			// built at the end.
			foreach (var category in bigCategoryGroup) 
			{
				if (category.targetSceneId == targetSceneId) 
				{
					targetCategoryList.Add (category);
				}
			}

			var bigCategoryParentGride = GameObject.Find ("Gride - BigCategory").GetComponent<GridLayoutGroup> ();

			//Destroy old objects
			var buttonArray = bigCategoryParentGride.transform.GetComponentsInChildren<Button> ();
			// A button whose parent is not the grid itself sits inside a wrapper, so its direct
			// parent is removed instead. Destroy is deferred to the end of the frame.
			// GetComponentsInChildren skips inactive buttons by default, so those are left in
			// place.
			if (buttonArray.Length != 0) 
			{
				for (int i = 0; i < buttonArray.Length; i++)
				{
                    if(buttonArray[i].transform.parent != bigCategoryParentGride.transform)
                    {
                        GameObject.Destroy(buttonArray[i].transform.parent.gameObject);
                    }
                    else
                    {
					    GameObject.Destroy (buttonArray [i].gameObject);
                    }
				}
			}

			//Create new buttons
			foreach (var targetCategory in targetCategoryList) 
			{
				GameObject prefab = Resources.Load (targetCategory.categoryPrefabName, typeof(GameObject)) as GameObject;
				GameObject instance = GameObject.Instantiate (prefab);
				instance.transform.SetParent (bigCategoryParentGride.transform);
				instance.transform.localScale = Vector3.one;
                instance.name = targetCategory.categoryName;
                initCategoryButtonSignal.Dispatch (targetCategory);
			}

            // 根据按钮数量设置Gride的高度
            RectTransform gridTransform = bigCategoryParentGride.GetComponent<RectTransform>();
            // For example, 5 buttons with cell height 150 and spacing 20 give 750 + 80 = 830,
            // which is over 700, so the height becomes 830 and the grid moves to y = -1245.
            // Assigning Vector3.down also sets x and z to 0.
            float totalHeight = targetCategoryList.Count * bigCategoryParentGride.cellSize.y + (targetCategoryList.Count - 1) * bigCategoryParentGride.spacing.y;
            if (totalHeight > 700) 
            {
                gridTransform.SetHeight(totalHeight);
                gridTransform.localPosition = Vector3.down * gridTransform.GetHeight() * 1.5f;
            }
            else
            {
                // 如果高度不足700，禁用ContenGride默认的卷动选单的控件
                ScrollRect targetScroll = bigCategoryParentGride.GetComponentInParent<ScrollRect>();
                targetScroll.content = null;
                gridTransform.SetHeight(700);
            }

            // The branch follows the current scene, which may differ from targetSceneId.
            if (gameData.currentSceneId == GameSceneID.Nail)
            {
                // The guard above leaves at least one category that matches targetSceneId.
                createNailItemsSignal.Dispatch(targetCategoryList[0]);
            }
            else
            {
                createDressupItemsSignal.Dispatch(targetCategoryList[0]);
            }
		}
	}
}
