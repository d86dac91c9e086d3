/*
 * Runs the spa scene. On register it hides the main character, places the main camera, asks for
 * the Spa UI categories and resets the spa tool data and score. CreateCharacter builds a separate
 * "Stooge_0" character dressed from the current role's design, adds a towel, and once its clothes
 * are ready applies the animator, face, skin and spa setup before releasing the load. Update plays
 * random idle animations and, in the OS X editor only, answers debug keys. A finished category
 * plays an effect, slides the category grid and scores once. OnUnRegister removes the listeners
 * and the spa character and restores the main character's earlier active state.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using strange.extensions.context.api;
using strange.extensions.context.impl;

namespace TabTale.Zenmenia
{
	/// <summary>
	/// Carries the category whose spa step has just finished; CategoryOverEvent listens to it while
	/// the scene is registered.
	/// </summary>
	public class SpaCategoryOverSignal : strange.extensions.signal.impl.Signal<AssetCategoryType>
	{
		
	}

	public class GameSpaSceneManager : GameView
	{
		[Inject]
		public GamePlayerDressController dressController{ get; set; }

		[Inject]
		public GameMainController mainController{ get; set; }

		[Inject]
		public ItemConfigModel itemConfigModel{ get; set; }

		[Inject]
		public DragGestureSignal dragGestureSignal{ get; set; }

		[Inject]
		public CreateUICategorySignal createUICategorySignal{ get; set; }

		[Inject]
		public GameDelayLoadLevelSignal delayLoadLevelSignal{ get; set; }

		[Inject]
		public CreateUICategoryItemsSignal createUICategoryItemsSignal{ get; set; }

		[Inject]
		public GameSpaSetupSignal spaSetupSignal{ get; set; }

		[Inject]
		public GameData gameData{ get; set; }

		[Inject]
		public GameMakeupController makeupController{ get; set; }

		[Inject]
		public MoveModelByPosSignal moveModelSignal{ get; set; }

		[Inject]
		public SpaCategoryOverSignal spaCategoryOverSignal{ get; set; }

		[Inject]
		public TallenorMakeupPaintKit makeupPaintKit{ get; set; }

		[Inject]
		public RequestPlayAnimSignal requestAnimSignal{ get; set; }

		[Inject]
		public GameDesignFaceliftSignal designFaceSignal{ get; set; }

		[Inject]
		public GameDesignSkinColorByTextureSignal designSkinSingal{ get; set; }

		/// <summary>
		/// Set in CreateCharacter; OnUnRegister removes it from the dress controller by its
		/// selfCharacterName.
		/// </summary>
		private GameCharacterController characterController{ get; set; }

		[Inject]
		public SoundManager soundManager{ get; set; }
		[Inject]
		public GamePluginManager pluginManager{ get; set; }
		[Inject]
		public ShowOrHideToolTipSignal showToolTipSignal{ get; set; }
		[Inject]
		public GameCommonNameButtonSignal nameButtonSignal{ get; set; }
		[Inject]
		public GameLoadLevelSignal loadLevelSignal{ get; set; }

		/// <summary>
		/// Used for every lock check and analytics call in this scene.
		/// </summary>
		private GameSceneID curSceneID = GameSceneID.Spa;

		private Camera mMainCamera;
		private Transform mCharacterTrans;
		public UnityEngine.RuntimeAnimatorController targetAnimController;
		private Animator characterAnimator;
		private int recordAnimIndex = 0;

		private bool animChanged = false;
		/// <summary>
		/// The Time.time after which Update next checks the idle animation; set 30 seconds ahead
		/// when the character is created, then 2 to 4 seconds ahead after setup.
		/// </summary>
		private float animDuration = 0.0f;

		/// <summary>
		/// The main character's activeSelf before OnRegister hid it, restored in OnUnRegister.
		/// </summary>
		private bool characterActiveStatus = false;
		private bool initMakeupTargetCharacter = false;

		public GameObject categoryOverEffectPrefab;
		public GameObject targetCategoryGridObj;

		/// <summary>
		/// The drag state below is captured when a drag starts and reset when it ends.
		/// </summary>
		private bool isUGUITouched;
		private bool isDragCharacter;
		private GameObject dragHitObj;

		protected override void OnRegister()
		{
			base.OnRegister();
			soundManager.StopSoundLayer(SoundLayer.Music);
			soundManager.PlaySound(CustomSoundMapping.Map.RoomBgMusic, SoundLayer.Music, true);
			// Paired with Dispatch(false) in CreateCharacter, 0.5 seconds after the spa setup.
			delayLoadLevelSignal.Dispatch(true);
			spaCategoryOverSignal.AddListener(CategoryOverEvent);
			createUICategoryItemsSignal.AddListener(OnUICategoryItemsCreateEvent);
			nameButtonSignal.AddListener(ProcessNameButtonClicks);

			if(dressController.mCharacterTrans != null)
			{
				characterActiveStatus = dressController.mCharacterTrans.gameObject.activeSelf;
				dressController.mCharacterTrans.gameObject.SetActive(false);
			}
			mMainCamera = Camera.main;
			mMainCamera.transform.localPosition = new Vector3(- 0.047f, 1.446f, 0.743f);
			mMainCamera.transform.localEulerAngles = new Vector3(5f, 180f, 0f);
			mMainCamera.transform.localScale = Vector3.one;
			createUICategorySignal.Dispatch(GameSceneID.Spa);
			gameData.InitSpaToolsData();
			gameData.SPAScore = 0;
			dragGestureSignal.AddListener(ProcessDragGesture);
			StartCoroutine(CreateCharacter());
			StartCoroutine(StartSceneDurationFlurry());
		}

		/// <summary>
		/// Losing focus and quitting both record an app-close event with the scene's lock state.
		/// </summary>
		private void OnApplicationFocus(bool focus)
		{
			if(!focus)
				pluginManager.StartAppCloseFlurry(mainController.GetSceneIsLocked(curSceneID), curSceneID, false);
		}

		private void OnApplicationQuit()
		{
			pluginManager.StartAppCloseFlurry(mainController.GetSceneIsLocked(curSceneID), curSceneID, false);
		}

		/// <summary>
		/// After the transition finishes, records the scene entry, second-flow entry 2, entry count
		/// and duration start, each flagged with the lock state; while locked it also starts
		/// waitSceneUnlock by name.
		/// </summary>
		private IEnumerator StartSceneDurationFlurry()
		{
			while (!mainController.SceneTranstionFinished)
			{
				yield return new WaitForEndOfFrame();
			}
			pluginManager.StartSceneEntryFlurry(mainController.GetSceneIsLocked(curSceneID), curSceneID, false);
			if(mainController.GetSceneIsLocked(curSceneID))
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

		private IEnumerator waitSceneUnlock()
		{
			// Polls once per frame until the scene unlocks, then switches duration tracking.
			while(mainController.GetSceneIsLocked(curSceneID))
			{
				yield return new WaitForEndOfFrame();
			}
			pluginManager.ChangeCurSceneDurationFlurry(curSceneID);
		}

		protected override void OnUnRegister()
		{
			characterAnimator = null;
			targetAnimController = null;
			dragHitObj = null;
			categoryOverEffectPrefab = null;

			nameButtonSignal.RemoveListener(ProcessNameButtonClicks);
			createUICategoryItemsSignal.RemoveListener(OnUICategoryItemsCreateEvent);
			spaCategoryOverSignal.RemoveListener(CategoryOverEvent);
			dragGestureSignal.RemoveListener(ProcessDragGesture);
			gameData.lastSceneUICategoryData = null;

			makeupController.Clean();

			// Makes the main controller current again before the spa character is removed.
			dressController.mCurCharacterController = dressController.mCharacterController;
			dressController.RemoveCharacterController(characterController.selfCharacterName);
			if(dressController.mCharacterTrans != null)
			{
				dressController.mCharacterTrans.gameObject.SetActive(characterActiveStatus);
			}
			if(mainController.GetSceneIsLocked(curSceneID))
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

		private void Update()
		{
			// Idle handling waits until CreateCharacter has found the Animator, and pauses while a
			// tip is shown.
			if (characterAnimator == null)
			{
				return;
			}
			if(gameData.isTipShow)
			{
				return;
			}
			// After each deadline the next one falls 2 to 4 seconds later, so a check at Time.time
			// 10 schedules the next between 12 and 14. Each check requests -1 if the layer-0 state
			// is "Blend Tree", then has a 0.4 chance of requesting 2 when the state is Idle and no
			// drop item is in use.
			if (animDuration < Time.time)
			{
				var info = characterAnimator.GetCurrentAnimatorStateInfo(0);
				if(info.IsName("Blend Tree"))
				{
					requestAnimSignal.Dispatch(characterController.selfCharacterName, -1);
				}
				animDuration = Time.time + Random.Range(2.0f, 4.0f);
				if (characterAnimator.GetCurrentAnimatorStateInfo(0).IsName("Idle") &&
				    !gameData.spaDropItemInUse && Random.value < 0.4f)
				{
					requestAnimSignal.Dispatch(characterController.selfCharacterName, 2);
				}
			}
			// The key handling below runs only in the OS X editor, and not in a frame where the
			// left mouse button went down.
			if (Application.platform != RuntimePlatform.OSXEditor)
			{
				return;
			}
			if (Input.GetMouseButtonDown (0)) {
				return;
			}
			if(Input.GetKeyDown(KeyCode.E))
			{
				// Logs each asset tag of Ada's design items, then requests the StagePrepare
				// animation.
				var tIds = gameData.GameDesignDressInfos(GameCharacterTypes.Ada);
				foreach (string id in tIds)
				{
					var tags = itemConfigModel.GetAssetDataTags(id);
					foreach(string tag in tags)
					{
						Debug.LogWarning(id + " --- " + tag);
					}
				}
				requestAnimSignal.Dispatch(dressController.mCurCharacterController.selfCharacterName, (int)SpaAnimType.StagePrepare);
			}
			//pimple
			if (Input.GetKeyDown(KeyCode.W))
			{
				// W sets the main makeup kit to a pimple-swab brush on canvas layer 101 at size
				// 32; R sets up lip gloss the same way on layer 105.
				makeupPaintKit = makeupController.mMainMakeupKit;
				Texture2D brushTex = Resources.Load("Spa/pimple_002", typeof(Texture)) as Texture2D;
				Texture2D brushBg = Resources.Load("brush/brush", typeof(Texture)) as Texture2D;
				makeupPaintKit.IsEraseMode = false;
				makeupPaintKit.CurrentStepType = MakeupStepType.PimpleSwab;
				makeupPaintKit.SetCurrentCanvasLayer(101);
				makeupPaintKit.CurrentBrush = new TallenorMakeupBrush(brushTex);
				makeupPaintKit.CurrentPaintMask = new TallenorMakeupMask(brushTex);
				makeupPaintKit.CurrentPattern = new TallenorMakeupPattern(brushTex, TallenorMakeupPattern.FillMode.BrushArea);
				makeupPaintKit.CurrentBrush.Size = 32;
			}

			//gloss
			if (Input.GetKeyDown(KeyCode.R))
			{
				makeupPaintKit = makeupController.mMainMakeupKit;
				Texture2D brushTex = Resources.Load("Spa/pimple_003", typeof(Texture)) as Texture2D;
				Texture2D brushBg = Resources.Load("brush/brush", typeof(Texture)) as Texture2D;
				makeupPaintKit.IsEraseMode = false;
				makeupPaintKit.CurrentStepType = MakeupStepType.LipGloss;
				makeupPaintKit.SetCurrentCanvasLayer(105);
				makeupPaintKit.CurrentBrush = new TallenorMakeupBrush(brushTex);
				makeupPaintKit.CurrentPaintMask = new TallenorMakeupMask(brushTex);
				makeupPaintKit.CurrentPattern = new TallenorMakeupPattern(brushTex, TallenorMakeupPattern.FillMode.BrushArea);
				makeupPaintKit.CurrentBrush.Size = 32;
			}
		}

		private void ProcessDragGesture(DragGesture pDragGesture)
		{
			switch (pDragGesture.Phase)
			{
			case ContinuousGesturePhase.Started:
				// A drag that starts on the UI is ignored for rotating and moving until it ends.
				isUGUITouched = mainController.IsUGUITouched;
				if (!isUGUITouched)
				{
					dragHitObj = RayCastHitObj(pDragGesture.Position);
					// Hitting nothing or the character itself counts as turning the character;
					// hitting any other object moves that object.
					isDragCharacter = dragHitObj == null || dragHitObj == mCharacterTrans.gameObject;
					showToolTipSignal.Dispatch(AssetCategoryType.None, false);
				}
				break;
			case ContinuousGesturePhase.Updated:
				if (!isUGUITouched)
				{
					if (isDragCharacter)
					{
						// The character turns only when it is not facing the camera and no drop
						// item is in use, by -0.5 degrees per pixel of horizontal drag.
						if (!characterController.IsFacingCamera && !gameData.spaDropItemInUse)
						{
							mCharacterTrans.Rotate(0, -pDragGesture.DeltaMove.x * 0.5f, 0f);
						}
					}
					else
					{
						moveModelSignal.Dispatch(dragHitObj, pDragGesture.Position);
					}
				}
				break;
			case ContinuousGesturePhase.Ended:
				if (!isDragCharacter)
				{
					// An object drag ends by dispatching the hit object with -Vector3.forward in
					// place of a screen position.
					moveModelSignal.Dispatch(dragHitObj, -Vector3.forward);
				}
				isUGUITouched = false;
				dragHitObj = null;
				isDragCharacter = false;
				break;
			}
		}

		/// <summary>
		/// Returns the GameObject of the first thing hit along the camera ray through the screen
		/// point, or null when nothing is hit.
		/// </summary>
		private GameObject RayCastHitObj(Vector3 pScreenPos)
		{
			Ray tRay = mMainCamera.ScreenPointToRay (pScreenPos);
			RaycastHit tHit;
			if (Physics.Raycast (tRay, out tHit))
			{
				return tHit.transform.gameObject;
			}
			return null;
		}

		private IEnumerator CreateCharacter ()
		{
			characterController = dressController.CreateNewCharaterTrans("Stooge_0", DressPersonType.tallenor, 0);
			dressController.mCurCharacterController = characterController;
			mCharacterTrans = characterController.transform;
			animDuration = Time.time + 30f;
			string[] pDressIds = gameData.GameDesignDressInfos(gameData.curRole);
			for(int i=0; i<pDressIds.Length; i++){
				// Item ids containing "hair", "dressup" or "nail" are skipped.
				if(pDressIds[i].Contains("hair") || pDressIds[i].Contains("dressup") || pDressIds[i].Contains("nail")) continue;
				characterController.RequestNewClothByDesign(pDressIds[i], false);
			}
			characterController.RequestNewClothByDesign("model_basic_001_towel_001", false);
			characterController.MakeCharacterFaceToCamera(mMainCamera.transform, mCharacterTrans);
			characterAnimator = mCharacterTrans.GetComponent<Animator>();
			// Waits one frame before polling the clothes.
			yield return new WaitForEndOfFrame();
			while (!characterController.IsAllClothReady)
			{
				yield return new WaitForEndOfFrame();
			}
			// The animator, the 0.2 collider radius, the face and skin design and the spa setup
			// are applied only once every requested cloth is ready.
			characterAnimator.runtimeAnimatorController = targetAnimController;
			CapsuleCollider pCollider = mCharacterTrans.GetComponent<CapsuleCollider>();
			if (pCollider != null)
			{
				pCollider.radius = 0.2f;
			}
			designFaceSignal.Dispatch(gameData.curRole, characterController);
			designSkinSingal.Dispatch(gameData.curRole, characterController);
			spaSetupSignal.Dispatch(mCharacterTrans);
			// Keeps the full path hash of the layer-0 state as it stands after setup.
			recordAnimIndex = characterAnimator.GetCurrentAnimatorStateInfo(0).fullPathHash;
			yield return new WaitForSeconds(0.5f);
			delayLoadLevelSignal.Dispatch(false);
			animDuration = Time.time + Random.Range(2f, 4f);
			yield break;
		}

		private void CategoryOverEvent(AssetCategoryType pTargetCategoryType)
		{
			// The effect is spawned on every call, even for a category that was already done.
			GameObject.Instantiate(categoryOverEffectPrefab);
			List<AssetCategoryType> assistTypes = new List<AssetCategoryType>();
			// Cleanser, mask, nose strip, pimple and pimple swab move the grid to local Y -176;
			// any other category moves it to +176, in both cases over 0.2 seconds.
			float moveDistance = 1f;
			switch (pTargetCategoryType)
			{
			case AssetCategoryType.Spa_Cleanser:
			case AssetCategoryType.Spa_Mask:
			case AssetCategoryType.Spa_Nosestrip:
				moveDistance = -1f;
				break;
			case AssetCategoryType.Spa_Pimple:
				moveDistance = -1f;
				assistTypes.Add(AssetCategoryType.Spa_PimpleSwab);
				break;
			case AssetCategoryType.Spa_PimpleSwab:
				moveDistance = -1f;
				assistTypes.Add(AssetCategoryType.Spa_Pimple);
				break;
			}
			LeanTween.moveLocalY(targetCategoryGridObj, moveDistance * 176f, 0.2f).setEase(LeanTweenType.easeOutQuad);

			// A category scores only the first time. Pimple and pimple swab mark each other as
			// done, so finishing both scores 300 once.
			if (gameData.listSpaOverCategory.Contains(pTargetCategoryType))
			{
				return;
			}
			foreach(var type in assistTypes)
			{
				gameData.listSpaOverCategory.Add(type);
			}
			// Adds 300 and caps the score at 2400, so eight scoring categories reach the cap.
			gameData.SPAScore += 300;
			gameData.SPAScore = Mathf.Clamp(gameData.SPAScore, 0, 2400);
			gameData.listSpaOverCategory.Add(pTargetCategoryType);
		}

		private void OnUICategoryItemsCreateEvent(TallenorUICategoryData pTargetData)
		{

		}

		private void ProcessNameButtonClicks(string pName)
		{
			// HomeButton records a return to the map and loads the Map scene; NextButton loads the
			// Dress scene; any other name is ignored.
			switch (pName)
			{
			case "HomeButton":
				gameData.ClickEnteySceneType = EnteySceneClickType.From_Other;
				pluginManager.SceneBackToMapFlurry(curSceneID, string.Empty);
				loadLevelSignal.Dispatch(GameSceneID.Map);
				break;
			case "NextButton":
				gameData.ClickEnteySceneType = EnteySceneClickType.From_Done_Click;
				loadLevelSignal.Dispatch(GameSceneID.Dress);
				break;
			}
		}
	}
}
