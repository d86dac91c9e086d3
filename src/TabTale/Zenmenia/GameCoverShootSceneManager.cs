/*
 * Sets up the cover shoot scene: on registration it switches music, subscribes to button, gesture,
 * level-loaded and cover-selection signals, resets the camera, builds the main character at the
 * origin facing the camera, and gives it an Animator with the assigned controller. When the
 * level-loaded signal arrives it opens the cover selection modal and starts an endless loop of
 * random poses. Analytics timing uses GameSceneID.None and the controller's current-scene lock,
 * with a polling coroutine reporting unlock. Unregistering removes the same listeners, resets the
 * cover photo data and ends timing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using strange.extensions.mediation.impl;
using UnityEngine;

namespace TabTale.Zenmenia
{
	public class GameCoverShootSceneManager : GameView
	{
		[Inject]
		public GamePlayerDressController dressController{get;set;}
		[Inject]
		public GameMainController gameMainController {get;set;}

		[Inject]
		public GameCommonIdButtonSignal commonIdButtonSignal{get;set;}

		[Inject]
		public DragGestureSignal dragGestureSignal{get;set;}

		[Inject]
		public SwipeGestureSignal swipeGestureSignal{get;set;}

		[Inject]
		public TwoFingerDragGestureSignal twoFingerDragGestureSignal{get;set;}
		
		[Inject]
		public PinchGestureSignal pinchGestureSignal{get;set;}

		[Inject]
		public CoverShootSelectCoverSignal coverShootSelectCoverSignal{get;set;}
		
		[Inject]
		public IModalityManager modalityManager {get;set;}
		
		
		[Inject]
		public GameLoadLevelFinishedSignal gameLoadLevelFinishedSignal{get;set;}
		[Inject]
		public GameData gameData{get;set;}
		[Inject]
		public CameraResetSignal cameraResetSignal{get;set;}

		
		[Inject]
		public GameRecordStateModel recordStateModel { get; set; }

        [Inject]
        public SoundManager soundManager { get; set; }

        [Inject]
        public GamePluginManager pluginManager { get; set; }
		
		private Camera mMainCamera;
		
		private Transform mCharacterTrans;
		
		private Transform mSceneRootTrans;
		/// <summary>
		/// Public, so Unity serializes it on the component; OnRegister assigns it to the
		/// character's Animator.
		/// </summary>
		public RuntimeAnimatorController mCharacterAnimatorController;
		
		private Animator mAnimator;
		private AnimatorStateInfo animatorInfo;
		
		private bool isOperateCharacter = false;
		private bool isUGUITouched = false;
		
		private Vector3 mHitPointPos;
		private Vector3 mHitPointOffset;
		
        List<string> textureIdList = null;
        
        protected override void Awake (){
            base.Awake();
		}
		
		protected override void Start ()
		{   
			base.Start();
		}

		/// <summary>
		/// Runs when gameLoadLevelFinishedSignal fires, which is only listened for between
		/// OnRegister and OnUnRegister.
		/// </summary>
		private void loadLevelFinished(){
			modalityManager.Add(new AppModalHandle("UIPrefabs/CoverShoot_SelectCover_Prefab"),true);
			StartCoroutine(showTPosAnis());
			
		}
		
		protected override void OnRegister()
		{
			base.OnRegister();

            soundManager.StopSoundLayer(SoundLayer.Music);
            soundManager.PlaySound(CustomSoundMapping.Map.MapBgMusic, SoundLayer.Music, true);
		commonIdButtonSignal.AddListener(ProcessButtonClicks);			
			
		dragGestureSignal.AddListener(ProcessDragGesture);
		pinchGestureSignal.AddListener(ProcessPinchGesture);	

		gameLoadLevelFinishedSignal.AddListener (loadLevelFinished);

			coverShootSelectCoverSignal.AddListener(SelectCoverFinished);

			mMainCamera = Camera.main;
			// The camera is reset before the character is turned to face it, so the facing uses
			// the reset camera transform.
			cameraResetSignal.Dispatch (0);
			dressController.CreateMainCharacter(true);
			// Read after CreateMainCharacter, which is what sets these transforms on the dress
			// controller.
			mCharacterTrans = dressController.mCharacterTrans;
			mSceneRootTrans = dressController.mCharacterRootTrans;
			dressController.mCharacterRootTrans.localPosition = Vector3.zero;
			dressController.mCharacterRootTrans.localEulerAngles = Vector3.zero;
			mCharacterTrans.localPosition = new Vector3 (0f,0f,0f);
			mCharacterTrans.localEulerAngles = Vector3.zero;
			mCharacterTrans.localScale = Vector3.one;

			dressController.mCurCharacterController.MakeCharacterFaceToCamera(mMainCamera.transform, null);

			mAnimator = mCharacterTrans.gameObject.GetComponent<Animator>();
			
			// Adding an Animator when none exists means mAnimator is never null past this point,
			// which showTPosAnis relies on.
			if (mAnimator == null)
			{
				mAnimator = mCharacterTrans.gameObject.AddComponent<Animator>();
			}
			mAnimator.runtimeAnimatorController = mCharacterAnimatorController;

			// Called here and again in OnUnRegister, so cover photo data starts and ends each
			// visit reset.
			gameData.resetCoverPhotoAttribute ();

			if (gameMainController.getCurSceneLock)
			{
				pluginManager.StartCurSceneDurationFlurry(true, GameSceneID.None);
				// Started by name so OnUnRegister can stop it by the same name.
				StartCoroutine("waitSceneUnlock");
			}
			else
			{
				pluginManager.StartCurSceneDurationFlurry(false, GameSceneID.None);
			}
		}

		private IEnumerator waitSceneUnlock()
		{
			// Polls at each frame end and reports the duration change once the current-scene lock
			// clears.
			while (gameMainController.getCurSceneLock)
			{
				yield return new WaitForEndOfFrame();
			}
			pluginManager.ChangeCurSceneDurationFlurry(GameSceneID.None);
		}

		protected override void OnUnRegister()
		{			
			
			pinchGestureSignal.RemoveListener(ProcessPinchGesture);
            dragGestureSignal.RemoveListener(ProcessDragGesture);
			gameLoadLevelFinishedSignal.RemoveListener(loadLevelFinished);
            commonIdButtonSignal.RemoveListener(ProcessButtonClicks);
			
			
			coverShootSelectCoverSignal.RemoveListener(SelectCoverFinished);

			gameData.resetCoverPhotoAttribute ();

			if (gameMainController.getCurSceneLock)
			{
				StopCoroutine("waitSceneUnlock");
				pluginManager.EndCurSceneDurationFlurry(true, GameSceneID.None);
			}
			else
			{
				pluginManager.EndCurSceneDurationFlurry(false, GameSceneID.None);
			}
			
			base.OnUnRegister();
			
		}

		void SelectCoverFinished(){

		}
		
		void ProcessButtonClicks(GameButtonID pTargetId)
		{
		}

		/// <summary>
		/// Loops forever: pick a pose, wait until the Animator reaches its state, hold for that
		/// state's length, reset the TPose parameter to 0, rest two seconds, repeat.
		/// </summary>
		private IEnumerator showTPosAnis(){
			int tTPosNum = 0;
			
			while (true) {
				
				// Random.Range with ints excludes the upper bound, so this gives 0 to 3, then 1 to
				// 4 after adding one.
				tTPosNum = UnityEngine.Random.Range(0,4) + 1;
				
				string tAniName = gameData.getTShowTpoesAniName (tTPosNum);
				mAnimator.SetInteger("TPose", tTPosNum);
				
				animatorInfo = mAnimator.GetCurrentAnimatorStateInfo(0);
				// The state name comes from gameData for the same pose number; the loop waits at
				// frame ends until the Animator's base layer is in that state.
				while( !animatorInfo.IsName(tAniName) ) {
					animatorInfo = mAnimator.GetCurrentAnimatorStateInfo(0);
					yield return new WaitForEndOfFrame();
				}
				
				// Waits one full length of the current state before clearing the pose.
				yield return new WaitForSeconds(animatorInfo.length );
				
				tTPosNum = 0;
				mAnimator.SetInteger("TPose", tTPosNum);
				yield return new WaitForSeconds(2f);
			}
		}
		
		void ProcessDragGesture(DragGesture gesture)
		{

		}
		
		void ProcessPinchGesture(PinchGesture gesture)
		{
			
		}
		
		private Vector3 GetScreenToWorldPos(Camera pTargetCamera, Vector3 pScreenPos)
		{
			return pTargetCamera.ScreenToWorldPoint( pScreenPos);
		}
		
		/// <summary>
		/// Finds where the touch ray meets the plane at z equal to pZ.
		/// </summary>
		private Vector3 GetWorldPos(Camera pCamera, Vector2 pScreenPos, float pZ)
		{
			// User the ray from the camera to find out where the point
			// touched touch the parameter 'z' position
			Ray touchRay = pCamera.ScreenPointToRay(pScreenPos);
			// Distance along the ray to that plane; for example an origin z of -10, a direction z
			// of 1 and pZ 0 give 10, so the point lands at z 0. A direction z of 0 gives an
			// infinite or NaN depth.
			float intersectDepth = (pZ - touchRay.origin.z) / touchRay.direction.z;
			
			return touchRay.GetPoint(intersectDepth);
		}
	}
}
