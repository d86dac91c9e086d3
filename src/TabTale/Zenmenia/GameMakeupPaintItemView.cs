/*
 * A makeup item button in a category list. Init takes the first asset data broadcast to it, works
 * out the lock state and requests the icon. InitIcon then shows icon 0 and reports that the item
 * has finished initialising. Clicking an unlocked item broadcasts a selection, while clicking a
 * locked one either starts a rewarded ad, if one is ready, or opens the mini store. Each button
 * listens to the shared selection signal, and the button that matches highlights itself, moves the
 * main camera to its category and sends its asset to the drag tool.
 */
using UnityEngine;
using UnityEngine.UI;
using strange.extensions.mediation.impl;
using strange.extensions.context.api;
using System.IO;
using strange.extensions.signal.impl;
using UnityEngine.EventSystems;
using TabTale.Publishing;

namespace TabTale.Zenmenia
{
	public class GameMakeupPaintItemView : GameView, IPointerClickHandler
	{
		//商品ID
		public GameProductId targetProductId;
		//锁，免费显示区域
		public GameObject mLockekObj;
		public GameObject mGetFreeObj;
		public GameObject mSelectObj;
		//ICON 
		public Image mTargetImage;

		[Inject]
		public TallenorAssetData makeupAssetData { get; set; }

		[Inject]
		public InitUICategoryItemButtonSignal makeupItemInitSignal { get; set; }

		[Inject]
		public GamePlayerDressController dressController { get; set;}
		[Inject]
		public RequestAssetIconSignal requestIconSignal { get; set; }
		//请求回调
		[Inject]
		public ResultAssetIconSignal resultIconSignal { get; set; }
		//初始化ICON完成
		[Inject]
		public UIItemInitFinishedSignal itemInitFinishedSigal { get; set;}
		//商店
		[Inject]
		public GameShowMiniStoreSignal showMiniStoreSignal { get; set; }
		[Inject]
		public InventoryStateModel inventoryStateModel { get; set; }

		[Inject]
		public InitMakeupDragToolViewSignal initMakeupDragToolSignal{get;set;}

		[Inject]
		public GameData gameData { get; set;}

		[Inject]
		public IRewardedAds rewardedAds { get; set;}
		[Inject]
		public UICategoryItemButtonSelectSignal itemSelectSignal{get;set;}

		[Inject]
		public RequestRefreshButtonRvSignal refreshRvSignal{get;set;}

		[Inject]
		public RequestRewardedAdsSignal requestRvSignal{get;set;}

		[Inject]
		public RewardedAdResultSignal rewardAdResultSignal{get;set;}

		private bool mIsUnlocked;
		private bool mIsRvReady;
		private bool isSelect;

		[Inject]
		public SoundManager soundManager{ get; set;}

		[Inject]
		public GamePluginManager pluginManager{ get; set;}

		public GameObject getFreeEffect;

		protected override void OnRegister()
		{
			base.OnRegister ();
			
			// Init unsubscribes after its first call and InitIcon after its first matching result,
			// so a button binds to the first asset it receives.
			makeupItemInitSignal.AddListener (Init);
			resultIconSignal.AddListener (InitIcon);
			itemSelectSignal.AddListener(ItemButtonSelectEvent);

			refreshRvSignal.AddListener(InitLoackStatus);

			// All three overlays stay hidden until InitLoackStatus decides which one applies.
			mLockekObj.SetActive(false);
			mGetFreeObj.SetActive(false);
			mSelectObj.SetActive(false);
		}

		protected override void OnUnRegister()
		{
			getFreeEffect = null;

			// Init-finished is also dispatched on unregister, carrying this button's category.
			itemInitFinishedSigal.Dispatch(makeupAssetData.targetCategoryType);
			makeupItemInitSignal.RemoveListener (Init);
			resultIconSignal.RemoveListener (InitIcon);
			itemSelectSignal.RemoveListener(ItemButtonSelectEvent);

			refreshRvSignal.RemoveListener(InitLoackStatus);

			base.OnUnRegister();
		}

		public void OnPointerClick (PointerEventData eventData)
		{
			soundManager.PlaySound(CustomSoundMapping.Map.CategoryItemButtonClick, SoundLayer.Main, false);

			//第一步，判断是否拥有，若没有拥有，弹出商店
			if (mIsUnlocked == false)
			{
				if(mIsRvReady)
				{
					pluginManager.ButtonRvClickedRecord(makeupAssetData.targetCategoryType, makeupAssetData.targetIndex);

					// The result listener is added on each click of this kind, and
					// RewardResultEvent removes it once a matching result arrives.
					rewardAdResultSignal.AddListener(RewardResultEvent);
					requestRvSignal.Dispatch(new GameElementData(GameElementType.Item, makeupAssetData.targetAssetId, 0));

					return;
				}
				// With no ad ready, a locked item opens the mini store instead.
				showMiniStoreSignal.Dispatch(false);
			} 
			else
				itemSelectSignal.Dispatch(makeupAssetData);
		}

		private void Init(TallenorAssetData pTargetTallenorAssetData)
		{
			makeupAssetData = pTargetTallenorAssetData;
			InitLoackStatus();
			requestIconSignal.Dispatch(makeupAssetData);
			
			makeupItemInitSignal.RemoveListener (Init);
		}

		private void InitIcon(TallenorAssetData pData)
		{
			//不是自己的
			if (pData.targetAssetId != makeupAssetData.targetAssetId)
			{
				return;
			}

			//设置Icon
			// The button uses icon index 0. Index 1 belongs to the drag tool.
			Texture2D tTexture = pData.targetIcons[0];
			Sprite tSprite = Sprite.Create(tTexture, new Rect (0, 0, tTexture.width, tTexture.height),Vector2.zero);

			mTargetImage.sprite = tSprite;
			mTargetImage.SetNativeSize();

			resultIconSignal.RemoveListener (InitIcon);

			//初始化完成信号
			itemInitFinishedSigal.Dispatch(makeupAssetData.targetCategoryType);
		}

		private void InitLoackStatus()
		{
			//判断个性化物品有没有
			string itemBundleId = gameData.GetProductBundleIdentifier(targetProductId);

			// Items with lockDefault off are always unlocked. Locked-by-default items unlock when
			// the product bundle is owned or when the asset has been recorded by
			// AddRvGetButtonDatas.
			mIsUnlocked = (makeupAssetData.lockDefault)? inventoryStateModel.HasItem(itemBundleId) || gameData.GetExistRvButtonData(makeupAssetData.targetAssetId) : true;
			
			if (mIsUnlocked == false)
			{
				mIsRvReady = rewardedAds.IsAdReady();

				if(mIsRvReady)
					pluginManager.ButtonRvAvailableRecord(makeupAssetData.targetCategoryType, makeupAssetData.targetIndex);

				// A locked item shows the lock when no ad is ready and the get-free badge when one
				// is.
				mLockekObj.SetActive(!mIsRvReady);
				mGetFreeObj.SetActive(mIsRvReady);
				
			}
			else
			{
				mLockekObj.SetActive(false);
				mGetFreeObj.SetActive(false);
			}
		}

		private void RewardResultEvent(bool pResult, GameElementData pData)
		{
			// Results for other assets are ignored, and the listener stays until this button's own
			// result arrives.
			if(pData.key != makeupAssetData.targetAssetId)
				return;

			if(pResult)
			{
				if(getFreeEffect != null)
				{
					GameObject effectObj = GameObject.Instantiate<GameObject>(getFreeEffect);
					effectObj.transform.SetParent(transform);
					effectObj.transform.localPosition = Vector3.zero;
					effectObj.transform.localEulerAngles = Vector3.zero;
					effectObj.transform.localScale = new Vector3(160f, 130f , 1f);
				}

				// Recording the asset makes the next InitLoackStatus treat it as unlocked. The
				// refresh below runs whether or not the ad succeeded.
				gameData.AddRvGetButtonDatas(makeupAssetData.targetAssetId);
			}

			refreshRvSignal.Dispatch();

			rewardAdResultSignal.RemoveListener(RewardResultEvent);
		}

		private void ItemButtonSelectEvent(TallenorAssetData pTargetSelectData)
		{
			// Buttons of other categories ignore the selection.
			if(pTargetSelectData.targetCategoryType != makeupAssetData.targetCategoryType)
				return;

			bool temp_isSelect = (pTargetSelectData.targetAssetId == makeupAssetData.targetAssetId);
			// If the selection state has not changed, nothing happens, so re-selecting an item
			// does not move the camera again.
			if(temp_isSelect == isSelect)
				return;

			isSelect = temp_isSelect;
			mSelectObj.SetActive(isSelect);

			// Deselected buttons only hide their highlight.
			if(!temp_isSelect)
				return;


			LeanTween.moveLocal(Camera.main.gameObject, gameData.GetCategoryTypeCamPos(makeupAssetData.targetCategoryType), 0.3f).setEase(LeanTweenType.easeOutQuad);
			dressController.mCurCharacterController.MakeCharacterFaceToCamera();
			

			// The drag tool ignores this if its current asset id already matches.
			initMakeupDragToolSignal.Dispatch(makeupAssetData);
		}

	}

}
