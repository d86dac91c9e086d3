/*
 * Runs a party scene with four dressed characters. On register it stops music, starts a
 * camera-follow coroutine and subscribes to button, scene-step, character-selection, mute,
 * effect-UI and category-tip signals; InitCharacter then builds the player's character and three
 * others, waits until their clothes are ready, and dispatches the first scene step.
 * ProcessSceneStepEvent starts the design-stage music and tip coroutines or the dance-stage
 * selection setup. Button names trigger particle, fruit, mask, light and creature effects, most
 * guarded by the shared playingCharacterEffect flag and by which animators are idle.
 * characterAnimators and characterControllers are parallel four-seat arrays, and OnUnRegister
 * removes listeners and the extra characters and resets party data.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using strange.extensions.signal.impl;

namespace TabTale.Zenmenia
{
    /// <summary>
    /// Game party scene manager.
    /// </summary>
    public class GamePartySceneManager : GameView,IBackButtonListener
    {
        #region Inject

        [Inject]
        public GamePlayerDressController dressController { get; set; }

        [Inject]
        public GameMainController mainController { get; set; }

        [Inject]
        public GameData gameData { get; set; }

        [Inject]
        public RequestPlayAnimSignal requestAnimSignal { get; set; }

        [Inject]
        public GameDelayLoadLevelSignal delayLoadLevelSignal { get; set; }

        [Inject]
        public GameRecordStateModel recordStateModel { get; set; }

        [Inject]
        public SoundManager soundManager { get; set; }

        [Inject]
        public GamePluginManager pluginManager { get; set; }

        [Inject]
        public GameCommonNameButtonSignal nameButtonSignal { get; set; }

        [Inject]
        public IModalityManager modalityManager { get; set; }

        [Inject]
        public GameLoadLevelSignal loadLevelSignal { get; set; }

        [Inject]
        public GameShowMiniStoreSignal showMiniStoreSignal { get; set; }

        [Inject]
        public InventoryStateModel inventoryStateModel { get; set; }

        [Inject]
        public IBackButtonService backButtonService { get; set; }

        [Inject]
        public GameDesignFaceliftSignal designFaceSignal { get; set; }

        [Inject]
        public GameDesignSkinColorByTextureSignal designSkinSingal { get; set; }
        #endregion

        /// <summary>
        /// Scene id passed to every lock check and scene analytics call in this class; fixed to
        /// Party.
        /// </summary>
        private GameSceneID curSceneID = GameSceneID.Party;

        //animtor
        public RuntimeAnimatorController targetAnimController;
        /// <summary>
        /// One Animator per seat 0..3, parallel to characterControllers and filled in InitCharacter
        /// from each character transform; a slot is null if that transform has no Animator.
        /// </summary>
        private Animator[] characterAnimators;
        /// <summary>
        /// Seat index matches the order of pAllCharacterTypes in InitCharacter (Ada, Bella, Kelly,
        /// Regina); the player's own seat is curCharacterIndex and the other three hold extra
        /// characters.
        /// </summary>
        private GameCharacterController[] characterControllers;
        /// <summary>
        /// Overwritten for each seat in InitCharacter's loop, so it ends up holding the shadow
        /// controller of the last seat processed.
        /// </summary>
        private GamePlayerShadowController shadowController;
        /// <summary>
        /// Camera.main, cached in OnRegister; StartCameraMove sets its position and rotation every
        /// frame.
        /// </summary>
        private Camera mMainCamera;
        private Transform mCharacterTrans;
        /// <summary>
        /// Local scale of the player's character, captured right after CreateMainCharacter in
        /// InitCharacter.
        /// </summary>
        private Vector3 mOrignCharacteLocalScale;
        /// <summary>
        /// Shadow offset read just before InitCharacter replaces it with a small downward offset;
        /// it is overwritten per seat, like shadowController.
        /// </summary>
        private Vector3 shadowPosRecord = Vector3.zero;
        //active
        private bool characterActiveStatus;
        /// <summary>
        /// Scene step dispatched at the end of InitCharacter once every character is dressed and
        /// placed; public, so it can be set on the component.
        /// </summary>
        public SceneProgress initDanceStep;
        /// <summary>
        /// Shown while the light effect runs and hidden when it ends, toggled opposite to
        /// curLightParent.
        /// </summary>
        public GameObject darkSceneShield;
        /// <summary>
        /// The first AudioSource under this object is the background music that PlayBgMusic,
        /// StopBgMusic, PauseBgMusic and SetBgMusicVolume act on; if it is null, those methods do
        /// nothing.
        /// </summary>
        public GameObject curMusicParent;
        public GameObject curLightParent;
        /// <summary>
        /// Its Animator plays the camera states; child 0 is where StartCameraMove puts the camera
        /// and child 1 is the point the camera looks at.
        /// </summary>
        public GameObject cameraAnimParent;
        /// <summary>
        /// Replaced in OnRegister by a new empty object; selected characters turn to face it, and
        /// the dance step moves it to (0, 1.33, 4.9).
        /// </summary>
        public GameObject characterFocusParent;

        /// <summary>
        /// Only element 0 is used in this class, as the select-a-character hint toggled by
        /// StartSelectRoleTip and ProcessShowPlayEffectUIEvent.
        /// </summary>
        public GameObject[] tipSelectCharacterObjs;
        /// <summary>
        /// Indexed by values taken from allCategoryIndexList, so the tip objects are expected in
        /// the same order as allCategoryList.
        /// </summary>
        public GameObject[] tipCompleteCategoryObjs;
        /// <summary>
        /// Backdrop shown along with a category tip and hidden by ProcessHideCategoryEvent.
        /// </summary>
        public GameObject tipCompleteCategoryShield;

        //index
        private int curCharacterIndex;
        //状态
        private bool playingCharacterEffect;
        /// <summary>
        /// Keeps the party sound from stacking: it is set when a particle effect starts the sound
        /// and cleared 2.8 seconds later by StartPartilceEffectAudio.
        /// </summary>
        private bool isPlayingParticleAudio;
        /// <summary>
        /// Non-null means the fruit headwear is currently on, so the next PlayFruitHeadWearEffect
        /// call removes it instead of adding it.
        /// </summary>
        private List<GameObject> fruitHeadWears;
        /// <summary>
        /// Hair, headwear and outfit objects hidden while fruit headwear is worn; they are switched
        /// back on when the fruit is removed.
        /// </summary>
        private List<GameObject> characterHairList;
        /// <summary>
        /// True from the start of the pumpkin sequence until one second after the pumpkin plays;
        /// PlayNormalMaskAnim holds each mask in its start state until this clears.
        /// </summary>
        private bool isPlayingPumpkinMaskAnim;

        /// <summary>
        /// Time.time after which the select hint appears, once startSelelctRoleTip is armed; it is
        /// pushed far into the future to suppress the hint.
        /// </summary>
        private float selectRoleTipTime;
        /// <summary>
        /// Stops the StartSelectRoleTip loop. It is set by choosing any of the four characters, by
        /// the hint timing out, and in OnUnRegister.
        /// </summary>
        private bool finishedTip;
        /// <summary>
        /// Armed by ProcessShowPlayEffectUIEvent(true); consumed when the hint is shown.
        /// </summary>
        private bool startSelelctRoleTip;
        /// <summary>
        /// Starts true so the hide branch in StartSelectRoleTip stays idle until
        /// ProcessShowPlayEffectUIEvent(true) arms it.
        /// </summary>
        private bool endSelelctRoleTip = true;
        /// <summary>
        /// Time at which the visible hint is hidden and the tip loop ends; always set 2 seconds
        /// after selectRoleTipTime.
        /// </summary>
        private float showTipTime;

        /// <summary>
        /// Keeps the StartCameraMove loop running; cleared when the back-to-map button is pressed.
        /// </summary>
        private bool cameraMoveingEnable;
        /// <summary>
        /// Distinct seat indices that have entered, so the enter event counts each seat only once;
        /// created on first use.
        /// </summary>
        private List<int> enteredGirlList;

        /// <summary>
        /// Serves both as the saved-record key that counts design-step entries and as the prefix of
        /// the design duration event names.
        /// </summary>
        private string partyDesignStepString = "Party_Design";
        /// <summary>
        /// Prefix of the dance duration event names; any scene step other than DesignScene uses it.
        /// </summary>
        private string partyDanceStepString = "Party_Dance";
        /// <summary>
        /// Combined with a lock suffix in the second-entry event, e.g. "Party_locked".
        /// </summary>
        private string sceneEntryString = "Party";

        /// <summary>
        /// Parallel to allCategoryIndexList. StartDesignTip removes finished categories from both
        /// lists at the same position, and removed entries stay gone for the life of this
        /// component.
        /// </summary>
        private List<string> allCategoryList = new List<string> { "party_sofa", "party_music", "party_audio", "party_balloon", "party_wall", "party_floor" };
        /// <summary>
        /// Positions into tipCompleteCategoryObjs; after removals, element 0 is the tip for the
        /// first unfinished category.
        /// </summary>
        private List<int> allCategoryIndexList = new List<int> { 0, 1, 2, 3, 4, 5 };


        #region IBackButtonListener

        /// <summary>
        /// Called from OnRegister and undone in OnUnRegister, so back presses reach
        /// HandleBackButtonPress only while this view is registered.
        /// </summary>
        public void SubscribeToBackButtonEvent()
        {
            this.backButtonService.AddListener(this);
        }

        public void UnSubscribeFromBackButtonEvent()
        {
            this.backButtonService.RemoveListener(this);
        }

        /// <summary>
        /// Returns true, meaning the press was handled, only during the design or dance step; both
        /// load the Map scene. In any other step it returns false, so the press is left to other
        /// listeners.
        /// </summary>
        public bool HandleBackButtonPress()
        {
            bool shouldHandle = false;
            switch (gameData.curSceneProcess)
            {
                case SceneProgress.DesignScene:
                    gameData.ClickEnteySceneType = EnteySceneClickType.From_Other;
                    // Only the design-step branch logs the back-to-map event; the dance branch
                    // goes straight to the map.
                    pluginManager.SceneBackToMapFlurry(curSceneID, string.Empty);
                    this.loadLevelSignal.Dispatch(GameSceneID.Map);
                    shouldHandle = true;
                    break;

                case SceneProgress.PlayDance:
                    gameData.ClickEnteySceneType = EnteySceneClickType.From_Other;
                    this.loadLevelSignal.Dispatch(GameSceneID.Map);
                    shouldHandle = true;
                    break;
            }
            return shouldHandle;
        }
        #endregion

        #region Scene Method
        protected override void OnRegister()
        {
            base.OnRegister();
            // Stops whatever music layer is still playing when this scene registers.
            soundManager.StopSoundLayer(SoundLayer.Music);
            this.tipCompleteCategoryShield.SetActive(false);
            // Dispatched true here and false at the end of InitCharacter, bracketing the time the
            // characters take to build.
            delayLoadLevelSignal.Dispatch(true);
            mMainCamera = Camera.main;
            // The camera's scale is reset before StartCameraMove begins driving its position and
            // rotation.
            mMainCamera.transform.localScale = Vector3.one;
            // Resetting to None means the first real step dispatched is not dropped by the
            // same-step check in ProcessSceneStepEvent.
            gameData.curSceneProcess = SceneProgress.None;

            PlayCameraAnim("Start");
            StartCoroutine(StartCameraMove());

            // Any value assigned on the component is replaced with a new empty object at the
            // origin, which the dance step moves later.
            characterFocusParent = new GameObject("characterFocusParent");

            nameButtonSignal.AddListener(ProcessNameButtonClick);
            // Subscribed before InitCharacter starts, so the initDanceStep it dispatches at the
            // end reaches ProcessSceneStepEvent.
            gameData.sceneProgressSignal.AddListener(ProcessSceneStepEvent);
            gameData.selectDanceCharacterSignal.AddListener(SelectDanceCharacterEvent);
            gameData.muteGameMusicSignal.AddListener(ProcessMuteAudioEvent);
            gameData.showPlayDanceEffectUISignal.AddListener(ProcessShowPlayEffectUIEvent);
            gameData.hidePartyCategoryTipSignal.AddListener(ProcessHideCategoryEvent);
            this.SubscribeToBackButtonEvent();
            StartCoroutine(InitCharacter());
        }

        /// <summary>
        /// Teardown mirrors OnRegister: it ends the duration event, detaches animators, removes the
        /// extra characters, unsubscribes signals and resets party data.
        /// </summary>
        protected override void OnUnRegister()
        {
            // Ends the StartSelectRoleTip loop so it stops touching tip objects.
            finishedTip = true;
            EndCurSceneDurationFlurry();
            // Each animator loses its controller and gets idle code -1 through
            // processCharacterIdleAnimSignal; dispatches elsewhere use 0 for idle and 1 while an
            // effect runs.
            for (int i = 0; i < characterAnimators.Length; i++)
            {
                if (characterAnimators[i] != null)
                {
                    characterAnimators[i].runtimeAnimatorController = null;
                    gameData.processCharacterIdleAnimSignal.Dispatch(characterAnimators[i], -1);
                }
            }

            // Removes every extra character from dressController but skips the player's seat,
            // which stays with dressController.
            for (int i = 0; i < characterControllers.Length; i++)
            {
                if (i == curCharacterIndex)
                {
                    continue;
                }
                if (characterControllers[i] == null)
                {
                    continue;
                }
                dressController.RemoveCharacterController(characterControllers[i].selfCharacterName);
            }

            // While fruit is worn, this call takes the removal branch of PlayFruitHeadWearEffect:
            // it destroys the fruit, shows the hidden hair again and logs the item.
            if (fruitHeadWears != null)
            {
                PlayFruitHeadWearEffect("FruitHeadWear");
            }
            this.UnSubscribeFromBackButtonEvent();

            gameData.hidePartyCategoryTipSignal.RemoveListener(ProcessHideCategoryEvent);
            gameData.selectDanceCharacterSignal.RemoveListener(SelectDanceCharacterEvent);
            nameButtonSignal.RemoveListener(ProcessNameButtonClick);
            gameData.sceneProgressSignal.RemoveListener(ProcessSceneStepEvent);
            gameData.muteGameMusicSignal.RemoveListener(ProcessMuteAudioEvent);
            gameData.showPlayDanceEffectUISignal.RemoveListener(ProcessShowPlayEffectUIEvent);

            // Raising teachStepIndex to at least 2 turns off the first-time tips on later visits,
            // since ProcessShowPlayEffectUIEvent returns when it is above 1 and the dance step
            // starts the tip only below 2.
            if (recordStateModel.teachStepIndex < 2)
            {
                recordStateModel.teachStepIndex = 2;
            }

            targetAnimController = null;
            gameData.ResetPartyData();
            // Any remaining daily invitation count is cleared when leaving the scene.
            if (recordStateModel.dailyInvitationCount > 0)
            {
                recordStateModel.dailyInvitationCount = 0;
            }
            mainController.SetNextDailyTime();
            base.OnUnRegister();
        }

        /// <summary>
        /// Builds all four seats, dresses them, waits until every outfit reports ready, then places
        /// the player, starts the others' pre-enter states and dispatches initDanceStep. It runs as
        /// a coroutine from OnRegister.
        /// </summary>
        private IEnumerator InitCharacter()
        {
            //show character

            this.StopBgMusic();

            // Four seats, matching the four entries of pAllCharacterTypes below.
            characterAnimators = new Animator[4];
            characterControllers = new GameCharacterController[4];

            GameCharacterTypes[] pAllCharacterTypes = new GameCharacterTypes[] { GameCharacterTypes.Ada, GameCharacterTypes.Bella, GameCharacterTypes.Kelly, GameCharacterTypes.Regina };
            //find the player index
            for (int i = 0; i < pAllCharacterTypes.Length; i++)
            {
                // If gameData.curRole is not one of the four types, curCharacterIndex keeps its
                // previous value (0 on first use).
                if (pAllCharacterTypes[i] == gameData.curRole)
                {
                    curCharacterIndex = i;
                    break;
                }
            }

            // Counts the player's seat as entered straight away, so enteredGirlList starts with
            // it.
            RecordGirlsEnteredFlurry(curCharacterIndex);
            // The player's seat comes from CreateMainCharacter; the other seats are created as new
            // characters below.
            characterControllers[curCharacterIndex] = dressController.CreateMainCharacter(true);
            mOrignCharacteLocalScale = this.characterControllers[curCharacterIndex].mCharacterTrans.localScale;

            dressController.mCharacterRootTrans.localPosition = Vector3.zero;
            dressController.mCharacterRootTrans.localEulerAngles = Vector3.zero;

            //create others character
            for (int i = 0; i < characterControllers.Length; i++)
            {
                if (i == curCharacterIndex)
                {
                    continue;
                }

                // Extra characters are named by seat, e.g. seat 2 becomes "Stooge_2", and dressed
                // from the saved dress record of the character type at that seat.
                characterControllers[i] = dressController.CreateNewCharaterTrans("Stooge_" + i.ToString(), DressPersonType.tallenor, 0);

                List<string> pDressList = gameData.GetCharacterDressRecord(pAllCharacterTypes[i]);

                foreach (string pDressId in pDressList)
                {
                    characterControllers[i].RequestNewClothByDesign(pDressId, false);
                }

            }

            for (int i = 0; i < characterControllers.Length; i++)
            {
                // Loads the party animation prefab for each seat and parents an instance under
                // that character's transform.
                GameObject pIdleAnimPrefab = Resources.Load("Show/party_effect_anim_controller", typeof(GameObject)) as GameObject;
                if (pIdleAnimPrefab != null)
                {
                    pIdleAnimPrefab = Instantiate(pIdleAnimPrefab) as GameObject;
                    pIdleAnimPrefab.transform.SetParent(characterControllers[i].mCharacterTrans);
                }

                this.shadowController = characterControllers[i].GetComponent<GamePlayerShadowController>();
                if (this.shadowController != null)
                {
                    shadowPosRecord = shadowController.offsetPos;
                    // Each shadow is given an offset of 0.007 units down and follows the first
                    // child of its controller's transform.
                    this.shadowController.offsetPos = Vector3.down * 0.007f;
                    this.shadowController.shadowFlowTrans = this.shadowController.transform.GetChild(0);
                }

                characterAnimators[i] = characterControllers[i].mCharacterTrans.GetComponent<Animator>();
                // Every character is parked 10 units below its root until it is placed. The player
                // is moved at the end of this method; the others move only when
                // SelectDanceCharacterEvent brings them in.
                characterControllers[i].mCharacterTrans.localPosition = Vector3.down * 10f;
            }

            // Points dressController's current-character fields at the player's seat rather than
            // the last character created.
            dressController.mCurCharacterController = characterControllers[curCharacterIndex];
            dressController.mCurCharacterTrans = characterControllers[curCharacterIndex].mCharacterTrans;
            bool pIsAllCharacterReady = false;
            // Polls every 0.1 seconds until every seat reports IsAllClothReady; there is no
            // timeout, so a seat that never finishes keeps the scene in this loop.
            while (pIsAllCharacterReady == false)
            {
                yield return new WaitForSeconds(0.1f);
                bool pAllReady = true;
                for (int i = 0; i < characterControllers.Length; i++)
                {
                    if (characterControllers[i].IsAllClothReady == false)
                    {
                        pAllReady = false;
                        break;
                    }
                }
                pIsAllCharacterReady = pAllReady;
            }

            if (dressController.mCharacterTrans != null)
            {
                // The previous active state is stored in characterActiveStatus before the object
                // is forced active.
                characterActiveStatus = dressController.mCharacterTrans.gameObject.activeSelf;
                dressController.mCharacterTrans.gameObject.SetActive(true);
            }

            // Face and skin signals go only to the three extra characters; the player's seat is
            // skipped.
            for (int i = 0; i < pAllCharacterTypes.Length; i++)
            {
                if (pAllCharacterTypes[i] == gameData.curRole)
                {
                    continue;
                }

                designFaceSignal.Dispatch(pAllCharacterTypes[i], characterControllers[i]);
                designSkinSingal.Dispatch(pAllCharacterTypes[i], characterControllers[i]);
            }

            // Every seat gets targetAnimController. Extra seats then start at "PreEnter_" plus
            // seat+1, e.g. seat 3 plays "PreEnter_4"; the player's seat keeps its default state.
            for (int i = 0; i < characterAnimators.Length; i++)
            {
                characterAnimators[i].runtimeAnimatorController = targetAnimController;

                if (i == curCharacterIndex)
                {
                    continue;
                }

                if (characterAnimators[i] == null)
                {
                    continue;
                }
                characterAnimators[i].Play("PreEnter_" + (i + 1).ToString(), 0, 0f);
            }


            // Only the player is moved to a seat position now and turned toward the camera.
            characterControllers[curCharacterIndex].mCharacterTrans.localPosition = GetCharacterPosByIndex(curCharacterIndex);
            characterControllers[curCharacterIndex].MakeCharacterFaceToCamera(mMainCamera.transform);

            // Waits for the end of the frame before dispatching the idle code and the initial
            // step.
            yield return new WaitForEndOfFrame();

            gameData.processCharacterIdleAnimSignal.Dispatch(characterAnimators[curCharacterIndex], 0);

            gameData.sceneProgressSignal.Dispatch(initDanceStep);

            // Closes the loading bracket opened in OnRegister.
            delayLoadLevelSignal.Dispatch(false);

        }

        /// <summary>
        /// Maps button names from nameButtonSignal to actions; a name that matches no case is
        /// ignored.
        /// </summary>
        private void ProcessNameButtonClick(string pButtonName)
        {
            switch (pButtonName)
            {
                case "PartyBackToMap":
                    // Stops the camera-follow loop before the scene changes.
                    this.cameraMoveingEnable = false;
                    pluginManager.SceneBackToMapFlurry(curSceneID, string.Empty);
                    gameData.ClickEnteySceneType = EnteySceneClickType.From_Other;
                    loadLevelSignal.Dispatch(GameSceneID.Map);
                    break;

                case "SwitchToPlayDance":
                    pluginManager.RecordVButtonClickedFlurry();
                    // Ends the current duration event before the step changes to PlayDance,
                    // because the event name depends on gameData.curSceneProcess.
                    this.EndCurSceneDurationFlurry();

                    gameData.sceneProgressSignal.Dispatch(SceneProgress.PlayDance);
                    break;
                case "TakeScreenShot":
                    // Opens the photo prefab through modalityManager and logs the use of the photo
                    // item.
                    modalityManager.Add(new AppModalHandle("UIPrefabs/PhotoStudio_Photo_Prefab"), true);
                    this.RecordItemsUsedFlurry("Photo");
                    break;

                case "PartyEffectPaper":
                    this.PlaySceneParticleEffect("Show/CongratulationParticleParent", "Papers");
                    break;

                case "PartyEffectBubble":
                    this.PlaySceneParticleEffect("Show/party_effect_bubble", "Bubble");
                    break;

                case "PartyEffectFeather":
                    this.PlaySceneParticleEffect("Show/party_effect_feather", "Feather");
                    break;

                case "PartyEffectDoublePaper":
                    this.PlaySceneParticleEffect("Show/party_effect_doublepaper", "Papers_2");
                    break;

                case "PartyEffectStar":
                    this.PlaySceneParticleEffect("Show/party_effect_star", "Stars");
                    break;

                case "PartyEffectMouse":
                    // The mouse and spider buttons share one coroutine; the state prefix chooses
                    // the character animation, e.g. "Mouse_2" for seat 1.
                    StartCoroutine(PlaySpiderMouseEffectAnim("Show/party_effect_mouse", "Mouse_", "Mouse"));
                    break;

                case "PartyEffectLight":
                    StartCoroutine(PlayCharacterLightEffectAnim("ElectricTorch"));
                    break;

                case "PartyEffectApple":
                    PlayFruitHeadWearEffect("FruitHeadWear");
                    break;

                case "PartyEffectSpider":
                    StartCoroutine(PlaySpiderMouseEffectAnim("Show/party_effect_spider", "Spider_", "Spider"));
                    break;

                case "PartyEffectPumpkin":
                    StartCoroutine(PlayCharacterPumpkinEffectAnim("PumpkinMask"));
                    break;

                case "CategoryTip":
                    // Calls gameData.AddPartyIdleTime, the same call StartDesignTip makes before
                    // it starts watching gameData.curTimeRecord.
                    gameData.AddPartyIdleTime();
                    break;
            }

        }

        /// <summary>
        /// Spawns one instance of the particle prefab and logs the item. The shared sound starts
        /// only if none is playing, so quick repeated taps add more particles but only one sound
        /// per 2.8-second window. A prefab that fails to load does nothing.
        /// </summary>
        private void PlaySceneParticleEffect(string pAssetName, string pItemFlurryName)
        {
            GameObject pParticlePrefab = Resources.Load(pAssetName, typeof(GameObject)) as GameObject;
            if (pParticlePrefab == null)
            {
                return;
            }

            pParticlePrefab = Instantiate(pParticlePrefab) as GameObject;
            this.RecordItemsUsedFlurry(pItemFlurryName);
            if (isPlayingParticleAudio)
            {
                return;
            }
            isPlayingParticleAudio = true;
            StartCoroutine(StartPartilceEffectAudio());
        }

        /// <summary>
        /// Plays the party effect sound and clears isPlayingParticleAudio after 2.8 seconds,
        /// reopening the window for the next sound.
        /// </summary>
        private IEnumerator StartPartilceEffectAudio()
        {
            float pHappyEffectWholeDuration = 2.8f;
            soundManager.PlaySound(CustomSoundMapping.Map.PartyHappyEffect, SoundLayer.Main);
            yield return new WaitForSeconds(pHappyEffectWholeDuration);
            isPlayingParticleAudio = false;
        }

        /// <summary>
        /// Toggles fruit headwear. If fruit is worn, it destroys the fruit, shows the hidden
        /// objects again and returns. Otherwise it gives each idle seat a different random fruit,
        /// hides the pieces the fruit replaces and binds the fruit to that character's skeleton.
        /// </summary>
        private void PlayFruitHeadWearEffect(string pItemFlurryName)
        {
            if (fruitHeadWears != null)
            {
                for (int i = 0; i < fruitHeadWears.Count; i++)
                {
                    Destroy(fruitHeadWears[i]);
                }
                fruitHeadWears.Clear();
                fruitHeadWears = null;

                for (int i = 0; i < characterHairList.Count; i++)
                {
                    if (characterHairList[i] != null)
                    {
                        characterHairList[i].SetActive(true);
                    }
                }

                characterHairList.Clear();
                characterHairList = null;

                this.RecordItemsUsedFlurry(pItemFlurryName);
                return;
            }

            // Only characters currently idle, not entering or exiting, receive fruit.
            List<int> availableIndexs = new List<int>();
            for (int i = 0; i < characterAnimators.Length; i++)
            {
                if (CheckCharacterIdleInScene(characterAnimators[i]))
                {
                    availableIndexs.Add(i);
                }
            }

            if (availableIndexs.Count == 0)
            {
                return;
            }

            fruitHeadWears = new List<GameObject>();
            characterHairList = new List<GameObject>();
            List<string> allFruitAssetnames = new List<string>();
            // Builds four asset names, "Show/party_effect_fruit_1" to "_4". Each pick removes its
            // name, so no two characters share a fruit, and the four names cover all four seats.
            for (int i = 0; i < 4; i++)
            {
                allFruitAssetnames.Add("Show/party_effect_fruit_" + (i + 1).ToString());
            }
            bool isAddWearSucc = false;
            for (int i = 0; i < availableIndexs.Count; i++)
            {
                int pRandomindex = Random.Range(0, allFruitAssetnames.Count);
                string pAssetName = allFruitAssetnames[pRandomindex];
                allFruitAssetnames.RemoveAt(pRandomindex);

                // A missing controller or prefab skips that seat, but its fruit name has already
                // been used up.
                GameCharacterController pCharacterController = characterControllers[availableIndexs[i]];
                if (pCharacterController == null)
                {
                    continue;
                }

                GameObject pFruitPrefab = Resources.Load(pAssetName, typeof(GameObject)) as GameObject;
                if (pFruitPrefab == null)
                {
                    continue;
                }

                pFruitPrefab = Instantiate(pFruitPrefab) as GameObject;

                fruitHeadWears.Add(pFruitPrefab);
                // The first renderer object of the hair slot is hidden so the fruit can take its
                // place; it is recorded so it can be shown again on removal.
                GameObject pHairParentObj = pCharacterController.GetDressupStatusRef(AssetCategoryType.Dressup_Hair).targetSMRs[0].gameObject;
                pHairParentObj.SetActive(false);
                characterHairList.Add(pHairParentObj);

                // The headwear's first renderer object is hidden too, when that slot is filled.
                TallenorAssetData pHeadWearStatus = pCharacterController.GetDressupStatusRef(AssetCategoryType.Dressup_Headwear);
                if (pHeadWearStatus != null)
                {
                    GameObject pHeadWearObj = pHeadWearStatus.targetSMRs[0].gameObject;
                    characterHairList.Add(pHeadWearObj);
                    pHeadWearObj.SetActive(false);
                }

                TallenorAssetData pOutWearStatus = pCharacterController.GetDressupStatusRef(AssetCategoryType.Dressup_Outfit);
                if (pOutWearStatus != null)
                {
                    // The outfit's first renderer object is hidden only when the outfit has more
                    // than one renderer.
                    if (pOutWearStatus.targetSMRs.Length > 1)
                    {
                        GameObject pOutWearObj = pOutWearStatus.targetSMRs[0].gameObject;
                        characterHairList.Add(pOutWearObj);
                        pOutWearObj.SetActive(false);
                    }
                }

                // A fruit without a SkinnedMeshRenderer stays spawned and listed but is not bound;
                // it does not count toward logging the item.
                SkinnedMeshRenderer pTargetRender = pFruitPrefab.GetComponentInChildren<SkinnedMeshRenderer>();
                if (pTargetRender == null)
                {
                    continue;
                }
                isAddWearSucc = true;
                ProcessFruitHeadWear(pCharacterController.transform, pTargetRender);

            }

            // The item is logged only if at least one fruit was bound to a character.
            if (isAddWearSucc)
            {
                this.RecordItemsUsedFlurry(pItemFlurryName);
            }
        }

        /// <summary>
        /// Replaces each bone of the fruit renderer with the first transform of the same name under
        /// the character, so the fruit follows that character's skeleton. A bone with no match is
        /// left out, so the new bone array can be shorter than the original.
        /// </summary>
        private void ProcessFruitHeadWear(Transform pTargetTrans, SkinnedMeshRenderer pTargetRender)
        {
            Transform[] pChildTransforms = pTargetTrans.GetComponentsInChildren<Transform>();
            List<Transform> pMatchedBones = new List<Transform>();

            foreach (Transform pBone in pTargetRender.bones)
            {
                foreach (Transform pChild in pChildTransforms)
                {
                    if (pChild == null || pBone == null)
                    {
                        continue;
                    }

                    if (pChild.name == pBone.name)
                    {
                        pMatchedBones.Add(pChild);
                        break;
                    }
                }
            }

            pTargetRender.bones = pMatchedBones.ToArray();
            // Bounds keep updating even when off screen, since the mesh is now driven by a
            // different hierarchy.
            pTargetRender.updateWhenOffscreen = true;
        }

        /// <summary>
        /// Plays the mouse or spider effect. It spawns the prefab, plays every legacy Animation in
        /// it, switches each idle character to prefix plus seat number and hides the effect UI.
        /// When the timed sequence ends, it destroys the prefab and returns those characters to
        /// Idle.
        /// </summary>
        private IEnumerator PlaySpiderMouseEffectAnim(string pAssetName, string pStateName, string pItemFlurryName)
        {
            // playingCharacterEffect is shared with the pumpkin and light effects, so only one of
            // them runs at a time; every early exit below clears it again.
            if (playingCharacterEffect)
            {
                yield break;
            }
            playingCharacterEffect = true;
            List<int> pAvailableCharacterIndexs = new List<int>();
            for (int i = 0; i < characterAnimators.Length; i++)
            {
                if (CheckCharacterIdleInScene(characterAnimators[i]))
                {
                    pAvailableCharacterIndexs.Add(i);
                }
            }

            if (pAvailableCharacterIndexs.Count == 0)
            {
                playingCharacterEffect = false;
                yield break;
            }

            GameObject pEffectPrefab = Resources.Load(pAssetName, typeof(GameObject)) as GameObject;
            if (pEffectPrefab == null)
            {
                playingCharacterEffect = false;
                yield break;
            }

            pEffectPrefab = Instantiate(pEffectPrefab) as GameObject;

            Animation[] pAnim = pEffectPrefab.GetComponentsInChildren<Animation>();

            if (pAnim.Length == 0)
            {
                playingCharacterEffect = false;
                yield break;
            }

            for (int i = 0; i < pAnim.Length; i++)
            {
                pAnim[i].Play();
            }

            for (int i = 0; i < pAvailableCharacterIndexs.Count; i++)
            {
                int pCharacterIndex = pAvailableCharacterIndexs[i];
                // Seat 0 plays e.g. "Spider_1"; idle code 1 marks the character as busy until the
                // 0 dispatched at the end.
                characterAnimators[pCharacterIndex].Play(pStateName + (pCharacterIndex + 1).ToString(), 0, 0f);
                gameData.processCharacterIdleAnimSignal.Dispatch(characterAnimators[pCharacterIndex], 1);
            }

            this.RecordItemsUsedFlurry(pItemFlurryName);
            gameData.showPlayDanceEffectUISignal.Dispatch(false);
            if (pStateName.Contains("Spider"))
            {
                PlayAnimAudioByAudioName("2.41");
                // The pillow extra plays only when seat 2 has an animator and is idle.
                if (characterAnimators[2] != null && CheckCharacterIdleInScene(characterAnimators[2]))
                {
                    StartCoroutine(PlaySpiderPillowAnim());
                }
            }
            else
            {
                PlayAnimAudioByAudioName("2.39");
            }

            // Timing is based on the first Animation's clip. With a 3-second clip, the spider
            // waits 2.4 + 1.266 + 0.6 = 4.266 seconds before cleanup, and the mouse waits 2.4 +
            // 0.6 = 3 seconds.
            yield return new WaitForSeconds(pAnim[0].clip.length - 0.6f);

            if (pStateName.Contains("Spider"))
            {
                PlayAnimAudioByAudioName("2.42");
                yield return new WaitForSeconds(1.266f);
            }
            else
            {
                PlayAnimAudioByAudioName("2.40");
            }
            yield return new WaitForSeconds(0.6f);
            Destroy(pEffectPrefab);

            gameData.showPlayDanceEffectUISignal.Dispatch(true);
            for (int i = 0; i < pAvailableCharacterIndexs.Count; i++)
            {
                int pCharacterIndex = pAvailableCharacterIndexs[i];
                characterAnimators[pCharacterIndex].Play("Idle", 0, 0f);
                gameData.processCharacterIdleAnimSignal.Dispatch(characterAnimators[pCharacterIndex], 0);
            }

            playingCharacterEffect = false;
        }

        private void PlayAnimAudioByAudioName(string pName)
        {
            List<string> pTargets = new List<string> { pName };
            soundManager.PlaySound(pTargets, SoundLayer.Main);
        }

        /// <summary>
        /// Places the pillow under seat 2 on the x and z axes while keeping the prefab's own
        /// height. After 1.067 seconds it plays the pillow animation and schedules destruction
        /// after one clip length.
        /// </summary>
        private IEnumerator PlaySpiderPillowAnim()
        {
            GameObject pPillow = Resources.Load("Show/party_effect_zhentou", typeof(GameObject)) as GameObject;
            if (pPillow != null)
            {
                pPillow = Instantiate(pPillow) as GameObject;
                pPillow.transform.position = new Vector3(characterAnimators[2].transform.position.x, pPillow.transform.position.y, characterAnimators[2].transform.position.z);
                Animation pPillowAnim = pPillow.GetComponentInChildren<Animation>();
                if (pPillowAnim != null)
                {
                    yield return new WaitForSeconds(1.067f);
                    Destroy(pPillow, pPillowAnim.clip.length);
                    pPillowAnim.Play();
                }
            }
        }

        /// <summary>
        /// Chooses one random idle seat for the pumpkin. Each other idle seat gets a different mask
        /// 1..3, started 1.8 seconds apart. The pumpkin then plays, and after one second the masks
        /// switch to fear. With three idle seats, the two masks start at 0 and 1.8 seconds and the
        /// pumpkin at 3.6 seconds.
        /// </summary>
        private IEnumerator PlayCharacterPumpkinEffectAnim(string pItemFlurryName)
        {
            if (playingCharacterEffect)
            {
                yield break;
            }
            playingCharacterEffect = true;
            List<int> pAvailableCharacterIndexs = new List<int>();
            for (int i = 0; i < characterAnimators.Length; i++)
            {
                if (CheckCharacterIdleInScene(characterAnimators[i]))
                {
                    pAvailableCharacterIndexs.Add(i);
                }
            }

            if (pAvailableCharacterIndexs.Count == 0)
            {
                playingCharacterEffect = false;
                yield break;
            }

            List<int> pAllMaskModelIndex = new List<int>();
            // Three mask numbers are enough, because at most three seats remain after the pumpkin
            // seat is removed.
            for (int i = 0; i < 3; i++)
            {
                pAllMaskModelIndex.Add(i + 1);
            }

            gameData.showPlayDanceEffectUISignal.Dispatch(false);

            // Set before any mask starts, so each PlayNormalMaskAnim holds its start state until
            // the pumpkin is shown.
            isPlayingPumpkinMaskAnim = true;
            int pPlayPumpkinCharacterIndex = Random.Range(0, pAvailableCharacterIndexs.Count);
            int pPumpkinCharacterIndex = pAvailableCharacterIndexs[pPlayPumpkinCharacterIndex];
            pAvailableCharacterIndexs.RemoveAt(pPlayPumpkinCharacterIndex);
            while (pAvailableCharacterIndexs.Count > 0)
            {
                int pRandomCharacterIndex = Random.Range(0, pAvailableCharacterIndexs.Count);
                int pCharacterIndex = pAvailableCharacterIndexs[pRandomCharacterIndex];
                pAvailableCharacterIndexs.RemoveAt(pRandomCharacterIndex);

                int pRandomMaskIndex = Random.Range(0, pAllMaskModelIndex.Count);
                int pMaskIndex = pAllMaskModelIndex[pRandomMaskIndex];
                pAllMaskModelIndex.RemoveAt(pRandomMaskIndex);
                StartCoroutine(PlayNormalMaskAnim(pCharacterIndex, pMaskIndex));
                yield return new WaitForSeconds(1.8f);
            }

            GameObject pPumpkinMaskPrefab = Resources.Load("Show/party_effect_mask_pumpkin", typeof(GameObject)) as GameObject;
            if (pPumpkinMaskPrefab == null)
            {
                playingCharacterEffect = false;
                yield break;
            }

            pPumpkinMaskPrefab = Instantiate(pPumpkinMaskPrefab) as GameObject;
            // The pumpkin prefab copies the chosen character's position and rotation before its
            // legacy Animation plays.
            pPumpkinMaskPrefab.transform.position = characterAnimators[pPumpkinCharacterIndex].transform.position;
            pPumpkinMaskPrefab.transform.rotation = characterAnimators[pPumpkinCharacterIndex].transform.rotation;

            Animation pPumpkinMaskAnim = pPumpkinMaskPrefab.GetComponentInChildren<Animation>();
            if (pPumpkinMaskAnim != null)
            {
                pPumpkinMaskAnim.Play();
            }

            characterAnimators[pPumpkinCharacterIndex].Play("mask_pumpkin", 0, 0f);

            this.RecordItemsUsedFlurry(pItemFlurryName);

            // One second after the pumpkin starts, the flag clears and the waiting masks switch to
            // their fear states.
            yield return new WaitForSeconds(1f);
            isPlayingPumpkinMaskAnim = false;

            // The effect UI and the shared flag are restored only after the pumpkin character
            // leaves the "mask_pumpkin" state.
            while (characterAnimators[pPumpkinCharacterIndex].GetCurrentAnimatorStateInfo(0).IsName("mask_pumpkin"))
            {
                yield return new WaitForEndOfFrame();
            }

            gameData.showPlayDanceEffectUISignal.Dispatch(true);

            playingCharacterEffect = false;
            Destroy(pPumpkinMaskPrefab);
        }

        /// <summary>
        /// Spawns "Show/party_effect_mask_" plus the mask number at the character and plays the
        /// matching start state on both mask and character, e.g. "mask_start_2". It waits for the
        /// pumpkin flag to clear, then plays the fear states, and destroys the mask once the
        /// character's layer 0 reports Idle.
        /// </summary>
        private IEnumerator PlayNormalMaskAnim(int pCharacterIndex, int pMaskIndex)
        {
            Animator pCurAnimator = characterAnimators[pCharacterIndex];
            GameObject pMaskPrefab = Resources.Load("Show/party_effect_mask_" + pMaskIndex.ToString(), typeof(GameObject)) as GameObject;
            if (pMaskPrefab == null)
            {
                yield break;
            }

            pMaskPrefab = Instantiate(pMaskPrefab) as GameObject;
            pMaskPrefab.transform.position = pCurAnimator.transform.position;
            pMaskPrefab.transform.rotation = pCurAnimator.transform.rotation;

            Animator pMaskAnim = pMaskPrefab.GetComponentInChildren<Animator>();
            // A mask without an Animator is destroyed at once, and the character is left
            // untouched.
            if (pMaskAnim == null)
            {
                Destroy(pMaskPrefab);
                yield break;
            }

            pMaskAnim.Play("mask_start_" + pMaskIndex.ToString(), 0, 0f);
            pCurAnimator.Play("mask_start_" + pMaskIndex.ToString(), 0, 0f);

            while (isPlayingPumpkinMaskAnim)
            {
                yield return new WaitForEndOfFrame();
            }

            pMaskAnim.Play("mask_fear_" + pMaskIndex.ToString(), 0, 0f);
            pCurAnimator.Play("mask_fear_" + pMaskIndex.ToString(), 0, 0f);

            while (pCurAnimator.GetCurrentAnimatorStateInfo(0).IsName("Idle") == false)
            {
                yield return new WaitForEndOfFrame();
            }
            Destroy(pMaskPrefab);
        }

        /// <summary>
        /// Darkens the scene and chooses one random idle seat to hold the light prop, playing
        /// "light_start". Other idle seats immediately play distinct "light_start_1".."_3" states.
        /// Once the chosen character leaves "light_start", the lights and effect UI come back.
        /// </summary>
        private IEnumerator PlayCharacterLightEffectAnim(string pItemFlurryName)
        {
            if (playingCharacterEffect)
            {
                yield break;
            }
            playingCharacterEffect = true;
            List<int> pAvailableCharacterIndexs = new List<int>();
            for (int i = 0; i < characterAnimators.Length; i++)
            {
                if (CheckCharacterIdleInScene(characterAnimators[i]))
                {
                    pAvailableCharacterIndexs.Add(i);
                }
            }

            if (pAvailableCharacterIndexs.Count == 0)
            {
                playingCharacterEffect = false;
                yield break;
            }
            List<int> pAllLightCharacAnimIndex = new List<int>();
            for (int i = 0; i < 3; i++)
            {
                pAllLightCharacAnimIndex.Add(i + 1);
            }
            gameData.showPlayDanceEffectUISignal.Dispatch(false);

            darkSceneShield.SetActive(true);
            curLightParent.SetActive(false);

            int pPlayLightCharacterIndex = Random.Range(0, pAvailableCharacterIndexs.Count);
            int pLightCharacterIndex = pAvailableCharacterIndexs[pPlayLightCharacterIndex];
            pAvailableCharacterIndexs.RemoveAt(pPlayLightCharacterIndex);
            while (pAvailableCharacterIndexs.Count > 0)
            {
                int pRandomCharacterIndex = Random.Range(0, pAvailableCharacterIndexs.Count);
                int pCharacterIndex = pAvailableCharacterIndexs[pRandomCharacterIndex];
                pAvailableCharacterIndexs.RemoveAt(pRandomCharacterIndex);

                int pRandomLightIndex = Random.Range(0, pAllLightCharacAnimIndex.Count);
                int pLightIndex = pAllLightCharacAnimIndex[pRandomLightIndex];
                pAllLightCharacAnimIndex.RemoveAt(pRandomLightIndex);
                // Unlike the masks, these reactions start together with no delay between them.
                characterAnimators[pCharacterIndex].Play("light_start_" + pLightIndex.ToString(), 0, 0f);
            }

            GameObject pLightModelPrefab = Resources.Load("Show/party_effect_light", typeof(GameObject)) as GameObject;
            if (pLightModelPrefab == null)
            {
                playingCharacterEffect = false;
                yield break;
            }

            pLightModelPrefab = Instantiate(pLightModelPrefab) as GameObject;
            pLightModelPrefab.transform.position = characterAnimators[pLightCharacterIndex].transform.position;
            pLightModelPrefab.transform.rotation = characterAnimators[pLightCharacterIndex].transform.rotation;

            Animation pLightModelAnim = pLightModelPrefab.GetComponentInChildren<Animation>();
            if (pLightModelAnim != null)
            {
                pLightModelAnim.Play();
            }

            characterAnimators[pLightCharacterIndex].Play("light_start", 0, 0f);

            this.RecordItemsUsedFlurry(pItemFlurryName);

            // The one-second wait happens before the state is checked; the loop then runs until
            // the animator has left "light_start".
            yield return new WaitForSeconds(1f);
            while (characterAnimators[pLightCharacterIndex].GetCurrentAnimatorStateInfo(0).IsName("light_start"))
            {
                yield return new WaitForEndOfFrame();
            }
            gameData.showPlayDanceEffectUISignal.Dispatch(true);
            darkSceneShield.SetActive(false);
            curLightParent.SetActive(true);

            playingCharacterEffect = false;
            Destroy(pLightModelPrefab);
        }

        /// <summary>
        /// Maps "PartyCharacater1".."4" to seats 0..3. Selecting plays "Enter_n"; deselecting plays
        /// "Exit_1_2" for seats 0–1 or "Exit_3_4" for seats 2–3. For example, ("PartyCharacater3",
        /// false) gives seat 2 and "Exit_3_4". Any of the four names sets finishedTip, even when
        /// the request is then ignored.
        /// </summary>
        private void SelectDanceCharacterEvent(string pName, bool pIsSelect)
        {
            string pTargetAnimStateName = string.Empty;
            int pCharacterIndex = -1;
            Vector3 pTargetPosition = Vector3.zero;

            switch (pName)
            {
                case "PartyCharacater1":
                    finishedTip = true;
                    pCharacterIndex = 0;
                    pTargetAnimStateName = pIsSelect ? "Enter_1" : "Exit_1_2";
                    break;

                case "PartyCharacater2":
                    finishedTip = true;
                    pCharacterIndex = 1;
                    pTargetAnimStateName = pIsSelect ? "Enter_2" : "Exit_1_2";
                    break;

                case "PartyCharacater3":
                    finishedTip = true;
                    pCharacterIndex = 2;
                    pTargetAnimStateName = pIsSelect ? "Enter_3" : "Exit_3_4";
                    break;

                case "PartyCharacater4":
                    finishedTip = true;
                    pCharacterIndex = 3;
                    pTargetAnimStateName = pIsSelect ? "Enter_4" : "Exit_3_4";
                    break;
            }

            // The request is ignored for an unknown name, a missing animator, or a seat already in
            // an enter or exit state, so repeated taps do not restart the animation.
            if (string.IsNullOrEmpty(pTargetAnimStateName) || pCharacterIndex < 0 || characterAnimators[pCharacterIndex] == null || CheckTargetCharacterIsEntering(characterAnimators[pCharacterIndex]))
            {
                return;
            }
            pTargetPosition = GetCharacterPosByIndex(pCharacterIndex);
            gameData.showPlayDanceEffectUISignal.Dispatch(false);
            // The character is moved to its seat and turned toward characterFocusParent before the
            // state plays; the effect UI stays hidden until PlayCharacterEnteringOrExitAnim
            // finishes.
            characterControllers[pCharacterIndex].mCharacterTrans.localPosition = pTargetPosition;
            characterControllers[pCharacterIndex].MakeCharacterFaceToCamera(characterFocusParent.transform);
            characterAnimators[pCharacterIndex].Play(pTargetAnimStateName, 0, 0f);
            StartCoroutine(PlayCharacterEnteringOrExitAnim(pCharacterIndex, pTargetAnimStateName, pIsSelect));
        }

        /// <summary>
        /// Waits until the animator has actually switched to the requested state, then until it
        /// passes 90% of it. Only enter states send idle code 0 and count the seat as entered; both
        /// enter and exit show the effect UI again.
        /// </summary>
        private IEnumerator PlayCharacterEnteringOrExitAnim(int pIndex, string pStateName, bool pIsSelect)
        {
            while (characterAnimators[pIndex].GetCurrentAnimatorStateInfo(0).IsName(pStateName) == false)
            {
                yield return new WaitForEndOfFrame();
            }
            while (characterAnimators[pIndex].GetCurrentAnimatorStateInfo(0).normalizedTime < 0.9f)
            {
                yield return new WaitForEndOfFrame();
            }
            if (pStateName.Contains("Enter_"))
            {
                gameData.processCharacterIdleAnimSignal.Dispatch(characterAnimators[pIndex], 0);

                RecordGirlsEnteredFlurry(pIndex);
            }
            gameData.showPlayDanceEffectUISignal.Dispatch(true);
        }
        #endregion

        #region Private Inspector

        /// <summary>
        /// True when layer 0 is in any of the four enter states or the two exit states.
        /// </summary>
        private bool CheckTargetCharacterIsEntering(Animator pTargetAnimtor)
        {
            bool pState = false;

            string[] pTargetStateList = new string[] { "Exit_1_2", "Exit_3_4", "Enter_1", "Enter_2", "Enter_3", "Enter_4" };
            for (int i = 0; i < pTargetStateList.Length; i++)
            {
                if (pTargetAnimtor.GetCurrentAnimatorStateInfo(0).IsName(pTargetStateList[i]))
                {
                    pState = true;
                    break;
                }
            }

            return pState;
        }

        /// <summary>
        /// True if any seat is in an enter or exit state. StartCameraMove uses it to hold back the
        /// talking sound.
        /// </summary>
        private bool CheckAllCharacterIsEntering()
        {
            bool pState = false;

            string[] pTargetStateList = new string[] { "Exit_1_2", "Exit_3_4", "Enter_1", "Enter_2", "Enter_3", "Enter_4" };
            for (int k = 0; k < pTargetStateList.Length; k++)
            {
                for (int i = 0; i < characterAnimators.Length; i++)
                {
                    if (characterAnimators == null)
                    {
                        continue;
                    }
                    if (characterAnimators[i].GetCurrentAnimatorStateInfo(0).IsName(pTargetStateList[k]))
                    {
                        pState = true;
                        break;
                    }
                }

                if (pState)
                {
                    break;
                }
            }

            return pState;
        }

        /// <summary>
        /// Idle means not entering or exiting, with layer 0 in either "Idle" or "Blend Tree". Every
        /// effect uses this test to choose its seats.
        /// </summary>
        private bool CheckCharacterIdleInScene(Animator pAnimator)
        {
            if (CheckTargetCharacterIsEntering(pAnimator))
            {
                return false;
            }
            AnimatorStateInfo pLocalStateInfo = pAnimator.GetCurrentAnimatorStateInfo(0);
            if (pLocalStateInfo.IsName("Idle") == false && pAnimator.GetCurrentAnimatorStateInfo(0).IsName("Blend Tree") == false)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Fixed seat positions, mirrored across x = 0. Seats 0 and 3 are at x ±1.4, z −0.15; seats
        /// 1 and 2 are at x ±0.55, z −1.1. Any other index returns Vector3.zero.
        /// </summary>
        private Vector3 GetCharacterPosByIndex(int pIndex)
        {
            Vector3 pResultPos = Vector3.zero;
            switch (pIndex)
            {
                case 0:
                    pResultPos = new Vector3(1.4f, 0.03f, -0.15f);
                    break;

                case 1:
                    pResultPos = new Vector3(0.55f, 0.03f, -1.1f);
                    break;

                case 2:
                    pResultPos = new Vector3(-0.55f, 0.03f, -1.1f);
                    break;

                case 3:
                    pResultPos = new Vector3(-1.4f, 0.03f, -0.15f);
                    break;
            }
            return pResultPos;
        }

        /// <summary>
        /// Arms the hint and then checks every frame: the hint appears once selectRoleTipTime
        /// passes, and both hint and loop end when showTipTime passes. Armed at t = 10, it shows at
        /// 12.5 and closes at 14.5. Selecting a character also ends it through finishedTip.
        /// </summary>
        private IEnumerator StartSelectRoleTip()
        {
            this.ProcessShowPlayEffectUIEvent(true);
            while (finishedTip == false)
            {

                if (selectRoleTipTime < Time.time && startSelelctRoleTip)
                {
                    tipSelectCharacterObjs[0].SetActive(true);
                    startSelelctRoleTip = false;
                }
                if (showTipTime < Time.time && !endSelelctRoleTip)
                {
                    finishedTip = true;
                    tipSelectCharacterObjs[0].SetActive(false);
                    endSelelctRoleTip = true;
                }
                yield return new WaitForEndOfFrame();
            }
        }

        /// <summary>
        /// Ignored once teachStepIndex is above 1. Showing restarts the 2.5 + 2 second timing.
        /// Hiding moves the show time 9999999 seconds ahead and closes the hint. Because effects
        /// dispatch false and then true, the countdown starts again after each one.
        /// </summary>
        private void ProcessShowPlayEffectUIEvent(bool pShow)
        {
            if (recordStateModel.teachStepIndex > 1)
            {
                return;
            }

            if (pShow)
            {
                selectRoleTipTime = Time.time + 2.5f;
                showTipTime = selectRoleTipTime + 2f;
                startSelelctRoleTip = true;
                endSelelctRoleTip = false;
            }
            else
            {
                startSelelctRoleTip = false;
                selectRoleTipTime = Time.time + 9999999f;
                showTipTime = selectRoleTipTime + 2f;
                tipSelectCharacterObjs[0].SetActive(false);
                endSelelctRoleTip = true;
            }
        }

        /// <summary>
        /// Runs until gameData.curClickedItemNum reaches 6. When curTimeRecord has passed and no
        /// tip is showing, it removes finished categories from both parallel lists and shows the
        /// tip for the first one left. For example, if sofa and music are finished, the index list
        /// becomes 2..5 and tip 2 is shown.
        /// </summary>
        private IEnumerator StartDesignTip()
        {
            gameData.AddPartyIdleTime();
            while (gameData.curClickedItemNum < 6)
            {
                if (gameData.curTimeRecord < Time.time && !gameData.showSelectCategoryTip)
                {
                    //show tip
                    tipCompleteCategoryShield.SetActive(true);
                    // showSelectCategoryTip stops the tip from being shown again every frame,
                    // until ProcessHideCategoryEvent clears it.
                    gameData.showSelectCategoryTip = true;
                    for (int i = 0; i < allCategoryList.Count; i++)
                    {
                        if (gameData.alreadyFinishedCategoryList.Contains(allCategoryList[i]))
                        {
                            allCategoryList.RemoveAt(i);
                            allCategoryIndexList.RemoveAt(i);
                            // Stepping the index back keeps the loop on the element that moved
                            // into the removed position.
                            i--;
                        }
                    }
                    tipCompleteCategoryObjs[allCategoryIndexList[0]].SetActive(true);
                }
                yield return new WaitForEndOfFrame();
            }
        }

        /// <summary>
        /// Hides all category tips and clears the showing flag, so StartDesignTip can show one
        /// again once curTimeRecord passes.
        /// </summary>
        private void ProcessHideCategoryEvent()
        {
            for (int i = 0; i < tipCompleteCategoryObjs.Length; i++)
            {
                tipCompleteCategoryObjs[i].SetActive(false);
            }
            gameData.showSelectCategoryTip = false;
            tipCompleteCategoryShield.SetActive(false);
        }

        /// <summary>
        /// Records the new step and starts its work. Dispatching the step that is already current
        /// is ignored, so the coroutines for a step are not started twice.
        /// </summary>
        private void ProcessSceneStepEvent(SceneProgress pStep)
        {
            if (gameData.curSceneProcess == pStep)
            {
                return;
            }
            gameData.curSceneProcess = pStep;
            switch (pStep)
            {
                case SceneProgress.Start:

                    break;

                case SceneProgress.DesignScene:
                    // The design step starts music and analytics once the scene transition
                    // finishes, and runs the category tip loop alongside.
                    StartCoroutine(StartCheckSceneLimit());
                    StartCoroutine(StartDesignTip());
                    break;

                case SceneProgress.PlayDance:
                    //设计场景到跳舞场景
                    if (recordStateModel.teachStepIndex < 2)
                    {
                        // The selection hint starts only before the tutorial counter reaches 2.
                        StartCoroutine(StartSelectRoleTip());
                    }
                    pluginManager.StartSceneEntryFlurryForPartyDance();
                    this.StartSceneDurationFlurry();
                    this.RecordEndterPartyDanceFirstFlowFlurry();
                    this.PlayCameraAnim("StartLoop");
                    // Fixed point that characters face during the dance step.
                    characterFocusParent.transform.position = new Vector3(0f, 1.33f, 4.9f);
                    if (characterAnimators[curCharacterIndex] != null)
                    {
                        // Resets the player to its seat, plays Idle and then reports the player as
                        // selected, e.g. seat 1 dispatches "PartyCharacater2".
                        characterAnimators[curCharacterIndex].transform.localPosition = GetCharacterPosByIndex(curCharacterIndex);
                        characterAnimators[curCharacterIndex].Play("Idle", 0, 0f);
                        characterControllers[curCharacterIndex].MakeCharacterFaceToCamera(characterFocusParent.transform);
                        gameData.processCharacterIdleAnimSignal.Dispatch(characterAnimators[curCharacterIndex], 0);
                        gameData.selectDanceCharacterByNameSignal.Dispatch("PartyCharacater" + (curCharacterIndex + 1).ToString());
                    }
                    break;

                case SceneProgress.Finished:
                    // The Finished step opens the video prefab without a modal mask.
                    modalityManager.Add(new AppModalHandle("UIPrefabs/ShowViewVideoUIPrefab", IModalMaskType.NonMasked), true);
                    break;
            }
        }

        /// <summary>
        /// On losing focus it logs an app-close event: the dance variant during the dance step, or
        /// the scene variant with the lock state otherwise.
        /// </summary>
        void OnApplicationFocus(bool focus)
        {

            if (focus == false)
            {
                if (gameData.curSceneProcess == SceneProgress.PlayDance)
                {
                    this.pluginManager.StartAppCloseFlurryForPartyDance();
                }
                else
                {
                    pluginManager.StartAppCloseFlurry(mainController.GetSceneIsLocked(curSceneID), curSceneID, true);
                }
            }
        }

        /// <summary>
        /// Logs the same app-close event as losing focus, chosen by the current step.
        /// </summary>
        void OnApplicationQuit()
        {

            if (gameData.curSceneProcess == SceneProgress.PlayDance)
            {
                this.pluginManager.StartAppCloseFlurryForPartyDance();
            }
            else
            {
                pluginManager.StartAppCloseFlurry(mainController.GetSceneIsLocked(curSceneID), curSceneID, true);
            }
        }

        /// <summary>
        /// Waits at least one frame and then until mainController reports the scene transition
        /// finished. It then restarts the background music and logs the design entry, the scene
        /// entry count and the start of the duration.
        /// </summary>
        private IEnumerator StartCheckSceneLimit()
        {
            yield return new WaitForEndOfFrame();
            while (mainController.SceneTranstionFinished == false)
            {
                yield return new WaitForEndOfFrame();
            }

            soundManager.StopSoundLayer(SoundLayer.Music);
            this.PlayBgMusic();
            this.RecordEntryDesignStepFlurry();

            pluginManager.RecordSceneEntryTimesFlurry(mainController.GetSceneIsLocked(curSceneID), curSceneID);
            pluginManager.StartSceneEntryFlurry(mainController.GetSceneIsLocked(curSceneID), curSceneID, true);
            this.StartSceneDurationFlurry();

        }

        /// <summary>
        /// Checks the lock state every frame; once the scene unlocks, the duration event moves from
        /// its locked to its unlocked name. It is started by name so StopCoroutine can stop it by
        /// name.
        /// </summary>
        private IEnumerator waitSceneUnlock()
        {
            while (mainController.GetSceneIsLocked(curSceneID) == true)
            {
                yield return new WaitForEndOfFrame();
            }

            this.ChangeCurSceneDurationFlurry();

        }

        /// <summary>
        /// Copies the position of the first child of cameraAnimParent to the camera each frame and
        /// aims it at the second child, so the camera follows whatever the camera Animator does to
        /// those children.
        /// </summary>
        IEnumerator StartCameraMove()
        {
            if (cameraAnimParent == null)
            {
                yield break;
            }

            Transform pMoveParent = cameraAnimParent.transform.GetChild(0);
            Transform pFocusParent = cameraAnimParent.transform.GetChild(1);
            float pTimeDuration = 0f;

            cameraMoveingEnable = true;

            while (cameraMoveingEnable)
            {
                mMainCamera.transform.position = pMoveParent.position;
                mMainCamera.transform.LookAt(pFocusParent);

                yield return new WaitForEndOfFrame();

                // During the dance step, and only while no one is entering or exiting and no
                // effect runs, it plays the talking sound at random 4.5–8 second intervals.
                // pTimeDuration starts at 0, so the first sound plays as soon as these conditions
                // hold.
                if (gameData.curSceneProcess == SceneProgress.PlayDance && !CheckAllCharacterIsEntering() && playingCharacterEffect == false)
                {
                    if (pTimeDuration < Time.time)
                    {
                        pTimeDuration = Time.time + Random.Range(4.5f, 8f);
                        soundManager.PlaySound(CustomSoundMapping.Map.PartyHappyTalking, SoundLayer.Main);
                    }
                }
            }
        }

        /// <summary>
        /// Restarts the named state from time 0 on the camera Animator; it does nothing when the
        /// parent or the Animator is missing.
        /// </summary>
        private void PlayCameraAnim(string pAnimName)
        {
            if (cameraAnimParent == null)
            {
                return;
            }
            Animator pTargetAnim = cameraAnimParent.GetComponent<Animator>();
            if (pTargetAnim == null)
            {
                return;
            }

            pTargetAnim.Play(pAnimName, 0, 0f);
        }

        /// <summary>
        /// Does not start the music while the Music sound layer is muted.
        /// </summary>
        private void PlayBgMusic()
        {
            if (curMusicParent == null || soundManager.IsLayerMuted(SoundLayer.Music))
            {
                return;
            }
            AudioSource pAudio = curMusicParent.GetComponentInChildren<AudioSource>();
            if (pAudio == null)
            {
                return;
            }

            pAudio.Play();
        }

        private void StopBgMusic()
        {
            if (curMusicParent == null)
            {
                return;
            }
            
            AudioSource pAudio = curMusicParent.GetComponentInChildren<AudioSource>();
            if (pAudio == null)
            {
                return;
            }

            pAudio.Stop();
        }

        private void PauseBgMusic(bool pPause)
        {
            if (curMusicParent == null)
            {
                return;
            }
            AudioSource pAudio = curMusicParent.GetComponentInChildren<AudioSource>();
            if (pAudio == null)
            {
                return;
            }

            if (pPause)
            {
                pAudio.Pause();
            }
            else
            {
                pAudio.UnPause();
            }
        }

        private void SetBgMusicVolume(float pValue)
        {
            if (curMusicParent == null)
            {
                return;
            }
            AudioSource pAudio = curMusicParent.GetComponentInChildren<AudioSource>();
            if (pAudio == null)
            {
                return;
            }

            pAudio.volume = pValue;
        }

        /// <summary>
        /// Mute pauses the music instead of stopping it, so unmuting resumes from the same point.
        /// </summary>
        private void ProcessMuteAudioEvent(bool pMute)
        {
            PauseBgMusic(pMute);
        }

        #endregion

        #region Flurry statistics
        /// <summary>
        /// Logs how many distinct seats have entered. If the player is at seat 0 and seat 2 then
        /// enters, the count is "2"; a repeated seat logs nothing.
        /// </summary>
        private void RecordGirlsEnteredFlurry(int pIndex)
        {
            if (enteredGirlList == null)
            {
                enteredGirlList = new List<int>();
            }
            if (enteredGirlList.Contains(pIndex))
            {
                return;
            }
            enteredGirlList.Add(pIndex);

            pluginManager.LogEvent("Party_Girls_Enter", "Count", enteredGirlList.Count.ToString());
        }

        private void RecordItemsUsedFlurry(string pItemName)
        {
            pluginManager.LogEvent("Party_Items_Used", "Item", pItemName);
        }

        /// <summary>
        /// The event name is the step prefix plus the lock suffix, e.g.
        /// "Party_Dance_duration_locked"; any step other than DesignScene counts as dance. A locked
        /// scene also starts waitSceneUnlock so the event can switch names on unlock.
        /// </summary>
        private void StartSceneDurationFlurry()
        {
            bool pIsLocked = mainController.GetSceneIsLocked(curSceneID);
            string pStateName = pIsLocked ? "_duration_locked" : "_duration_unlocked";
            string pSceneName = gameData.curSceneProcess != SceneProgress.DesignScene ? partyDanceStepString : partyDesignStepString;
            pluginManager.LogStartEvent(pSceneName + pStateName);
            if (pIsLocked)
            {
                StartCoroutine("waitSceneUnlock");
            }
        }

        /// <summary>
        /// Stops the unlock watcher, then ends the locked duration event and starts the unlocked
        /// one under the same step prefix.
        /// </summary>
        private void ChangeCurSceneDurationFlurry()
        {
            StopCoroutine("waitSceneUnlock");
            string pSceneName = gameData.curSceneProcess != SceneProgress.DesignScene ? partyDanceStepString : partyDesignStepString;
            pluginManager.LogEndEvent(pSceneName + "_duration_locked");
            pluginManager.LogStartEvent(pSceneName + "_duration_unlocked");
        }

        /// <summary>
        /// Ends the duration event whose suffix matches the current lock state and step.
        /// </summary>
        private void EndCurSceneDurationFlurry()
        {
            string pStateName = mainController.GetSceneIsLocked(curSceneID) ? "_duration_locked" : "_duration_unlocked";
            string pSceneName = gameData.curSceneProcess != SceneProgress.DesignScene ? partyDanceStepString : partyDesignStepString;
            pluginManager.LogEndEvent(pSceneName + pStateName);
        }

        /// <summary>
        /// Increments a saved count of design-step entries. The first entry logs the first-flow
        /// event with total play time, the second logs the lock state and total time, and later
        /// entries log nothing.
        /// </summary>
        private void RecordEntryDesignStepFlurry()
        {
            if (!recordStateModel.HasIntKey(partyDesignStepString))
            {
                recordStateModel.SetInt(partyDesignStepString, 1);
            }
            else
            {
                recordStateModel.SetInt(partyDesignStepString, recordStateModel.GetInt(partyDesignStepString) + 1);
            }

            int pCurTimes = recordStateModel.GetInt(partyDesignStepString);
            switch (pCurTimes)
            {
                case 1:
                    pluginManager.LogEvent("FirstPlayFlow_PartyDesign_Scene_Entry", "Game_Duration_min", recordStateModel.totalTime.ToString());
                    break;

                case 2:
                    string pStateName = mainController.GetSceneIsLocked(curSceneID) ? "_locked" : "_unlocked";
                    pluginManager.LogEvent("SecondPlayFlow_Scene_Entry", "Scene", sceneEntryString + pStateName);
                    pluginManager.LogEvent("SecondPlayFlow_Scene_Entry", "Game_Duration_min", recordStateModel.totalTime.ToString());
                    break;
            }
        }

        /// <summary>
        /// Logs the first-flow dance start only while teachStepIndex is 0 or 1.
        /// </summary>
        private void RecordEndterPartyDanceFirstFlowFlurry()
        {
            if (recordStateModel.teachStepIndex > 1)
            {
                return;
            }
            pluginManager.LogEvent("FirstPlayFlow_Party_Started", "Game_Duration_min", recordStateModel.totalTime.ToString());
        }

        #endregion
    }

}
