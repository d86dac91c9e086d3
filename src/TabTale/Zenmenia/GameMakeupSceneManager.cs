/*
 * Runs the makeup scene. On registration it sets the music, camera pose and signal listeners, asks
 * for the makeup UI categories, and starts two coroutines: one builds the dressed character and
 * the other reports scene entry and duration through the plugin manager once the scene transition
 * has finished. Picking a category moves the camera and may show a tooltip with an animation,
 * dragging spins the character, and category-over events raise the makeup score. Update plays
 * random idle animations, paused while a tip is shown. OnUnRegister undoes the character, listener
 * and state changes made here.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using strange.extensions.context.api;
using strange.extensions.mediation.impl;

using UnityEngine;
using UnityEngine.UI;
using TabTale;

namespace TabTale.Zenmenia
{
	public class GameMakeupSceneManager : GameView 
	{
		[Inject]
		public GamePlayerDressController dressController { get; set; }
		[Inject]
		public GameMainController mainController { get; set; }
        [Inject]
        public DragGestureSignal dragGestureSignal { get; set; }

        [Inject]
        public CreateUICategorySignal createUICategorySignal { get; set; }
        [Inject]
        public CreateUICategoryItemsSignal createUICategoryItemsSignal { get; set; }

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

        //check first enter
		[Inject]
		public GameRecordStateModel recordStateModel { get; set; }
		[Inject]
		public SoundManager soundManager { get; set; }
        [Inject]
        public GamePluginManager pluginManager { get; set; }
        [Inject]
        public GameCommonNameButtonSignal nameButtonSignal { get; set; }

        [Inject]
        public GameLoadLevelSignal loadLevelSignal { get; set; }
        /// <summary>
        /// Used both as the record-state int key and as the prefix of the logged scene value in
        /// RecordEntryDesignStepFlurry.
        /// </summary>
        private const string sceneEntryString = "Makeup";
        /// <summary>
        /// Put on the character's Animator in InitCharacter; both this reference and the Animator's
        /// controller are set to null on unregister.
        /// </summary>
        public RuntimeAnimatorController targetAnimController;
        private Animator characterAnimator;

        private GameCharacterController characterController;
        private Camera mMainCamera;
        private Transform mCharacterTrans;
        private SkinnedMeshRenderer[] mSkinnedMeshRenders;
        /// <summary>
        /// Scale of the shared character when this scene created it, put back in OnUnRegister.
        /// </summary>
        private Vector3 mOrignCharacteLocalScale;

        private int recordAnimIndex;
        private bool animChanged;
        /// <summary>
        /// Time.time deadline for the next idle-animation check; it starts at 0, so the first
        /// Update with an Animator runs the check at once.
        /// </summary>
        private float animDuration;

        /// <summary>
        /// Active state the shared character object had before InitCharacter forced it on, restored
        /// on unregister.
        /// </summary>
        private bool characterActiveStatus;
        private bool showTips;
        private AssetCategoryType curCategoryType;
        /// <summary>
        /// Taken at drag start, so a whole gesture that began on UI never rotates the character.
        /// </summary>
        private bool isUGUITouched;
        /// <summary>
        /// Scene id used for every lock query and analytics call in this class.
        /// </summary>
        private GameSceneID curSceneID = GameSceneID.MakeUp;
        protected override void OnRegister()
        {
            base.OnRegister();
            soundManager.StopSoundLayer(SoundLayer.Music);
            soundManager.PlaySound(CustomSoundMapping.Map.RoomBgMusic, SoundLayer.Music, true);
            // Holds back level loading until InitCharacter dispatches false once all clothes are
            // ready.
            delayLoadLevelSignal.Dispatch(true);
            mMainCamera = Camera.main;
            mMainCamera.transform.localPosition = new Vector3(-0.09f, 1.46f, 0.59f);
            mMainCamera.transform.localEulerAngles = new Vector3(5, 180, 0);
            mMainCamera.transform.localScale = Vector3.one;
            nameButtonSignal.AddListener(ProcessNameButtonEvent);
            dragGestureSignal.AddListener(ProcessDragGesture);
            createUICategoryItemsSignal.AddListener(OnUICategoryItemsCreateEvent);
            categoryOverSignal.AddListener(CategoryOverEvent);
            // The items listener is added before this dispatch, so any category-items event it
            // leads to reaches OnUICategoryItemsCreateEvent.
            createUICategorySignal.Dispatch(GameSceneID.MakeUp);
            // Score and the list of finished categories start fresh on each entry;
            // CategoryOverEvent needs this list to be non-null.
            gameData.MakeUpScore = 0;
            gameData.listMakeupOverCategory = new List<AssetCategoryType>();
            // The two next buttons are shown in turn: on the first entry only the TShow button is
            // active, and on later entries only the Spa button, since OnUnRegister clears the
            // first-enter flag.
            GameObject nextButton = GameObject.Find("Button_Next_Spa");
            if(nextButton != null)
            {
                nextButton.SetActive(!recordStateModel.firstEnterScene(GameSceneID.MakeUp));
            }
            nextButton = GameObject.Find("Button_Next_TShow");
            if (nextButton != null)
            {
                nextButton.SetActive(recordStateModel.firstEnterScene(GameSceneID.MakeUp));
            }
            // InitCharacter turns the character toward mMainCamera, so it must start after the
            // camera is set above.
            StartCoroutine(InitCharacter());
            StartCoroutine(StartSceneDurationFlurry());
        }
 
        /// <summary>
        /// Losing focus is reported as an app close, with the scene's current lock state.
        /// </summary>
        void OnApplicationFocus(bool focus)
        {
            if (!focus)
            {
                pluginManager.StartAppCloseFlurry(mainController.GetSceneIsLocked(curSceneID), curSceneID,false);
            }
        }
        void OnApplicationQuit()
        {
            pluginManager.StartAppCloseFlurry(mainController.GetSceneIsLocked(curSceneID), curSceneID, false);
        }
        /// <summary>
        /// Waits one frame at a time for the transition, then reports entry; for a locked scene it
        /// starts waitSceneUnlock by name so OnUnRegister can stop it by the same string.
        /// </summary>
        IEnumerator StartSceneDurationFlurry()
        {
            while (!mainController.SceneTranstionFinished)
            {
                yield return new WaitForEndOfFrame();
            }
            pluginManager.StartSceneEntryFlurry(mainController.GetSceneIsLocked(curSceneID), curSceneID, false);
            if (mainController.GetSceneIsLocked(curSceneID))
            {
                pluginManager.RecordSecondFlowSceneEntry(true, curSceneID, 2);
                pluginManager.RecordSceneEntryTimesFlurry(true, curSceneID);
                pluginManager.StartCurSceneDurationFlurry(true, curSceneID);
                StartCoroutine("waitSceneUnlock");
            }
            else
            {
                pluginManager.RecordSecondFlowSceneEntry(false, curSceneID, 2);
                pluginManager.RecordSceneEntryTimesFlurry(false, curSceneID);
                pluginManager.StartCurSceneDurationFlurry(false, curSceneID);
            }
        }
        /// <summary>
        /// Polls each frame until the scene unlocks, then tells the plugin manager to switch the
        /// duration record for this scene.
        /// </summary>
        IEnumerator waitSceneUnlock()
        {
            while (mainController.GetSceneIsLocked(curSceneID))
            {
                yield return new WaitForEndOfFrame();
            }
            pluginManager.ChangeCurSceneDurationFlurry(curSceneID);
        }
        protected override void OnDestroy()
        {
            base.OnDestroy();
        }

        protected override void OnUnRegister()
        {
            mMainCamera = null;
            mCharacterTrans = null;

            characterAnimator.runtimeAnimatorController = null;
            targetAnimController = null;

            // Returns the shared character to how it was before this scene: original scale,
            // glasses shown again, former active state.
            if(dressController.mCharacterTrans != null)
            {
                dressController.mCharacterTrans.localScale = mOrignCharacteLocalScale;
                HideTargetSkinnedMeshRenders(false);
                dressController.mCharacterTrans.gameObject.SetActive(characterActiveStatus);
            }

            // Clearing the first-enter flag makes the next registration show the Spa next button.
            recordStateModel.SetFirstEnteredScene(GameSceneID.MakeUp, false);
            // Tooltips are shown again for every makeup category on the next entry.
            gameData.listTipCategoryDatas.Clear();
            categoryOverSignal.RemoveListener(CategoryOverEvent);
            dragGestureSignal.RemoveListener(ProcessDragGesture);
            createUICategoryItemsSignal.RemoveListener(OnUICategoryItemsCreateEvent);
            nameButtonSignal.RemoveListener(ProcessNameButtonEvent);
            gameData.lastSceneUICategoryData = null;

            // The lock state at unregister time decides which duration record ends; a
            // still-polling waitSceneUnlock is stopped first.
            if (mainController.GetSceneIsLocked(curSceneID))
            {
                StopCoroutine("waitSceneUnlock");
                pluginManager.EndCurSceneDurationFlurry(true,curSceneID);
            }
            else
            {
                pluginManager.EndCurSceneDurationFlurry(false,curSceneID);
            }

            base.OnUnRegister();
        }
		
        /// <summary>
        /// Hides the previous category's tooltip, tweens the camera over 0.3 s to the category's
        /// cameraPos and takes the first asset type as the current category. Example: the first
        /// pick of a category whose first type is Makeup_Lipstick shows its tooltip, sets isTipShow
        /// and requests animation -2, which pauses idle animations in Update. Any other type hides
        /// the tooltip.
        /// </summary>
        void OnUICategoryItemsCreateEvent(TallenorUICategoryData pTargetData)
        {
            showToolTipSignal.Dispatch(curCategoryType, false);
            LeanTween.moveLocal(mMainCamera.gameObject, pTargetData.cameraPos, 0.3f).setEase(LeanTweenType.easeOutQuad);
            curCategoryType = pTargetData.assetCategoryTypes[0];
            if (characterController != null)
            {
                characterController.MakeCharacterFaceToCamera(mMainCamera.transform);
            }
            switch (curCategoryType)
            {
                case AssetCategoryType.Makeup_Eyeline:
                case AssetCategoryType.Makeup_EyeShadow:
                case AssetCategoryType.Makeup_Lipstick:
                case AssetCategoryType.Makeup_Lipgloss:
                case AssetCategoryType.Makeup_Cheek:
                    // A category's tip shows until a drag starts while it is current, because
                    // ProcessDragGesture then adds it to this list.
                    if (!gameData.listTipCategoryDatas.Contains(curCategoryType))
                    {
                        showToolTipSignal.Dispatch(curCategoryType, true);
                        gameData.isTipShow = true;
                        requestAnimSignal.Dispatch(characterController.selfCharacterName, -2);
                    }
                    break;
                default:
                    showToolTipSignal.Dispatch(curCategoryType, false);
                    gameData.isTipShow = false;
                    break;
            }
        }

        /// <summary>
        /// Does nothing until InitCharacter has set the Animator, or while a tip is shown.
        /// </summary>
        void Update()
        {
            if(characterAnimator == null)
            {
                return;
            }
            if(gameData.isTipShow)
            {
                return;
            }
            // Runs about every 2 to 4 s: in the Blend Tree state it requests animation -1, and in
            // Idle with no spa drop item in use it requests animation 2 with a 40% chance.
            // Example: at Time.time 10 with a deadline of 9, the check runs and the next deadline
            // lands between 12 and 14.
            if(animDuration < Time.time)
            {
                AnimatorStateInfo animStateInfo = characterAnimator.GetCurrentAnimatorStateInfo(0);
                if(animStateInfo.IsName("Blend Tree"))
                {
                    requestAnimSignal.Dispatch(characterController.selfCharacterName,-1);
                }
                animDuration = Time.time + UnityEngine.Random.Range(2f, 4.0f);
                if (characterAnimator.GetCurrentAnimatorStateInfo(0).IsName("Idle") && 
                    !gameData.spaDropItemInUse && 
                    UnityEngine.Random.value < 0.4f)
                {
                    requestAnimSignal.Dispatch(characterController.selfCharacterName, 2);
                }
            }

            // The key handlers below run only in the macOS editor: W logs IsProcessCloth and E
            // runs InitCharacter again.
            if (Application.platform != RuntimePlatform.OSXEditor)
            {
                return;
            }
            if (Input.GetKeyDown(KeyCode.W))
            {
                Debug.LogWarning("xxx " + characterController.IsProcessCloth);
            }
            if (Input.GetKeyDown(KeyCode.E))
            {
                StartCoroutine(InitCharacter());
            }
        }

        private void InitMakeupCategories()
        {
           
        }

		
		
		#region Private Fucntions

        //收到DragGesture信号，转动人物
        private void ProcessDragGesture(DragGesture pDragGesture)
        {
            // Started dismisses the tooltip and marks the current category as tipped, unless the
            // drag began on UI.
            switch(pDragGesture.Phase)
            {
                case ContinuousGesturePhase.Started:
                    isUGUITouched = mainController.IsUGUITouched;
                    if (!isUGUITouched)
                    {
                        gameData.isTipShow = false;
					    showToolTipSignal.Dispatch(AssetCategoryType.None, false);
                        if(!gameData.listTipCategoryDatas.Contains(curCategoryType))
                        {
                            gameData.listTipCategoryDatas.Add(curCategoryType);
                        }
                    }
                    break;
                case ContinuousGesturePhase.Updated:
                    // Turns about the Y axis by half the horizontal delta, negated: a delta of 20
                    // turns the character by -10 degrees. No turn happens while the character
                    // controller reports it is facing the camera.
                    if (!isUGUITouched && !dressController.mCurCharacterController.IsFacingCamera)
                    {
                        mCharacterTrans.Rotate(0, -pDragGesture.DeltaMove.x * 0.5f, 0);
                    }
                    break;
                case ContinuousGesturePhase.Ended:
                    // Reset so the next gesture samples the UI touch state again.
                    isUGUITouched = false;
                    break;
            }
        }
            
        /// <summary>
        /// Creates the main character, zeroes the root's position and rotation and the character's
        /// position, turns it to the camera and sets the Animator controller. Then it waits each
        /// frame until all clothes are ready, collects the skinned renderers, hides the glasses and
        /// releases the delayed level load.
        /// </summary>
        IEnumerator InitCharacter()
        {
            characterController = dressController.CreateMainCharacter(true);
            mCharacterTrans = characterController.mCharacterTrans;
            mOrignCharacteLocalScale = mCharacterTrans.localScale;
            dressController.mCharacterRootTrans.localPosition = Vector3.zero;
            dressController.mCharacterRootTrans.localEulerAngles = Vector3.zero;
            mCharacterTrans.localPosition = Vector3.zero;
            characterController.MakeCharacterFaceToCamera(mMainCamera.transform);
            characterAnimator = mCharacterTrans.GetComponent<Animator>();
            characterAnimator.runtimeAnimatorController = targetAnimController;

            while (!characterController.IsAllClothReady)
            {
                yield return new WaitForEndOfFrame();
            }
			
            // The shared character is forced active here, so its earlier state is saved first and
            // restored on unregister.
            if (dressController.mCharacterTrans != null)
            {
                characterActiveStatus = dressController.mCharacterTrans.gameObject.activeSelf;
                dressController.mCharacterTrans.gameObject.SetActive(true);
                mSkinnedMeshRenders = dressController.mCharacterTrans.GetComponentsInChildren<SkinnedMeshRenderer>();
            }

            HideTargetSkinnedMeshRenders(true);

            // Full path hash of the Animator state that is current once all clothes are ready.
            recordAnimIndex = characterAnimator.GetCurrentAnimatorStateInfo(0).fullPathHash; 
            delayLoadLevelSignal.Dispatch(false);

        }
 
        /// <summary>
        /// Finds renderers by a case-sensitive "glass" in their object name; true deactivates them
        /// and false activates them. Null entries are skipped.
        /// </summary>
        private void HideTargetSkinnedMeshRenders(bool pStatus)
        {
            for (int k = 0; k < mSkinnedMeshRenders.Length; k++)
            {
                if (mSkinnedMeshRenders[k] != null && mSkinnedMeshRenders[k].name.Contains("glass"))
                {
                    mSkinnedMeshRenders[k].gameObject.SetActive(!pStatus);
                }
            }
        }
        /// <summary>
        /// Each category scores once, 200 points, clamped to 0..1800. Example: nine distinct
        /// categories reach 1800, and a tenth leaves the score at 1800.
        /// </summary>
        private void CategoryOverEvent(AssetCategoryType pTargetCategory)
        {
            if(gameData.listMakeupOverCategory.Contains(pTargetCategory))
            {
                return;
            }
            gameData.listMakeupOverCategory.Add(pTargetCategory);
            gameData.MakeUpScore += 200;
            gameData.MakeUpScore = Mathf.Clamp(gameData.MakeUpScore, 0, 1800);
        }
        /// <summary>
        /// MakeupNextButton goes to Nail as a done-click entry; MakeupHomeButton goes to Map as
        /// another entry and reports the return to map.
        /// </summary>
        private void ProcessNameButtonEvent(string pName)
        {
            switch(pName)
            {
                case "MakeupNextButton":
                    gameData.ClickEnteySceneType = EnteySceneClickType.From_Done_Click;
                    loadLevelSignal.Dispatch(GameSceneID.Nail);
                    break;
                case "MakeupHomeButton":
                    gameData.ClickEnteySceneType = EnteySceneClickType.From_Other;
                    loadLevelSignal.Dispatch(GameSceneID.Map);
                    pluginManager.SceneBackToMapFlurry(curSceneID, string.Empty);
                    break;
            }
        }
        /// <summary>
        /// Increments a stored entry counter, starting at 1 when the key is missing, and logs two
        /// events only when the count is exactly 1. The scene value is "Makeup_unlocked" or
        /// "Makeup_locked", and the second event carries totalTime.
        /// </summary>
        private void RecordEntryDesignStepFlurry()
        {
            if(!recordStateModel.HasIntKey(sceneEntryString))
            {
                recordStateModel.SetInt(sceneEntryString, 1);
            }
            else
            {
                recordStateModel.SetInt(sceneEntryString, recordStateModel.GetInt(sceneEntryString) + 1);
            }
			
            int entryTimes = recordStateModel.GetInt(sceneEntryString);
            if(entryTimes != 1)
            {
                return;
            }

            string lockString = !mainController.GetSceneIsLocked(curSceneID) ? "_unlocked" : "_locked";
            pluginManager.LogEvent("SecondPlayFlow_Scene_Entry", "Scene", sceneEntryString + lockString);
            pluginManager.LogEvent("SecondPlayFlow_Scene_Entry", "Game_Duration_min", recordStateModel.totalTime.ToString());
            
        }
        #endregion

    }
}
