/*
 * Tracks play statistics and reports them to an injected analytics service, and also supplies
 * camera-flip factors, the UI language and screenshot paths for the rest of the game. OnRegister
 * builds the device lists, starts the play-minute timer, counts a new session and picks the
 * language; OnUnRegister detaches the listeners again. Update advances the minute counter stored
 * in the injected GameRecordStateModel, and the purchase, store, scene and duration recorders read
 * those counters back as event parameters. Scene ids are turned into event strings by
 * GetFlurryStringBySceneId, and every event ends up in one of the LogEvent, LogStartEvent or
 * LogEndEvent overloads or in logEvent.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using strange.extensions.command.impl;

namespace TabTale.Zenmenia
{
	/// <summary>
	/// A GameView whose injected properties are filled before OnRegister runs, so nothing here
	/// touches them earlier than that hook.
	/// </summary>
	public class GamePluginManager : GameView
	{
		private const float recorDuration = 60;
		private const string sceneEntryString = "Party";

		/// <summary>
		/// Substrings of SystemInfo.deviceModel whose front camera image needs its X axis flipped
		/// relative to the platform default; the four lists are null until InitScaleReverseDevices
		/// runs in OnRegister.
		/// </summary>
		private List<string> listFrontCamScaleXReverseDevices;
		private List<string> listFrontCamScaleYReverseDevices;
		private List<string> listBackCamScaleXReverseDevices;
		private List<string> listBackCamScaleYReverseDevices;

		private GameLanguage mLanguage;
		/// <summary>
		/// Time.time deadline after which CheckRecordTime adds one more play minute.
		/// </summary>
		private float timeRecord;

		public GamePluginManager ()
		{
		}

		public bool MusicIsOn { get; set; }

		public bool PauseTimeWhenTakeScreenShot { get; set;}

		[Inject]
		public RequestGeneralLocalNotificationSignal requestGeneralLocalNotificationSignal { get; set;}

		[Inject]
		public RequestDressCodesSignal requestDressCodesSignal { get; set;}

		[Inject]
		public DressCodesChangeSignal dressCodesChangeSignal { get; set;}

		[Inject]
		public TabTale.Analytics.IAnalyticsService flurryAnalystics{ get; set; }

		[Inject]
		public GameRecordStateModel recordStateModel{ get; set; }

		[Inject]
		public GameData gameData{ get; set; }

		[Inject]
		public RequestRefreshButtonRvSignal refreshRvSignal{ get; set; }

		[Inject]
		public RewardedAdReadySignal rewardedAdReadySignal{ get;set; }

		/// <summary>
		/// No separator is inserted, so pName must begin with one: a cache path of "/cache" and a
		/// name of "shot" give "/cacheshot.png".
		/// </summary>
		public string ScreenshotPath (string pName)
		{
			//return name of file that captured by camera
			return Application.temporaryCachePath + pName + ".png";
		}

		/// <summary>
		/// Returns the asset at pResName from Resources cast to T, or null when nothing of that
		/// type is found there.
		/// </summary>
		public static T LoadResourceMatchDevice<T> (string pResName) where T : UnityEngine.Object
		{
			{
				T t = Resources.Load (pResName, typeof(T)) as T;
				if (t != null)
					return t;
			}

			//Loading normal resources
			return Resources.Load (pResName, typeof(T)) as T;
		} 

		enum ProcessResult {
			None,
		}


		/// <summary>
		/// Listeners are attached before the two request signals are dispatched, so any change
		/// signal raised while a request is handled can reach DressUpCodeRequiredFlurry. The device
		/// lists are built here, and the camera scale getters throw NullReferenceException if read
		/// before this runs.
		/// </summary>
		protected override void OnRegister ()
		{
			base.OnRegister ();        
			MusicIsOn = true;
			dressCodesChangeSignal.AddListener (DressUpCodeRequiredFlurry);
			rewardedAdReadySignal.AddListener (ProcessRvReadyEvent);
			InitScaleReverseDevices ();
			// Runs once per registration, so each registration counts as one more session.
			InitRecordTime ();
			InitLanguage ();

			requestGeneralLocalNotificationSignal.Dispatch ();
			requestDressCodesSignal.Dispatch ();
		}

		/// <summary>
		/// Removes the same two listeners that OnRegister added, before the base class unregisters.
		/// </summary>
		protected override void OnUnRegister ()
		{
			dressCodesChangeSignal.RemoveListener (DressUpCodeRequiredFlurry);
			rewardedAdReadySignal.RemoveListener (ProcessRvReadyEvent);
			base.OnUnRegister ();
		}

		/// <summary>
		/// Unity calls this once per frame, which is how the play-minute counter advances.
		/// </summary>
		private void Update ()
		{
			CheckRecordTime ();
		}

		private void ProcessRvReadyEvent(bool pIsReady)
		{
			Debug.LogError ("111111111111111111111111111111");
			refreshRvSignal.Dispatch ();
		}
			
		private void InitScaleReverseDevices(){
			#region front camera x reverse devices list
			listFrontCamScaleXReverseDevices = new List<string> ();

			listFrontCamScaleXReverseDevices.Add ("Amazon KF");
			listFrontCamScaleXReverseDevices.Add ("KFJW");
			#endregion

			#region front camera y reverse devices list
			listFrontCamScaleYReverseDevices = new List<string> ();

			listFrontCamScaleYReverseDevices.Add ("Amazon KF");
			listFrontCamScaleYReverseDevices.Add ("KFJW");
			#endregion

			#region back camera x reverse devices list
			listBackCamScaleXReverseDevices = new List<string> ();

			listBackCamScaleXReverseDevices.Add ("Amazon KF");
			listBackCamScaleXReverseDevices.Add ("Nexus 5X");

			#endregion

			#region back camera y reverse devices list
			listBackCamScaleYReverseDevices = new List<string> ();

			listBackCamScaleYReverseDevices.Add ("Amazon KF");
			listBackCamScaleYReverseDevices.Add ("Nexus 5X");


			#endregion
		}

		public float FrontCamScaleXReverse {
			get{
				// Android starts from -1 and other platforms from 1; a model that matches the list
				// inverts that. An Android device whose model contains a listed entry therefore
				// returns 1. The break stops a second matching entry from flipping the value back.
				float xScale = Application.platform==RuntimePlatform.Android ? -1f:1;

				foreach (string device in listFrontCamScaleXReverseDevices) {
					if(SystemInfo.deviceModel.Contains(device)){
						xScale = -xScale;
						break;
					}
				}

				return xScale;
			}
		}

		public float FrontCamScaleYReverse {
			get{
				float yScale = 1f;

				foreach (string device in listFrontCamScaleYReverseDevices) {
					if(SystemInfo.deviceModel.Contains(device)){
						yScale = -yScale;
						break;
					}
				}

				return yScale;
			}
		}

		public float BackCamScaleXReverse {
			get{
				float xScale = 1;

				foreach (string device in listBackCamScaleXReverseDevices) {
					if (SystemInfo.deviceModel.Contains (device)) {
						xScale = -xScale;
						break;
					}
				}

				return xScale;
			}
		}

		public float BackCamScaleYReverse {
			get{
				// Same rule as the front X axis: -1 on Android, 1 elsewhere, with the sign
				// inverted for listed models.
				float yScale = Application.platform==RuntimePlatform.Android ? -1 :1;

				foreach (string device in listBackCamScaleYReverseDevices) {
					if (SystemInfo.deviceModel.Contains (device)) {
						yScale = -yScale;
						break;
					}
				}

				return yScale;
			}
		}

		public GameLanguage Language{
			get{
				return mLanguage;
			}
		}

		public bool IsGFWCustomized {
			get {
				return false;
			}
		}

		/// <summary>
		/// Starts from English and only switches when a known language is found, so any
		/// unrecognised locale stays English.
		/// </summary>
		private void InitLanguage(){
			mLanguage = GameLanguage.English;

			if(Application.platform == RuntimePlatform.Android){
				// Prefixes are tested in order. "zh_CN" gives Simplified Chinese, while "zh_TW" or
				// "zh_HK" give Traditional Chinese; another "zh" locale such as "zh_SG" matches
				// neither and keeps English.
				string language = RenreRiaAndroid.GetCurrentLanguage();

				if (language.StartsWith("zh_CN")) {
					mLanguage = GameLanguage.ChineseSimplified;
				} else if (language.StartsWith("ja")) {
					mLanguage = GameLanguage.Japanese;
				} else if (language.StartsWith("ko")) {
					mLanguage = GameLanguage.Korean;
				} else if (language.StartsWith("zh_TW") || language.StartsWith("zh_HK")) {
					mLanguage = GameLanguage.ChineseTraditional;
				} else if (language.StartsWith("ru")) {
					mLanguage = GameLanguage.Russia;
				}
			} else {
				// Only these four SystemLanguage values are mapped; every other value, including
				// the separate Chinese variants of the enum, keeps English.
				switch(Application.systemLanguage){
				case SystemLanguage.Japanese:
					mLanguage = GameLanguage.Japanese;
					break;
				case SystemLanguage.Korean:
					mLanguage = GameLanguage.Korean;
					break;
				case SystemLanguage.Chinese:
					mLanguage = GameLanguage.ChineseSimplified;
					break;
				case SystemLanguage.Russian:
					mLanguage = GameLanguage.Russia;
					break;
				}
			}

			// Marks the localization as set and then stores the key of the string table that
			// matches the chosen language in the static GameLocalization.language.
			GameLocalization.localizationHasBeenSet = true;
			switch (mLanguage) {
				case GameLanguage.ChineseSimplified:
					GameLocalization.language = "language_zh_hans";
					break;
				case GameLanguage.Japanese:
					GameLocalization.language = "language_ja";
					break;
				case GameLanguage.Korean:
					GameLocalization.language = "language_ko";
					break;
				case GameLanguage.ChineseTraditional:
					GameLocalization.language = "language_zh_hant";
					break;
				case GameLanguage.Russia:
					GameLocalization.language = "language_ru";
					break;
				default:
					GameLocalization.language = "language_en";
					break;
			}
		}

		//Flurry....
		public void LogEvent(string pEventName){
			Dictionary<string , object> paramDic = new Dictionary<string, object> ();
			UnityEngine.Debug.LogWarning("LogEvent: -> {"+pEventName+" : <, >}");
			flurryAnalystics.LogEvent (pEventName , paramDic , false);   
		}

		public void LogStartEvent(string pEventName){
			Dictionary<string , object> paramDic = new Dictionary<string, object> ();
			UnityEngine.Debug.LogWarning("LogStartEvent: -> {"+pEventName+" : <, >}");
			flurryAnalystics.LogEvent (pEventName , paramDic , true);
		}

		/// <summary>
		/// Ends an event through EndLogEvent, so the name has to match the one given to the earlier
		/// LogStartEvent.
		/// </summary>
		public void LogEndEvent(string pEventName){
			Dictionary<string , object> paramDic = new Dictionary<string, object> ();
			UnityEngine.Debug.LogWarning("LogEndEvent: -> {"+pEventName+" : <, >}");
			flurryAnalystics.EndLogEvent (pEventName , paramDic);
		}

		public void LogEvent(string pEventName , string pParaName , string pParaValue){
			Dictionary<string , object> paramDic = new Dictionary<string, object> ();
			paramDic.Add (pParaName , pParaValue);
			UnityEngine.Debug.LogWarning("LogEvent: -> {"+pEventName+" : <"+pParaName+", "+pParaValue+">}");
			flurryAnalystics.LogEvent (pEventName , paramDic , false);

		}

		public void LogStartEvent(string pEventName , string pParaName , string pParaValue){
			Dictionary<string , object> paramDic = new Dictionary<string, object> ();
			paramDic.Add (pParaName , pParaValue);
			UnityEngine.Debug.LogWarning("LogStartEvent: -> {"+pEventName+" : <"+pParaName+", "+pParaValue+">}");
			flurryAnalystics.LogEvent (pEventName , paramDic , true);
		}

		public void LogEndEvent(string pEventName , string pParaName , string pParaValue){
			Dictionary<string , object> paramDic = new Dictionary<string, object> ();
			paramDic.Add (pParaName , pParaValue);
			UnityEngine.Debug.LogWarning("LogEndEvent: -> {"+pEventName+" : <"+pParaName+", "+pParaValue+">}");
			flurryAnalystics.EndLogEvent (pEventName , paramDic);
		}

		/// <summary>
		/// Sends every name/value pair in a single event. pParaValues must be at least as long as
		/// pParaNames, or an IndexOutOfRangeException is thrown, and a repeated name makes
		/// Dictionary.Add throw ArgumentException.
		/// </summary>
		public void logEvent(string pEventName , string[] pParaNames , string[] pParaValues){
			Dictionary<string , object> paramDic = new Dictionary<string, object> ();
			for (int i = 0; i < pParaNames.Length; i++) {
				paramDic.Add (pParaNames [i], pParaValues [i]);
				UnityEngine.Debug.LogWarning("LogEndEvent: -> {"+pEventName+" : <"+pParaNames[i]+", "+pParaValues[i]+">}");
			}
			flurryAnalystics.LogEvent (pEventName , paramDic , false);
		}

		/// <summary>
		/// Sets the first minute boundary, for example 5 + 60 = 65 seconds when registration
		/// happens at Time.time 5.
		/// </summary>
		private void InitRecordTime(){
			timeRecord = Time.time + recorDuration;
			recordStateModel.totalSessionNum += 1;
		}

		/// <summary>
		/// When Time.time passes the boundary, one minute is counted and the next boundary is
		/// measured from the current time. Each count therefore marks at least 60 seconds of play
		/// since the previous one, and this counter is what the events report as Game_Duration_min.
		/// </summary>
		private void CheckRecordTime(){
			if (timeRecord < Time.time) {
				timeRecord = Time.time + recorDuration;
				recordStateModel.totalTime += 1;
			}
		}

		/// <summary>
		/// Any id without a case, GameSceneID.None included, gives "Empty_Scene". Party gives
		/// "Party_Design" when isPartyDesign is set and "Party" otherwise.
		/// </summary>
		private string GetFlurryStringBySceneId(GameSceneID pTargetSceneId , bool isPartyDesign = false){
			string resultString = "Empty_Scene";

			switch (pTargetSceneId) {
			case GameSceneID.Map:
				resultString = "MAP";
				break;
			case GameSceneID.Dress:
				resultString = "Dress";
				break;
			case GameSceneID.Spa:
				resultString = "SPA";
				break;
			case GameSceneID.MakeUp:
				resultString = "Makeup";
				break;
			case GameSceneID.PhotoStudio:
				resultString = "Photo_Booth";
				break;
			case GameSceneID.Party:
				resultString = isPartyDesign?"Party_Design":sceneEntryString;
				break;
			case GameSceneID.Home:
				resultString = "Character_Selection";
				break;
			case GameSceneID.Nail:
				resultString = "Nail";
				break;
			case GameSceneID.Pillow_Fight:
				resultString = "Pillow_Fight";
				break;
			case GameSceneID.CoverPage:
				resultString = "Cover_Page";
				break;
			case GameSceneID.PaintPage:
				resultString = "PaintGame";
				break;
			}

			return resultString;
		}

		/// <summary>
		/// The purchase counter is raised first, and all three parameters then go out together as
		/// one On_Purchase event.
		/// </summary>
		public void PurchaseRecord(){
			recordStateModel.totalPurchaseNum += 1;

			string[] paramName = {"Session_Number" , "Game_Duration_min" , "Scene_Name"};
			string[] paramValue = {recordStateModel.totalSessionNum.ToString() , 
				recordStateModel.totalTime.ToString() , 
				GetFlurryStringBySceneId(gameData.currentSceneId)};
			logEvent ("On_Purchase" , paramName , paramValue);
		}

		/// <summary>
		/// With pNeedSceneId set in the Spa scene, "Buy" becomes "SPA_Buy". Each parameter pair is
		/// sent as its own event, so empty arrays send nothing.
		/// </summary>
		public void CommonButtonClickRecord(string pEventName , string[] pParameterNames , string[] pParameterValues , bool pNeedSceneId){
			if (pNeedSceneId)
				pEventName = GetFlurryStringBySceneId (gameData.currentSceneId) + "_" + pEventName;

			for(int i = 0 ; i < pParameterNames.Length ; i ++){
				LogEvent (pEventName , pParameterNames [i], pParameterValues[i]);
			}
		}
			
		/// <summary>
		/// Replace strips every occurrence of both prefixes, so "Dressup_Hat" at index 0 in the
		/// Dress scene gives "Dress_Hat_1". pIndex must be a boxed int, or the unboxing cast throws
		/// InvalidCastException.
		/// </summary>
		public void ButtonRvAvailableRecord(object pParameterValues , object pIndex){
			string theEventName = pParameterValues.ToString ();

			string[] prefixArray = { "Dressup_", "Makeup_"};
			for (int j = 0; j < prefixArray.Length; j++) {
				if (theEventName.Contains (prefixArray [j])) {
					theEventName = theEventName.Replace (prefixArray [j], string.Empty);
				} 
			}
			theEventName = GetFlurryStringBySceneId(gameData.currentSceneId) + "_" + theEventName + "_" + ((int)pIndex + 1).ToString();
			LogEvent ("Rewarded_Videos", "Video_Available_Impression", theEventName);
		}

		public void ButtonRvClickedRecord(object pParameterValues , object pIndex){
			string theEventName = pParameterValues.ToString ();
			string[] prefixArray = { "Dressup_", "Makeup_"};
			for (int j = 0; j < prefixArray.Length; j++) {
				if (theEventName.Contains (prefixArray [j])) {
					theEventName = theEventName.Replace (prefixArray [j], string.Empty);
				}
			}
			theEventName = GetFlurryStringBySceneId(gameData.currentSceneId) + "_" + theEventName + "_" + ((int)pIndex + 1).ToString();
			LogEvent ("Rewarded_Videos", "Video_Clicked", theEventName);
		}

		/// <summary>
		/// The funnel prefix is "1_" while teachStepIndex is below 2 and "2_" afterwards. For a
		/// locked Nail entry from a Done click at step 1, the value is "1_Nail_locked" and the
		/// progress parameter is named "1__Progress". The clickNumVbutton counter is raised before
		/// RecordSceneEntryProgressFlurry, so the progress event carries the new count.
		/// </summary>
		public void StartSceneEntryFlurry(bool pLock  , GameSceneID pId = GameSceneID.None, bool pIsPartyDesign = false){
			GameSceneID id = pId == GameSceneID.None ? gameData.currentSceneId : pId;

			string paraName = "From_Other";
			string paraValue = GetFlurryStringBySceneId (id , pIsPartyDesign);
			string isLockedString = "_unlocked";
			string funnelType = "2_";

			if (pLock) {
				isLockedString = "_locked";
			}

			if (recordStateModel.teachStepIndex < 2) {
				funnelType = "1_";
			}

			switch(gameData.ClickEnteySceneType){
			case EnteySceneClickType.From_Other:
				paraName = "From_Other";
				paraValue = GetFlurryStringBySceneId (id , pIsPartyDesign);
				break;
			case EnteySceneClickType.From_Thought_Bubble_Click:
				paraName = "From_Thought_Bubble_Click";
				paraValue = GetFlurryStringBySceneId (id , pIsPartyDesign) + isLockedString;
				break;
			case EnteySceneClickType.From_Invite_Click:
				paraName = "From_Invite_Click";
				paraValue = GetFlurryStringBySceneId (id , pIsPartyDesign) + isLockedString;
				break;
			case EnteySceneClickType.From_Map_Click:
				paraName = "From_Map_Click";
				paraValue = GetFlurryStringBySceneId (id , pIsPartyDesign) + isLockedString;
				break;
			case EnteySceneClickType.From_Done_Click:
				gameData.clickNumVbutton++;
				paraName = "From_Done_Click";
				paraValue = funnelType + GetFlurryStringBySceneId (id , pIsPartyDesign) + isLockedString;
				break;
			default :
				paraName = "From_Other";
				paraValue = GetFlurryStringBySceneId (id , pIsPartyDesign);
				break;
			}

			LogEvent ("Scene_Entry" , paraName , paraValue);

			RecordSceneEntryProgressFlurry (funnelType);
		}

		/// <summary>
		/// The funnel here depends on how often the "Party" key has been counted by
		/// RecordSecondFlowSceneEntry: twice or more gives "2_Party_Dance__unlocked".
		/// </summary>
		public void StartSceneEntryFlurryForPartyDance(){
			string funnelType = recordStateModel.GetInt (sceneEntryString) >= 2 ? "2_" : "1_";	
			gameData.clickNumVbutton++;
			string paraName = "From_Done_Click";
			string paraValue = funnelType + "Party_Dance__unlocked";
			LogEvent ("Scene_Entry" , paraName , paraValue);

			RecordSceneEntryProgressFlurry (funnelType);
		}

		/// <summary>
		/// Builds the same source parameter as StartSceneEntryFlurry but leaves clickNumVbutton
		/// unchanged, then sends three App_Closed events: source, play minutes and progress.
		/// </summary>
		public void StartAppCloseFlurry(bool pLock, GameSceneID pId = GameSceneID.None, bool pIsPartyDesign = false){
			GameSceneID id = pId == GameSceneID.None ? gameData.currentSceneId : pId;

			string paraName = "From_Other";
			string paraValue = GetFlurryStringBySceneId (id , pIsPartyDesign);
			string isLockedString = "_unlocked";
			string funnelType = "2_";

			if (pLock) {
				isLockedString = "_locked";
			}

			if (recordStateModel.teachStepIndex < 2) {
				funnelType = "1_";
			}
			
			switch(gameData.ClickEnteySceneType){
			case EnteySceneClickType.From_Other:
				paraName = "From_Other";
				paraValue = GetFlurryStringBySceneId (id , pIsPartyDesign);
				break;
			case EnteySceneClickType.From_Thought_Bubble_Click:
				paraName = "From_Thought_Bubble_Click";
				paraValue = GetFlurryStringBySceneId (id , pIsPartyDesign) + isLockedString;
				break;
			case EnteySceneClickType.From_Invite_Click:
				paraName = "From_Invite_Click";
				paraValue = GetFlurryStringBySceneId (id , pIsPartyDesign) + isLockedString;
				break;
			case EnteySceneClickType.From_Map_Click:
				paraName = "From_Map_Click";
				paraValue = GetFlurryStringBySceneId (id , pIsPartyDesign) + isLockedString;
				break;
			case EnteySceneClickType.From_Done_Click:
				paraName = "From_Done_Click";
				paraValue = funnelType + GetFlurryStringBySceneId (id , pIsPartyDesign) + isLockedString;
				break;
			default :
				paraName = "From_Other";
				paraValue = GetFlurryStringBySceneId (id , pIsPartyDesign);
				break;
			}

			LogEvent ("App_Closed" , paraName , paraValue);
			RecordAppClosedGameDurationMinFlurry ();
			RecordAppClosedProgressFlurry (funnelType);
		}

		public void StartAppCloseFlurryForPartyDance(){
			string funnelType = recordStateModel.GetInt (sceneEntryString) >= 2 ? "2_" : "1_";
			string paraName = "From_Done_Click";
			string paraValue = funnelType + "Party_Dance__unlocked";
			LogEvent ("App_Closed" , paraName , paraValue);
			RecordAppClosedGameDurationMinFlurry ();
			RecordAppClosedProgressFlurry (funnelType);
		}

		/// <summary>
		/// Opens a timed duration event whose name carries the lock state;
		/// EndCurSceneDurationFlurry must later be given the same lock state to close it.
		/// </summary>
		public void StartCurSceneDurationFlurry(bool pLock , GameSceneID pId = GameSceneID.None){
			GameSceneID id = pId == GameSceneID.None ? gameData.currentSceneId : pId;
			if (pLock) {
				LogStartEvent (GetFlurryStringBySceneId(id) + "_duration_locked");
			} else {
				LogStartEvent (GetFlurryStringBySceneId (id) + "_duration_unlocked");
			}
		}

		/// <summary>
		/// Used when a scene becomes unlocked while open: it closes the locked timer and starts the
		/// unlocked one under the same scene string.
		/// </summary>
		public void ChangeCurSceneDurationFlurry(GameSceneID pId = GameSceneID.None){
			GameSceneID id = pId == GameSceneID.None ? gameData.currentSceneId : pId;
			LogEndEvent (GetFlurryStringBySceneId (id) + "_duration_locked");
			LogStartEvent (GetFlurryStringBySceneId (id) + "_duration_unlocked");
		}

		public void EndCurSceneDurationFlurry(bool pLock , GameSceneID pId = GameSceneID.None){
			GameSceneID id = pId == GameSceneID.None ? gameData.currentSceneId : pId;
			if (pLock) {
				LogEndEvent (GetFlurryStringBySceneId (id) + "_duration_locked");
			} else {
				LogEndEvent (GetFlurryStringBySceneId (id) + "_duration_unlocked");
			}
		}

		/// <summary>
		/// Play minutes and session count go out as two separate events under the same name.
		/// </summary>
		public void RecordSceneEntryTimesFlurry(bool pLock , string pSceneName){
			string lockString = pLock ? "_entry_locked" : "_entry_unlocked";
			LogEvent (pSceneName + lockString , "Game_Duration_min" , recordStateModel.totalTime.ToString());
			LogEvent (pSceneName + lockString , "Session_Number" , recordStateModel.totalSessionNum.ToString());
		}

		public void RecordSceneEntryTimesFlurry(bool pLock , GameSceneID pSceneId){
			RecordSceneEntryTimesFlurry (pLock , GetFlurryStringBySceneId (pSceneId));
		}

		/// <summary>
		/// pPopName is appended with no separator: Spa with "Popup" gives "SPAPopup".
		/// </summary>
		public void SceneBackToMapFlurry(GameSceneID pSceneId, string pPopName=""){
			LogEvent ("Back_to_Map" , "From_Scene" , GetFlurryStringBySceneId (pSceneId) + pPopName);
		}

		public void DressUpCodeRequiredFlurry(){
		}


		#region V_Button
		public void RecordVButtonEnableFlurry(){
		}

		public void RecordVButtonClickedFlurry(){
			string theEventName = GetFlurryStringBySceneId (gameData.currentSceneId) + "_V_Button_Clicked";
			LogEvent (theEventName);
		}

		/// <summary>
		/// The caller's name is used in place of the current scene string.
		/// </summary>
		public void RecordVButtonClickedFlurry(string pEventName){
			string theEventName = pEventName + "_V_Button_Clicked";
			LogEvent (theEventName);
		}
		#endregion

		#region second flow scene entry
		/// <summary>
		/// Counts entries per scene string in the record model and logs only when the count equals
		/// pNeedRecordTimes exactly. With 2, the first entry only counts, the second logs, and
		/// later entries stay silent. Party is always counted under "Party" here, which is the key
		/// the party-dance methods read.
		/// </summary>
		public void RecordSecondFlowSceneEntry(bool pLock , GameSceneID pSceneID , int pNeedRecordTimes){
			string sceneName = GetFlurryStringBySceneId (pSceneID);

			if (!recordStateModel.HasIntKey (sceneName)) {
				recordStateModel.SetInt (sceneName , 1);
			} else {
				recordStateModel.SetInt (sceneName , recordStateModel.GetInt(sceneName) + 1);
			}

			if (recordStateModel.GetInt (sceneName) == pNeedRecordTimes) {
				string lockString = pLock ? "_locked" : "_unlocked";
				string evtString = sceneName + lockString;
				LogEvent ("SecondPlayFlow_Scene_Entry" , "Scene" , evtString);
				LogEvent ("SecondPlayFlow_Scene_Entry" , "Game_Duration_min" , recordStateModel.totalTime.ToString());
			}
		}

		/// <summary>
		/// Nothing is logged while teachStepIndex is below 2; after that every call logs, with no
		/// per-scene counting.
		/// </summary>
		public void RecordSecondFlowSceneEntryForMap(bool pLock , GameSceneID pSceneID){
			if (recordStateModel.teachStepIndex < 2) {
				return;
			}

			string sceneName = GetFlurryStringBySceneId(pSceneID);
			string lockString = pLock ? "_locked" : "_unlocked";
			string evtString = sceneName + lockString;
			LogEvent ("SecondPlayFlow_Scene_Entry" , "Scene" , evtString);
			LogEvent ("SecondPlayFlow_Scene_Entry" , "Game_Duration_min" , recordStateModel.totalTime.ToString());
		}
		#endregion

		#region Store
		/// <summary>
		/// The event name comes from the store type and the Clicks value from the item id; all
		/// three parameters go out in one event.
		/// </summary>
		public void RecordStoreClickFlurry(StoreType pStoreType , string pItemId){
			string[] paraNames = { "Clicks" , "Game_Duration_min" , "Session_Number" };
			string[] paraValues = { getStoreButtonFlurryName (pItemId) , 
									recordStateModel.totalTime.ToString() ,
									recordStateModel.totalSessionNum.ToString()};
			logEvent (getStoreFlurryName (pStoreType) , paraNames , paraValues);
		}
		#endregion

		#region Scene Entry Flurry
		public void RecordSceneEntryProgressFlurry(string pFunnelType){
			LogEvent ("Scene_Entry" , pFunnelType + "_Progress" , gameData.clickNumVbutton.ToString());
		}

		public void RecordAppClosedProgressFlurry(string pFunnelType){
			LogEvent ("App_Closed" , pFunnelType + "_Progress" , gameData.clickNumVbutton.ToString());
		}

		public void RecordAppClosedGameDurationMinFlurry(){
			LogEvent ("App_Closed" , "Game_Duration_min" , recordStateModel.totalTime.ToString());
		}
		#endregion

		/// <summary>
		/// A Mini store is named after the current scene, for example "SPA store"; every other
		/// store type gives "main store".
		/// </summary>
		private string getStoreFlurryName(StoreType pStoreType){
			string fn = "main store";

			if (pStoreType == StoreType.Mini) {
				fn = GetFlurryStringBySceneId(gameData.currentSceneId) + " store";
			}

			return fn;
		}

		/// <summary>
		/// Unknown ids fall back to "Close", the same as the "close" id.
		/// </summary>
		private string getStoreButtonFlurryName(string pId){
			string fn = "Close";

			switch (pId) {
			case "close":
				fn = "Close";
				break;
			case "mainstore":
				fn = "Main_Store";
				break;
			case "restore":
				fn = "Restore";
				break;
			case "removeads":
				fn = "Remove Ads";
				break;
			case "com.zenmenia.girlspjparty.spa":
				fn = "Spa_Item";
				break;
			case "com.zenmenia.girlspjparty.allitems":
				fn = "AllItems";
				break;
			case "com.zenmenia.girlspjparty.party":
				fn = "Party_Item";
				break;
			case "com.zenmenia.girlspjparty.pillow":
				fn = "Pillow_Item";
				break;
			case "com.zenmenia.girlspjparty.photo":
				fn = "Photo_Item";
				break;
			case "com.zenmenia.girlspjparty.fullversion":
				fn = "Full_Version";
				break;
			}

			return fn;
		}
	}
}
