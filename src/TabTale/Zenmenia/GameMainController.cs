/*
 * Acts as the scene's main view controller. On registration it fills the dress lists of four
 * characters from saved records or design defaults, holds off interstitials for three minutes on a
 * fresh install, and on Android waits for a network connection before requesting a purchase
 * restore whose result unlocks inventory items. The rest answers queries from other code: whether
 * UI is under the pointer, whether rate-us may show, how long until the daily gift, and whether a
 * product or scene is locked. A shield mask and the native activity indicator are shown and hidden
 * together.
 */
using strange.extensions.context.impl;
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using System;
using System.Linq;

namespace TabTale.Zenmenia
{
	public class GameMainController : GameView
	{
		private Transform canvasDialogTrans;
		/// <summary>
		/// Static cache for the camera tagged UICamera, shared by all instances and filled on the
		/// first read of UICamera.
		/// </summary>
		private static Camera m_UICamera;
		/// <summary>
		/// Guards StartActivityIndicator and StopActivityIndicator so the native indicator is
		/// started and stopped only once per showing.
		/// </summary>
		private bool mIndicatorIsShowing = false;
		private string indicatorText = string.Empty;
		private GameObject shieldMaskObj;
		public bool rateUsShowed;

		[Inject]
		public GameRecordStateModel gameRecord {get;set;}

		[Inject]
		public GameData gameData {get;set;}

		[Inject]
		public InventoryStateModel inventoryStateModel { get; set; }
		[Inject]
		public RequestRestoreSignal requestRestoreSignal { get; set; }
		[Inject]
		public PurchasesRestoredSignal purchaseRestoredSingal { get; set; }
		[Inject]
		public NetworkCheck networkCheck {get;set;}
		[Inject]
		public IBillingService billingService {get;set;}
		[Inject]
		public PurchasedItemSignal purchasedItemSignal {get;set;}
		[Inject]
		public ItemConfigModel itemConfigModel {get;set;}

		private GameScreenMask m_ScreenMask;

		public static Camera UICamera {
			get {
				// Unity's overloaded == also reports a destroyed camera as null, so a cache left
				// over from an unloaded scene is looked up again. Throws if no object carries the
				// tag.
				if (m_UICamera == null) {
					m_UICamera = GameObject.FindWithTag ("UICamera").GetComponent<Camera> ();
				}

				return m_UICamera;
			}
		}

		protected override void Start ()
		{
			// Must run before SetTouchEnable or GetTouchEnable, which read this mask without a
			// null check.
			m_ScreenMask = GetComponentInChildren<GameScreenMask> ();
		}

		protected override void OnRegister()
		{
			base.OnRegister ();

			gameData.AppIsNewInstalled = gameRecord.AppIsNewInstalled;

			Debug.LogWarning ("Is App New Installed ? " + gameData.AppIsNewInstalled+ " Current Version : " + gameRecord.AppVersion);

			this.shouldShowInsterstitial = true;
			// A fresh install suppresses interstitials, and LimitInsterstitialShow turns them back
			// on after 180 seconds.
			if (gameData.AppIsNewInstalled) {
				this.shouldShowInsterstitial = false;
				StartCoroutine (this.LimitInsterstitialShow ());
			}
			GameCharacterTypes[] characterArray = new GameCharacterTypes[] {
				GameCharacterTypes.Ada,
				GameCharacterTypes.Bella,
				GameCharacterTypes.Kelly,
				GameCharacterTypes.Regina
			};
			// When a character was saved, only the one matching gameData.recordRole gets its saved
			// clothes and the other three get design defaults. With no saved character, all four
			// get defaults.
			if (gameRecord.GetCharacterRecordData.GetRecordCharacterType() != GameCharacterTypes.None) {
				for (int i = 0; i < characterArray.Length; i++) {
					if (characterArray [i] == gameData.recordRole) {
						List<string> dressList = gameRecord.GetCharacterRecordData.GetRecordClothesList();
						gameData.AddCharacterDressRecord (characterArray[i],dressList);
					} else {
						List<string> dressList = gameData.GameDesignDressInfos (characterArray [i]).ToList();
						gameData.AddCharacterDressRecord (characterArray[i],dressList);
					}
				}
			} else {
				for (int i = 0; i < characterArray.Length; i++) {
					List<string> dressList = gameData.GameDesignDressInfos (characterArray [i]).ToList();
					gameData.AddCharacterDressRecord (characterArray[i],dressList);
				}
			}
			StartCoroutine(StartRestoreProcess());
			this.AllowUiTouch = true;
			this.SceneTranstionFinished = true;
		}

		protected override void OnUnRegister() {
			// Removes the listener in case the restore never answered before this view goes away.
			// OnRestoreEvent also removes it when a reply arrives.
			purchaseRestoredSingal.RemoveListener (OnRestoreEvent);
			base.OnUnRegister ();
		}

		public bool AllowUiTouch { get; set;}

		public bool SceneTranstionFinished { get;set;}

		public void StartActivityIndicator(string pIndicatorText)
		{
			if (mIndicatorIsShowing) {
				return;
			}
			mIndicatorIsShowing = true;
			indicatorText = pIndicatorText;
			Handheld.SetActivityIndicatorStyle(AndroidActivityIndicatorStyle.Small);
			Handheld.StartActivityIndicator();
		}

		public void StopActivityIndicator()
		{
			if (!mIndicatorIsShowing) {
				return;
			}
			mIndicatorIsShowing = false;
			indicatorText = string.Empty;
			Handheld.StopActivityIndicator();
		}

		private IEnumerator StartRestoreProcess(){
			if (Application.platform != RuntimePlatform.Android) {
				yield break;
			}
			// Polls every 0.1 s until a connection exists, with no timeout.
			while (!networkCheck.HasInternetConnection()) {
				yield return new WaitForSeconds (0.1f);
			}
			// The listener is added before the dispatch, so a reply sent at once is not missed.
			purchaseRestoredSingal.AddListener (OnRestoreEvent);
			requestRestoreSignal.Dispatch ();
		}

		void OnRestoreEvent (bool success)
		{     
			// On failure nothing is unlocked, but the listener is still removed below.
			if (success) {
				string propfulvered = gameData.GetProductBundleIdentifier (GameProductId.FullVersion);
				bool purchasedFullVer = false;
				// Owning the full version counts as owning every product in the list.
				if (billingService.IsPurchased (propfulvered)) {
					purchasedFullVer = true; 
				}
				// For each product found purchased, its inventory quantity is set to 1 and
				// purchasedItemSignal fires with the item looked up for the full-version id.
				foreach (var productId in gameData.GetGameProductIdsDic.Values) {
					var purchased = purchasedFullVer || billingService.IsPurchased (productId);
					if (purchased) {
						purchasedItemSignal.Dispatch (itemConfigModel.GetItem (propfulvered));
						inventoryStateModel.SetQuantity (productId, 1);
					}
				}
			}
			purchaseRestoredSingal.RemoveListener (OnRestoreEvent);
		}

		public void ShowShieldMask(bool enableMask){
			if (enableMask) {
				// Expects a sibling named DialogCanvas under this object's parent. The mask prefab
				// is loaded from Resources each time it is shown.
				canvasDialogTrans = transform.parent.FindChild ("DialogCanvas");
				shieldMaskObj = Instantiate(Resources.Load("UIPrefabs/Shield_Mask", typeof(GameObject))) as GameObject;
				shieldMaskObj.transform.SetParent (canvasDialogTrans);
				shieldMaskObj.transform.localScale = Vector3.one;
				StartActivityIndicator (string.Empty);
			} else {
				if(shieldMaskObj != null){
					Destroy (shieldMaskObj);
					shieldMaskObj = null;
				}
				StopActivityIndicator ();
			}
		}

		public bool IsUGUITouched {
			get {
				// On Android and iOS the check uses the first touch's finger id, so at least one
				// touch must be active. Elsewhere it uses the mouse pointer.
				if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
					return EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId);
				}
				else {
					return EventSystem.current.IsPointerOverGameObject();
				}
			}

		}

		IEnumerator TestCoro()
		{
			Debug.LogWarning ("GameMainController - > 000");
			yield return new WaitForSeconds (10f);
			Debug.LogWarning ("GameMainController - > 111");
		}
		public bool shouldShowInsterstitial { get; set;}
		private IEnumerator LimitInsterstitialShow(){
			// Time.time is scaled game time, so a paused or slowed time scale stretches the wait.
			var pLimitTime = Time.time + 180.0f; //delay for 3 minutes
			while (pLimitTime > Time.time) {
				yield return new WaitForEndOfFrame ();
			}
			this.shouldShowInsterstitial = true;
		}

		public bool canShowRateus {
			get {
				// Once rate-us has been shown, it is not offered again while this flag stays set.
				if (rateUsShowed) {
					return false;
				}
				// The first time the Party scene appears in the list, the flag is set, the limit
				// data is cleared and false is returned. From then on, a Party entry gives true,
				// so reading this property has side effects.
				if (gameData.RateusSceneList.Contains(GameSceneID.Party)) {
					if (gameRecord.firstMainEndRateUsUsed) {
						return true;
					} else {
						gameRecord.firstMainEndRateUsUsed = true;
						gameData.ClearRateusLimitData ();
						return false;
					}
				}
				// Otherwise rate-us is allowed once enough scenes are listed. For example, with a
				// limit of 3, three listed scenes give true and two give false.
				if (gameData.RateusSceneList.Count >= gameData.rateusSceneNumberLimit) {
					return true;
				}
				return false;
			}
		}

		public bool isDailyFinish {
			get {
				// True once nextDailyTime is reached or passed, since the remaining span is then
				// zero or negative.
				if (dailyRemaining.TotalSeconds <= 0) {
					return true;
				} else {
					return false;
				}
			}
		}

		public TimeSpan dailyRemaining {
			get {
				// Uses local device time, so changing the clock shifts the result.
				return this.gameRecord.nextDailyTime.Subtract (DateTime.Now);
			}
		}

		public void SetNextDailyTime () {
			// For example, a giftTime of 24 at 10:00 gives 10:00 the next day, and the invitation
			// is marked unshown for the new period.
			this.gameRecord.nextDailyTime = DateTime.Now.AddHours(gameData.giftTime);
			this.gameRecord.dailyInvitationShowed = false;
		}

		public bool GetProdectIsLocked(GameProductId pId){

			if (pId.Equals (GameProductId.Party)) {
				// Party counts as unlocked while any daily invitation remains, even without owning
				// it.
				if (gameRecord.dailyInvitationCount > 0) {
					return false;
				}
			}

			// Otherwise a product is locked unless the inventory holds its bundle id, as set by
			// OnRestoreEvent.
			return !inventoryStateModel.HasItem (gameData.GetProductBundleIdentifier (pId));;
		}

		public bool GetSceneIsLocked(GameSceneID pId){
			var pLocked = false;
			// Only these four scenes can be locked, and any other id is unlocked.
			switch (pId) {
			case GameSceneID.Party:
				pLocked = GetProdectIsLocked(GameProductId.Party);
				break;
			case GameSceneID.Pillow_Fight:
				pLocked = GetProdectIsLocked(GameProductId.Pillow);
				break;
			case GameSceneID.PhotoStudio:
				pLocked = GetProdectIsLocked(GameProductId.Photo);
				break;
			case GameSceneID.Spa:
				pLocked = GetProdectIsLocked(GameProductId.Spa);
				break;
			default:
				pLocked = false;
				break;
			}
			return pLocked;
		}

		public bool getCurSceneLock{
			get{
				return GetSceneIsLocked (gameData.currentSceneId);
			}
		}

		public void SetTouchEnable(bool enable)
		{
			this.m_ScreenMask.TouchEnable = enable;
		}

		public bool GetTouchEnable()
		{
			return this.m_ScreenMask.TouchEnable;
		}


		public void EnterNextScene(GameSceneID id){
		}
	}
}
