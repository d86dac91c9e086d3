/*
 * Drives one item button of a wearable makeup category and puts its item on the character as
 * cloth. Init binds the button to its asset data, sets its lock state and requests its icon.
 * InitIcon then reads the character's current dress status to mark the item that is worn. A locked
 * click starts a rewarded ad or opens the mini store. An unlocked click asks the current character
 * controller to add or remove the cloth, and the select overlay follows selection broadcasts
 * through ItemButtonSelectedEvent.
 */
using strange.extensions.mediation.impl;
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.EventSystems;

namespace TabTale.Zenmenia
{
    public class GameMakeupWearItemView : GameView ,IPointerClickHandler
    {
        #region Test
        public GameProductId targetProductId;
        #endregion

        #region Zenmenia Inspector
        public GameObject mLockekObj;
        public GameObject mGetFreeObj;
        public GameObject mSelectObj;
        public Image mTargetImage;

        #endregion

        #region Protected Properties
        protected bool mIsUnlocked;
        protected bool mIsRvReady;
        protected bool mIsSelect;

        #endregion
        #region Injection Properties
        [Inject]
        public TallenorAssetData makeupAssetData { get; set; }
        [Inject]
        public InitUICategoryItemButtonSignal makeupItemInitSignal { get; set; }
        [Inject]
        public GamePlayerDressController dressController { get; set; }
        [Inject]
        public RequestAssetIconSignal requestIconSignal { get; set; }
        [Inject]
        public ResultAssetIconSignal resultIconSignal { get; set; }
        [Inject]
        public UIItemInitFinishedSignal itemInitFinishedSigal { get; set; }
        [Inject]
        public InventoryStateModel inventoryStateModel { get; set; }

        [Inject]
        public TabTale.Publishing.IRewardedAds rewardedAds { get; set; }
        [Inject]
        public GameShowMiniStoreSignal showMiniStoreSignal { get; set; }
        [Inject]
        public GameData gameData { get; set; }

        [Inject]
        public UICategoryItemButtonSelectSignal itemSelectSignal { get; set; }

        [Inject]
        public RequestRefreshButtonRvSignal refreshRvSignal { get; set; }

        [Inject]
        public RequestRewardedAdsSignal requestRvSignal { get; set; }
        [Inject]
        public RewardedAdResultSignal rewardAdResultSignal { get; set; }
        [Inject]
        public SpaCategoryOverSignal categoryOverSignal { get; set; }
        
        [Inject]
        public SoundManager soundManager { get; set; }

        [Inject]
        public GamePluginManager pluginManager { get; set; }
        #endregion
        #region Strange lifeCycle
        protected override void OnRegister()
        {
            base.OnRegister();

            makeupItemInitSignal.AddListener(Init);
            resultIconSignal.AddListener(InitIcon);
            itemSelectSignal.AddListener(ItemButtonSelectedEvent);
            refreshRvSignal.AddListener(InitLoackStatus);

            // All overlays start hidden until Init and InitIcon set the lock and selection state.
            mLockekObj.SetActive(false);
            mGetFreeObj.SetActive(false);
            mSelectObj.SetActive(false);
            
        }
        protected override void OnUnRegister()
        {
            getFreeEffect = null;
            // The finished signal is sent on teardown as well as after the icon loads.
            itemInitFinishedSigal.Dispatch(makeupAssetData.targetCategoryType);
            makeupItemInitSignal.RemoveListener(Init);
            resultIconSignal.RemoveListener(InitIcon);
            itemSelectSignal.RemoveListener(ItemButtonSelectedEvent);
            refreshRvSignal.RemoveListener(InitLoackStatus);
            base.OnUnRegister();
            
        }
        #endregion
        #region Event Handler
        public void OnPointerClick(PointerEventData eventData)
        {
            soundManager.PlaySound(CustomSoundMapping.Map.CategoryItemButtonClick, SoundLayer.Main);

            #region Select Item Event
            // Locked items only request a rewarded ad when one is ready, or else open the mini
            // store, and then return.
            if (!mIsUnlocked)
            {
                if(mIsRvReady)
                {
                    pluginManager.ButtonRvClickedRecord(makeupAssetData.targetCategoryType, makeupAssetData.targetIndex);
                    // Added per request; RewardResultEvent removes it once a result for this asset
                    // arrives.
                    rewardAdResultSignal.AddListener(RewardResultEvent);
                    requestRvSignal.Dispatch(new GameElementData(GameElementType.Item, makeupAssetData.targetAssetId));
                }
                else
                {
                    this.showMiniStoreSignal.Dispatch(false);
                }
                return;
            }
            #endregion

            // Clicks are ignored until the character reports all its cloth ready.
            if (!dressController.mCurCharacterController.IsAllClothReady) return;
            // mIsSelect is not changed here; only ItemButtonSelectedEvent and
            // InitButtonSelectStatus set it.
            if (mIsSelect)
            {
                dressController.mCurCharacterController.RemoveClothByClothAssetData(makeupAssetData);
            }
            else
            {
                // Only adding moves the camera to the category position over 0.3 s and turns the
                // character to the camera; removing does neither.
                LeanTween.moveLocal(Camera.main.gameObject, gameData.GetCategoryTypeCamPos(makeupAssetData.targetCategoryType), 0.3f).setEase(LeanTweenType.easeOutQuad);
                dressController.mCurCharacterController.MakeCharacterFaceToCamera();
                dressController.mCurCharacterController.RequestNewClothByClothAssetData(makeupAssetData);
            }

        }

        #endregion
        #region Protected Method

        /// <summary>
        /// makeupAssetData is set first because InitLoackStatus and InitIcon both read it. The
        /// listener is removed after one call, so the button keeps the first data dispatched after
        /// registration.
        /// </summary>
        protected void Init(TallenorAssetData pTargetTallenorAssetData)
        {
            makeupAssetData = pTargetTallenorAssetData;
            InitLoackStatus();
            

            requestIconSignal.Dispatch(makeupAssetData);
            makeupItemInitSignal.RemoveListener(Init);

        }
        /// <summary>
        /// Each button keeps only the icon result for its own asset, uses its first icon, and stops
        /// listening after that match.
        /// </summary>
        protected void InitIcon(TallenorAssetData pData)
        {
            if (pData.targetAssetId != makeupAssetData.targetAssetId)
            {
                return;
            }
            Texture2D tTexture = pData.targetIcons[0];
            Sprite targetSprite = Sprite.Create(tTexture, new Rect(0, 0, tTexture.width, tTexture.height), Vector2.zero);
            mTargetImage.sprite = targetSprite;
            mTargetImage.SetNativeSize();
            // Selection is worked out only once the icon has arrived.
            InitButtonSelectStatus();
            itemInitFinishedSigal.Dispatch(makeupAssetData.targetCategoryType);
            resultIconSignal.RemoveListener(InitIcon);
        }

        /// <summary>
        /// Leaves mIsSelect unchanged when there is no current character or no dress status for
        /// this category. Otherwise the button counts as selected when the worn item's asset id
        /// equals its own.
        /// </summary>
        protected void InitButtonSelectStatus()
        {
            if (dressController.mCurCharacterController == null)return;
            TallenorAssetData _TallenorAssetData = dressController.mCurCharacterController.GetDressupStatusRef(makeupAssetData.targetCategoryType);

            if (_TallenorAssetData == null)return;
            mIsSelect = dressController.mCurCharacterController.GetDressupStatusRef(makeupAssetData.targetCategoryType).targetAssetId == makeupAssetData.targetAssetId;

            mSelectObj.SetActive(mIsSelect);
        }
        protected void InitLoackStatus()
        {
            string _ItemBundleIdentifier = gameData.GetProductBundleIdentifier(targetProductId);
            // Items with lockDefault false are always unlocked. Others unlock when the product is
            // owned, an ad was earned for this asset, or the asset is a default dress. For
            // example, a locked default dress still counts as unlocked even without purchase.
            mIsUnlocked = makeupAssetData.lockDefault ? inventoryStateModel.HasItem(_ItemBundleIdentifier) || gameData.GetExistRvButtonData(makeupAssetData.targetAssetId) || gameData.IsDefaultDress(makeupAssetData.targetAssetId) : true;

            if (!mIsUnlocked)
            {
                mIsRvReady = rewardedAds.IsAdReady();
                if(mIsRvReady)
                {
                    pluginManager.ButtonRvAvailableRecord(makeupAssetData.targetCategoryType, makeupAssetData.targetIndex);
                }
                mLockekObj.SetActive(!mIsRvReady);
                mGetFreeObj.SetActive(mIsRvReady);
            }
            else
            {
                mLockekObj.SetActive(false);
                mGetFreeObj.SetActive(false);
            }

        }
        /// <summary>
        /// Optional prefab spawned over the button when an ad is earned; OnUnRegister clears it.
        /// </summary>
        public GameObject getFreeEffect;
        protected void RewardResultEvent(bool pResult, GameElementData pData)
        {
            // Only the button that asked for the ad reacts.
            if(pData.key != makeupAssetData.targetAssetId)return;
            if(pResult)
            {
                if(getFreeEffect != null)
                {
                    var _Effect = GameObject.Instantiate(getFreeEffect);
                    _Effect.transform.SetParent(transform);
                    _Effect.transform.localPosition = Vector3.zero;
                    _Effect.transform.localEulerAngles = Vector3.zero;
                    _Effect.transform.localScale = new Vector3(160, 130, 1);
                }
                // Recording the earned ad makes InitLoackStatus treat this asset as unlocked
                // afterwards.
                gameData.AddRvGetButtonDatas(makeupAssetData.targetAssetId);
            }
            // Sent after success or failure, so every listening button recomputes its lock state
            // before this one-shot listener is removed.
            refreshRvSignal.Dispatch();
            rewardAdResultSignal.RemoveListener(RewardResultEvent);
        }

        private void ItemButtonSelectedEvent(TallenorAssetData pTargetAssetData)
        {
            // Buttons of other categories ignore the broadcast. In the category, each button
            // selects itself only on an asset id match, and only that button sends category over.
            if(pTargetAssetData.targetCategoryType != makeupAssetData.targetCategoryType)return;
            mIsSelect = pTargetAssetData.targetAssetId == makeupAssetData.targetAssetId;
            mSelectObj.SetActive(mIsSelect);
            if(mIsSelect)categoryOverSignal.Dispatch(makeupAssetData.targetCategoryType);
        }
        #endregion

    }
}
