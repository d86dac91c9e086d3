/*
 * Runs a four-character dress-up scene with two views. In the select view, every character stands
 * in a row in front of a dedicated camera. In the dress view, the chosen character faces the main
 * camera and can be rotated, dragged vertically and zoomed. Start places the main camera and runs
 * InitCharacter, which builds all four characters, re-applies saved clothing to the others, waits
 * until every character reports its clothes ready, then dispatches the initial scene progress.
 * Progress changes go through gameData.sceneProgressSignal, whose handler swaps the two cameras'
 * culling masks and depths. Gesture handlers act only while the progress is Dress. OnRegister
 * subscribes and records the entry role; OnUnRegister unsubscribes, restores that role, saves
 * clothing and closes analytics timing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace TabTale.Zenmenia
{
    public class GameDressupSceneManager : GameView, IBackButtonListener
    {
        private const string dressSelectRoleString = "Dress_SelectCharacter";
        private const string dressDressupRoleString = "Dress_Dressup";

        /// <summary>
        /// Passed to the category-creation signal and used as the key for the first-enter flag in
        /// recordStateModel.
        /// </summary>
        public GameSceneID mSceneId = GameSceneID.Dress;
        /// <summary>
        /// Progress dispatched by InitCharacter once all four characters are ready, so the scene
        /// opens in this view.
        /// </summary>
        public SceneProgress initSceneProgress = SceneProgress.SelectCharacter;
        /// <summary>
        /// Scene id used for every lock check and every analytics call made by this class.
        /// </summary>
        private GameSceneID curSceneID = GameSceneID.Dress; 

        /// <summary>
        /// Serves both as the key of a persistent entry counter in recordStateModel and as the
        /// scene label logged by RecordSceneEntryFlurry.
        /// </summary>
        private const string sceneEntryString = "Dress";


        #region Dependencies

        [Inject]
        public GamePlayerDressController dressController { get; set; }
        [Inject]
        public ItemConfigModel itemConfigModel { get; set; }
        [Inject]
        public GameData gameData { get; set; }
        [Inject]
        public DragGestureSignal dragGestureSignal { get; set; }
        [Inject]
        public PinchGestureSignal pinchGestureSignal { get; set; }
        [Inject]
        public TapGestureSignal tapGestureSignal { get; set; }
        [Inject]
        public GameMainController mainController { get; set; }
        [Inject]
        public CreateUICategorySignal createDressupCategorySignal { get; set; }
        [Inject]
        public CreateUICategoryItemsSignal createDressupItemsSignal { get; set; }
        [Inject]
        public TallenorUICategoryData dressCategoryData { get; set; }
        [Inject]
        public GameDelayLoadLevelSignal delayLoadLevelSignal { get; set; }
        [Inject]
        public RequestPlayAnimSignal requestAnimSignal { get; set; }
        [Inject]
        public SoundManager soundManager{ get; set; }
        [Inject]
        public GameRecordStateModel recordStateModel{ get; set; }
        [Inject]
        public GamePluginManager pluginManager{ get; set; }
        [Inject]
        public GameCommonNameButtonSignal nameButtonSignal{ get; set; }
		[Inject]
        public GameLoadLevelSignal loadLevelSignal{ get; set; }
		[Inject]
        public GameDesignFaceliftSignal designFaceSignal{ get; set; }
		[Inject]
        public GameDesignSkinColorByTextureSignal designSkinSingal{ get; set; }
        [Inject]
        public IBackButtonService backButtonService { get; set; }
        #endregion

        #region Member Variables

        private Camera mMainCamera;
        private Transform mSceneRootTrans;

        /// <summary>
        /// Chosen once at the start of each drag: drags that are mostly horizontal rotate the
        /// character, all others move the scene root vertically.
        /// </summary>
        private bool mIsDragRotating;
        private Vector3 mHitPointPos;
        /// <summary>
        /// Distance between the grab point and the character, so a vertical drag moves the
        /// character without snapping it to the finger.
        /// </summary>
        private Vector3 mHitPointOffset;

        private Transform mCharacterTrans;
        private Transform mBgTextureTrans;
        private GameCharacterController[] characterControllers;

        /// <summary>
        /// Far (zoomed-out) camera position; pinch zoom moves the camera between this point and the
        /// near point set up in Start.
        /// </summary>
        private Vector3 mCameraFarPos ;
        private Vector3 mCameraMoveDir;
        /// <summary>
        /// Z distance from the far point to the near point, 5.75 - 3.06 = 2.69; it normalises how
        /// far the camera has zoomed in when drag limits are computed.
        /// </summary>
        private float mCameraPosOffSet;
        /// <summary>
        /// Vertical drag limits for the scene root, recomputed at each drag start from the current
        /// zoom.
        /// </summary>
        private float mYLimitUp ;
        private float mYLimitDown ;
        /// <summary>
        /// Original scale of the entry character before InitCharacter sets it to one; OnUnRegister
        /// writes it back.
        /// </summary>
        private Vector3 mRecordScale;
        /// <summary>
        /// Holds whether a drag or pinch began over UI, so that the whole gesture is ignored rather
        /// than just its first frame.
        /// </summary>
        private bool isUGUITouched = false;

        private Animator[] characterAnimators;
        public RuntimeAnimatorController targetAnimatorController;

        private int recordAnimIndex = 0; 
        private bool animChanged;
        private bool startPlayPose;
        /// <summary>
        /// Time.time after which Update may next try an idle pose variation.
        /// </summary>
        private float animDuration;

        /// <summary>
        /// Role active when the scene registered; OnUnRegister makes it current again and
        /// InitCharacter builds it as the main character.
        /// </summary>
        private GameCharacterTypes recordCharacterType;

		public GameObject nextButton;
		public GameObject selectRoleTip;
		public Camera selectRoleCam;
        public GameObject[] selectRoleEffectObjs;

		public GameObject selectRoleNextButton;
		/// <summary>
		/// Counts selections during the first play flow; the analytics label stops growing at "4+".
		/// </summary>
		private int selectGirlTotalNum = 0;
        private bool isFirtEnterDress = false;
        /// <summary>
        /// Distinct character indices that completed a switch into dress view, so
        /// gameData.selectGirlNum grows once per character.
        /// </summary>
        private List<int> selectedGirlIndexList = new List<int>();

        /// <summary>
        /// Index into characterControllers, characterAnimators and selectRoleEffectObjs. Elsewhere
        /// it is (int)type - 1, which matches the Ada, Bella, Kelly, Regina order InitCharacter
        /// uses for its arrays.
        /// </summary>
        private int curCharacterIndex = 0;
        /// <summary>
        /// Distinct character names entered into dress view; only its count is logged.
        /// </summary>
        private List<string> curSelectRoleNameList = new List<string>();
        #endregion

        protected override void Start()
        {
            base.Start();

            mCameraFarPos = new Vector3(-0.42f, 1.75f, 5.75f);
            mMainCamera = Camera.main;
            mMainCamera.transform.localPosition = mCameraFarPos;
            mMainCamera.transform.localEulerAngles = new Vector3(10,180,0);
            mMainCamera.transform.localScale = Vector3.one;

            // Near (zoomed-in) camera position. The move direction is far minus near, (-0.2, 0,
            // 2.69), so subtracting it moves the camera closer.
            Vector3 pedinalPos = new Vector3(-0.22f, 1.75f, 3.06f);
            mCameraMoveDir = mCameraFarPos - pedinalPos;
            mCameraPosOffSet = mCameraFarPos.z - pedinalPos.z;

            // GameObject.Find returns null when no such object exists, and reading .transform then
            // throws. SelectCharacterEvent later parents this background under the current
            // character root.
            mBgTextureTrans = GameObject.Find("Canvas_SceneBg_Texture").transform;
            selectRoleTip.SetActive(false);

            // InitCharacter builds the characters while the second coroutine waits for the scene
            // transition before logging entry analytics.
            StartCoroutine(InitCharacter());
            StartCoroutine(StartSceneDurationFlurry());
        }

        private void Update()
        {
            // Idle variations play only in dress view.
            if ( gameData.curSceneProcess != SceneProgress.Dress)
            {
                return;
            }
            // The animator array stays null until InitCharacter runs, and each animator controller
            // stays null until all clothes are ready; until then nothing can be played.
            if (characterAnimators == null || characterAnimators[curCharacterIndex] == null || characterAnimators[curCharacterIndex].runtimeAnimatorController == null)
            {
                return;
            }

            if (animDuration < Time.time)
            {
                // The next check is scheduled 2 to 3 seconds ahead, so a variation is considered
                // at most that often, and only from the Idle state.
                animDuration = Time.time + UnityEngine.Random.Range(2f, 3f);
                if (characterAnimators[curCharacterIndex].GetCurrentAnimatorStateInfo(0).IsName("Idle"))
                {
                    if (UnityEngine.Random.value < 0.3f)
                    {
                        // Random.Range with int bounds returns 0 to 4, which selects one of the
                        // Blend Tree poses.
                        characterAnimators[curCharacterIndex].SetFloat("Blend", UnityEngine.Random.Range(0, 5));
                        characterAnimators[curCharacterIndex].Play("Blend Tree", 0, 0f);
                    }
                }
            }
        }

        protected override void OnRegister()
        {
            base.OnRegister();

            soundManager.StopSoundLayer(SoundLayer.Music);
            soundManager.PlaySound(CustomSoundMapping.Map.RoomBgMusic, SoundLayer.Music,true);
            // Keeps the loading state active; InitCharacter dispatches false once every
            // character's clothing is ready.
            delayLoadLevelSignal.Dispatch(true);
            InitDressupCategories();
            tapGestureSignal.AddListener(ProcessTapGesture);
            dragGestureSignal.AddListener(ProcessDragGesture);
            pinchGestureSignal.AddListener(ProcessPinchGesture);
            createDressupItemsSignal.AddListener(OnDressupItemsCreateEvent);
            gameData.selectCharacterByTypeSignal.AddListener(SelectCharacterEvent);
            nameButtonSignal.AddListener(ProcessNameButtonClicked);
            gameData.sceneProgressSignal.AddListener(ProcessSceneProgressEvent);
            SubscribeToBackButtonEvent();

            // Captured here so that switching characters later does not lose the role that was
            // active on entry.
            recordCharacterType = gameData.curRole;
        }

        void OnApplicationFocus(bool focus)
        {
            if (!focus)
            {
                // Losing focus is logged as an app close, tagged with whether the scene is locked.
                pluginManager.StartAppCloseFlurry(mainController.GetSceneIsLocked(curSceneID),curSceneID);
            }
        }
        void OnApplicationQuit()
        {
            pluginManager.StartAppCloseFlurry(mainController.GetSceneIsLocked(curSceneID),curSceneID);
        }
         
        /// <summary>
        /// Waits for the scene transition to finish, then logs entry and starts duration timing
        /// tagged locked or unlocked.
        /// </summary>
        private IEnumerator StartSceneDurationFlurry()
        {
            //wait first scene offset animation
            while (!mainController.SceneTranstionFinished)
            {
                yield return new WaitForEndOfFrame();
            }
            pluginManager.StartSceneEntryFlurry(mainController.GetSceneIsLocked(curSceneID),curSceneID);
            if (mainController.GetSceneIsLocked(curSceneID))
            {
                pluginManager.RecordSceneEntryTimesFlurry(true,curSceneID);
                pluginManager.StartCurSceneDurationFlurry(true,curSceneID);
                // Started by name so that OnUnRegister can stop it with StopCoroutine using the
                // same string.
                StartCoroutine("waitSceneUnlock"); 
            }
            else
            {
                pluginManager.RecordSceneEntryTimesFlurry(false,curSceneID);
                pluginManager.StartCurSceneDurationFlurry(false,curSceneID);
            }
        }

        /// <summary>
        /// Polls once per frame and, when the scene becomes unlocked, switches the running duration
        /// timing to the unlocked state.
        /// </summary>
        private IEnumerator waitSceneUnlock()
        {
            while (mainController.GetSceneIsLocked(curSceneID))
            {
                yield return new WaitForEndOfFrame();
            }
            pluginManager.ChangeCurSceneDurationFlurry(curSceneID);
        }

        protected override void OnUnRegister()
        {
            // Setting None first makes Update and every gesture handler return early during
            // teardown.
            gameData.curSceneProcess = SceneProgress.None;
            tapGestureSignal.RemoveListener(ProcessTapGesture);
            dragGestureSignal.RemoveListener(ProcessDragGesture);
            pinchGestureSignal.RemoveListener(ProcessPinchGesture);
            createDressupItemsSignal.RemoveListener(OnDressupItemsCreateEvent);
            gameData.selectCharacterByTypeSignal.RemoveListener(SelectCharacterEvent);
            nameButtonSignal.RemoveListener(ProcessNameButtonClicked);
            gameData.sceneProgressSignal.RemoveListener(ProcessSceneProgressEvent);
            UnSubscribeFromBackButtonEvent();

            if (mSceneRootTrans != null)
            {
				mSceneRootTrans.localPosition = Vector3.zero;
            }
            if (mCharacterTrans != null)
            {
                mCharacterTrans.localScale = mRecordScale;
            }
            gameData.lastSceneUICategoryData = null;

            // Duration timing ends in the same locked or unlocked state that the start used; a
            // locked scene also stops the unlock waiter.
            if (mainController.GetSceneIsLocked(curSceneID))
            {
                StopCoroutine("waitSceneUnlock");
                pluginManager.EndCurSceneDurationFlurry(true,curSceneID);
            }
            else
            {
                pluginManager.EndCurSceneDurationFlurry(false,curSceneID);
            }
            if (recordStateModel.teachStepIndex == 0)
            {
                recordStateModel.teachStepIndex = 1;
            }

            gameData.curRole = recordCharacterType;
            // Rebuilds the index from the entry role with the same (int)type - 1 rule, so the
            // saved main clothing belongs to that role.
            curCharacterIndex = (int)recordCharacterType - 1;
            dressController.mCurCharacterController = characterControllers[curCharacterIndex];
            dressController.SaveMainCharacterClothRecord();
            gameData.isSwitingSceneProgress = false;

            if (mBgTextureTrans != null)
            {
                // Destroyed here because the background was reparented under a character root.
                Destroy(mBgTextureTrans.gameObject);
            }
            // Stores each other character's current asset ids under its type (index + 1);
            // InitCharacter reads these back through GetCharacterDressRecord on the next visit.
            for (int i = 0; i < characterControllers.Length; i++)
            {
                if (curCharacterIndex == i)
                {
                    continue;
                }
                GameCharacterTypes pCharacterType = (GameCharacterTypes)(i+1);
                List<string> pAlreadyDressedList = characterControllers[i].GetDressupStatusDic.Values.Select(item => item.targetAssetId).ToList();
                gameData.AddCharacterDressRecord(pCharacterType,pAlreadyDressedList);
            }
            base.OnUnRegister();
        }

        private void InitDressupCategories()
        {
            createDressupCategorySignal.Dispatch(mSceneId);
        }

        /// <summary>
        /// Handles a character pick; the switching flag blocks a second pick until SwitchDressStep
        /// or OnUnRegister clears it.
        /// </summary>
        private void SelectCharacterEvent(GameCharacterTypes pType)
        {
            if (gameData.isSwitingSceneProgress)
            {
                return;
            }
            gameData.isSwitingSceneProgress = true;
            // Returns the previously current character to its slot in the row before the index
            // changes.
            characterControllers[curCharacterIndex].mCharacterTrans.localPosition = GetRolePosByIndex(curCharacterIndex);
            if(curCharacterIndex != ((int)pType)-1)
            {
                selectRoleTip.SetActive(false);
            }
            curCharacterIndex = ((int)pType) - 1;
            gameData.curRole = pType;
            dressController.mCurCharacterController = characterControllers[curCharacterIndex];

            mCharacterTrans = characterControllers[curCharacterIndex].mCharacterTrans;
            mSceneRootTrans = characterControllers[curCharacterIndex].mCharacterRootTrans;
            // Moving the root to the origin and parenting the background under it lets later
            // vertical drags and pinch recentering carry the background along.
            mSceneRootTrans.position = Vector3.zero;
            mBgTextureTrans.SetParent(mSceneRootTrans);

            gameData.refreshUISelectSignal.Dispatch();
            if (isFirtEnterDress)
            {
                isFirtEnterDress = false;
                return;
            }
            if (!curSelectRoleNameList.Contains(characterControllers[curCharacterIndex].selfCharacterName))
            {
                curSelectRoleNameList.Add(characterControllers[curCharacterIndex].selfCharacterName);
            }

            StartCoroutine(SwitchDressStep());
        }

        void PingpongAnim()
        {
            // Chained after the elastic pop to 0.9, so the button keeps pulsing between 0.9 and 1.
            LeanTween.scale(selectRoleNextButton, Vector3.one * 1f, 1f).setLoopPingPong();
        }

        /// <summary>
        /// Plays a random pose, waits at least one second, then polls each frame until the animator
        /// is back in Idle before entering dress view. The selection counter grows only the first
        /// time each index gets here.
        /// </summary>
        private IEnumerator SwitchDressStep()
		{
			characterAnimators[curCharacterIndex].SetFloat("Blend", UnityEngine.Random.Range(0, 5));
			characterAnimators[curCharacterIndex].Play("Blend Tree", 0, 0f);
            yield return new WaitForSeconds(1f);
            while(! characterAnimators[curCharacterIndex].GetCurrentAnimatorStateInfo(0).IsName("Idle"))
            {
                yield return new WaitForEndOfFrame();
            }
            if (!selectedGirlIndexList.Contains(curCharacterIndex))
            {
                selectedGirlIndexList.Add(curCharacterIndex);
                gameData.selectGirlNum = Mathf.Clamp(gameData.selectGirlNum + 1, 0, int.MaxValue);
            }
			RecordSelectNewRoleNumFlurry();

			gameData.sceneProgressSignal.Dispatch(SceneProgress.Dress);
            gameData.isSwitingSceneProgress = false;
        }

        private IEnumerator InitCharacter()
        {
            // Fixed size of four; every loop and the index rule above rely on exactly four
            // characters.
            characterAnimators = new Animator[4];
            characterControllers = new GameCharacterController[4];
            GameCharacterTypes[] pAllCharacterTypes = { GameCharacterTypes.Ada, GameCharacterTypes.Bella, GameCharacterTypes.Kelly, GameCharacterTypes.Regina };
            // If recordCharacterType matches none of the four types, the index keeps its previous value.
            for (int i = 0; i < pAllCharacterTypes.Length; i++)
            {
                if (pAllCharacterTypes[i] == recordCharacterType)
                {
                    curCharacterIndex = i;
                    break;
                }
            }
            // The entry character is built as the main character; its original scale is kept in
            // mRecordScale and its root is reset to the origin.
            characterControllers[curCharacterIndex] = dressController.CreateMainCharacter(true);
            mRecordScale = dressController.mCharacterTrans.localScale;
            dressController.mCharacterTrans.localScale = Vector3.one;
            mSceneRootTrans = dressController.mCharacterRootTrans;
            dressController.mCharacterRootTrans.localPosition = Vector3.zero;
            characterControllers[curCharacterIndex].MakeCharacterFaceToCamera(mMainCamera.transform);

            for (int i = 0; i < characterControllers.Length; i++)
            {
                if (i == curCharacterIndex)
                {
                    continue;
                }
                characterControllers[i] = dressController.CreateNewCharaterTrans("Stooge_" + i,DressPersonType.tallenor);
                List<string> pDressList = gameData.GetCharacterDressRecord(pAllCharacterTypes[i]);
                foreach (var pDressId in pDressList)
                {
                    characterControllers[i].RequestNewClothByDesign(pDressId, false);
                }
            }
            dressController.mCurCharacterController = characterControllers[curCharacterIndex];

             
            for (int i = 0; i < characterControllers.Length; i++)
            {
                characterAnimators[i] = characterControllers[i].mCharacterTrans.GetComponent<Animator>();
                // Every character starts in its row slot facing the select camera, with its
                // selection marker placed and hidden.
                characterControllers[i].mCharacterTrans.localPosition = GetRolePosByIndex(i);
                characterControllers[i].MakeCharacterFaceToCamera(selectRoleCam.transform);
                selectRoleEffectObjs[i].transform.localPosition = GetRolePosByIndex(i, true);
                selectRoleEffectObjs[i].SetActive(false);
            }

            bool pIsAllCharacterReady = false;
            // Polls every 0.1 seconds and stays in the loop while any character still reports its
            // clothing not ready.
            while (!pIsAllCharacterReady)
            {
                yield return new WaitForSeconds(0.1f);
                bool pAllReady = true;
                for (int i = 0; i < characterControllers.Length; i++)
                {
                    if (!characterControllers[i].IsAllClothReady)
                    {
                        pAllReady = false;
                        break;
                    }
                }
                pIsAllCharacterReady = pAllReady;
            }
            startPlayPose = true;
            delayLoadLevelSignal.Dispatch(false);
            for (int i = 0; i < pAllCharacterTypes.Length; i++)
            {
                // Animator controllers are assigned only now, which also enables Update's idle
                // variations. Face and skin designs are dispatched only for the non-entry
                // characters.
                characterAnimators[i].runtimeAnimatorController = targetAnimatorController;
                if (pAllCharacterTypes[i] == recordCharacterType)
                {
                    continue;
                }
                designFaceSignal.Dispatch(pAllCharacterTypes[i], characterControllers[i]);
                designSkinSingal.Dispatch(pAllCharacterTypes[i], characterControllers[i]);
            }

			if (recordStateModel.firstEnterScene(mSceneId))
			{
				recordStateModel.SetFirstEnteredScene(mSceneId, false);
            }
			
			// Entry analytics below wait for the scene transition, as in StartSceneDurationFlurry.
			gameData.sceneProgressSignal.Dispatch(initSceneProgress);

            //wait first scene offset animation
            while (!mainController.SceneTranstionFinished)
            {
                yield return new WaitForEndOfFrame();
            }
            RecordSceneEntryFlurry();
            RecordFirstEntrySelectRoleFlurry();
        }

        private int GetCurEffectIndex(int pIndex)
        {
            switch (pIndex)
            {
                case 0:
                    pIndex = 3;
                    break;
                case 1:
                    pIndex = 2;
                    break;
                case 2:
                    pIndex = 0;
                    break;
                case 3:
                    pIndex = 1;
                    break;
            }
            return pIndex; 
        }

        private Vector3 GetRolePosByIndex(int pIndex, bool pIsEffect = false)
        {
            // Indices above 3 fall back to slot 0; a negative index matches no case and returns
            // the zero vector.
            pIndex = pIndex <= 3 ? pIndex : 0;
            Vector3 pRolePos = Vector3.zero;
            switch (pIndex)
            {
                case 0:
                    // Characters use y = -100 and effects use y = 0. For example, index 1 gives
                    // (1.2, -100, 0) for the character and (1.12, 0, 0) for its marker.
                    pRolePos = pIsEffect? new Vector3(-0.42f, 0f, 0f): new Vector3(-0.42f, -100, 0f);
                    break;
                case 1:
                    pRolePos = pIsEffect ? new Vector3(1.12f, 0f, 0f) : new Vector3(1.2f, -100, 0f);
                    break;
                case 2:
                    pRolePos = pIsEffect ? new Vector3(0.42f, 0f, 0f) : new Vector3(0.42f, -100, 0f);
                    break;
                case 3:
                    pRolePos = pIsEffect ? new Vector3(-1.12f, 0f, 0f) : new Vector3(-1.2f, -100, 0f);
                    break;
            }
            return pRolePos;
        }

        /// <summary>
        /// Runs when a category's items are created. It turns the character to the main camera and
        /// tweens the camera and scene root over one second to the category's stored positions. The
        /// stored data lets a tap skip reopening the same category.
        /// </summary>
        private void OnDressupItemsCreateEvent(TallenorUICategoryData pTargetData)
        {
            if (characterControllers[curCharacterIndex] != null)
            {
                characterControllers[curCharacterIndex].MakeCharacterFaceToCamera(mMainCamera.transform);
            }
            dressCategoryData = pTargetData;
			LeanTween.moveLocal(mMainCamera.gameObject,pTargetData.cameraPos,1f).setEase (LeanTweenType.easeOutQuad);
			LeanTween.moveLocal(mSceneRootTrans.gameObject,pTargetData.characterPos,1f).setEase (LeanTweenType.easeOutQuad);
        }


        private void ProcessNameButtonClicked(string pName)
        {
            switch(pName)
            {
                case "DressupNext":
                    pluginManager.RecordVButtonClickedFlurry("Dressup");
                    // Once teachStepIndex is 1, Next goes to the party scene; any other value
                    // returns to character selection.
                    if (recordStateModel.teachStepIndex == 1)
                    {
                        RecordFirstGoToPartyFlurry();
                        gameData.ClickEnteySceneType = EnteySceneClickType.From_Done_Click;
                        RecordSelectNewRoleFlurry(characterControllers[curCharacterIndex].selfCharacterName);
                        loadLevelSignal.Dispatch(GameSceneID.Party);
                    }
                    else
                    {
                        RecordSelectRoleNumInDUFlurry();
                        gameData.sceneProgressSignal.Dispatch(SceneProgress.SelectCharacter);
                    }
                    break;
                case "DressupHome":
                    gameData.ClickEnteySceneType = EnteySceneClickType.From_Other;
                    RecordFirstBackToMapFlurry();
                    pluginManager.SceneBackToMapFlurry(curSceneID,string.Empty);
                    RecordSelectNewRoleFlurry(string.Empty);
                    loadLevelSignal.Dispatch(GameSceneID.Map);
                    break;
                case "TeachStep_DressupTipOk":
                    recordStateModel.teachStepIndex = 1;
                    selectRoleTip.SetActive(true);
                    // Shows the tip but hides the child at the current character's index, so the
                    // tip only points at the other characters.
                    selectRoleTip.transform.GetChild(curCharacterIndex).localScale = Vector3.zero;
                    pluginManager.LogEvent("DU_Friends_Click_Yes", "yes", "yes");
                    break;
                case "TeachStep_DressupTipLater":
                    recordStateModel.teachStepIndex = 1;
                    pluginManager.LogEvent("DU_Friends_Click_No", "no", "no");
                    break;
				case "SelectRoleNext":
                    // Same branch rule as DressupNext, but the non-party branch loads the makeup
                    // scene.
                    if (recordStateModel.teachStepIndex == 1)
                    {
                        RecordFirstGoToPartyFlurry();
                        gameData.ClickEnteySceneType = EnteySceneClickType.From_Done_Click;
                        RecordSelectNewRoleFlurry(characterControllers[curCharacterIndex].selfCharacterName);
                        loadLevelSignal.Dispatch(GameSceneID.Party);
                    }
                    else
                    {
                        gameData.ClickEnteySceneType = EnteySceneClickType.From_Done_Click;
                        RecordSelectNewRoleFlurry(characterControllers[curCharacterIndex].selfCharacterName);

						pluginManager.RecordVButtonClickedFlurry("Characters");
                        loadLevelSignal.Dispatch(GameSceneID.MakeUp);
                    }
				break;
            }
        }

        void ProcessItemClickByNameEvent(string pItemName)
        {
            if (nextButton.transform.localScale.x == 0)
            {
                nextButton.SetActive(true);
                nextButton.transform.localScale = Vector3.zero;
                LeanTween.scale(nextButton, Vector3.one, 0.5f).setEase(LeanTweenType.easeOutBack);
            }
        }

        #region Event Handle

        private void ProcessSceneProgressEvent(SceneProgress pProgress)
        {
            // Stored before the switch so that Update and the gesture guards see the new progress
            // immediately.
            gameData.curSceneProcess = pProgress;
            switch (pProgress)
            {
                case SceneProgress.SelectCharacter:
                    // Culling masks are layer bitmasks: 1 is layer 0 and 16 is layer 4. The two
                    // views swap these masks and which camera has the higher depth.
                    selectRoleCam.cullingMask = 1;
                    selectRoleCam.depth = 1f;
                    mMainCamera.cullingMask = 16;
                    mMainCamera.depth = -5f;
                    for (int i = 0; i < 4; i++)
                    {
                        characterControllers[i].mCharacterTrans.localPosition = GetRolePosByIndex(i);
                        characterControllers[i].MakeCharacterFaceToCamera(selectRoleCam.transform);
                        characterAnimators[i].Play("Idle", 0, 0f);
                        selectRoleEffectObjs[i].SetActive(false);
                    }
                    // The marker goes on the entry role when no character or all four have been
                    // dressed. Otherwise it goes on the first undressed type in the order Bella,
                    // Kelly, Ada, Regina; for example, if only Bella is dressed, Kelly gets it.
                    if (gameData.alreadyDressedGirlTypes.Count == 0 || gameData.alreadyDressedGirlTypes.Count == 4)
                    {
                        selectRoleEffectObjs[((int)recordCharacterType) - 1].SetActive(true);
                    }
                    else
                    {
                        List<GameCharacterTypes> gameCharacterTypes = new List<GameCharacterTypes>() { GameCharacterTypes.Bella, GameCharacterTypes.Kelly, GameCharacterTypes.Ada, GameCharacterTypes.Regina };
                        for (int i = 0; i < gameCharacterTypes.Count; i++)
                        {
                            if (gameData.alreadyDressedGirlTypes.Contains(gameCharacterTypes[i]))
                            {
                                gameCharacterTypes.RemoveAt(i);
                                // Stepping the index back after RemoveAt keeps the next element
                                // from being skipped.
                                i--;
                                continue;
                            }
                        }
                        selectRoleEffectObjs[((int)gameCharacterTypes[0]) - 1].SetActive(true);
                    }
                    
					if (gameData.selectGirlNum >= 1)
					{
                        pluginManager.RecordVButtonEnableFlurry();
						selectRoleNextButton.transform.GetChild (0).localScale = Vector3.zero;
						selectRoleNextButton.transform.localScale = Vector3.zero;
						// Earlier tweens are cancelled so the elastic pop and the pulse do not
						// fight over the same scale.
						LeanTween.cancel (selectRoleNextButton);
						LeanTween.scale (selectRoleNextButton, Vector3.one * 0.9f, 1f).setEase (LeanTweenType.easeOutElastic).setOnComplete (PingpongAnim);
					}
                    break;
                case SceneProgress.Dress:
                    RecordFirstEntryDUFlurry();
                    selectRoleCam.cullingMask = 16;
                    selectRoleCam.depth = -10f;
                    mMainCamera.cullingMask = 1;
                    mMainCamera.depth = -1f;
                    // Resets the zoom to the far position and centres the root and the current
                    // character.
                    mMainCamera.transform.localPosition = new Vector3(-0.42f, 1.75f, 5.75f);
                    mSceneRootTrans.transform.localPosition = Vector3.zero;
                    characterControllers[curCharacterIndex].mCharacterTrans.localPosition = Vector3.zero;
                    characterControllers[curCharacterIndex].MakeCharacterFaceToCamera(mMainCamera.transform);

                    if (recordStateModel.teachStepIndex == 0)
                    {
                        recordStateModel.teachStepIndex = 1;
                    }
                     
                    break;
            }
        }

        #endregion



        #region Gesture Handle

        private Vector3 GetWorldPos(Camera pCamera, Vector2 pScreenPos, float pZ)
        {
            Ray ray = pCamera.ScreenPointToRay(pScreenPos);
            // Intersects the ray with the plane z = pZ, for example origin z 5.75, pZ 0 and
            // direction z -1 give a distance of 5.75. A ray parallel to that plane divides by
            // zero.
            float distance = (pZ - ray.origin.z) / ray.direction.z;
            return ray.GetPoint(distance);
        }

        private void ProcessTapGesture(TapGesture pTapGesture)
        {
            // Taps that land on UI, or come outside dress view, are ignored.
            if (mainController.IsUGUITouched || gameData.curSceneProcess != SceneProgress.Dress)
            {
                return;
            }

            Vector3 pScale = mCharacterTrans.localScale;
            // Meshes are baked with the character at unit scale, and the scale is restored after
            // the loop.
            mCharacterTrans.localScale = Vector3.one;
            List<MeshCollider> tempMeshColliders = new List<MeshCollider>();
            foreach (KeyValuePair<string, SkinnedMeshRenderer[]> pKey in dressController.mCurCharacterController.GetDressupSkinedMeshRendersDic)
            {
                SkinnedMeshRenderer[] pSkinnedMeshRenderers = pKey.Value;

                foreach (SkinnedMeshRenderer itemSkinedMeshRender in pSkinnedMeshRenderers)
                {
                    if (itemSkinedMeshRender == null)
                    {
                        continue;
                    }

                    MeshCollider pMeshCollider = itemSkinedMeshRender.gameObject.GetComponent<MeshCollider>();
                    if (pMeshCollider == null)
                    {
                        // Colliders added here are listed as temporary and destroyed after the
                        // raycast; renderers that already had one keep it.
                        pMeshCollider = itemSkinedMeshRender.gameObject.AddComponent<MeshCollider>();
                        tempMeshColliders.Add(pMeshCollider);
                    }

                    Mesh pMesh = pMeshCollider.sharedMesh;
                    if (pMesh != null)
                    {
                        // The previously baked mesh is destroyed before a new one replaces it, so
                        // repeated taps do not pile up meshes.
                        Destroy(pMesh);
                    }
                    pMesh = new Mesh();
                    itemSkinedMeshRender.BakeMesh(pMesh);
                    pMesh.name = itemSkinedMeshRender.sharedMesh.name;
                    pMeshCollider.sharedMesh = pMesh;
                }
            }

            mCharacterTrans.localScale = pScale;
			CapsuleCollider pCapsuleCollider = mCharacterTrans.GetComponent<CapsuleCollider>();

			bool pIsEnabled = pCapsuleCollider.enabled;
            // The body capsule is turned off during the raycast so the ray can reach the baked
            // clothing colliders; its earlier enabled state is then restored.
            pCapsuleCollider.enabled = false;
            Ray ray = mMainCamera.ScreenPointToRay(pTapGesture.Position);

            RaycastHit hit;
            GameObject pTappedObj = null;
            // The camera's culling mask is used as the layer mask, so only layers the main camera
            // draws can be hit.
            if (Physics.Raycast(ray, out hit, 10000.0f, mMainCamera.cullingMask))
            {
                pTappedObj = hit.transform.gameObject;
            }
			pCapsuleCollider.enabled = pIsEnabled;

            if (pTappedObj != null)
            {
                Debug.LogWarning("Tapped Object : " + pTappedObj.name);
            }
            else
            {
                Debug.LogWarning("null !");
            }

            foreach (MeshCollider pMeshCollider in tempMeshColliders)
            {
                Destroy(pMeshCollider.sharedMesh);
                Destroy(pMeshCollider);
            }

            if (pTappedObj != null)
            {
                // A category is chosen when its lowercased name is a substring of the item's
                // category. For example, an item category "dress_long" matches a UI category named
                // "Dress". The first match in list order wins.
                string pCategory = itemConfigModel.GetCategory(pTappedObj.name).ToLower();
					List<TallenorUICategoryData> pAllCategoriesList = gameData.SceneUIBigCategoryGroup;

					TallenorUICategoryData pTargetUiCategoryData = null;

					foreach (TallenorUICategoryData pData in pAllCategoriesList)
					{
						string pKey = pData.categoryName.ToLower();
						if (pCategory.Contains(pKey))
						{
							pTargetUiCategoryData = pData;
							break;
						}
					}

					// Items are dispatched only when the match differs from the category already
					// open.
					if (pTargetUiCategoryData != null && pTargetUiCategoryData.categoryName!= dressCategoryData.categoryName)
					{
						createDressupItemsSignal.Dispatch(pTargetUiCategoryData);
					}

            }
        }

        private void ProcessDragGesture(DragGesture pDragGesture)
        {
            if ( gameData.curSceneProcess != SceneProgress.Dress)
            {
                return;
            }
            switch (pDragGesture.Phase)
            {
                case ContinuousGesturePhase.Started:
                    isUGUITouched = mainController.IsUGUITouched;
                    // For example, a first delta of (5, 2) starts a rotation and a delta of (2, 5)
                    // starts a vertical move.
                    mIsDragRotating = Mathf.Abs(pDragGesture.DeltaMove.x) > Mathf.Abs(pDragGesture.DeltaMove.y);

                    if (!mIsDragRotating)
                    {
                        mHitPointPos = GetWorldPos(mMainCamera, pDragGesture.Position, mCharacterTrans.position.z);
                        // The grab point is pinned to the character's x so only vertical offset is
                        // kept.
                        mHitPointPos.x = mCharacterTrans.position.x;
                        mHitPointOffset = mHitPointPos - mCharacterTrans.position;
                        
                        // The limits grow with zoom. At the far position pTempZ is 0, so both
                        // limits are 0 and the root cannot move vertically; fully zoomed in, the
                        // ratio is 2.69 / 2.69 = 1, giving 0.0001 up and 0.9789 down.
                        float pTempZ = mCameraFarPos.z - mMainCamera.transform.localPosition.z;
                        mYLimitUp = Mathf.Abs(pTempZ) / Mathf.Abs(mCameraPosOffSet) * 0.0001f;
						mYLimitDown = Mathf.Abs(pTempZ) / Mathf.Abs(mCameraPosOffSet) * 0.9789f;
                    }
                    break;

                case ContinuousGesturePhase.Updated:
                    if (!isUGUITouched)
                    {
                        if (mIsDragRotating)
                        {
							// Rotates about Y by half a degree per pixel of horizontal movement; a
							// delta x of 10 turns -5 degrees.
							characterControllers[curCharacterIndex].mCharacterTrans.Rotate(0,- pDragGesture.DeltaMove.x * 0.5f, 0);
                        }
                        else
                        {
                            // The new root position is the finger's point on the grab plane minus
                            // the stored offset, with x unchanged and y clamped to the limits from
                            // drag start.
                            Vector3 pNewpos = GetWorldPos(mMainCamera, pDragGesture.Position, mHitPointPos.z) - mHitPointOffset;
                            pNewpos.x = mSceneRootTrans.position.x;
                            pNewpos.y = Mathf.Clamp(pNewpos.y, -mYLimitUp, mYLimitDown);
                            
                            mSceneRootTrans.position = pNewpos;
                        }
                    }
                    break;

                case ContinuousGesturePhase.Ended:
                    isUGUITouched = false;
                    break;
            }
        }

        private void ProcessPinchGesture(PinchGesture pPinchGesture)
        {
            if (gameData.curSceneProcess != SceneProgress.Dress)
            {
                return;
            }
            switch (pPinchGesture.Phase)
            {
                case ContinuousGesturePhase.Started:
                    isUGUITouched = mainController.IsUGUITouched;
                    break;

                case ContinuousGesturePhase.Updated:
                    if (!isUGUITouched)
                    {
                        Vector3 pNewCameraPos = mMainCamera.transform.localPosition;
                        // A positive Delta moves the camera toward the near point and a negative
                        // one toward the far point.
                        pNewCameraPos -= mCameraMoveDir.normalized * pPinchGesture.Delta * Time.deltaTime * 0.8f;

                        // The clamp keeps the camera on the segment between the far and near
                        // positions, with y fixed at 1.75.
                        pNewCameraPos.x = Mathf.Clamp(pNewCameraPos.x, -0.42f, -0.22f);
                        pNewCameraPos.z = Mathf.Clamp(pNewCameraPos.z, 3.06f, 5.75f);
                        pNewCameraPos.y = 1.75f;
                        mMainCamera.transform.localPosition = pNewCameraPos;

                        if (pPinchGesture.Delta < 0)
                        {
                            // While zooming out, the root eases back toward the origin. For
                            // example, Delta -10 with deltaTime 0.02 gives a lerp factor of 0.34
                            // that frame.
                            mSceneRootTrans.localPosition = Vector3.Lerp(mSceneRootTrans.localPosition, Vector3.zero, -pPinchGesture.Delta * Time.deltaTime * 1.7f);
                        }
                    }
                    break;

                case ContinuousGesturePhase.Ended:
                    isUGUITouched = false;
                    break;
            }
        }
        #endregion

        public void SubscribeToBackButtonEvent()
        {
            // Paired with UnSubscribeFromBackButtonEvent, which OnUnRegister calls.
            backButtonService.AddListener(this);
        }

        public void UnSubscribeFromBackButtonEvent()
        {
            backButtonService.RemoveListener(this);
        }

        /// <summary>
        /// In select view Back goes to the map; in dress view it returns to selection. Every case
        /// returns true.
        /// </summary>
        public bool HandleBackButtonPress()
        {
            switch (gameData.curSceneProcess)
            {
                case SceneProgress.SelectCharacter:
                    gameData.ClickEnteySceneType = EnteySceneClickType.From_Other;
					RecordFirstBackToMapFlurry();
                    RecordSelectNewRoleFlurry(characterControllers[curCharacterIndex].selfCharacterName);
                    loadLevelSignal.Dispatch(GameSceneID.Map);
                    break;
                case SceneProgress.Dress:
                    gameData.sceneProgressSignal.Dispatch(SceneProgress.SelectCharacter);
                    break;
            }
            return true;
        }

        private void RecordSelectNewRoleFlurry(string pName = "")
        {
            // Logs how many distinct characters have entered dress view so far.
            pluginManager.LogEvent("DU_Characters_Selected_Count", "Character_Selected", curSelectRoleNameList.Count.ToString());
        }
		private void RecordFirstEntrySelectRoleFlurry()
		{
			// Each first-play-flow event below is skipped once teachStepIndex is above 1.
			if(recordStateModel.teachStepIndex > 1)
			{
				return;
			}
			pluginManager.LogEvent("FirstPlayFlow_DU_Character_Scene_Entry", "Game_Duration_min",recordStateModel.totalTime.ToString());
		}
		private void RecordFirstEntryDUFlurry()
		{
			if(recordStateModel.teachStepIndex > 1)
			{
				return;
			}
			pluginManager.LogEvent("FirstPlayFlow_DU_Scene_Entry", "Game_Duration_min",recordStateModel.totalTime.ToString());
		}
		private void RecordFirstBackToMapFlurry()
		{
			if(recordStateModel.teachStepIndex > 1)
			{
				return;
			}
			pluginManager.LogEvent("FirstPlayFlow_Exit_DU_to_Map", "Game_Duration_min",recordStateModel.totalTime.ToString());
			pluginManager.LogEvent("FirstPlayFlow_Exit_DU_to_Map", "Characters_Completed_Count",selectedGirlIndexList.Count.ToString());
		}
		private void RecordFirstGoToPartyFlurry()
		{
		}
		private void RecordSelectNewRoleNumFlurry()
		{
			if(recordStateModel.teachStepIndex > 1)
			{
				return;
			}
			// The fifth and later selections are all logged under "4+"; for example, a count of 5
			// produces the "_4+" event.
			selectGirlTotalNum ++;
            string value = "";
            if (selectGirlTotalNum <= 4)
            {
                value = selectGirlTotalNum.ToString();
            }
            else
            {
                value = "4+";
            }
			pluginManager.LogEvent("FirstPlayFlow_DU_Character_Selected_" + value,"Game_Duration_min",recordStateModel.totalTime.ToString());
		}
		private void RecordSelectRoleNumInDUFlurry()
		{
			if(recordStateModel.teachStepIndex > 1)
			{
				return;
			}
			string value = "";
			// Reads the same counter without incrementing it, so it reports how many characters
			// were selected before leaving dress view.
			if (selectGirlTotalNum <= 4)
			{
				value = selectGirlTotalNum.ToString();
			}
			else
			{
				value = "4+";
			}
			pluginManager.LogEvent("FirstPlayFlow_DU_Character_Comleted_" + value,"Game_Duration_min",recordStateModel.totalTime.ToString());
		}
        private void RecordSceneEntryFlurry()
        {
            // Keeps a persistent entry counter and logs only when it reaches exactly 2. The first
            // entry stores 1 and returns, the second logs, and later entries return.
            if (!recordStateModel.HasIntKey(sceneEntryString))
            {
                recordStateModel.SetInt(sceneEntryString, 1);
            }
            else
            {
                recordStateModel.SetInt(sceneEntryString, recordStateModel.GetInt(sceneEntryString)+1);
            }
            if (recordStateModel.GetInt(sceneEntryString) != 2)
            {
                return;
            }
            string lockState = "";
			if(!mainController.GetSceneIsLocked(curSceneID))
			{
				lockState = "_unlocked";
			}
			else{
					lockState = "_locked";
			}
            pluginManager.LogEvent("SecondPlayFlow_Scene_Entry", "Scene", sceneEntryString + lockState);
            pluginManager.LogEvent("SecondPlayFlow_Scene_Entry", "Game_Duration_min",recordStateModel.totalTime.ToString());
        }

    }

}
