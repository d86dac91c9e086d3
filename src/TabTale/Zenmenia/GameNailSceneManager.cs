  /*
   * Sets up and tears down the nail scene around the shared character. OnRegister disables
   * multi-touch, starts room music, fixes the camera pose, subscribes to signals, resets the
   * makeup score and starts two coroutines: one builds the hand-outfit character and one reports
   * scene entry to pluginManager once the scene transition ends. When the load-finished signal
   * arrives, showAnimator drives the intro animation and then requests the nail UI categories.
   * Category signals move the camera or add score. OnUnRegister undoes all of this: it restores
   * the character's scale, mesh visibility and active state, removes listeners, ends duration
   * reporting and re-enables multi-touch.
   */
  using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using strange.extensions.context.impl;
namespace TabTale.Zenmenia
{
    public class GameNailSceneManager : GameView
    {
        /// <summary>
        /// Assigned to the character's Animator in InitCharacter and cleared again in OnUnRegister.
        /// </summary>
        public RuntimeAnimatorController targetAnimController;
        /// <summary>
        /// Fixed to Nail; every lock check and pluginManager call in this class passes it.
        /// </summary>
        GameSceneID curSceneID = GameSceneID.Nail;
        Animator characterAnimator;
        GameCharacterController characterController;
        Camera mMainCamera;
        Transform mCharacterTrans;
        /// <summary>
        /// Filled in InitCharacter only when dressController.mCharacterTrans is non-null, after all
        /// clothes are ready.
        /// </summary>
        SkinnedMeshRenderer[] mSkinnedMeshRenders;
        /// <summary>
        /// Scale captured before the scene changes anything, written back on unregister.
        /// </summary>
        Vector3 mOrignCharacteLocalScale;
        int recordAnimIndex;

        bool animChanged;
        float animDuration;

        /// <summary>
        /// The character's activeSelf before InitCharacter forced it on, so OnUnRegister can put it
        /// back.
        /// </summary>
        bool characterActiveStatus;

        #region Dependencyd Inject
        [Inject]
        public GamePlayerDressController dressController { get; set; }

        [Inject]
        public GameMainController mainController { get; set; }

        [Inject]
        public DragGestureSignal dragGestureSignal { get; set; }

        [Inject]
        public CreateUICategorySignal createUICategorySignal { get; set; }

        [Inject]
        public CreateNailUICategoryItemsSignal createUICategoryItemsSignal { get; set; }

        [Inject]
        public GameData gameData { get; set; }

        [Inject]
        public RequestPlayAnimSignal requestAnimSignal { get; set; }

        [Inject]
        public GameDesignSkinColorByTextureSignal designSkinColorSignal { get; set; }

        [Inject]
        public GameDelayLoadLevelSignal delayLoadLevelSignal { get; set; }

        [Inject]
        public ShowOrHideToolTipSignal showToolTipSignal { get; set; }

        [Inject]
        public SpaCategoryOverSignal categoryOverSignal { get; set; }

        [Inject]
        public GameRecordStateModel recordStateModel { get; set; }

        [Inject]
        public SoundManager soundManager { get; set; }

        [Inject]
        public GamePluginManager pluginManager { get; set; }

        [Inject]
        public GameLoadLevelFinishedSignal gameLoadLevelFinishedSignal { get; set; }

        [Inject]
        public GameLoadLevelSignal loadLevelSignal { get; set; }

        [Inject]
        public GameCommonNameButtonSignal nameButtonSignal { get; set; }

        #endregion

        protected override void OnRegister ()
        {
            base.OnRegister ();
            // Turned back on at the end of OnUnRegister.
            Input.multiTouchEnabled = false;
            soundManager.StopSoundLayer (SoundLayer.Music);
            soundManager.PlaySound (CustomSoundMapping.Map.RoomBgMusic, SoundLayer.Music, true);
            // Paired with Dispatch(false) at the end of InitCharacter, so the delay lasts exactly
            // as long as character setup.
            delayLoadLevelSignal.Dispatch (true);
            mMainCamera = Camera.main;
            // Starting pose only; OnUICategoryItemsCreateEvent later tweens the position per
            // category.
            mMainCamera.transform.localPosition = new Vector3 (0.032f, 1.66f, 0.4f);
            mMainCamera.transform.localEulerAngles = new Vector3 (0f, -180f, 10f);
            mMainCamera.transform.localScale = Vector3.one;
            nameButtonSignal.AddListener (ProcessNameButtonClicks);
            dragGestureSignal.AddListener (ProcessDragGesture);
            createUICategoryItemsSignal.AddListener (OnUICategoryItemsCreateEvent);
            categoryOverSignal.AddListener (CategoryOverEvent);
            gameLoadLevelFinishedSignal.AddListener (loadLevelFinished);

            // Reset on every entry so CategoryOverEvent counts score from zero and no category
            // stays marked done from a previous visit.
            gameData.MakeUpScore = 0;
            gameData.listMakeupOverCategory = new List<AssetCategoryType> ();

            // Both coroutines run side by side; neither waits for the other.
            StartCoroutine (InitCharacter ());
            StartCoroutine (StartSceneDurationFlurry ());
        }

        void OnApplicationFocus (bool focus)
        {
            // Fires only when focus is lost, not when it returns.
            if (!focus) {
                pluginManager.StartAppCloseFlurry (mainController.GetSceneIsLocked (curSceneID), curSceneID, false);
            }
        }

        void OnApplicationQuit ()
        {
            pluginManager.StartAppCloseFlurry (mainController.GetSceneIsLocked (curSceneID), curSceneID, false);
        }

        IEnumerator StartSceneDurationFlurry ()
        {
            // Polls once per frame until the main controller reports the transition finished.
            while (!mainController.SceneTranstionFinished) {
                yield return new WaitForEndOfFrame ();
            }
            pluginManager.StartSceneEntryFlurry (mainController.GetSceneIsLocked (curSceneID), GameSceneID.None, false);
            if (mainController.GetSceneIsLocked (curSceneID)) {
                pluginManager.RecordSecondFlowSceneEntry (true, curSceneID, 2);
                pluginManager.RecordSceneEntryTimesFlurry (true, curSceneID);
                pluginManager.StartCurSceneDurationFlurry (true, curSceneID);
                // Started by string name so OnUnRegister can stop it with StopCoroutine by the
                // same name.
                StartCoroutine ("waitSceneUnlock");
            } else {
                pluginManager.RecordSecondFlowSceneEntry (false, curSceneID, 2);
                pluginManager.RecordSceneEntryTimesFlurry (false, curSceneID);
                pluginManager.StartCurSceneDurationFlurry (false, curSceneID);
            }
        }

        IEnumerator waitSceneUnlock ()
        {
            // Polls the lock each frame; once the scene unlocks, duration reporting is switched
            // exactly once.
            while (mainController.GetSceneIsLocked (curSceneID)) {
                yield return new WaitForEndOfFrame ();
            }
            pluginManager.ChangeCurSceneDurationFlurry (curSceneID);
        }

        protected override void OnDestroy ()
        {
            base.OnDestroy ();
        }

        /// <summary>
        /// pStatus true deactivates and false activates every renderer whose object name contains
        /// pName as a substring, so "hand" matches any name with "hand" in it; null entries are
        /// skipped.
        /// </summary>
        void HideTargetSkinnedMeshRenders (string pName, bool pStatus)
        {
            for (int i = 0; i < mSkinnedMeshRenders.Length; i++) {
                if (mSkinnedMeshRenders [i] != null) {
                    if (mSkinnedMeshRenders [i].name.Contains (pName))
                        mSkinnedMeshRenders [i].gameObject.SetActive (!pStatus);
                }
            }
        }

        protected override void OnUnRegister ()
        {
            mMainCamera = null;
            mCharacterTrans = null;
            characterAnimator.runtimeAnimatorController = null;
            targetAnimController = null;
            showToolTipSignal.Dispatch (AssetCategoryType.None, false);
            // Runs only if the character still exists: body, top and dress meshes are shown again,
            // hand meshes hidden, and the active state restored.
            if (dressController.mCharacterTrans != null) {
                dressController.mCharacterTrans.localScale = mOrignCharacteLocalScale;
                HideTargetSkinnedMeshRenders ("body", false);
                HideTargetSkinnedMeshRenders ("top", false);
                HideTargetSkinnedMeshRenders ("dress", false);
                HideTargetSkinnedMeshRenders ("hand", true);
                dressController.mCharacterTrans.gameObject.SetActive (characterActiveStatus);
            }
            recordStateModel.SetFirstEnteredScene (GameSceneID.Nail, false);
            gameData.listTipCategoryDatas.Clear ();

            categoryOverSignal.RemoveListener (CategoryOverEvent);
            dragGestureSignal.RemoveListener (ProcessDragGesture);
            createUICategoryItemsSignal.RemoveListener (OnUICategoryItemsCreateEvent);
            gameLoadLevelFinishedSignal.RemoveListener (loadLevelFinished);
            nameButtonSignal.RemoveListener (ProcessNameButtonClicks);
            gameData.lastSceneUICategoryData = null;

            // Lock state at exit picks the end call; if still locked, the unlock watcher is
            // stopped first so it cannot report after the scene is gone.
            if (mainController.GetSceneIsLocked (curSceneID)) {
                StopCoroutine ("waitSceneUnlock");
                pluginManager.EndCurSceneDurationFlurry (true, curSceneID);
            } else {
                pluginManager.EndCurSceneDurationFlurry (false, curSceneID);
            }
            Input.multiTouchEnabled = true;
            base.OnUnRegister ();
        }

        void loadLevelFinished ()
        {
            StartCoroutine (showAnimator ());
        }

        /// <summary>
        /// Sets IsStart true and polls each frame until layer 0 reaches hand_start, then clears the
        /// flag so the transition is not triggered again, waits two seconds and asks for the Nail
        /// UI categories.
        /// </summary>
        IEnumerator showAnimator ()
        {
            IsStart = true;
            characterAnimator.SetBool ("IsStart", IsStart);
            AnimatorStateInfo animatorInfo = characterAnimator.GetCurrentAnimatorStateInfo (0);
            while (!animatorInfo.IsName ("Base Layer.hand_start")) {
                animatorInfo = characterAnimator.GetCurrentAnimatorStateInfo (0);
                yield return new WaitForEndOfFrame ();
            }
            IsStart = false;
            characterAnimator.SetBool ("IsStart", IsStart);
            yield return new WaitForSeconds (2f);
            createUICategorySignal.Dispatch (GameSceneID.Nail);
        }

        void OnUICategoryItemsCreateEvent (TallenorUICategoryData pTargetData)
        {
            #region //点击部位后移动镜头位置，将目标移动到正中。
            // Cancelling first stops an earlier tween from fighting the new 0.5 s easeOutQuad move
            // when categories are tapped quickly.
            LeanTween.cancel (mMainCamera.gameObject);
            LeanTween.moveLocal (mMainCamera.gameObject, pTargetData.cameraPos, 0.5f).setEase (LeanTweenType.easeOutQuad);
            #endregion
            // Only the first category type is kept, so assetCategoryTypes must hold at least one
            // entry.
            curCategoryType = pTargetData.assetCategoryTypes [0];
            showToolTipSignal.Dispatch (AssetCategoryType.None, false);
        }

        /// <summary>
        /// Mirrors the animator's "IsStart" bool set in showAnimator.
        /// </summary>
        bool IsStart { get; set; }

        void Update ()
        {
        }

        void InitMakeupCategories ()
        {
        }

        AssetCategoryType curCategoryType;
        bool isUGUITouched;
        /// <summary>
        /// Records at drag start whether the touch began on UGUI and clears the flag when the drag
        /// ends; updates change nothing.
        /// </summary>
        void ProcessDragGesture (DragGesture pDragGesture)
        {
            switch (pDragGesture.Phase) {
            case ContinuousGesturePhase.Started:
                isUGUITouched = mainController.IsUGUITouched;
                break;
            case ContinuousGesturePhase.Updated:
                break;
            case ContinuousGesturePhase.Ended:
                isUGUITouched = false;
                break;
            }
        }

        IEnumerator InitCharacter ()
        {
            // Creates the main character and requests the basic hand outfit before any transform
            // is touched.
            characterController = dressController.CreateMainCharacter (true);
            characterController.RequestNewClothByDesign ("model_basic_001_hand_001", false);
            mCharacterTrans = characterController.mCharacterTrans;
            mOrignCharacteLocalScale = mCharacterTrans.localScale;

            dressController.mCharacterRootTrans.localPosition = Vector3.zero;
            dressController.mCharacterRootTrans.localEulerAngles = Vector3.zero;
            mCharacterTrans.localPosition = Vector3.zero;
            mCharacterTrans.localEulerAngles = Vector3.zero;
            // Animator controller is swapped before waiting for clothes, so showAnimator later
            // drives targetAnimController's states.
            characterAnimator = mCharacterTrans.GetComponent<Animator> ();
            characterAnimator.runtimeAnimatorController = targetAnimController;
            // Waits until every requested cloth is loaded, so the renderer list collected next
            // includes them.
            while (!characterController.IsAllClothReady) {
                yield return new WaitForEndOfFrame ();
            }
            if (dressController.mCharacterTrans != null) {
                characterActiveStatus = dressController.mCharacterTrans.gameObject.activeSelf;
                dressController.mCharacterTrans.gameObject.SetActive (true);
                mSkinnedMeshRenders = dressController.mCharacterTrans.GetComponentsInChildren<SkinnedMeshRenderer> ();
            }
            // Hides body, top and dress meshes so the hand outfit is what stays visible.
            HideTargetSkinnedMeshRenders ("body", true);
            HideTargetSkinnedMeshRenders ("top", true);
            HideTargetSkinnedMeshRenders ("dress", true);
            // Stores the hash of the animator state current when setup finishes.
            recordAnimIndex = characterAnimator.GetCurrentAnimatorStateInfo (0).fullPathHash;
            delayLoadLevelSignal.Dispatch (false);
        }

        void CategoryOverEvent (AssetCategoryType pTargetCategory)
        {
            // Each category scores once; repeats return early. Each new one adds 200, clamped to
            // 0..1800: eight categories give 1600, nine give 1800, and a tenth would give 2000,
            // clamped back to 1800.
            if (gameData.listMakeupOverCategory.Contains (pTargetCategory))
                return;
            gameData.listMakeupOverCategory.Add (pTargetCategory);
            gameData.MakeUpScore += 200;
            gameData.MakeUpScore = Mathf.Clamp (gameData.MakeUpScore, 0, 1800);
            UnityEngine.Debug.LogWarning (pTargetCategory + " == " + gameData.MakeUpScore);
        }


        void ProcessNameButtonClicks (string pName)
        {
            // Only "HomeButton" is handled: it marks the entry type, reports the return to map and
            // loads the Map scene; other names are ignored.
            switch (pName) {
            case "HomeButton":
                gameData.ClickEnteySceneType = EnteySceneClickType.From_Other;
                pluginManager.SceneBackToMapFlurry (curSceneID, string.Empty);
                loadLevelSignal.Dispatch (GameSceneID.Map);
                break;
            }
        }
    }
}
