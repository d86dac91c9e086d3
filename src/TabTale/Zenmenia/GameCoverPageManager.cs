/*
 * Drives the cover page scene: on registration it makes sure the shared scene id is set, switches
 * the music layer to the room track, joins the back-button service and starts analytics timing.
 * Timing waits for the scene transition to finish, records the entry, then starts a duration that
 * is tagged by whether the scene is locked. While locked, a second coroutine polls until unlock
 * and reports the change. Unregistering leaves the back-button service, dispatches false on the
 * more-apps signal and ends the duration, using the lock state read at that moment.
 */
using System.Collections;
using UnityEngine;
using strange.extensions.signal.impl;


namespace TabTale.Zenmenia
{
    public class GameCoverPageManager : GameView , IBackButtonListener {

        
        /// <summary>
        /// Fixed scene id passed to every lock query and plugin call in this class.
        /// </summary>
        private GameSceneID curSceneID = GameSceneID.CoverPage;

        [Inject]
        public ShowOrHideMoreAppsSignal moreAppsSignal { get; set; }
        
        [Inject]
        public SoundManager soundManager { get; set; }

        [Inject]
        public GamePluginManager pluginManager { get; set; }

        [Inject]
        public GameMainController gameMainController { get; set; }

        [Inject]
        public BackButtonService backButtonService{ get; set; }

        [Inject]
        public GameData gameData { get; set; }


  		protected override void OnRegister ()
        {
            base.OnRegister();
            // Only a None value is replaced, so a scene id already set elsewhere is kept.
            if (gameData.currentSceneId == GameSceneID.None)
            {
                gameData.currentSceneId = GameSceneID.CoverPage;
            }
            
            // Stopping the music layer first means the room track replaces whatever was playing
            // instead of stacking with it.
            soundManager.StopSoundLayer(SoundLayer.Music);
            soundManager.PlaySound(CustomSoundMapping.Map.RoomBgMusic, SoundLayer.Music, true);
            SubscribeToBackButtonEvent();

            StartCoroutine(StartSceneDurationFlurry());
        }

        /// <summary>
        /// Unity calls this on every focus change, so each loss of focus records an app close with
        /// the current lock state.
        /// </summary>
        private void OnApplicationFocus(bool focus)
        {
            if (!focus)
            {
                pluginManager.StartAppCloseFlurry(gameMainController.GetSceneIsLocked(curSceneID), curSceneID, false);
            }
        }

        /// <summary>
        /// Sends the same close record as a focus loss, so both can fire when the app quits.
        /// </summary>
        void OnApplicationQuit() 
        {
            pluginManager.StartAppCloseFlurry(gameMainController.GetSceneIsLocked(curSceneID), curSceneID, false);
        }

        private IEnumerator StartSceneDurationFlurry()
        {
            // Polls once per frame end, so entry is recorded only after the controller reports the
            // transition finished.
            while (!gameMainController.SceneTranstionFinished)
            {
                yield return new WaitForEndOfFrame();
            }
            
            pluginManager.StartSceneEntryFlurry(gameMainController.GetSceneIsLocked(curSceneID), curSceneID, false);

            if (gameMainController.GetSceneIsLocked(curSceneID))
            {
                pluginManager.RecordSecondFlowSceneEntry(true, curSceneID, 2);
                pluginManager.RecordSceneEntryTimesFlurry(true, curSceneID);
                pluginManager.StartCurSceneDurationFlurry(true, curSceneID);
                // Started by string name so that OnUnRegister can stop it with StopCoroutine of
                // the same name.
                StartCoroutine("waitSceneUnlock");
            }
            else
            {
                pluginManager.RecordSecondFlowSceneEntry(false, curSceneID, 2);
                pluginManager.RecordSceneEntryTimesFlurry(false, curSceneID);
                pluginManager.StartCurSceneDurationFlurry(false, curSceneID);
            }
        }

        private IEnumerator waitSceneUnlock()
        {
            // Checks the lock at every frame end and exits on the first frame the scene is
            // unlocked.
            while (gameMainController.GetSceneIsLocked(curSceneID))
            {
                yield return new WaitForEndOfFrame();
            }
            pluginManager.ChangeCurSceneDurationFlurry(curSceneID);
        }

        protected override void OnUnRegister ()
        {
            UnSubscribeFromBackButtonEvent();
            moreAppsSignal.Dispatch(false);

            // The lock is read again here, so a scene that was unlocked during the visit ends its
            // duration with false.
            if (gameMainController.GetSceneIsLocked(curSceneID))
            {
                StopCoroutine("waitSceneUnlock");
                pluginManager.EndCurSceneDurationFlurry(true, curSceneID);
            }
            else
            {
                pluginManager.EndCurSceneDurationFlurry(false, curSceneID);
            }

            base.OnUnRegister();
        }

        public void SubscribeToBackButtonEvent()
        {
            backButtonService.AddListener(this);
        }

        public void UnSubscribeFromBackButtonEvent()
        {
            backButtonService.RemoveListener(this);
        }

        /// <summary>
        /// Returns true on every platform; only on Android does it log the click and quit the
        /// application.
        /// </summary>
        public bool HandleBackButtonPress()
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                pluginManager.LogEvent("CoverPage", "Clicks", "Andriod_BackButton");
                Application.Quit();
            }
            
           return true;
        }
    }
}//namespace
