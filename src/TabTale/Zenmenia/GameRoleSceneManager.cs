/*
 * Runs the role-selection room. On register it starts the room music, subscribes to drag and tap
 * gestures, makes sure the main character exists and is shown with its GameAnimtorController
 * disabled, and holds the level load open. Start launches CreateCharacter, which waits for the
 * main character's clothes and then builds the four roles at the same time through CreateRole.
 * When all four report back, it makes the main controller current again and releases the load.
 * Tapping a finished role makes it gameData.curRole, clears the main character's rings and sends
 * the matching home view once; dragging turns the hit object and eases it back on release.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using strange.extensions.context.api;
using strange.extensions.context.impl;

namespace TabTale.Zenmenia
{
	public class GameRoleSceneManager : GameView
	{
		[Inject]
		public GameData gameData{ get; set; }

		[Inject]
		public GamePlayerDressController dressController{ get; set; }

		[Inject]
		public DragGestureSignal dragGestureSignal{ get; set; }

		[Inject]
		public TapGestureSignal tapGestureSignal{ get; set; }

		[Inject]
		public GameRoleSignal gameRoleSignal{ get; set; }

		[Inject]
		public ItemConfigModel itemConfigModel{ get; set; }

		[Inject]
		public RequestClothAssetBundleSignal requestAssetBundleSignal{ get; set; }

		[Inject]
		public GameDelayLoadLevelSignal gameDelayLoadLevelSignal{ get; set; }

		[Inject]
		public GameRoleUiSwitchButtonSignal buttonSignal{ get; set; }

		[Inject]
		public SoundManager soundManager{ get; set; }
		[Inject]
		public GamePluginManager pluginManager{ get; set; }
		[Inject]
		public GameMainController gameMainController{ get; set; }
		[Inject]
		public GameRecordStateModel recordStateModel{ get; set; }
		[Inject]
		public GameMainController mainController{ get; set; }

		private Transform mCharacterTrans;
		/// <summary>
		/// Holds the character root's activeSelf as read during OnRegister; OnUnRegister writes it
		/// back.
		/// </summary>
		private bool isCharacterRootEnable;

		/// <summary>
		/// Saved before the roles are built and written back into
		/// dressController.mCurCharacterController once CreateCharacter has seen all four roles
		/// ready.
		/// </summary>
		private GameCharacterController mMainCharacterController;

		/// <summary>
		/// Assigned to each role's Animator in CreateRole, only after that role's clothes are
		/// ready.
		/// </summary>
		public UnityEngine.RuntimeAnimatorController runtimeAnimatorController;

		public Camera mainCamera;
		public GameObject roleSelectedEffect;


		private GameHomeCharacterView[] mGameHomeCharacterViews;
		/// <summary>
		/// roleName, roleType and rolePosX are parallel arrays read by the same index in
		/// CreateRole, so they must stay the same length and order; index 1, for example, gives
		/// "Bella", GameCharacterTypes.Bella and x = 998.651.
		/// </summary>
		private string[] roleName = new string[]{"Ada", "Bella", "Kelly", "Regina"};
		private GameCharacterTypes[] roleType = new GameCharacterTypes[]{ GameCharacterTypes.Ada, GameCharacterTypes.Bella, GameCharacterTypes.Kelly, GameCharacterTypes.Regina };
		private float[] rolePosX = new float[] {1000.5f, 998.651f, 999.549f, 1001.411f};
		private Vector3 mOrignCharacterEulerAngles = new Vector3(0f, 180f, 0f);
		/// <summary>
		/// Vector3.one marks "no saved rotation"; the drag Ended case tweens back only when a real
		/// angle was stored over it.
		/// </summary>
		private Vector3 mOrignEuler = Vector3.one;
		/// <summary>
		/// The object hit when a drag starts, rotated while the drag updates and cleared when it
		/// ends.
		/// </summary>
		private Transform mTrans;
		/// <summary>
		/// Set once a tap has dispatched a home view, after which every further tap is ignored.
		/// </summary>
		private bool mHadSelectRole = false;

		protected override void OnRegister()
		{
			base.OnRegister();
			soundManager.StopSoundLayer(SoundLayer.Music);
			soundManager.PlaySound(CustomSoundMapping.Map.RoomBgMusic, SoundLayer.Music, true);
			dragGestureSignal.AddListener(ProcessDragGesture);
			tapGestureSignal.AddListener(ProcessTapGesture);
			// Paired with Dispatch(false) at the end of CreateCharacter, once all four roles have
			// their clothes.
			gameDelayLoadLevelSignal.Dispatch(true);

			//判断游戏人物是否被创建了
			if(dressController.mCharacterRootTrans == null)
			{
				dressController.CreateMainCharacter(true);
				isCharacterRootEnable = false;
			}
			// Records the root's state before it is forced on, so leaving the scene can put it
			// back.
			isCharacterRootEnable = dressController.mCharacterRootTrans.gameObject.activeSelf;
			dressController.mCharacterRootTrans.gameObject.SetActive(true);
			dressController.mCharacterTrans.gameObject.SetActive(true);
			mCharacterTrans = dressController.mCharacterTrans;
			mMainCharacterController = dressController.mCurCharacterController;
			// The main character's own GameAnimtorController is switched off while this scene is
			// shown; OnUnRegister switches it on again.
			mMainCharacterController.GetComponent<GameAnimtorController>().enabled = false;

			StartCoroutine(StartSceneDurationFlurry());
		}

		/// <summary>
		/// Polls once per frame until the scene transition finishes, then starts duration tracking
		/// flagged with the current lock state.
		/// </summary>
		private IEnumerator StartSceneDurationFlurry()
		{
			while (!gameMainController.SceneTranstionFinished)
			{
				yield return new WaitForEndOfFrame();
			}
			if(gameMainController.getCurSceneLock)
			{
				pluginManager.StartCurSceneDurationFlurry(true, GameSceneID.None);
				// Started by name so that OnUnRegister can stop it with
				// StopCoroutine("waitSceneUnlock").
				StartCoroutine("waitSceneUnlock");
			}
			else
			{
				pluginManager.StartCurSceneDurationFlurry(false, GameSceneID.None);
			}
		}

		/// <summary>
		/// Checks the lock at the end of each frame and switches the duration tracking once the
		/// scene is no longer locked.
		/// </summary>
		private IEnumerator waitSceneUnlock()
		{
			while(gameMainController.getCurSceneLock)
			{
				yield return new WaitForEndOfFrame();
			}
			pluginManager.ChangeCurSceneDurationFlurry(GameSceneID.None);
		}

		protected override void OnUnRegister()
		{
			// Drops the controller of each of the four roles by the same names CreateRole gave
			// them.
			for (int i = 0; i < roleName.Length; i++) {
				dressController.RemoveCharacterController (roleName[i]);
			}
			dragGestureSignal.RemoveListener(ProcessDragGesture);
			tapGestureSignal.RemoveListener(ProcessTapGesture);

			if(dressController.mCharacterTrans != null)
			{
				dressController.mCharacterRootTrans.gameObject.SetActive(isCharacterRootEnable);
			}
			mMainCharacterController.GetComponent<GameAnimtorController>().enabled = true;
			// While the scene is still locked, waitSceneUnlock may still be polling, so it is
			// stopped before tracking ends.
			if(gameMainController.getCurSceneLock)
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

		protected override void Start()
		{
			base.Start();

			StartCoroutine(CreateCharacter());
			// Tap handling needs these home views to find the one that matches the chosen role.
			mGameHomeCharacterViews = GameObject.FindWithTag("sceneuiroot").GetComponentsInChildren<GameHomeCharacterView>();
		}

		//滑动
		private void ProcessDragGesture(DragGesture pDragGesture)
		{
			switch (pDragGesture.Phase) {
			case ContinuousGesturePhase.Started:
				// The line runs 100 units along world +z from the point under the mouse, because
				// Vector3.back * -100 is (0, 0, 100).
				Vector3 tLineStart = mainCamera.ScreenToWorldPoint(Input.mousePosition);
				Vector3 tLineEnd = tLineStart + Vector3.back * -100;
				RaycastHit tHit;
				if (Physics.Linecast (tLineStart, tLineEnd, out tHit)) {
					mTrans = tHit.collider.transform;
					mOrignEuler = mTrans.localEulerAngles;
				}
				break;
			case ContinuousGesturePhase.Updated:
				if(mTrans != null){
					// Turns the object about Y by half the horizontal drag, negated: a 20-pixel
					// move to the right turns it by -10 degrees.
					mTrans.Rotate (0, -pDragGesture.DeltaMove.x * 0.5f, 0);
				}
				break;
			case ContinuousGesturePhase.Ended:
				if(mTrans != null && mOrignEuler != Vector3.one ){
					// Eases the object back to its saved local angles over 0.2 seconds, then
					// resets both fields for the next drag.
					LeanTween.rotateLocal (mTrans.gameObject, mOrignEuler, 0.2f);
					mTrans = null;
					mOrignEuler = Vector3.one;
					
				}

				break;
			}
		}

		//点击
		private void ProcessTapGesture(TapGesture pTapGesture)
		{
			// Taps do nothing until the scene transition is over, and nothing once a role has been
			// chosen.
			if (!mainController.SceneTranstionFinished)
			{
				return;
			}
			if(mHadSelectRole)
			{
				return;
			}

			Ray tRay = mainCamera.ScreenPointToRay (pTapGesture.Position);
			RaycastHit tHit;
			// Only a role that CreateRole has given its GameRoleAnimControllerView can be picked; the
			// main character and a role still waiting for its clothes are passed over.
			if (Physics.Raycast (tRay, out tHit) && tHit.collider.GetComponent<GameRoleAnimControllerView>() != null) {
				Transform tTran = tHit.collider.transform;
				GameCharacterTypes tGameCharacterTypes = tTran.gameObject.GetComponent<GameRoleAnimControllerView>().gameCharacterTypes;
				// Tapping the role that is already current changes nothing.
				if(tGameCharacterTypes != gameData.curRole){
					gameData.curRole = tGameCharacterTypes;
					gameData.initNailIds();
					//Clear ring
					NailColliderObject[] tNailColliderObjects = mCharacterTrans.gameObject.GetComponentsInChildren<NailColliderObject>();
					for(int i=0;i<tNailColliderObjects.Length; i++)
					{
						if (tNailColliderObjects[i].m_NailCategoryType == AssetCategoryType.Nail_Ring)
						{
							NailRingObject tNailRingObject = tNailColliderObjects[i].GetComponent<NailRingObject>();
							MeshRenderer[] tMeshRenderers = tNailRingObject.m_LeftRingObj.GetComponentsInChildren<MeshRenderer>();
							foreach(var tMeshRenderer in tMeshRenderers)
							{
								Destroy(tMeshRenderer.gameObject);
							}
							tMeshRenderers = tNailRingObject.m_RightRingObj.GetComponentsInChildren<MeshRenderer>();
							foreach(var tMeshRenderer in tMeshRenderers)
							{
								Destroy(tMeshRenderer.gameObject);
							}
						}
					}

					// Only a home view whose characterType equals the new curRole sets
					// mHadSelectRole and is dispatched.
					for (int i = 0; i < mGameHomeCharacterViews.Length; i++) {
						if(mGameHomeCharacterViews[i].characterType == gameData.curRole){
							mHadSelectRole = true;
							buttonSignal.Dispatch (mGameHomeCharacterViews[i]);
							break;
						}
					}
				}
			}

		}

		//加载4个人物
		private IEnumerator CreateCharacter ()
		{
			// mCurCharacterController is still the main character here; the roles are only built
			// once its clothes are ready.
			while (!dressController.mCurCharacterController.IsAllClothReady) {
				yield return new WaitForEndOfFrame ();
			}

			// Each CreateRole call raises tCount from its callback, so the loop below ends once
			// all four roles are dressed, in any order.
			int tCount = 0;
			StartCoroutine (CreateRole (0, () => {
				tCount++;
			}));
			StartCoroutine (CreateRole (1, () => {
				tCount++;
			}));
			StartCoroutine (CreateRole (2, () => {
				tCount++;
			}));
			StartCoroutine (CreateRole (3, () => {
				tCount++;
			}));

			while (tCount < 4) {
				yield return new WaitForEndOfFrame ();
			}
			// Makes the saved main controller current again after the roles have been built.
			dressController.mCurCharacterController = mMainCharacterController;
			gameDelayLoadLevelSignal.Dispatch (false);
		}

		//加载人物
		private IEnumerator CreateRole (int pIndex, System.Action pOnClothReady)
		{
			// pIndex must lie between 0 and 3 to index the three role arrays.
			string pName = roleName [pIndex];
			GameCharacterTypes pTypes = roleType [pIndex];
			float pPosX = rolePosX [pIndex];

			GameCharacterController tCharacterController = 
				dressController.CreateNewCharaterTrans (pName, DressPersonType.tallenor, 0);
			// The parent is placed at the role's x with a fixed y and z, turned to face the
			// camera, and then given a fixed pitch of 8 degrees that keeps its yaw and roll.
			tCharacterController.transform.parent.localPosition = new Vector3 (pPosX, -1.027f, 0.509f);
			tCharacterController.transform.parent.localScale = Vector3.one;
			tCharacterController.transform.parent.transform.LookAt (mainCamera.transform);
			Vector3 tEuler = tCharacterController.transform.parent.transform.localEulerAngles;
			tCharacterController.transform.parent.transform.localEulerAngles = new Vector3(8, tEuler.y, tEuler.z);

			gameRoleSignal.Dispatch (pTypes, tCharacterController, false);
			// Waits one frame at a time until every cloth on this role is ready.
			while (!tCharacterController.IsAllClothReady) {
				yield return new WaitForEndOfFrame();
			}
			tCharacterController.GetComponent<Animator> ().runtimeAnimatorController = runtimeAnimatorController;
			tCharacterController.gameObject.GetComponent<GameAnimtorController> ().enabled = false;
			// Added last, so a role can only be tapped once it is fully dressed and animated.
			GameRoleAnimControllerView tGameRoleAnimControllerView = 
				tCharacterController.gameObject.AddComponent<GameRoleAnimControllerView>();
			tGameRoleAnimControllerView.gameCharacterTypes = pTypes;
			tGameRoleAnimControllerView.roleSelectEffect = roleSelectedEffect;
			if (pOnClothReady != null) {
				pOnClothReady ();
			}
		}


	}
}
