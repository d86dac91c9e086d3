/*
 * Runs the map scene. It plays map music and makes sure the main character exists, either reusing
 * it and dispatching the finished signal or creating it and announcing the role. It then waits for
 * the scene transition before starting a tutorial tip or the rate-us prompt. Once playStatus is
 * Play, Update checks about once a second whether the daily party invitation is due, and store
 * open and close signals pause and resume that check. CheckSceneState greys the buttons of locked
 * scenes at start and again whenever the store closes.
 */
using System.Collections;
using strange.extensions.context.api;
using strange.extensions.mediation.impl;
using TabTale;
using UnityEngine;

namespace TabTale.Zenmenia
{
	public class GameMapSceneManager : GameView 
	{
		[Inject]
		public GamePlayerDressController dressController { get; set; }
		[Inject]
		public GameDelayLoadLevelSignal gameDelayLoadLevelSignal { get; set; }

		[Inject]
		public GameRoleSignal gameRoleSignal { get; set; }
		[Inject]
		public GameData gameData { get; set; }
        [Inject]
        public GameDesignCharacterFinishedSignal createCharacterFinishedSignal { get; set; }
		[Inject]
		public GameMainController mainController { get; set; }
        [Inject]
        public ForbidButtonUITouchSignal forbidUITouchSignal { get; set; }
        [Inject]
        public GameShowRateUsSignal rateUsSignal { get; set; }
        [Inject]
        public GameRecordStateModel recordStateModel { get; set; }
        [Inject]
        public SoundManager soundManager { get; set; }
        [Inject]
        public GamePluginManager pluginManager { get; set; }
        [Inject]
        public RateUsCloseSignal rateUsCloseSignal { get; set; }

        [Inject]
        public GameShowNormalStoreSignal showNormalStoreSignal { get; set; }
        [Inject]
        public StorePopupCloseSignal closeStoreSignal { get; set; }
        [Inject]
        public GameCommonNameButtonSignal nameButtonSignal { get; set; }

        [Inject]
        public GameLoadLevelSignal loadLevelSignal { get; set; }
        /// <summary>
        /// Starts at None, so Update does nothing until InitMapScene or the rate-us close sets
        /// Play.
        /// </summary>
        private PlayStatus playStatus;
        /// <summary>
        /// Grey overlays, each active while its scene is locked; set in CheckSceneState.
        /// </summary>
        public GameObject photoGray;
        public GameObject partyGray;
        public GameObject spaGray;
        public GameObject gameGray;
        /// <summary>
        /// Time.time deadline that limits the invitation check in Update to once per second.
        /// </summary>
        private float idleTime;
        private GameSceneID curSceneID = GameSceneID.Map;
        protected override void OnRegister()
        {
            base.OnRegister();
            soundManager.StopSoundLayer(SoundLayer.Music);
			soundManager.PlaySound(CustomSoundMapping.Map.MapBgMusic, SoundLayer.Music, true);
            createCharacterFinishedSignal.AddListener(OnCharacterCreateFinished);
            showNormalStoreSignal.AddListener(ShowNormalStoreEvent);
            nameButtonSignal.AddListener(ProcessNameButtonClicks);
            // Holds back level loading until OnCharacterCreateFinished dispatches false.
            gameDelayLoadLevelSignal.Dispatch(true);
            // A root that already exists means the character is left from an earlier scene, so the
            // finished signal is sent here; its listener was added just above.
            if(dressController.mCharacterRootTrans != null)
            {
                createCharacterFinishedSignal.Dispatch();
            }
            else
            {
                dressController.CreateMainCharacter();
                gameRoleSignal.Dispatch(gameData.curRole, dressController.mCurCharacterController, true);
            }
            StartCoroutine(InitMapScene());
            StartCoroutine(StartSceneDurationFlurry());
            CheckSceneState();
            // Besides running once now, the lock overlays are refreshed on every store close.
            closeStoreSignal.AddListener(CheckSceneState);
        }

        protected override void OnUnRegister()
        {
            nameButtonSignal.RemoveListener(ProcessNameButtonClicks);
            createCharacterFinishedSignal.RemoveListener(OnCharacterCreateFinished);
            showNormalStoreSignal.RemoveListener(ShowNormalStoreEvent);
            // Shows the characters again, since OnCharacterCreateFinished hid them for the map.
            dressController.ShowOrHideCharacters(true);
            if (mainController.GetSceneIsLocked(curSceneID))
            {
                StopCoroutine("waitSceneUnlock");
                pluginManager.EndCurSceneDurationFlurry(true, curSceneID);
            }
            else
            {
                pluginManager.EndCurSceneDurationFlurry(false, curSceneID);
            }
            closeStoreSignal.RemoveListener(CheckSceneState);
            // These listeners are still registered if the store or rate-us popup is open when the
            // scene leaves.
            closeStoreSignal.RemoveListener(CloseStoreEvent);
            rateUsCloseSignal.RemoveListener(ProcessRateusCloseEvent);
            base.OnUnRegister();
        }

        void OnApplicationFocus(bool focus)
        {
            if (!focus)
            {
                pluginManager.StartAppCloseFlurry(mainController.GetSceneIsLocked(curSceneID), curSceneID, false);
            }
        }
        void OnApplicationQuit()
        {
            pluginManager.StartAppCloseFlurry(mainController.GetSceneIsLocked(curSceneID), curSceneID, false);
        }
        IEnumerator StartSceneDurationFlurry()
        {
            while (!mainController.SceneTranstionFinished)
            {
                yield return new WaitForEndOfFrame();
            }
            pluginManager.StartSceneEntryFlurry(mainController.GetSceneIsLocked(curSceneID), GameSceneID.None, false);
            if (mainController.GetSceneIsLocked(curSceneID))
            {
                pluginManager.RecordSecondFlowSceneEntryForMap(true, curSceneID);
                pluginManager.RecordSceneEntryTimesFlurry(true, curSceneID);
                pluginManager.StartCurSceneDurationFlurry(true, curSceneID);
                StartCoroutine("waitSceneUnlock");
            }
            else
            {
                pluginManager.RecordSecondFlowSceneEntryForMap(false, curSceneID);
                pluginManager.StartCurSceneDurationFlurry(false, curSceneID);
                pluginManager.RecordSceneEntryTimesFlurry(false, curSceneID);
            }
        }
        IEnumerator waitSceneUnlock()
        {
            while (mainController.GetSceneIsLocked(curSceneID))
            {
                yield return new WaitForEndOfFrame();
            }
            pluginManager.ChangeCurSceneDurationFlurry(curSceneID);
        }


		/// <summary>
		/// Waits for the transition plus 0.8 s, then branches on teachStepIndex. Steps 0 and 1
		/// dispatch the first or second party tip, set the invitation count to 1 and leave
		/// playStatus at None. Any later step shows rate-us if allowed, or else sets Play.
		/// </summary>
		private IEnumerator InitMapScene()
		{
			while (!mainController.SceneTranstionFinished)
			{
				yield return new WaitForEndOfFrame();
			}
			yield return new WaitForSeconds(0.8f);

			switch (recordStateModel.teachStepIndex)
			{
				case 0:
					playStatus = PlayStatus.None;
					gameData.processTeachStepSignal.Dispatch(TeachStep.MapPartyFirstTip);
					recordStateModel.dailyInvitationCount = 1;
				break;
				case 1:
					playStatus = PlayStatus.None;
					gameData.processTeachStepSignal.Dispatch(TeachStep.MapPartySecondTip);
					recordStateModel.dailyInvitationCount = 1;
				break;
				default:
					if (mainController.canShowRateus)
					{
						// While rate-us is shown, Play waits for ProcessRateusCloseEvent, which
						// also removes this listener.
						rateUsCloseSignal.AddListener(ProcessRateusCloseEvent);
                        gameData.ClearRateusLimitData();
						rateUsSignal.Dispatch();

						mainController.rateUsShowed = true;
					}
					else
					{
						playStatus = PlayStatus.Play;
					}
					break;
			}
		}

		void Update()
		{
			switch (playStatus)
			{
				case PlayStatus.Play:
					if (idleTime < Time.time)
					{
						idleTime = Time.time + 1;

						// The invitation fires once per daily period: only if it has not been
						// shown, Party is still locked and dailyRemaining is at or below zero.
						// Firing logs the event, sets the next daily time and increments the
						// count.
						if (!recordStateModel.dailyInvitationShowed && mainController.GetSceneIsLocked(GameSceneID.Party))
						{
							if (mainController.dailyRemaining.TotalSeconds <= 0)
							{
								recordStateModel.dailyInvitationShowed = true;
								gameData.processTeachStepSignal.Dispatch(TeachStep.MapPartyInvitation);
								pluginManager.LogEvent("Party_Scene_Unlocked", "unlocked", "unlocked");
								mainController.SetNextDailyTime();
								recordStateModel.dailyInvitationCount = Mathf.Clamp(recordStateModel.dailyInvitationCount + 1, 0, int.MaxValue);
							}
						}
					}

					break;

				default:
					break;
			}
		}
        #region Private Functions
        /// <summary>
        /// Only HomeButton is handled; it loads the cover page as an other-type entry.
        /// </summary>
        private void ProcessNameButtonClicks(string pName)
        {
            switch (pName)
            {
                case "HomeButton":
                    gameData.ClickEnteySceneType = EnteySceneClickType.From_Other;
                    loadLevelSignal.Dispatch(GameSceneID.CoverPage);
                    break;
            }
        }

        private void OnCharacterCreateFinished()
        {
            // Releases the delayed level load and hides the characters while the map is shown.
            gameDelayLoadLevelSignal.Dispatch(false);
            dressController.ShowOrHideCharacters(false);
        }

        private void ProcessRateusCloseEvent()
        {
            playStatus = PlayStatus.Play;
            rateUsCloseSignal.RemoveListener(ProcessRateusCloseEvent);
        }
        #endregion

        #region Show Store
        /// <summary>
        /// Pauses the invitation check while the store is open, and resumes it on close only if it
        /// was running. The close listener is added per opening and removed when it fires.
        /// </summary>
        private void ShowNormalStoreEvent()
        {
            if (playStatus == PlayStatus.Play) playStatus = PlayStatus.ShowPopup;
            closeStoreSignal.AddListener(CloseStoreEvent);
        }
        private void CloseStoreEvent()
        {
            if (playStatus == PlayStatus.ShowPopup) playStatus = PlayStatus.Play;
            // Pushes the next invitation check to at least one second after the store closes.
            idleTime = Time.time + 1;
            closeStoreSignal.RemoveListener(CloseStoreEvent);
        }
        #endregion

        #region Check Scene State
        public void CheckSceneState()
        {
            // Mapping: PhotoStudio to photoGray, Party to partyGray, Pillow_Fight to gameGray, Spa
            // to spaGray.
            if(mainController.GetSceneIsLocked(GameSceneID.PhotoStudio))
            {
                photoGray.SetActive(true);
            }
            else
            {
                photoGray.SetActive(false);
            }
            if(mainController.GetSceneIsLocked(GameSceneID.Party))
            {
                partyGray.SetActive(true);
            }
            else
            {
                partyGray.SetActive(false);
            }
            if(mainController.GetSceneIsLocked(GameSceneID.Pillow_Fight))
            {
                gameGray.SetActive(true);
            }
            else
            {
                gameGray.SetActive(false);
            }
            if(mainController.GetSceneIsLocked(GameSceneID.Spa))
            {
                spaGray.SetActive(true);
            }
            else
            {
                spaGray.SetActive(false);
            }
        }

        /// <summary>
        /// None before the intro finishes, Play while invitation checks run, ShowPopup while the
        /// store pauses them.
        /// </summary>
        private enum PlayStatus
		{
			None,
			Play,
			ShowPopup
		}

        #endregion
    }

}
