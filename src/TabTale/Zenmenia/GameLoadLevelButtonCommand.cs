/*
 * Switches to another scene behind a transition overlay, showing an interstitial ad on the way
 * when the conditions allow. Execute does nothing while mainCtrl.SceneTranstionFinished is false,
 * and for Store it only opens the store popup. Otherwise it retains itself, records the last and
 * current scene ids, and runs LoadNewSceneProcess on the main controller. That coroutine waits for
 * the load event, for the ad to close, for one second and for any hold set through
 * GameDelayLoadLevelSignal. It then removes the overlay, frees memory and sets the phone message.
 * Last, OnSceneLoadFinished unhooks the listeners, signals completion and releases the command.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections;
using strange.extensions.command.impl;
using System;
using System.Collections.Generic;
using TabTale.Publishing;

namespace TabTale.Zenmenia 
{
	public class GameLoadLevelButtonCommand : Command {
		
		private string targetSceneTransitionResName = "UI Scene Transition";
		
		
		private string targetSceneName;
		
		
		private bool mIsInterstitlaAdClosed = false;
		private bool delayLoadLevel = false;
		
		
		private bool isNewSceneLoaded = false;
		
		
		[Inject]
		public GameData mData { get; set; }
		
		[Inject]
		public GameMainController mainCtrl { get; set; }

		[Inject]
		public GameSceneID targetSceneId { get; set; }
		
		[Inject]
		public GameDelayLoadLevelSignal delaySignal { get; set; }
		
		[Inject]
		public GameLoadLevelFinishedSignal fishedSignal { get; set; }

		
		[Inject]
		public RequestInterstitialSignal requestInterstitialSignal { get; set; }
		
		
		[Inject]
		public LocationClosedSignal interstitialAdResultSignal { get; set; }

		
		[Inject]
		public InventoryStateModel inventoryStateModel { get; set; }
		
		
		
		
		[Inject]
		public ILocationManager locationManager { get; set; }
		
		
		
		[Inject]
		public GameSceneLockMaskSignal lockMaskSignal { get; set; }
		
		[Inject]
		public SoundManager soundManager { get; set; }
		
		[Inject]
		public GameShowNormalStoreSignal showNormalStoreSignal { get; set; }
		
		[Inject]
		public  GameShowSelectPicSignal selectpicSignal { get; set; }
		
		

		public override void Execute (){

			// Acts as a lock: it is cleared here and set again only in the Store branch or in
			// OnSceneLoadFinished, so a second request made during a switch is dropped.
			if(!mainCtrl.SceneTranstionFinished){
				return;
			}

			mainCtrl.SceneTranstionFinished = false;
			
			Debug.LogWarning("Scene ID = " + targetSceneId);
			
			// The Store id neither changes the scene ids nor retains the command; the lock is
			// given back at once.
			if(targetSceneId == GameSceneID.Store) {

				showNormalStoreSignal.Dispatch();
				mainCtrl.SceneTranstionFinished = true;
				return;
			}
			
			
			Retain();
			
			delaySignal.AddListener(OnDelayLoadLevel);
			
			mData.lastSceneId = mData.currentSceneId;
			mData.currentSceneId = targetSceneId;

			// Only gameplay targets are recorded, and only while mainCtrl.getCurSceneLock is
			// false; Contains keeps each id in the list just once.
			if (targetSceneId != GameSceneID.CoverPage &&
			    targetSceneId != GameSceneID.Home &&
			    targetSceneId != GameSceneID.Map &&
			    targetSceneId != GameSceneID.ChooseGirl && 
			    targetSceneId != GameSceneID.Store && 
			    !mainCtrl.getCurSceneLock && 
			    !mData.RateusSceneList.Contains(targetSceneId)) {
				
				mData.RateusSceneList.Add(targetSceneId);		
				
			}
			
			targetSceneName = mData.GetSceneName(targetSceneId);
			
			
			
			mainCtrl.StartCoroutine(LoadNewSceneProcess());
			// StartCoroutine runs the coroutine only up to its first yield, which comes before any
			// ad is shown, so this listener is in place in time.
			interstitialAdResultSignal.AddListener(OnInterstitialAdResutl);

		}
		
		
		private IEnumerator LoadNewSceneProcess() {
			
			
			GameObject pTransition = UnityEngine.Object.Instantiate(Resources.Load(targetSceneTransitionResName, typeof(GameObject))) as GameObject;
			UnityEngine.Object.DontDestroyOnLoad(pTransition);
			
			
			GameApplication.Instance.SceneManager.SceneLoaded += OnNewSceneLoaded;
			GameApplication.Instance.SceneManager.SwitchScene(targetSceneName);
			
			
			while(!isNewSceneLoaded){
				yield return new WaitForEndOfFrame();
			}
			
			GameApplication.Instance.SceneManager.SceneLoaded -= OnNewSceneLoaded;
			
			
			soundManager.StopSoundLayer(SoundLayer.Main);
			
			
			yield return new WaitForEndOfFrame();
			
			string pNoAdsId = mData.GetProductBundleIdentifier(GameProductId.NoAds);
			bool pNeedShowInsterstital = false;
			// lastSceneId was set in Execute, so Map gets an ad only when reached from Home: Home
			// to Map shows one, Dress to Map does not.
			switch(targetSceneId)
			{
			case GameSceneID.Dress:
			case GameSceneID.Spa:
			case GameSceneID.MakeUp:
			case GameSceneID.Party:
			case GameSceneID.Home:
			case GameSceneID.Pillow_Fight:
			case GameSceneID.Nail:
			case GameSceneID.PaintPage:
				pNeedShowInsterstital = true;
				break;
			case GameSceneID.Map:
				if (mData.lastSceneId == GameSceneID.Home)
				{
					pNeedShowInsterstital = true;
				}
				break;
			}
			if(pNeedShowInsterstital && mainCtrl.shouldShowInsterstitial && locationManager.IsReady(ApplicationLocation.SceneTransitions) && !inventoryStateModel.HasItem(pNoAdsId))
			{
				// reset close flag
				mIsInterstitlaAdClosed = false;
				
				// stop music and mute audio
				bool pAudioMuteStatus = soundManager.IsLayerMuted(SoundLayer.Music);
				soundManager.StopSoundLayer(SoundLayer.Main);
				soundManager.MuteAllLayers();
				mData.muteGameMusicSignal.Dispatch(true);
				locationManager.Show(ApplicationLocation.SceneTransitions);
				
				
				while(!mIsInterstitlaAdClosed)
				{
					
					yield return new WaitForEndOfFrame();
				}
				
				
				// pAudioMuteStatus was read before MuteAllLayers, so if music was already muted
				// the layers stay muted after the ad.
				if(!pAudioMuteStatus)
				{
					mData.muteGameMusicSignal.Dispatch(false);
					soundManager.UnMuteAllLayers();
				}
			}
			
			
			yield return new WaitForSeconds(1f);
			
			// delayLoadLevel keeps the last value sent through GameDelayLoadLevelSignal, so a true
			// holds the overlay until a false arrives.
			while(delayLoadLevel) {
				
				yield return new WaitForEndOfFrame();
			}
			
			UnityEngine.Object.Destroy(pTransition);
			
			
			yield return new WaitForEndOfFrame();
			Resources.UnloadUnusedAssets();
			GC.Collect();
			
			AddPhoneMessage();
			
			yield return new WaitForEndOfFrame();
			
			OnSceneLoadFinished();
		}
		
		private void OnInterstitialAdResutl(LocationResult pLocationResult)
		{
			if(pLocationResult.location == ApplicationLocation.Interstitial ||
			   pLocationResult.location == ApplicationLocation.SceneTransitions)
			{
				mIsInterstitlaAdClosed = true;
			}
		}
		
		private void OnSceneLoadFinished()
		{
			if (EventSystem.current != null) {
				
				// This is half a centimetre in pixels. Screen.dpi / 2.54 is pixels per centimetre,
				// so 320 dpi gives 0.5 * 320 / 2.54 ≈ 62.99, which the cast truncates to 62.
				EventSystem.current.pixelDragThreshold = (int)(0.5f * Screen.dpi / 2.54f);
			}
			
			// The lock is freed before the finished signal, so its listeners may already start
			// another load.
			mainCtrl.SceneTranstionFinished = true;
			
			delaySignal.RemoveListener(OnDelayLoadLevel);
			interstitialAdResultSignal.RemoveListener(OnInterstitialAdResutl);
			fishedSignal.Dispatch();
			
			lockMaskSignal.Dispatch(true);
			
			Release();
		}

		private void OnDelayLoadLevel(bool pDelay){
			
			delayLoadLevel = pDelay;
		}
		
		/// <summary>
		/// Reads currentSceneId, which Execute set to the target. MakeUp always sets its message;
		/// Dress and Spa set theirs only while getCurSceneLock is false.
		/// </summary>
		private void AddPhoneMessage() {
			
			switch (mData.currentSceneId) {
				
			case GameSceneID.Dress:
				
				if (!mainCtrl.getCurSceneLock) {
					mData.curMsg = PhoneMsgType.EndDress;
				}	
				
				break;
				
			case GameSceneID.MakeUp:
				
				mData.curMsg = PhoneMsgType.EndMakeUp;
				
				break;
				
			case GameSceneID.Spa:
				
				if (!mainCtrl.getCurSceneLock) {
					mData.curMsg = PhoneMsgType.EndSpa;
				}	
				
				break;
				
			case GameSceneID.Party:
				
				if (mData.curMsg == PhoneMsgType.FirstPlayNextTwo)
				{
					PhoneMsgType pNewMsgType = mData.useCurMsg;
				}
				
				break;
				
			default: 
				break;
			}
		}
		
		
		
		/// <summary>
		/// Any SceneLoaded event ends the wait; pSceneName is not compared with targetSceneName.
		/// </summary>
		private void OnNewSceneLoaded(string pSceneName)
		{
			Debug.LogWarning("New Scene Loaded! " + pSceneName);
			isNewSceneLoaded = true;
		}
	}
}
