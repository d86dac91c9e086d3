/*
 * Runs the photo-studio scene. On registration it subscribes to injected gesture and button
 * signals, places the main camera and the dressed main character, and starts two coroutines. One
 * waits for the clothes and the first three background downloads, then starts the idle-pose logic
 * in Update and releases the delayed level load. The other brackets the visit with analytics
 * calls. One-finger drags move the character root or pan the background, two-finger drags rotate
 * the character, pinches move the camera and swipes jump the background. OnUnRegister removes
 * every listener that Start and OnRegister added.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using strange.extensions.context.api;
using TabTale;

namespace TabTale.Zenmenia{
	public class GamePhotoSceneManager : GameView
    {
		[Inject]
		public GamePlayerDressController 			dressController 					{set;get;}
        [Inject]
        public GameMainController                   gameMainController                  { get; set; }
        [Inject]
		public ItemConfigModel						itemConfigModel						{set;get;}
		[Inject]
		public GameData								gameData							{set;get;}
		[Inject]
        public GameCommonIdButtonSignal				commonIdButtonSignal			    {set;get;}
		[Inject]
		public DragGestureSignal					dragGestureSignal					{set;get;}
		[Inject]
		public SwipeGestureSignal					swipeGestureSignal					{set;get;}
		[Inject]
		public TwoFingerDragGestureSignal			twoFingerDragGestureSignal			{set;get;}
		[Inject]
		public PinchGestureSignal					pinchGestureSignal					{set;get;}
		[Inject]
		public PhotoStudioBgImageMoveSignal 		photoBgImageMoveSignal				{set;get;}
		[Inject]
		public PhotoInitBgImageByTypeSignal			initBgImageSignal					{set;get;}
		[Inject]
		public RequestPickImageByAlbumSignal		requestPickImageSignal				{set;get;}
		[Inject]
		public ResultPickImageByAlbumSignal			resultPickImageSignal				{set;get;}
		[Inject]
		public TallenorAssetData						tallenorAssetData						{set;get;}
		[Inject]
		public RequestPlayAnimSignal 				requestAnimSignal					{set;get;}
		[Inject]
		public GameDelayLoadLevelSignal				delayLoadLevelSignal				{set;get;}
		[Inject]
		public IModalityManager 					modalityManager						{set;get;}
		[Inject]
		public GameRecordStateModel					recordStateModel					{set;get;}
		[Inject]
		public ResultAssetIconSignal				resultIAssetIconSignal				{set;get;}
        [Inject]
        public SoundManager                         soundManager                        { get; set; }
        [Inject]
        public GamePluginManager                    pluginManager                       { get; set; }
        [Inject]
        public GameCommonNameButtonSignal           nameButtonSignal                    { get; set; }
        [Inject]
        public GameLoadLevelSignal                  loadLevelSignal                     { get; set; }

        /// <summary>
        /// Cached from Camera.main in OnRegister; pinch gestures move it along local z.
        /// </summary>
        private Camera 								mMainCamera;
		private Transform							mCharacterTrans;
		private Transform							mSceneRootTrans;		
		/// <summary>
		/// Starts true; Photo_ChangeCamera toggles it and Photo_SwitchToCamera resets it to true.
		/// </summary>
		private bool 								mIsBackCamera 						= true;
		private GameCharacterController				characterController;
		private GameObject							mSwitchCameraModeObj;
		private GameObject							mChangeCameraObj;
		private PhotoBgType							mCurPhotoType;
		private GameObject							mSwitchImageModeObj;
		private GameObject							mPickImageObj;
		/// <summary>
		/// Saved before InitCharacter scales the character by 10, and written back in OnUnRegister.
		/// </summary>
		private Vector3								mOrignCharacteLocalScale;
		public RuntimeAnimatorController 			targetAnimController;
		private Animator							characterAnimator;
		/// <summary>
		/// Holds a Time.time deadline, not a length of time; Update compares it against Time.time.
		/// </summary>
		private float								animDuration;
		/// <summary>
		/// Full path hash of base-layer state 0, captured once loading has finished; Update treats
		/// this state as the resting pose.
		/// </summary>
		private int									recordAnimIndex;
		/// <summary>
		/// Gate for Update; it stays false until InitCharacter has recorded recordAnimIndex.
		/// </summary>
		private bool								starPlayPose						= false;
		/// <summary>
		/// Set when the animator leaves the recorded state, so the -1 request is sent once per
		/// departure.
		/// </summary>
		private bool								animChanged							= false;
        private GameSceneID curSceneID = GameSceneID.PhotoStudio;
        #region particleEffcts
        public ParticleSystem[] 					photoParticleEffects;
		#endregion
		#region gestures tips
		public GameObject	oneFingerDragTip;
		public GameObject	TwoFingerDragTip;
		public GameObject	pinchTip;
		public GameObject	bgTip;
		/// <summary>
		/// Index of the last particle effect played; it starts at 0, so with two or more effects
		/// the first pick never returns 0.
		/// </summary>
		private int 		mLastRandom;
		private bool		isOperateCharacter;
		/// <summary>
		/// Shared by the drag and pinch handlers, each of which overwrites it when its gesture
		/// starts.
		/// </summary>
		private bool		isUGUITouched;
		private Vector3		mHitPointPos;
		/// <summary>
		/// Difference between the grab point and the character position, so the grabbed spot stays
		/// under the finger.
		/// </summary>
		private Vector3		mHitPointOffset;
		/// <summary>
		/// Counts ResultDownloadImage calls, capped at 3; InitCharacter waits for it to reach 3.
		/// </summary>
		private int 		initImageBgNum;
		private List<GameObject> listGestureTips;
		private List<GameObject> listActiveGestureTips;
		#endregion
		/// <summary>
		/// The defaults are replaced in OnRegister by the screen size relative to 1024x768; for
		/// example, a 2048-wide screen gives 2.
		/// </summary>
		private float mRatioX = 100;
		private float mRatioY = 40;
       

		/// <summary>
		/// Subscribes to download results and fills the background list, which puts the scene into
		/// image-background mode.
		/// </summary>
		protected override void Start(){
			base.Start();
	        resultIAssetIconSignal.AddListener(ResultDownloadImage);
			InitBgTexturePath();
		}

		/// <summary>
		/// While the animator stays in the recorded state, each expired 2 to 4 second deadline has
		/// a 40% chance of requesting pose 1. Leaving that state sends -1 once.
		/// </summary>
		void Update() {
			if(starPlayPose == false) return;
			if(characterAnimator != null && characterAnimator.GetCurrentAnimatorStateInfo(0).fullPathHash == recordAnimIndex) {
				if(animDuration < Time.time){
					animDuration = Time.time+Random.Range(2.0f, 4.0f);
					// The first deadline after returning to the recorded state only clears the
					// flag, so no request follows right away.
					if(animChanged == true){
						animChanged = false;
					}else{
						if(Random.value < 0.4f){
							requestAnimSignal.Dispatch(characterController.selfCharacterName, 1);
						}
					}
				}
			} else {
				if(animChanged == false){
					animChanged = true;
					requestAnimSignal.Dispatch(characterController.selfCharacterName, -1);
				}
			}
		}
		
		protected override void OnRegister(){
			base.OnRegister();
            soundManager.StopSoundLayer(SoundLayer.Music);
            soundManager.PlaySound(CustomSoundMapping.Map.RoomBgMusic, SoundLayer.Music, true);
			// For example, 1536x1152 gives ratios of 1.5 and 1.5, which scale the drag clamp
			// margins.
			mRatioX = Screen.width/1024.0f;
			mRatioY = Screen.height/768.0f;
			// Holds the level load until InitCharacter dispatches false at its end.
			delayLoadLevelSignal.Dispatch(true);
            commonIdButtonSignal.AddListener(ProcessButtonClicks);
			dragGestureSignal.AddListener(ProcessDragGesture);
			swipeGestureSignal.AddListener(ProcessSwipeGesture);
			twoFingerDragGestureSignal.AddListener(ProcessTwoFingerDragGesture);
			pinchGestureSignal.AddListener(ProcessPinchGesture);
            nameButtonSignal.AddListener(ProcessNameButtonClicks);
			resultPickImageSignal.AddListener(ResultPickImageFromAlbum);
			mMainCamera 						= Camera.main;
			// Starting z is 32.7, inside the 10 to 50 range that the pinch handler clamps to.
			mMainCamera.transform.localPosition = new Vector3(0f, 13.9f, 32.7f);
			mMainCamera.transform.localEulerAngles = new Vector3(10f, -180f, 0f);
			// GameObject.Find returns only active objects, so these buttons must be active when
			// the view registers; ProcessBgStatus later toggles them.
			mSwitchCameraModeObj 				= GameObject.Find("Button - SwitchToCameraImageBg");
			mChangeCameraObj 					= GameObject.Find("Button - ChangeFrontOrBackCamera");
			mSwitchImageModeObj 				= GameObject.Find("Button - SwitchToImageBg");
			mPickImageObj						= GameObject.Find("Button - PickImageFromAlbum");
			
			InitGestureTips();
            StartCoroutine(InitCharacter());
            StartCoroutine(StartSceneDurationFlurry());
		}

        private void OnApplicationFocus(bool focus)
        {
            if (!focus)
            {
                // Sends the same app-close event as OnApplicationQuit, with the scene's current
                // lock state.
                pluginManager.StartAppCloseFlurry(gameMainController.GetSceneIsLocked(curSceneID), curSceneID, false);
                   
            }
        }

        private void OnApplicationQuit()
        {
            pluginManager.StartAppCloseFlurry(gameMainController.GetSceneIsLocked(curSceneID), curSceneID, false);

        }  

        /// <summary>
        /// Waits for the scene transition to finish, then logs the entry and starts the duration
        /// record for a locked or unlocked scene.
        /// </summary>
        IEnumerator StartSceneDurationFlurry()
        {
            // 计入场景总计时长
            while (!gameMainController.SceneTranstionFinished)
            {
                yield return new WaitForEndOfFrame();
            }
            pluginManager.StartSceneEntryFlurry(gameMainController.GetSceneIsLocked(curSceneID), GameSceneID.None, false);
            
            if (gameMainController.GetSceneIsLocked(curSceneID))
            {
                pluginManager.RecordSecondFlowSceneEntry(true, curSceneID, 2);  // 记入解锁用户
                pluginManager.RecordSceneEntryTimesFlurry(true, curSceneID);  // 统计场景进入次数
                pluginManager.StartCurSceneDurationFlurry(true, curSceneID);
                // Started by name so that OnUnRegister can stop it with StopCoroutine by the same
                // string.
                StartCoroutine("waitSceneUnlock");
                
            }
            else
            {
                pluginManager.RecordSecondFlowSceneEntry(false, curSceneID, 2); // 记入未解锁用户
                pluginManager.RecordSceneEntryTimesFlurry(false, curSceneID);  // 统计未解锁用户进入场景次数
                pluginManager.StartCurSceneDurationFlurry(false, curSceneID);
            }
        }

        /// <summary>
        /// Polls each frame until the scene becomes unlocked, then switches the running duration
        /// record.
        /// </summary>
        IEnumerator waitSceneUnlock()
        {
            while (gameMainController.GetSceneIsLocked(curSceneID))
            {
                yield return new WaitForEndOfFrame();
            }
            // 原来是未解锁状态，停顿以后变成解锁状态
            pluginManager.ChangeCurSceneDurationFlurry(curSceneID);
        }

        /// <summary>
        /// Particle effects were parented to the character root, so each one is stopped and
        /// detached before Destroy is called and its slot set to null.
        /// </summary>
        protected override void OnUnRegister()
        {
            if (photoParticleEffects != null)
            {
                for (int i = 0; i < photoParticleEffects.Length; i++)
                {
                    if (photoParticleEffects[i] == null)
                    {
                        continue;
                    }
                    photoParticleEffects[i].Stop();
                    photoParticleEffects[i].transform.SetParent(null);
                    Destroy(photoParticleEffects[i]);
                    photoParticleEffects[i] = null;
                }
            }

            // Clears the shared background list, including any album images inserted during the
            // visit.
            gameData.listPhotoImageData.Clear();
            characterAnimator.runtimeAnimatorController = null;
            targetAnimController = null;
            resultIAssetIconSignal.RemoveListener(ResultDownloadImage);
            pinchGestureSignal.RemoveListener(ProcessPinchGesture);
            twoFingerDragGestureSignal.RemoveListener(ProcessTwoFingerDragGesture);
            swipeGestureSignal.RemoveListener(ProcessSwipeGesture);
            dragGestureSignal.RemoveListener(ProcessDragGesture);
            resultPickImageSignal.RemoveListener (ResultPickImageFromAlbum);
            mCharacterTrans.localScale = mOrignCharacteLocalScale;
            commonIdButtonSignal.RemoveListener(ProcessButtonClicks);
            nameButtonSignal.RemoveListener(ProcessNameButtonClicks);
            // Lock state is read again at unregister; if the scene is still locked, the unlock
            // watcher is stopped before the locked duration record ends.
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

        /// <summary>
        /// Builds the character and fixes its root, scale, pose and animator before waiting, in
        /// order, for clothes, three background downloads and one more frame. Only then is the
        /// animator state hash taken, Update enabled and the level load released.
        /// </summary>
        private System.Collections.IEnumerator InitCharacter(){
			characterController = dressController.CreateMainCharacter(true);
			mCharacterTrans 					= dressController.mCharacterTrans;
			mOrignCharacteLocalScale			= mCharacterTrans.localScale;
			mCharacterTrans.localScale			= Vector3.one*10;
			mSceneRootTrans						= dressController.mCharacterRootTrans;
			dressController.mCharacterRootTrans.localPosition = Vector3.zero;
			dressController.mCharacterRootTrans.localEulerAngles = Vector3.zero;
			mCharacterTrans.localPosition 		= new Vector3(0.05f, 0.05f, 0f);
			mCharacterTrans.localEulerAngles 	= Vector3.zero;
			dressController.mCurCharacterController.MakeCharacterFaceToCamera(mMainCamera.transform);
			characterAnimator					= mCharacterTrans.GetComponent<Animator>();
			characterAnimator.runtimeAnimatorController = targetAnimController;

			if(photoParticleEffects != null){
				for(int i = 0; i < photoParticleEffects.Length; i++){
					// Reparents each effect under the scene root so it follows the character when
					// it is dragged.
					photoParticleEffects[i].transform.SetParent(mSceneRootTrans);
				}
			}
			while(characterController.IsAllClothReady == false) yield return new WaitForEndOfFrame();
			while(initImageBgNum < 3) yield return new WaitForEndOfFrame();
			// One extra frame lets the assigned animator controller report its real current state
			// before the hash is read.
			yield return new WaitForEndOfFrame();
			recordAnimIndex = characterAnimator.GetCurrentAnimatorStateInfo(0).fullPathHash;
			starPlayPose = true;
            

			delayLoadLevelSignal.Dispatch(false);
		}

        /// <summary>
        /// Home logs a return to the map and loads Map; Next loads Spa. Any other name is ignored.
        /// </summary>
        private void ProcessNameButtonClicks(string pName)
        {
            switch (pName)
            {
                case "HomeButton":
                    {
                          gameData.ClickEnteySceneType = EnteySceneClickType.From_Other;
                          pluginManager.SceneBackToMapFlurry(curSceneID, string.Empty);
                          loadLevelSignal.Dispatch(GameSceneID.Map);

                    } break;

                case "NextButton":
                    {
                        gameData.ClickEnteySceneType = EnteySceneClickType.From_Done_Click;
                        loadLevelSignal.Dispatch(GameSceneID.Spa);
                    } break;
            }
        }

        /// <summary>
        /// Switching to camera mode always selects the back camera; ChangeCamera flips between back
        /// and front.
        /// </summary>
        private void ProcessButtonClicks(GameButtonID pTargetId)
		{
			switch(pTargetId){
				case GameButtonID.Photo_SwitchToCamera: {
					mIsBackCamera = true;
					mCurPhotoType = PhotoBgType.RealBg_BackCamera;
					ProcessBgStatus(mCurPhotoType);
				}break;
				case GameButtonID.Photo_ChangeCamera:{
					mIsBackCamera = !mIsBackCamera;
					mCurPhotoType = mIsBackCamera == true ? PhotoBgType.RealBg_BackCamera : PhotoBgType.RealBg_FrontCamera;
					ProcessBgStatus(mCurPhotoType);
				}break;
				case GameButtonID.Photo_SwitchToImageBg:{
					ProcessBgStatus(PhotoBgType.ImageBg);
				}break;
				case GameButtonID.Photo_PickImageByAlbum:{
					requestPickImageSignal.Dispatch();
				}break;
				case GameButtonID.Photo_ScreenShot:{
					modalityManager.Add (new AppModalHandle("UIPrefabs/PhotoStudio_Photo_Prefab"),true);
				}break;
				case GameButtonID.Photo_ParticleEffect:{
					photoSceneEffectController();
				}break;
			}
		}
		
		/// <summary>
		/// Rerolls while the pick equals the last one, unless there is only one effect, which then
		/// replays every time.
		/// </summary>
		private void photoSceneEffectController(){
			int index = Random.Range(0, photoParticleEffects.Length);
			while(photoParticleEffects.Length > 1 && mLastRandom == index)index = Random.Range(0, photoParticleEffects.Length);
			mLastRandom = index;
			photoParticleEffects[index].Play();
		}

		/// <summary>
		/// Tells the background handler the mode, then shows the switch-to-camera and album buttons
		/// in image mode, or the change-camera and switch-to-image buttons otherwise. pForceOrder
		/// is true only after an album pick.
		/// </summary>
		private void ProcessBgStatus(PhotoBgType pTargetType, bool pForceOrder = false){
			initBgImageSignal.Dispatch(pTargetType, pForceOrder);
			if(pTargetType == PhotoBgType.ImageBg){
				mSwitchCameraModeObj.SetActive(true);
				mChangeCameraObj.SetActive(false);
				mSwitchImageModeObj.SetActive(false);
				mPickImageObj.SetActive(true);
			}
			else{
				mSwitchCameraModeObj.SetActive(false);
				mChangeCameraObj.SetActive(true);
				mSwitchImageModeObj.SetActive(true);
				mPickImageObj.SetActive(false);
			}
		}

		/// <summary>
		/// Started decides once whether the drag moves the character: it must not start on UI, and
		/// a 300-unit raycast on the camera's culling mask must hit the character. Otherwise the
		/// drag pans the background.
		/// </summary>
		private void ProcessDragGesture(DragGesture gesture){
			switch(gesture.Phase){
				case ContinuousGesturePhase.Started:{
					isOperateCharacter = false;
					isUGUITouched = gameMainController.IsUGUITouched;
					if(isUGUITouched == false){
						Ray ray = mMainCamera.ScreenPointToRay(gesture.Position);
						RaycastHit hit;
						if(Physics.Raycast(ray, out hit, 300f, mMainCamera.cullingMask)){
							if(hit.transform == mCharacterTrans){
								isOperateCharacter = true;
								mHitPointPos = GetWorldPos(mMainCamera, gesture.Position, mCharacterTrans.position.z);
								// The grab point keeps the character's x, so the stored offset has
								// no x component.
								mHitPointPos.x = mCharacterTrans.position.x;
								mHitPointOffset = mHitPointPos-mCharacterTrans.position;
							}
						}
					}
				}break;
				case ContinuousGesturePhase.Updated:{
					if(isUGUITouched == false){
						if(isOperateCharacter){
							Vector2 screenPos = gesture.Position;
							// With 1024x768 ratios of 1, x is limited to 40 through 824 and y to
							// 40 through 728, keeping the character off the screen edges.
							screenPos.x = Mathf.Clamp(screenPos.x, 40*mRatioX, Screen.width-200*mRatioX);
							screenPos.y = Mathf.Clamp(screenPos.y, 40*mRatioY, Screen.height-40*mRatioY);
							Vector3 targetPos = GetWorldPos(mMainCamera, screenPos, mHitPointPos.z);
							targetPos = targetPos-mHitPointOffset;
							// The scene root moves, not the character transform, so the root's
							// children follow with it.
							mSceneRootTrans.position = targetPos;
						}else{
							photoBgImageMoveSignal.Dispatch(gesture.DeltaMove, false);
						}
					}
				}break;
				case ContinuousGesturePhase.Ended:{
					if(isUGUITouched == false){
						if(isOperateCharacter == false){
		                	// The final total movement is sent with true, and this also dismisses
		                	// the background tip; any drag ending off UI dismisses the one-finger
		                	// tip.
		                	photoBgImageMoveSignal.Dispatch(gesture.TotalMove, true);
							ProcessGestureTips(bgTip);
						}
						ProcessGestureTips(oneFingerDragTip);
					}
				}break;
			}
		}

		/// <summary>
		/// Left and right swipes send a fixed 1000-unit jump; other directions move nothing but
		/// still dismiss both tips.
		/// </summary>
		private void ProcessSwipeGesture(SwipeGesture gesture){
			if(gameMainController.IsUGUITouched) return;
			switch(gesture.Direction){
				case FingerGestures.SwipeDirection.Left:{
					photoBgImageMoveSignal.Dispatch(Vector3.left*1000f, true);
				}break;
				case FingerGestures.SwipeDirection.Right:{
					photoBgImageMoveSignal.Dispatch(Vector3.right*1000f, true);
				}break;
			}
			ProcessGestureTips(bgTip);
			ProcessGestureTips(oneFingerDragTip);
		}

		/// <summary>
		/// Checks UI touch on every event instead of storing it at start, then turns the character
		/// about its y axis by -0.5 degrees per pixel; for example, a 40 px move right gives -20
		/// degrees.
		/// </summary>
		private void ProcessTwoFingerDragGesture(DragGesture gesture){
			if(gameMainController.IsUGUITouched) return;
			switch(gesture.Phase){
				case ContinuousGesturePhase.Started:{}break;
				case ContinuousGesturePhase.Updated:{
					if(mCharacterTrans != null)
						mCharacterTrans.Rotate(0, -gesture.DeltaMove.x*0.5f, 0);
				}break;
				case ContinuousGesturePhase.Ended:{
					ProcessGestureTips(TwoFingerDragTip);
				}break;
			}
		}
		
		/// <summary>
		/// UI touch is stored when the pinch starts, so a pinch that begins on UI is ignored until
		/// it ends.
		/// </summary>
		private void ProcessPinchGesture(PinchGesture gesture){
			switch(gesture.Phase){
				case ContinuousGesturePhase.Started:{
					isUGUITouched = gameMainController.IsUGUITouched;
				}break;
				case ContinuousGesturePhase.Updated:{
					if(isUGUITouched == false){
						Vector3 tempPos = mMainCamera.transform.localPosition;
						// For example, a delta of 10 at deltaTime 0.02 lowers z by 1, before
						// clamping to 10 through 50.
						tempPos -= Vector3.forward*gesture.Delta*Time.deltaTime*5f;
			            tempPos.z = Mathf.Clamp(tempPos.z, 10, 50);
			           	mMainCamera.transform.localPosition = tempPos;
					}
				}break;
				case ContinuousGesturePhase.Ended:{
					if(isUGUITouched == false){
						ProcessGestureTips(pinchTip);
					}
				}break;
			}
		}
		
		private Vector3 GetScreenToWorldPos(Camera pTargetCamera, Vector3 pScreenPos){
			return pTargetCamera.ScreenToWorldPoint(pScreenPos);
		}
		
		/// <summary>
		/// Intersects the camera ray with the plane z = pZ by solving origin.z + t*direction.z =
		/// pZ; for example, origin z 32.7, direction z -1 and pZ 0 give t = 32.7.
		/// </summary>
		private Vector3 GetWorldPos(Camera pCamera, Vector2 pScreenPos, float pZ){
			Ray ray = pCamera.ScreenPointToRay(pScreenPos);
 			float rate = (pZ-ray.origin.z)/ray.direction.z;
			return ray.GetPoint(rate);    
		}

		#region bgImage
		/// <summary>
		/// Loads the Photo_BgTxture assets into the shared list that the image-background handler
		/// reads.
		/// </summary>
		private void InitBgTexturePath(){
			gameData.listPhotoImageData = itemConfigModel.GetTallenorAssetDatasByCategory(AssetCategoryType.Photo_BgTxture);
			ProcessBgStatus(PhotoBgType.ImageBg);
		}
		/// <summary>
		/// Results whose first icon path is null or empty are dropped; others go in at the center
		/// index so the picked image is shown.
		/// </summary>
		private void ResultPickImageFromAlbum(TallenorAssetData pAssetData){
			if(string.IsNullOrEmpty(pAssetData.targetIconPaths[0])){
				return;
			}
			gameData.listPhotoImageData.Insert(gameData.PhotoStudioCenterImageIndex, pAssetData);
			ProcessBgStatus(PhotoBgType.ImageBg, true);
		}

		/// <summary>
		/// Only the first three results count toward the wait in InitCharacter; later ones leave
		/// the value at 3.
		/// </summary>
		private void ResultDownloadImage(TallenorAssetData pTargetData){
			initImageBgNum++;
			initImageBgNum = Mathf.Clamp(initImageBgNum, 0, 3);
		}
		#endregion

		#region photo gesture Tips
		/// <summary>
		/// Tips whose names appear anywhere in the recorded string are hidden at once, then the
		/// visible tips are laid out again.
		/// </summary>
		private void InitGestureTips(){
			listGestureTips = new List<GameObject>();
			listGestureTips.Add(oneFingerDragTip);
			listGestureTips.Add(TwoFingerDragTip);
			listGestureTips.Add(pinchTip);
			listGestureTips.Add(bgTip);
			string records = recordStateModel.GetFinishedPhotoGestureTips();
			foreach(GameObject tip in listGestureTips){
				if(records.Contains(tip.name)){
					tip.SetActive(false);
				}
			}
			MoveGestureTips();
		}

		/// <summary>
		/// Each tip is dismissed only once: inactive or already recorded tips are skipped, and the
		/// others are recorded, hidden and followed by a new layout.
		/// </summary>
		private void ProcessGestureTips(GameObject pObj){
			if(pObj.activeSelf == false) return;
			if(recordStateModel.GetFinishedPhotoGestureTips().Contains(pObj.name)) return;
			recordStateModel.SetFinishedPhotoGestureTips(pObj.name);
			pObj.SetActive(false);
			MoveGestureTips();
		}

		/// <summary>
		/// Slides the visible tips left to fill gaps. The two-finger tip goes to 280 or 180, and
		/// the pinch tip to 380, 280 or 180 depending on how many tips before it are still visible;
		/// the background tip is never moved.
		/// </summary>
		private void MoveGestureTips(){
			if(TwoFingerDragTip.activeSelf){
				float targetX = oneFingerDragTip.activeSelf == true ? 280 : 180;
				LeanTween.moveLocalX(TwoFingerDragTip, targetX, 0.2f);
			}

			if(pinchTip.activeSelf){
				float targetX = 0;
				if(oneFingerDragTip.activeSelf == true &&
				   TwoFingerDragTip.activeSelf == true){
					targetX = 380;
				}else if(oneFingerDragTip.activeSelf == true ||
				         TwoFingerDragTip.activeSelf == true){
					targetX = 280;
				}else{
					targetX = 180;
				}
				LeanTween.moveLocalX(pinchTip, targetX, 0.2f);
			}
		}
		#endregion
}
}
