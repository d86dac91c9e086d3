/*
 * Drives one item button of a painting category and puts its item on the character as a texture.
 * OnRegister hooks the signals and finds the renderer with a "_DetailTex3" slot. Init binds the
 * button to its asset data, requests its icon and sets its lock state. A locked click starts a
 * rewarded ad or opens the mini store. An unlocked click either clears the texture or broadcasts a
 * selection; each button of the category answers that in ItemSelectedEvent, and the result reaches
 * AddPaintingImage. gameData.lastPaintingData records the applied item so a rebuilt button starts
 * as selected.
 */
using strange.extensions.mediation.impl;
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.EventSystems;

namespace TabTale.Zenmenia
{
    public class GameMakeupPaintingItemView : GameView ,IPointerClickHandler
    {
        #region Test
        public GameProductId targetProductId;
        #endregion

        #region Zenmenia Inspector
        public GameObject mLockekObj;
        public GameObject mGetFreeObj;
        public GameObject mSelectObj;
        public Image mTargetImage;
        public GameObject getFreeEffect;
        #endregion

        #region Protected Properties
        protected bool mIsUnlocked;
        protected bool mIsRvReady;
        protected bool mIsSelect;
        protected SkinnedMeshRenderer targetMeshRender;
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
        public RequestAssetMaterialSignal requestMaterialSignal { get; set; }
        [Inject]
        public ResultAssetMaterialSignal resultMaterialSignal { get; set; }
        [Inject]
        public GameShowMiniStoreSignal showMiniStoreSignal { get; set; }
        [Inject]
        public InventoryStateModel inventoryStateModel { get; set; }
        [Inject]
        public GameData gameData { get; set; }
        [Inject]
        public UICategoryItemButtonSelectSignal itemSelectedSignal { get; set; }
        [Inject]
        public RequestPlayAnimSignal requestAnimSignal { get; set; }
        [Inject]
        public TabTale.Publishing.IRewardedAds rewardedAds { get; set; }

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

        #region strange lifecycle
        protected override void OnRegister()
        {
            base.OnRegister();

            makeupItemInitSignal.AddListener(Init);
            resultIconSignal.AddListener(InitIcon);
            resultMaterialSignal.AddListener(AddPaintingImage);
            itemSelectedSignal.AddListener(ItemSelectedEvent);
            refreshRvSignal.AddListener(InitLoackStatus);
            // Before Init runs, mIsUnlocked still holds its default false, so the lock overlay
            // starts hidden; InitLoackStatus sets the real state once asset data arrives.
            mLockekObj.SetActive(mIsUnlocked);
            mGetFreeObj.SetActive(false);

            // Only the first renderer whose material exposes "_DetailTex3" is kept as the paint
            // target; if none has it, targetMeshRender stays null and unlocked clicks stop at the
            // null check in OnPointerClick.
            SkinnedMeshRenderer[] mRenderers = dressController.mCharacterTrans.GetComponentsInChildren<SkinnedMeshRenderer>();
            for (int i = 0; i < mRenderers.Length; i++)
            {
                Material metData = mRenderers[i].material;
                if (metData.HasProperty("_DetailTex3"))
                {
                    targetMeshRender = mRenderers[i];
                    break;
                }
            }
        }
        protected override void OnUnRegister()
        {
            // The finished signal is sent on teardown too, not only after the icon loads.
            itemInitFinishedSigal.Dispatch(makeupAssetData.targetCategoryType);
            makeupItemInitSignal.RemoveListener(Init);
            resultIconSignal.RemoveListener(InitIcon);
            resultMaterialSignal.RemoveListener(AddPaintingImage);
            itemSelectedSignal.RemoveListener(ItemSelectedEvent);
            refreshRvSignal.RemoveListener(InitLoackStatus);
            getFreeEffect = null;
            targetMeshRender = null;
            mLockekObj = null;
            mGetFreeObj = null;
            mSelectObj = null;
            base.OnUnRegister();
            
        }
        #endregion
        #region Event Handler
        public void OnPointerClick(PointerEventData eventData)
        {
            soundManager.PlaySound(CustomSoundMapping.Map.CategoryItemButtonClick, SoundLayer.Main);

            #region Select Item Event
            // Locked items never change selection: with an ad ready the click requests a rewarded
            // ad for this asset, otherwise it opens the mini store, and either way it returns.
            if (!mIsUnlocked)
            {
                if (mIsRvReady)
                {
                    pluginManager.ButtonRvClickedRecord(makeupAssetData.targetCategoryType, makeupAssetData.targetIndex);
                    // The result listener is added per request; RewardResultEvent removes it once
                    // a result for this asset arrives.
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

            if (targetMeshRender == null)return;
            // A selected item is cleared here directly. An unselected one only broadcasts, and
            // mIsSelect is then set by ItemSelectedEvent on every button of the category, this one
            // included.
            if(mIsSelect)
            {
                mIsSelect = false;
                mSelectObj.SetActive(mIsSelect);
                RemovePaintingImage();
            }
            else
            {
                itemSelectedSignal.Dispatch(makeupAssetData);
            }

        }

        #endregion

        #region Protected Method

        /// <summary>
        /// Removed at the end, so the button binds to the first asset data dispatched after
        /// registration. makeupAssetData must be set before the icon request, because InitIcon
        /// filters results by its targetAssetId.
        /// </summary>
        protected void Init(TallenorAssetData pTargetTallenorAssetData)
        {
            makeupAssetData = pTargetTallenorAssetData;

          
            requestIconSignal.Dispatch(makeupAssetData);

            InitLoackStatus();

            // Restores selection for the item last applied, so a button whose asset id equals
            // lastPaintingData shows the select overlay at once.
            if( gameData.lastPaintingData ==  makeupAssetData.targetAssetId)
            {
                mIsSelect = true;
            }

            mSelectObj.SetActive(mIsSelect);

            makeupItemInitSignal.RemoveListener(Init);

        }
        /// <summary>
        /// Every button receives every icon result and keeps only the one for its own asset. It
        /// uses the first icon, makes a sprite covering the whole texture with a bottom-left pivot,
        /// and stops listening after that match.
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
            itemInitFinishedSigal.Dispatch(makeupAssetData.targetCategoryType);
            resultIconSignal.RemoveListener(InitIcon);
        }
        /// <summary>
        /// Runs from Init and again on each refresh signal, so the overlays follow inventory and
        /// earned-ad changes.
        /// </summary>
        protected void InitLoackStatus()
        {
            string _ItemBundleIdentifier = gameData.GetProductBundleIdentifier(targetProductId);
            // Items with lockDefault false are always unlocked. Others unlock when the inventory
            // holds the product for targetProductId or an ad was already earned for this asset.
            // For example, lockDefault true, not owned and no earned ad gives locked: the get-free
            // overlay shows if an ad is ready, the lock overlay if not.
            mIsUnlocked = makeupAssetData.lockDefault ? inventoryStateModel.HasItem(_ItemBundleIdentifier) || gameData.GetExistRvButtonData(makeupAssetData.targetAssetId) : true;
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
        /// Results for other assets are ignored, so only the button that asked reacts.
        /// </summary>
        protected void RewardResultEvent(bool pResult, GameElementData pData)
        {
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
                // Recording the earned ad makes InitLoackStatus treat this asset as unlocked from
                // now on.
                gameData.AddRvGetButtonDatas(makeupAssetData.targetAssetId);
            }
            // The refresh is sent after success or failure alike, so every listening button
            // recomputes its lock state; then the one-shot listener is removed.
            refreshRvSignal.Dispatch();
            rewardAdResultSignal.RemoveListener(RewardResultEvent);
        }
        /// <summary>
        /// Both category and asset must match, and a missing first material or texture leaves the
        /// character unchanged.
        /// </summary>
        protected void AddPaintingImage(TallenorAssetData pTallenorAssetData)
        {
            if (pTallenorAssetData.targetCategoryType != makeupAssetData.targetCategoryType) return;
            if (pTallenorAssetData.targetAssetId != makeupAssetData.targetAssetId) return;
            if (pTallenorAssetData.targetMats[0] == null || pTallenorAssetData.targetMats[0].mainTexture == null) return;

            requestAnimSignal.Dispatch(dressController.mCharacterController.selfCharacterName, (int)DressupCharacterAnimationTypes.Dressup);
            gameData.lastPaintingData = makeupAssetData.targetAssetId;

            // The old texture is read before the new one is set so it can be unloaded afterwards.
            Texture _OldTex = targetMeshRender.material.GetTexture("_DetailTex3");
            Texture _NewTex = pTallenorAssetData.targetMats[0].mainTexture;
            targetMeshRender.material.SetTexture("_DetailTex3", _NewTex);

            if (_OldTex != null)Resources.UnloadAsset(_OldTex);
        }

        protected void RemovePaintingImage()
        {
            // Clears the applied-item record and the texture slot, and unloads the texture that
            // was there.
            gameData.lastPaintingData = string.Empty;
            Texture _OldTex = targetMeshRender.material.GetTexture("_DetailTex3");
            targetMeshRender.material.SetTexture("_DetailTex3", null);
            if (_OldTex != null)Resources.UnloadAsset(_OldTex);
        }


        /// <summary>
        /// Runs on every button for each selection broadcast; buttons of other categories ignore
        /// it. Only the matching button goes on to send category over, move the camera to the
        /// category position over 0.3 s, turn the character to the camera and request the material
        /// for AddPaintingImage.
        /// </summary>
        private void ItemSelectedEvent(TallenorAssetData pTargetAssetData)
        {
            if (pTargetAssetData.targetCategoryType != makeupAssetData.targetCategoryType) return;
            mIsSelect = pTargetAssetData.targetAssetId == makeupAssetData.targetAssetId;
            mSelectObj.SetActive(mIsSelect);

            if (!mIsSelect)return;

            categoryOverSignal.Dispatch(makeupAssetData.targetCategoryType);
            LeanTween.moveLocal(Camera.main.gameObject, gameData.GetCategoryTypeCamPos(makeupAssetData.targetCategoryType), 0.3f).setEase(LeanTweenType.easeOutQuad);
            dressController.mCurCharacterController.MakeCharacterFaceToCamera();
            requestMaterialSignal.Dispatch(makeupAssetData);
        }


        #endregion
    }
}
