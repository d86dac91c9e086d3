/*
 * A draggable item button for the nail makeup screen. After an init signal binds it to one asset,
 * it loads that asset's icon and shows locked, get-free or selected states. Locked items start a
 * rewarded ad or open the mini store instead of dragging. Unlocked items apply their asset when
 * dragged over the character's hand: polish is painted onto nail meshes, while patterns, shapes,
 * rings and accessories swap materials or models on nail colliders hit under the pointer. Each
 * change is recorded per nail in GameData, and several steps run as coroutines that wait frame by
 * frame for materials or clothes to finish loading.
 */
using UnityEngine.UI;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using System.Collections;

namespace TabTale.Zenmenia
{
    /// <summary>
    /// The button is bound to one asset from the first init signal it receives. Its drag handlers
    /// then act on the category of that asset; the flag fields below carry state between the press,
    /// drag and end-drag callbacks and the coroutines they start.
    /// </summary>
    public class GameNailDragItemView : CCScrollDragButton
    {
        /// <summary>
        /// Replaced by Init(TallenorAssetData) with the data of the item this button shows; every check
        /// below compares against its targetAssetId.
        /// </summary>
        [Inject] public TallenorAssetData makeupAssetData { get; set; }
        [Inject] public InitUICategoryItemButtonSignal makeupItemInitSignal { get; set; }
        [Inject] public GamePlayerDressController dressController { get; set; }
        [Inject] public RequestAssetIconSignal requestIconSignal { get; set; }
        [Inject] public ResultAssetIconSignal resultIconSignal { get; set; }
        [Inject] public UIItemInitFinishedSignal itemInitFinishedSigal { get; set; }
        [Inject] public InventoryStateModel inventoryStateModel { get; set; }
        [Inject] public TabTale.Publishing.IRewardedAds rewardedAds { get; set; }
        [Inject] public GameShowMiniStoreSignal showMiniStoreSignal { get; set; }
        [Inject] public GameData gameData { get; set; }
        [Inject] public UICategoryItemButtonSelectSignal itemSelectSignal { get; set; }
        [Inject] public RequestRefreshButtonRvSignal refreshRvSignal { get; set; }
        [Inject] public RequestRewardedAdsSignal requestRvSignal { get; set; }
        [Inject] public RewardedAdResultSignal rewardAdResultSignal { get; set; }
        [Inject] public SpaCategoryOverSignal categoryOverSignal { get; set; }

        [Inject] public SoundManager soundManager { get; set; }
        [Inject] public GamePluginManager pluginManager { get; set; }
        [Inject] public RequestAssetMaterialSignal requestAssetMaterialSignal { get; set; }
        [Inject] public ResultAssetMaterialSignal resultMaterialSignal { get; set; }
        [Inject] public ShowOrHideToolTipSignal showToolTipSignal { get; set; }
        [Inject] public GameMakeupSetupSignal makeupSetupSignal { get; set; }
        public GameProductId targetProductId;
        public GameObject mLockekObj;
        public GameObject mGetFreeObj;
        public GameObject mSelectObj;
        public Image mTargetImage;
        /// <summary>
        /// Set by InitLoackStatus. While false, starting a drag offers the rewarded ad or the mini
        /// store instead of applying the item.
        /// </summary>
        bool mIsUnlocked = false;
        /// <summary>
        /// Result of the ad-ready check made in InitLoackStatus while the item is locked; it
        /// decides between the get-free marker and the lock marker.
        /// </summary>
        bool mIsRvReady = false;
        bool mIsSelect = false;
        public GameObject getFreeEffect;
        private string TipNailPath = "ModelPrefabs/Tip_Nail_1";
        private string TipRingPath = "ModelPrefabs/Tip_Ring_1";
        private string TipAccessoriesPath = "ModelPrefabs/Tip_Accessories_1";
        public GameObject collider;
        /// <summary>
        /// True while a pattern or polish coroutine waits for requested materials. Any non-polish
        /// material result clears it, which ends those wait loops, and OnDrag skips the pattern
        /// case while it is set.
        /// </summary>
        private bool isDownMaterial;
        private TallenorAssetData mCurAssetData;
        private GameObject mParticleStar01;
        private GameObject mParticleStar02;
        private Camera mUICamera;
        private Texture2D targetTexture;
        /// <summary>
        /// Set once Init has registered at least one nail mesh with the makeup controller.
        /// OnEndDrag cleans the controller and clears the flag, so the next polish drag scans the
        /// character again.
        /// </summary>
        bool initMakeupTargetCharacter;
        CapsuleCollider capsuleCollider;
        /// <summary>
        /// Makes InitPaintData request the asset material only once per Init; Init sets it back to
        /// false.
        /// </summary>
        bool finishedInitPaintData;
        bool paintWorked;
        /// <summary>
        /// Gates OnDrag. It is cleared when a drag starts, set again only for unlocked items, and
        /// cleared again after an accessory drop, so pending move-back coroutines are not
        /// interrupted by further drag events.
        /// </summary>
        bool mIsCanDrag = true;
        bool isChangePattern;
        bool isChangeShape;
        /// <summary>
        /// Subscribes the handlers for init, icon, selection, refresh and material signals. It also
        /// finds the UI camera by tag and the two star particles by name, and hides all three
        /// markers until InitLoackStatus sets them.
        /// </summary>
        protected override void OnRegister()
        {
            base.OnRegister();
            makeupItemInitSignal.AddListener(Init);
            resultIconSignal.AddListener(InitIcon);
            itemSelectSignal.AddListener(ItemButtonSelectedEvent);
            refreshRvSignal.AddListener(InitLoackStatus);
            resultMaterialSignal.AddListener(resultMaterial);
            mUICamera = GameObject.FindWithTag("UICamera").GetComponent<Camera>();

            mParticleStar01 = GameObject.Find("Particle_nail_star_001");
            mParticleStar02 = GameObject.Find("Particle_nail_star_002");
            mLockekObj.SetActive(false);
            mGetFreeObj.SetActive(false);
            mSelectObj.SetActive(false);
        }

        /// <summary>
        /// Handles material results. A result for this polish asset dispatches the makeup setup
        /// with the first material's main texture, and nothing happens when that material or
        /// texture is missing. A result in any other category clears isDownMaterial regardless of
        /// asset id, which releases the coroutines waiting on it.
        /// </summary>
        private void resultMaterial(TallenorAssetData pAssetData)
        {
            if (pAssetData.targetCategoryType == AssetCategoryType.Nail_Polish)
            {
                if (pAssetData.targetAssetId != makeupAssetData.targetAssetId) return;
                if (pAssetData.targetMats[0] == null || pAssetData.targetMats[0].mainTexture == null)
                {
                    return;
                }
                targetTexture = (Texture2D)pAssetData.targetMats[0].mainTexture;
                makeupSetupSignal.Dispatch(makeupAssetData.targetCategoryType, targetTexture);
            }
            else
            {
                isDownMaterial = false;
            }
        }
        /// <summary>
        /// Reports the category as finished before removing every listener that OnRegister added,
        /// then lets the base class unregister.
        /// </summary>
        protected override void OnUnRegister()
        {
            getFreeEffect = null;
            itemInitFinishedSigal.Dispatch(makeupAssetData.targetCategoryType);
            makeupItemInitSignal.RemoveListener(Init);
            resultIconSignal.RemoveListener(InitIcon);
            itemSelectSignal.RemoveListener(ItemButtonSelectedEvent);
            refreshRvSignal.RemoveListener(InitLoackStatus);
            resultMaterialSignal.RemoveListener(resultMaterial);
            base.OnUnRegister();
        }

        /// <summary>
        /// Shows the category tooltip while the button is held and hides it (category None) on
        /// release.
        /// </summary>
        protected override void OnButtonPress(bool press)
        {
            base.OnButtonPress(press);
            if (press)
                showToolTipSignal.Dispatch(makeupAssetData.targetCategoryType, true);
            else
                showToolTipSignal.Dispatch(AssetCategoryType.None, false);
        }

        /// <summary>
        /// Requests this asset's material once. For polish, the answer reaches resultMaterial,
        /// which forwards the texture to the makeup setup.
        /// </summary>
        void InitPaintData()
        {
            if (finishedInitPaintData)
                return;
            finishedInitPaintData = true;
            requestAssetMaterialSignal.Dispatch(makeupAssetData);
        }

        [Inject] public GameMakeupController makeupController { get; set; }

        /// <summary>
        /// Collects every skinned mesh under the character whose object name contains "nail_nail"
        /// and passes it to the makeup controller with a running index (0, 1, 2 …). OnDrag later
        /// pairs that index with mNailKits. The character's scale is set to one during the scan and
        /// restored afterwards. If no mesh matches, the flag stays false and the next call scans
        /// again.
        /// </summary>
        void Init()
        {
            if (!initMakeupTargetCharacter)
            {
                Vector3 pScale = dressController.mCharacterTrans.localScale;
                dressController.mCharacterTrans.localScale = Vector3.one;
                SkinnedMeshRenderer[] meshs = dressController.mCharacterTrans.GetComponentsInChildren<SkinnedMeshRenderer>();
                int tIndex = 0;
                foreach (SkinnedMeshRenderer tMesh in meshs)
                {
                    if (tMesh.gameObject.name.Contains("nail_nail"))
                    {
                        initMakeupTargetCharacter = true;
                        makeupController.SetNailsTarget(tMesh.transform, tIndex);
                        tIndex++;
                    }
                }
                dressController.mCharacterTrans.localScale = pScale;
                capsuleCollider = dressController.mCharacterTrans.GetComponent<CapsuleCollider>();
            }
            // Cleared on every call so the following InitPaintData re-requests the material.
            finishedInitPaintData = false;
        }

        /// <summary>
        /// Shows the second icon as the drag image, rotated 45 degrees. It returns without change
        /// when the asset has fewer than two icons or the second is null. OnEndDrag restores the
        /// first icon at zero rotation.
        /// </summary>
        void InitIcon()
        {
            if (makeupAssetData.targetIcons.Length < 2 || makeupAssetData.targetIcons[1] == null)
            {
                return;
            }
            Texture2D tTexture = makeupAssetData.targetIcons[1];
            Sprite tSprite = Sprite.Create(tTexture, new Rect(0, 0, tTexture.width, tTexture.height), Vector2.zero);
            mTargetImage.sprite = tSprite;
            mTargetImage.SetNativeSize();
            mTargetImage.transform.localEulerAngles = new Vector3(0, 0, 45);
        }

        /// <summary>
        /// Starts a drag. The button is offset by (45, -45), the category tooltip is shown, and
        /// mIsCanDrag is cleared so OnDrag ignores events until the lock check below allows them.
        /// </summary>
        public override void OnStartDarg(PointerEventData eventData)
        {
            base.OnStartDarg(eventData);
            transform.localPosition += new Vector3(45, -45, 0);
            showToolTipSignal.Dispatch(makeupAssetData.targetCategoryType, true);
            mIsCanDrag = false;

            // A locked item never drags. With an ad ready, the click is logged, RewardResultEvent
            // is subscribed and an ad is requested for this asset id; otherwise the mini store
            // opens. In both cases the button moves back and the drag is ended by the OnDragEnd
            // coroutine.
            if (!mIsUnlocked)
            {
                if (mIsRvReady)
                {
                    pluginManager.ButtonRvClickedRecord(makeupAssetData.targetCategoryType, makeupAssetData.targetIndex);
                    rewardAdResultSignal.AddListener(RewardResultEvent);
                    requestRvSignal.Dispatch(new GameElementData(GameElementType.Item, makeupAssetData.targetAssetId));
                    showToolTipSignal.Dispatch(AssetCategoryType.None, true);
                    StartCoroutine(OnDragEnd(eventData));
                }
                else
                {
                    showMiniStoreSignal.Dispatch(false);
                    showToolTipSignal.Dispatch(AssetCategoryType.None, true);
                    StartCoroutine(OnDragEnd(eventData));
                }
                return;
            }
            else
            {
                mIsCanDrag = true;
                // For polish, each drag start re-scans the nail meshes, requests the paint
                // material, switches to the angled drag icon and resets paintWorked.
                if (makeupAssetData.targetCategoryType == AssetCategoryType.Nail_Polish)
                {
                    Init();
                    InitPaintData();
                    InitIcon();
                    paintWorked = false;
                }
            }
        }

        IEnumerator CreateNailPolish()
        {
            foreach (NailColliderObject tItem in CCCollider.GetComponents<NailColliderObject>(Camera.main, CCTool.GetUIToScreenPos(collider.transform.position)))
            {
                if (tItem.m_NailCategoryType == AssetCategoryType.Nail_Shape)
                {
                    if (gameData.getCurPolishId(tItem.gameObject.name) == makeupAssetData.targetAssetId)
                        continue;
                    mCurAssetData = dressController.mCurCharacterController.GetDressupStatusRef(gameData.getNailNailCategoryType(tItem.gameObject.name));
                    if (makeupAssetData.targetMats == null)
                    {
                        isDownMaterial = true;
                        requestAssetMaterialSignal.Dispatch(makeupAssetData);
                        while (isDownMaterial && makeupAssetData.targetMats == null)
                        {
                            yield return new WaitForEndOfFrame();
                        }
                        yield return new WaitForEndOfFrame();
                    }
                    for (int i = 0; i < makeupAssetData.targetMats.Length; i++)
                    {
                        while (makeupAssetData.targetMats[i] == null)
                        {
                            yield return new WaitForEndOfFrame();
                        }
                        makeupAssetData.targetMats[i].shader = Shader.Find(makeupAssetData.targetMats[i].shader.name);
                    }
                    if (mCurAssetData.targetMats[0] != null)
                    {
                        Destroy(mCurAssetData.targetMats[0]);
                        mCurAssetData.targetMats[0] = null;
                    }
                    mCurAssetData.targetMats[0] = Instantiate(makeupAssetData.targetMats[0]);
                    mCurAssetData.targetGameObjs[0].GetComponent<SkinnedMeshRenderer>().materials = mCurAssetData.targetMats;

                    Vector3 tScreenPos = Camera.main.WorldToScreenPoint(tItem.transform.position);
                    Vector3 tPos = mUICamera.ScreenToWorldPoint(tScreenPos);
                    mParticleStar01.transform.position = tPos;
                    mParticleStar01.GetComponent<ParticleSystem>().Play();

                    gameData.setCurPolishId(tItem.gameObject.name, makeupAssetData.targetAssetId);
                }
            }
        }

        /// <summary>
        /// Applies this pattern to the first nail collider under the button whose pattern id
        /// differs. OnDrag starts this coroutine on every drag event, so isChangePattern makes
        /// later instances break out while one is still running.
        /// </summary>
        IEnumerator CreateNailPattern()
        {
            foreach (NailColliderObject tItem in CCCollider.GetComponents<NailColliderObject>(Camera.main, CCTool.GetUIToScreenPos(transform.position)))
            {
                if (isChangePattern)
                    break;
                if (tItem.m_NailCategoryType == AssetCategoryType.Nail_Shape)
                {
                    if (gameData.getCurPatternId(tItem.gameObject.name) != makeupAssetData.targetAssetId)
                    {
                        isChangePattern = true;
                        mCurAssetData = dressController.mCurCharacterController.GetDressupStatusRef(gameData.getNailNailCategoryType(tItem.gameObject.name));
                        // When materials are not loaded yet, they are requested and the loop waits
                        // each frame until they arrive or a material result clears isDownMaterial.
                        if (makeupAssetData.targetMats == null)
                        {
                            isDownMaterial = true;
                            requestAssetMaterialSignal.Dispatch(makeupAssetData);
                            while (isDownMaterial && makeupAssetData.targetMats == null)
                            {
                                yield return new WaitForEndOfFrame();
                            }
                        }
                        // Every pattern material gets its shader re-resolved by name and is
                        // copied, so the nail receives its own instance rather than the shared
                        // asset material.
                        Material[] tMats = new Material[makeupAssetData.targetMats.Length];
                        for (int i = 0; i < makeupAssetData.targetMats.Length; i++)
                        {
                            while (makeupAssetData.targetMats[i] == null)
                            {
                                yield return new WaitForEndOfFrame();
                            }
                            makeupAssetData.targetMats[i].shader = Shader.Find(makeupAssetData.targetMats[i].shader.name);
                            tMats[i] = Instantiate(makeupAssetData.targetMats[i]);
                        }
                        // The old pattern material in slot 1 of the nail's data is destroyed
                        // before it is replaced.
                        if (mCurAssetData.targetMats.Length >= 2 && mCurAssetData.targetMats[1] != null)
                        {
                            Destroy(mCurAssetData.targetMats[1]);
                            mCurAssetData.targetMats[1] = null;
                        }
                        // The nail renderer ends up with exactly two materials: its current first
                        // material (the polish) in slot 0 and a copy of the first pattern material
                        // in slot 1. The dressup data is updated to match.
                        Material[] tMaterials = new Material[2];
                        tMaterials[0] = mCurAssetData.targetGameObjs[0].GetComponent<SkinnedMeshRenderer>().material;
                        tMaterials[1] = tMats[0];

                        mCurAssetData.targetGameObjs[0].GetComponent<SkinnedMeshRenderer>().materials = tMaterials;
                        mCurAssetData.targetSMRs = mCurAssetData.targetGameObjs[0].GetComponents<SkinnedMeshRenderer>();
                        mCurAssetData.targetMats = tMaterials;

                        Vector3 tScreenPos = Camera.main.WorldToScreenPoint(tItem.transform.position);
                        Vector3 tPos = mUICamera.ScreenToWorldPoint(tScreenPos);
                        mParticleStar01.transform.position = tPos;
                        mParticleStar01.GetComponent<ParticleSystem>().Play();
                        // The item with id "nail_nailpattern_item_000" plays the cancel sound;
                        // every other pattern plays the add sound.
                        if (makeupAssetData.targetAssetId == "nail_nailpattern_item_000")
                            soundManager.PlaySound(CustomSoundMapping.Map.NailCancle, SoundLayer.Main, false);
                        else
                            soundManager.PlaySound(CustomSoundMapping.Map.NailAdd, SoundLayer.Main, false);

                        // Stores the pattern id under the nail's object name so the same pattern
                        // is not applied again, then releases the guard for the next drag event.
                        gameData.setCurPatternId(tItem.gameObject.name, makeupAssetData.targetAssetId);
                        isChangePattern = false;
                    }
                }
            }
        }

        /// <summary>
        /// Swaps the nail model for the first matching collider whose stored shape differs from the
        /// model that GameData maps for this asset and nail. isChangeShape stops overlapping runs
        /// while the new cloth loads.
        /// </summary>
        IEnumerator CreateNailShape()
        {
            foreach (NailColliderObject tItem in CCCollider.GetComponents<NailColliderObject>(Camera.main, CCTool.GetUIToScreenPos(transform.position)))
            {
                if (isChangeShape)
                    break;
                if (tItem.m_NailCategoryType == makeupAssetData.targetCategoryType)
                {
                    if (gameData.getCurShapeId(tItem.gameObject.name) == gameData.getNailNailModel(makeupAssetData.targetAssetId, tItem.gameObject.name))
                        continue;
                    isChangeShape = true;
                    TallenorAssetData tCurAssetData = dressController.mCurCharacterController.GetDressupStatusRef(gameData.getNailNailCategoryType(tItem.gameObject.name));
                    // Copies of the nail's current materials are made before the model swap, so
                    // polish and pattern can be carried onto the new mesh.
                    Material[] tCurMats = tCurAssetData.targetGameObjs[0].GetComponent<SkinnedMeshRenderer>().materials;
                    Material[] tMaterials = new Material[tCurMats.Length];
                    for (int i = 0; i < tCurMats.Length; i++)
                    {
                        tMaterials[i] = Instantiate(tCurMats[i]);
                    }

                    Vector3 tScreenPos = Camera.main.WorldToScreenPoint(tItem.transform.position);
                    Vector3 tPos = mUICamera.ScreenToWorldPoint(tScreenPos);
                    mParticleStar01.transform.position = tPos;
                    mParticleStar01.GetComponent<ParticleSystem>().Play();
                    // The item with id "nail_nailshape_item_001" plays the cancel sound; every
                    // other shape plays the add sound.
                    if (makeupAssetData.targetAssetId == "nail_nailshape_item_001")
                        soundManager.PlaySound(CustomSoundMapping.Map.NailCancle, SoundLayer.Main, false);
                    else
                        soundManager.PlaySound(CustomSoundMapping.Map.NailAdd, SoundLayer.Main, false);

                    // Requests the new nail model and waits one frame at a time until the
                    // character reports all clothes ready.
                    dressController.mCurCharacterController.RequestNewClothByClothAssetData(gameData.getNailNailModel(makeupAssetData.targetAssetId, tItem.gameObject.name));
                    while (!dressController.mCurCharacterController.IsAllClothReady)
                    {
                        yield return new WaitForEndOfFrame();
                    }
                    // The dressup reference is fetched again because the swap may have replaced
                    // it. The materials it came with are destroyed and the copies made before the
                    // swap take their place.
                    tCurAssetData = dressController.mCurCharacterController.GetDressupStatusRef(gameData.getNailNailCategoryType(tItem.gameObject.name));
                    foreach (Material mat in tCurAssetData.targetMats)
                        Destroy(mat);
                    tCurAssetData.targetMats = tMaterials;
                    tCurAssetData.targetGameObjs[0].GetComponent<SkinnedMeshRenderer>().materials = tMaterials;

                    gameData.setCurShapeId(tItem.gameObject.name, gameData.getNailNailModel(makeupAssetData.targetAssetId, tItem.gameObject.name));
                    isChangeShape = false;
                }
            }
        }

        /// <summary>
        /// Runs on each pointer move. It only acts while mIsCanDrag is true, and it checks the flag
        /// again after the base handler. It also returns unless the base class's current move type
        /// is its default drag type. After the base handler the button is offset by (-45, 45),
        /// undoing the shift made at drag start, and then the action for the asset's category runs.
        /// </summary>
        public override void OnDrag(PointerEventData eventData)
        {
            if (mIsCanDrag == false)
                return;
            base.OnDrag(eventData);
            if (mIsCanDrag == false)
                return;
            if (m_DefaultDragType != CurMoveType)
                return;
            transform.localPosition += new Vector3(-45, 45, 0);
            switch (makeupAssetData.targetCategoryType)
            {
                // Converts the collider's UI position to a screen point and casts a main-camera
                // ray from it against each nail target's MeshCollider. A hit paints the kit with
                // the same index at the hit's texture coordinate; a miss calls PaintEnd on that
                // kit. This relies on Init having registered the targets in the same order as
                // mNailKits.
                case AssetCategoryType.Nail_Polish:
                    Vector3 tCurScreenPos = mUICamera.WorldToScreenPoint(collider.transform.position);
                    Ray tCurRay = Camera.main.ScreenPointToRay(tCurScreenPos);
                    MeshCollider[] tNailCollider = new MeshCollider[makeupController.NailTargets.Length];
                    for (int i = 0; i < makeupController.NailTargets.Length; i++)
                    {
                        tNailCollider[i] = makeupController.NailTargets[i].GetComponent<MeshCollider>();
                    }
                    RaycastHit hit;
                    for (int i = 0; i < tNailCollider.Length; i++)
                    {
                        if (tNailCollider[i].Raycast(tCurRay, out hit, Mathf.Infinity))
                        {
                            makeupController.mNailKits[i].Paint(hit.textureCoord);
                            paintWorked = true;
                        }
                        else
                        {
                            makeupController.mNailKits[i].PaintEnd();
                        }
                    }
                    break;
                case AssetCategoryType.Nail_Pattern:
                    // While a material request is pending, no further pattern coroutines are
                    // started.
                    if (isDownMaterial)
                        break;
                    StartCoroutine(CreateNailPattern());
                    break;
                case AssetCategoryType.Nail_Shape:
                    StartCoroutine(CreateNailShape());
                    break;
                case AssetCategoryType.Nail_Ring:
                    // For each ring collider under the button whose stored ring differs from this
                    // asset, all mesh children under both the left and right ring anchors are
                    // removed before the new ring is applied.
                    foreach (NailColliderObject tItem in CCCollider.GetComponents<NailColliderObject>(Camera.main, CCTool.GetUIToScreenPos(transform.position)))
                    {
                        if (tItem.m_NailCategoryType == makeupAssetData.targetCategoryType)
                        {
                            if (gameData.getCurRingId(tItem.gameObject.name) == makeupAssetData.targetAssetId)
                                continue;
                            NailRingObject tObject = tItem.GetComponent<NailRingObject>();
                            foreach (MeshRenderer meshRenderer in tObject.m_LeftRingObj.GetComponentsInChildren<MeshRenderer>())
                            {
                                Destroy(meshRenderer.gameObject);
                            }
                            foreach (MeshRenderer meshRenderer in tObject.m_RightRingObj.GetComponentsInChildren<MeshRenderer>())
                            {
                                Destroy(meshRenderer.gameObject);
                            }
                            Vector3 tScreenPos = Camera.main.WorldToScreenPoint(tItem.transform.position);
                            Vector3 tPos = mUICamera.ScreenToWorldPoint(tScreenPos);
                            mParticleStar01.transform.position = tPos;
                            mParticleStar01.GetComponent<ParticleSystem>().Play();

                            // The ring id is recorded before the branch below, so the remove item
                            // "nail_ring_item_000" is stored too.
                            gameData.setCurRingId(tItem.gameObject.name, makeupAssetData.targetAssetId);
                            // The remove item plays the cancel sound and breaks out of the
                            // collider loop, leaving both anchors empty and skipping any other
                            // colliders hit.
                            if (makeupAssetData.targetAssetId == "nail_ring_item_000")
                            {
                                soundManager.PlaySound(CustomSoundMapping.Map.NailCancle, SoundLayer.Main, false);
                                break;
                            }
                            else
                                soundManager.PlaySound(CustomSoundMapping.Map.NailAdd, SoundLayer.Main, false);
                            // The left copy is mirrored with an X scale of -1. Its scale is then
                            // multiplied by a factor chosen by collider name; for example,
                            // ring_collider01 gives (-1, 1, 1) × 1.15 = (-1.15, 1.15, 1.15). Any
                            // other collider name keeps the base scale.
                            GameObject tModel = CCLoad.LoadGameObject(gameData.getNailRingModel(makeupAssetData.targetAssetId), tObject.m_LeftRingObj.transform);
                            tModel.transform.localEulerAngles = Vector3.zero;
                            tModel.transform.localScale = new Vector3(-1, 1, 1);
                            switch (tItem.gameObject.name)
                            {
                                case "ring_collider01":
                                    tModel.transform.localScale = tModel.transform.localScale * 1.15f;
                                    break;
                                case "ring_collider02":
                                    tModel.transform.localScale = tModel.transform.localScale * 1.19f;
                                    break;
                                case "ring_collider03":
                                    tModel.transform.localScale = tModel.transform.localScale * 1.10923f;
                                    break;
                                case "ring_collider04":
                                    tModel.transform.localScale = tModel.transform.localScale * 1.02194f;
                                    break;
                                case "ring_collider05":
                                    tModel.transform.localScale = tModel.transform.localScale * 0.77439f;
                                    break;
                            }
                            // The right copy uses the same per-collider factors but without
                            // mirroring; for example, ring_collider05 gives (1, 1, 1) × 0.77439.
                            tModel = CCLoad.LoadGameObject(gameData.getNailRingModel(makeupAssetData.targetAssetId), tObject.m_RightRingObj.transform);
                            tModel.transform.localEulerAngles = Vector3.zero;
                            tModel.transform.localScale = new Vector3(1, 1, 1);
                            switch (tItem.gameObject.name)
                            {
                                case "ring_collider01":
                                    tModel.transform.localScale = tModel.transform.localScale * 1.15f;
                                    break;
                                case "ring_collider02":
                                    tModel.transform.localScale = tModel.transform.localScale * 1.19f;
                                    break;
                                case "ring_collider03":
                                    tModel.transform.localScale = tModel.transform.localScale * 1.10923f;
                                    break;
                                case "ring_collider04":
                                    tModel.transform.localScale = tModel.transform.localScale * 1.02194f;
                                    break;
                                case "ring_collider05":
                                    tModel.transform.localScale = tModel.transform.localScale * 0.77439f;
                                    break;
                            }
                        }
                    }
                    break;
                // The character has a single accessory id in GameData. A drop on an accessory
                // collider swaps it only when the id differs: the item "nail_accessories_item_000"
                // removes the current accessory and any other item requests its own. After any hit
                // the drag stops and the button moves back, even when the same accessory is
                // already worn.
                case AssetCategoryType.Nail_Accessories:
                    Debug.DrawLine(Camera.main.transform.localPosition, CCTool.GetUIToScreenPos(transform.position), Color.red);
                    foreach (NailColliderObject tItem in CCCollider.GetComponents<NailColliderObject>(Camera.main, CCTool.GetUIToScreenPos(transform.position)))
                    {
                        if (tItem.m_NailCategoryType == makeupAssetData.targetCategoryType)
                        {
                            Vector3 tScreenPos = Camera.main.WorldToScreenPoint(tItem.transform.position);
                            Vector3 tPos = mUICamera.ScreenToWorldPoint(tScreenPos);
                            if (gameData.CurAccessoriesId != makeupAssetData.targetAssetId)
                            {
                                mParticleStar02.transform.position = tPos;
                                mParticleStar02.GetComponent<ParticleSystem>().Play();
                                if (makeupAssetData.targetAssetId == "nail_accessories_item_000")
                                {
                                    soundManager.PlaySound(CustomSoundMapping.Map.NailCancle, SoundLayer.Main, false);
                                    dressController.mCurCharacterController.RemoveClothByClothAssetData(gameData.CurAccessoriesId);
                                }
                                else
                                {
                                    soundManager.PlaySound(CustomSoundMapping.Map.NailAdd, SoundLayer.Main, false);
                                    dressController.mCurCharacterController.RequestNewClothByClothAssetData(makeupAssetData);
                                }
                                gameData.CurAccessoriesId = makeupAssetData.targetAssetId;
                            }
                            mIsCanDrag = false;
                            StartCoroutine(OnDragEnd(eventData));
                        }
                    }
                    break;
            }
        }
        /// <summary>
        /// Re-enables dragging, hides the tooltip, and for polish restores the first icon with zero
        /// rotation. If nail targets were registered, it cleans the makeup controller and clears
        /// the flag so the next drag scans again, then lets the base class finish the drag.
        /// </summary>
        public override void OnEndDrag(PointerEventData eventData)
        {
            mIsCanDrag = true;
            showToolTipSignal.Dispatch(AssetCategoryType.None, false);
            if (makeupAssetData.targetCategoryType == AssetCategoryType.Nail_Polish && makeupAssetData.targetIcons[0] != null)
            {
                Texture2D tTexture = makeupAssetData.targetIcons[0];
                Sprite tSprite = Sprite.Create(tTexture, new Rect(0, 0, tTexture.width, tTexture.height), Vector2.zero);
                mTargetImage.sprite = tSprite;
                mTargetImage.SetNativeSize();
                mTargetImage.transform.localEulerAngles = Vector3.zero;
            }
            if (initMakeupTargetCharacter)
            {
                makeupController.Clean();
                initMakeupTargetCharacter = false;
            }
            base.OnEndDrag(eventData);
        }

        /// <summary>
        /// Waits for the base class's move-back animation to finish, then ends the drag. The locked
        /// and accessory paths use this to close a drag themselves.
        /// </summary>
        IEnumerator OnDragEnd(PointerEventData eventData)
        {
            yield return StartCoroutine(IMoveBack());
            OnEndDrag(eventData);
        }

        /// <summary>
        /// Binds the button to the asset from the first init signal, computes its lock state and
        /// requests its icon. The listener is removed straight away, so later init signals do not
        /// rebind this button.
        /// </summary>
        void Init(TallenorAssetData pTargetTallenorAssetData)
        {
            makeupAssetData = pTargetTallenorAssetData;
            InitLoackStatus();
            requestIconSignal.Dispatch(makeupAssetData);
            makeupItemInitSignal.RemoveListener(Init);
        }

        /// <summary>
        /// Accepts only the icon result for this asset. It shows the first icon, sets the selected
        /// marker and reports the category as initialised, then unsubscribes so the icon is set
        /// only once.
        /// </summary>
        void InitIcon(TallenorAssetData pData)
        {
            if (pData.targetAssetId != makeupAssetData.targetAssetId) return;
            Texture2D tTexture = pData.targetIcons[0];
            Sprite tSprite = Sprite.Create(tTexture, new Rect(0, 0, tTexture.width, tTexture.height), Vector2.zero);
            mTargetImage.sprite = tSprite;
            mTargetImage.SetNativeSize();
            InitButtonSelectStatus();
            itemInitFinishedSigal.Dispatch(makeupAssetData.targetCategoryType);
            resultIconSignal.RemoveListener(InitIcon);
        }

        /// <summary>
        /// Marks the button selected when the character's current item in this category has the
        /// same asset id. It does nothing when there is no character controller or no current item
        /// in the category.
        /// </summary>
        void InitButtonSelectStatus()
        {
            if (dressController.mCurCharacterController == null)
                return;
            TallenorAssetData tCurAssetData = dressController.mCurCharacterController.GetDressupStatusRef(makeupAssetData.targetCategoryType);
            if (tCurAssetData == null)
                return;
            mIsSelect = (dressController.mCurCharacterController.GetDressupStatusRef(makeupAssetData.targetCategoryType).targetAssetId == makeupAssetData.targetAssetId);
            mSelectObj.SetActive(mIsSelect);
        }
        /// <summary>
        /// Recomputes the lock and get-free markers. This runs at init and again whenever a refresh
        /// signal is dispatched, for example after an ad result.
        /// </summary>
        void InitLoackStatus()
        {
            string tProductBundleIdentifier = gameData.GetProductBundleIdentifier(targetProductId);

            // An item with lockDefault false is always unlocked. Otherwise it is unlocked if the
            // product is owned, the asset was earned by an ad, or it is a default dress. Example:
            // locked by default, not owned, not earned, not default, and an ad is ready: the lock
            // marker is hidden and the get-free marker is shown.
            mIsUnlocked = makeupAssetData.lockDefault ? (inventoryStateModel.HasItem(tProductBundleIdentifier)
                        || gameData.GetExistRvButtonData(makeupAssetData.targetAssetId) || gameData.IsDefaultDress(makeupAssetData.targetAssetId)) : true;
            if (!mIsUnlocked)
            {
                mIsRvReady = rewardedAds.IsAdReady();
                if (mIsRvReady)
                    pluginManager.ButtonRvAvailableRecord(makeupAssetData.targetCategoryType, makeupAssetData.targetIndex);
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
        /// Handles the ad result for this asset only; results for other keys leave the listener
        /// attached. On success it spawns the reward effect under the button, scaled to 160 × 130,
        /// and records the asset as earned. Success or not, it dispatches a refresh so lock states
        /// are recomputed, then unsubscribes the listener added at drag start.
        /// </summary>
        void RewardResultEvent(bool pResult, GameElementData pData)
        {
            if (pData.key != makeupAssetData.targetAssetId) return;
            if (pResult)
            {
                if (getFreeEffect != null)
                {
                    GameObject tEffect = Instantiate(getFreeEffect);
                    tEffect.transform.SetParent(transform);
                    tEffect.transform.localPosition = Vector3.zero;
                    tEffect.transform.localEulerAngles = Vector3.zero;
                    tEffect.transform.localScale = new Vector3(160f, 130f, 1f);
                }

                gameData.AddRvGetButtonDatas(makeupAssetData.targetAssetId);
            }
            refreshRvSignal.Dispatch();
            rewardAdResultSignal.RemoveListener(RewardResultEvent);
        }

        /// <summary>
        /// Reacts to selections within the same category only. The selected marker follows whether
        /// the chosen id is this asset's, and the selected button dispatches the category-over
        /// signal.
        /// </summary>
        void ItemButtonSelectedEvent(TallenorAssetData pTargetAssetData)
        {
            if (pTargetAssetData.targetCategoryType != makeupAssetData.targetCategoryType) return;
            mIsSelect = (pTargetAssetData.targetAssetId == makeupAssetData.targetAssetId);
            mSelectObj.SetActive(mIsSelect);
            if (mIsSelect) categoryOverSignal.Dispatch(makeupAssetData.targetCategoryType);
        }
    }
}
