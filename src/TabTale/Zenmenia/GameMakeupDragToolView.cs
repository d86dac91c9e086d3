/*
 * Drives a draggable makeup tool. Init binds the tool to a chosen asset, finds the character's
 * head and eye meshes the first time it runs, and slides the tool in from its hide position. The
 * first press after each Init calls InitPaintData, which requests the asset's material.
 * InitPaintTexture then forwards that material's main texture to the makeup setup signal. While
 * dragging, the tool follows the pointer with a per-category offset, and a probe point on the tool
 * is cast from the main camera onto the head or eye mesh, painting at the hit texture coordinate.
 * A drag that painted anything ends by dispatching the category-over signal.
 */
using System.Linq;
using System;
using TabTale;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TabTale.Publishing;
using strange.extensions.signal.impl;
using strange.extensions.command.impl;

namespace TabTale.Zenmenia
{
	public class GameMakeupDragToolView : GameView, IPointerDownHandler , IPointerUpHandler , IBeginDragHandler , IDragHandler, IEndDragHandler
	{
		private Texture2D targetTexture;
		/// <summary>
		/// Set once a head or eye mesh has been handed to the makeup controller; it stops Init from
		/// searching again and makes OnUnRegister call makeupController.Clean.
		/// </summary>
		private bool initMakeupTargetCharacter = false;
		private CapsuleCollider capsuleCollider;

		[Inject]
		public TallenorAssetData tallenorAssetData { get; set; }

		[Inject]
		public InitMakeupDragToolViewSignal initDragToolSignal { get; set;}

		[Inject]
		public HideMakeupDragToolViewSignal hideDragToolSignal { get; set;}

		[Inject]
		public RequestAssetMaterialSignal requestMaterialSignal{ get; set; }

		[Inject]
		public ResultAssetMaterialSignal resultMaterialSignal{ get; set; }

		[Inject]
		public GameMakeupSetupSignal makeupSetupSignal{ get; set; }

		[Inject]
		public GameMakeupController makeupController{ get; set; }

		[Inject]
		public GamePlayerDressController dressController { get; set; }

		[Inject]
		public RequestPlayAnimSignal requestAnimSignal { get; set; }

		[Inject]
		public ShowOrHideToolTipSignal showToolTipSignal { get; set; }

		[Inject]
		public GameData gameData { get; set; }

		[Inject]
		public SpaCategoryOverSignal categoryOverSignal { get; set; }

		[Inject]
		public SoundManager soundManager{ get; set;}


		private Vector3 hideTargetPos;
		private Vector3 showTargetPos;
		
		public Image targetToolImage;
		private Image selfImage;
		public Transform parentTrans;
		private Transform recordParentTrans;
		private Camera uiCamera;
		private bool multiTouchEnabledRecord;

		/// <summary>
		/// Init resets this for every new asset, so the material request in InitPaintData goes out
		/// at most once per selected asset, on the first pointer press.
		/// </summary>
		private bool finishedInitPaintData = false;
		
		/// <summary>
		/// Both vectors are in the tool's local space. The first shifts the tool away from the
		/// pointer. The second is the probe point whose screen position is used for raycasting.
		/// </summary>
		private Vector3 curToolPosOffSet;
		private Vector3 curToolRayPos;

        //保存当前绘制是否有eff生成
        bool paintWorked=false;

		protected override void OnRegister()
		{
			base.OnRegister ();

			// Multi-touch stays off while this view is registered, and OnUnRegister restores the
			// saved setting.
			multiTouchEnabledRecord = Input.multiTouchEnabled;
			Input.multiTouchEnabled = false;
			
			if (targetToolImage == null)
			{
				targetToolImage = transform.GetComponentInChildren<Image>();
			}

			uiCamera = GameObject.FindWithTag("UICamera").GetComponent<Camera>();

			// parentTrans serves as the drag layer. It stays hidden until a press, and
			// recordParentTrans lets OnPointerUp return the tool to its original parent.
			parentTrans.gameObject.SetActive(false);

			recordParentTrans = transform.parent;

			selfImage = GetComponent<Image>();


			initDragToolSignal.AddListener(Init);
			hideDragToolSignal.AddListener(HideDragTool);
			resultMaterialSignal.AddListener(InitPaintTexture);
			// The eye shadow layout is used as the default position until Init supplies the
			// asset's real category.
			SetItemToolAnimPos(AssetCategoryType.Makeup_EyeShadow);
			// Each kit the controller already holds is reset, and null kits are skipped.
			if(makeupController.mMakeupKit!=null)
				makeupController.mMakeupKit.Reset();
			if(makeupController.mMainMakeupKit!=null)
				makeupController.mMainMakeupKit.Reset();
			if(makeupController.mMakeupEyeShadowKit!=null)
				makeupController.mMakeupEyeShadowKit.Reset();
		}

		protected override void OnUnRegister()
		{
			targetToolImage = null;
			targetTexture = null;
			capsuleCollider = null;

			Input.multiTouchEnabled = multiTouchEnabledRecord;

			resultMaterialSignal.RemoveListener(InitPaintTexture);
			initDragToolSignal.RemoveListener(Init);
			hideDragToolSignal.RemoveListener(HideDragTool);

			// ClearMakeupData runs every time, but Clean runs only if Init actually set a makeup
			// target.
			makeupController.ClearMakeupData();

			if(initMakeupTargetCharacter)
				makeupController.Clean();
			base.OnUnRegister();
		}

		private void HideDragTool()
		{
			// Clearing the id means a later Init for the same asset is no longer skipped by the id
			// comparison in Init.
			tallenorAssetData.targetAssetId = string.Empty;
			LeanTween.moveLocal(gameObject, hideTargetPos, 0.1f);
		}

		private void Init(TallenorAssetData pTargetAssetData)
		{
			// Re-selecting the current asset is ignored, so its paint data and tool animation are
			// not reset.
			if (pTargetAssetData.targetAssetId == tallenorAssetData.targetAssetId)
			{
				return;
			}

			tallenorAssetData = pTargetAssetData;
			if (!initMakeupTargetCharacter)
			{
				// The character's scale is set to one while the meshes are passed to the
				// controller, and recordScale restores it afterwards.
				Vector3 recordScale = dressController.mCharacterTrans.localScale;
				dressController.mCharacterTrans.localScale = Vector3.one;
				SkinnedMeshRenderer[] tSkinRender = dressController.mCharacterTrans.GetComponentsInChildren<SkinnedMeshRenderer>();
				for (var i = 0; i < tSkinRender.Length; i++) {
					// A renderer whose name contains "_head_" becomes the face target and one
					// containing "eye_" becomes the eye shadow target. Each match is passed to the
					// controller in turn.
					if(tSkinRender[i].gameObject.name.Contains("_head_"))
					{
						initMakeupTargetCharacter = true;
						makeupController.SetMakeupTarget( tSkinRender[i].transform );
					}
					if(tSkinRender[i].gameObject.name.Contains("eye_"))
					{
						initMakeupTargetCharacter = true;
						makeupController.SetMakeupEyeShadowTarget( tSkinRender[i].transform );
					}
				}
				dressController.mCharacterTrans.localScale = recordScale;
		        // OnPointerDown and OnPointerUp toggle this collider, so both depend on Init
		        // having found it.
		        capsuleCollider = dressController.mCharacterTrans.GetComponent<CapsuleCollider>();
			} 
			SetItemToolAnimPos(tallenorAssetData.targetCategoryType);
			// The tool is parked off-screen first. If the asset lacks a second icon, InitIcon
			// returns early and the tool stays hidden.
			transform.localPosition = hideTargetPos;
			
			curToolPosOffSet = GetItemsDragOffSet(tallenorAssetData.targetCategoryType);
			curToolRayPos = GetItemsRayPos(tallenorAssetData.targetCategoryType);

			finishedInitPaintData = false;

			InitIcon();
		}

		private void InitIcon()
		{
			// Index 1 holds the drag-tool picture, so at least two icons are needed.
			if (tallenorAssetData.targetIcons.Length < 2 || tallenorAssetData.targetIcons[1] == null)
			{
				return;
			}

			Texture2D tTexture = tallenorAssetData.targetIcons[1];
			// Vector2.zero puts the sprite pivot at its bottom-left corner.
			Sprite tSprite = Sprite.Create(tTexture, new Rect (0, 0, tTexture.width, tTexture.height),Vector2.zero);

			targetToolImage.sprite = tSprite;
			targetToolImage.SetNativeSize();

			transform.localPosition = hideTargetPos;
			LeanTween.moveLocal(gameObject, showTargetPos, 0.3f);
		}

		private void InitPaintTexture(TallenorAssetData pData)
		{
			// The result signal is shared, so results for other assets are ignored.
			if (pData.targetAssetId != tallenorAssetData.targetAssetId)
			{
				return;
			}
			// Only the first material is used, and its main texture becomes the paint texture.
			if (pData.targetMats[0] == null || pData.targetMats[0].mainTexture == null)
			{
				return;
			}
			targetTexture = (Texture2D)pData.targetMats[0].mainTexture;
			makeupSetupSignal.Dispatch(tallenorAssetData.targetCategoryType,targetTexture);
			
		}

		private void InitPaintData()
		{
			if(finishedInitPaintData)
			{
				return;
			}
			// The flag is set before the dispatch, so a repeated press cannot send a second
			// request.
			finishedInitPaintData = true;
			requestMaterialSignal.Dispatch(tallenorAssetData);
		}

		#region IPointerDownHandler implementation

		public void OnPointerDown (PointerEventData eventData)
		{
			InitPaintData();

			soundManager.PlaySound(CustomSoundMapping.Map.CategoryItemButtonClick, SoundLayer.Main, false);

			// The button image is hidden and the tool moves under the drag layer. Turning
			// blocksRaycasts off lets UI raycasts pass through the dragged tool.
			selfImage.enabled = false;
			parentTrans.gameObject.SetActive(true);
			transform.SetParent(parentTrans);
			GetComponent<CanvasGroup>().blocksRaycasts = false;

			// The tool is tilted 45 degrees, placed at the pointer, and then moved by
			// curToolPosOffSet along its own tilted axes. For eye shadow, that move is 80 local
			// units up along the rotated up axis.
			transform.localEulerAngles = Vector3.forward*45f;
			transform.position =  uiCamera.ScreenToWorldPoint(eventData.position);
			transform.position = transform.TransformPoint(curToolPosOffSet);

			dressController.mCharacterController.MakeCharacterFaceToCamera();

			capsuleCollider.enabled = false;
		}

		public void OnPointerUp (PointerEventData eventData)
		{
			selfImage.enabled = true;
			parentTrans.gameObject.SetActive(false);
			transform.SetParent(recordParentTrans);
			GetComponent<CanvasGroup>().blocksRaycasts = true;
			
			capsuleCollider.enabled = true;
			// The tool returns to showTargetPos without rotation. This matches where InitIcon
			// tweened it.
			transform.localPosition = showTargetPos;
			transform.localEulerAngles = Vector3.zero;
		}

		#endregion

		#region IBeginDragHandler implementation

		public void OnBeginDrag (PointerEventData eventData)
		{
			//關閉光暈
			showToolTipSignal.Dispatch( AssetCategoryType.None ,false );
			// The tooltip glow is dismissed, and the category is added to listTipCategoryDatas
			// only once.
			gameData.isTipShow = false;

			if (!gameData.listTipCategoryDatas.Contains(tallenorAssetData.targetCategoryType))
			{
				gameData.listTipCategoryDatas.Add(tallenorAssetData.targetCategoryType);
			}

			//更換動作 ； 播放上妝動畫
			if(tallenorAssetData.targetCategoryType == AssetCategoryType.Makeup_Eyeline || tallenorAssetData.targetCategoryType == AssetCategoryType.Makeup_EyeShadow)
				requestAnimSignal.Dispatch(dressController.mCurCharacterController.selfCharacterName, 5);
			else
				requestAnimSignal.Dispatch(dressController.mCurCharacterController.selfCharacterName, 3);
            //拾起，清空
            paintWorked=false;
		}

		#endregion

		#region IDragHandler implementation

		public void OnDrag (PointerEventData eventData)
		{
			// Placement works the same as in OnPointerDown. The 45-degree tilt set there is kept.
			transform.position =  uiCamera.ScreenToWorldPoint(eventData.position);
			transform.position = transform.TransformPoint(curToolPosOffSet);

			// The probe is measured from the already offset tool. For eye shadow, the probe sits
			// 80 + 80 = 160 units up the tilted axis from the pointer, and for eyeline it sits 100
			// + 140 = 240. The UI camera converts the probe to screen coordinates, and Camera.main
			// casts into the scene from there.
			Vector3 ray_vector = uiCamera.WorldToScreenPoint(transform.TransformPoint(curToolRayPos));

			// Until either kit has current step data the tool still follows the pointer, but
			// nothing is painted.
			if(makeupController.mCurrMakeupStepData == null && makeupController.mCurrEyeShadowMakeupStepData == null)
				return;

			// Eyeline and eye shadow paint the eye mesh with the eye shadow kit, and every other
			// category paints the head mesh with mMakeupKit.
			if(tallenorAssetData.targetCategoryType != AssetCategoryType.Makeup_Eyeline && tallenorAssetData.targetCategoryType != AssetCategoryType.Makeup_EyeShadow)
			{
				Ray ray = Camera.main.ScreenPointToRay(ray_vector);
				MeshCollider aTargetMeshCollider = makeupController.MakeupTargetTrans.GetComponent<MeshCollider>();
				RaycastHit hit;
				// The cast tests only this mesh collider, so other colliders cannot intercept it.
				// In Unity, textureCoord is meaningful only for MeshCollider hits.
				if (aTargetMeshCollider.Raycast(ray,out hit,Mathf.Infinity))
				{
					makeupController.mMakeupKit.Paint(hit.textureCoord);
                    paintWorked = true;
                }
                else
                {
                    // A miss calls PaintEnd on the kit while the probe is off the mesh.
                    makeupController.mMakeupKit.PaintEnd();
				}	
			}
			else
			{

				Ray ray = Camera.main.ScreenPointToRay(ray_vector);
				MeshCollider aTargetMeshCollider = makeupController.MakeupEyeShadowTarget.GetComponent<MeshCollider>();
				RaycastHit hit;
				if (aTargetMeshCollider.Raycast(ray,out hit,Mathf.Infinity))
				{
					
					makeupController.mMakeupEyeShadowKit.Paint(hit.textureCoord);
					paintWorked = true;
				}
                else
                {
                    makeupController.mMakeupEyeShadowKit.PaintEnd();
				}

			}
		}

		#endregion

		#region IEndDragHandler implementation

		public void OnEndDrag (PointerEventData eventData)
		{
			//更換動作 ； 播放上妝動畫_End
			if(tallenorAssetData.targetCategoryType == AssetCategoryType.Makeup_Eyeline || tallenorAssetData.targetCategoryType == AssetCategoryType.Makeup_EyeShadow)
				requestAnimSignal.Dispatch(dressController.mCurCharacterController.selfCharacterName, 6);
			else
				requestAnimSignal.Dispatch(dressController.mCurCharacterController.selfCharacterName, 4);

            //end绘制，抛出信号
            if (paintWorked)
            {
                // This is sent only if at least one stroke hit the mesh during this drag, because
                // paintWorked is reset in OnBeginDrag.
                categoryOverSignal.Dispatch(tallenorAssetData.targetCategoryType);
            }
        }

		#endregion

		/// <summary>
		/// Values are in the tool's local units. Categories not listed get a zero offset, so the
		/// tool sits right at the pointer.
		/// </summary>
		private Vector3 GetItemsDragOffSet(AssetCategoryType pTargetType)
		{
			Vector3 targetPosOffSet = new Vector3();

			switch (pTargetType) 
			{
			case AssetCategoryType.Makeup_EyeShadow:
				targetPosOffSet = Vector3.up*80f;
				break;
			case AssetCategoryType.Makeup_Lipstick:
				targetPosOffSet = Vector3.up*80f;
				break;
			case AssetCategoryType.Makeup_Lipgloss:
				targetPosOffSet = Vector3.up*80f;
				break;					
			case AssetCategoryType.Makeup_Eyeline:
				targetPosOffSet = Vector3.up*100f;
				break;
			case AssetCategoryType.Makeup_Cheek:
				targetPosOffSet = Vector3.up*70f;
				break;
			}
			return targetPosOffSet;
		}

		/// <summary>
		/// These match the drag offsets except for eyeline, which uses 140 instead of 100.
		/// Categories not listed put the probe at the tool's own position.
		/// </summary>
		private Vector3 GetItemsRayPos(AssetCategoryType pTargetType)
		{
			Vector3 targetPos = new Vector3();
			
			switch (pTargetType) 
			{
			case AssetCategoryType.Makeup_EyeShadow:
				targetPos = Vector3.up*80f;
				break;
			case AssetCategoryType.Makeup_Lipstick:
				targetPos = Vector3.up*80f;
				break;
			case AssetCategoryType.Makeup_Lipgloss:
				targetPos = Vector3.up*80f;
				break;					
			case AssetCategoryType.Makeup_Eyeline:
				targetPos = Vector3.up*140f;
				break;
			case AssetCategoryType.Makeup_Cheek:
                targetPos = Vector3.up * 70f;
				break;
			}
			return targetPos;
		}

		private void SetItemToolAnimPos(AssetCategoryType pTargetType)
		{
			// The method only sets hideTargetPos and
			// showTargetPos, and for unlisted categories it leaves them as they were.
			switch (pTargetType) 
			{
			case AssetCategoryType.Makeup_EyeShadow:
				// Every category hides the tool at x = 200 and shows it at x = -440, and only the
				// height changes per category.
				hideTargetPos = new Vector3(200f, 100f , 0);
				showTargetPos = new Vector3(-440f, 100, 0);
				break;
			case AssetCategoryType.Makeup_Lipstick:
				hideTargetPos = new Vector3(200f, 120f , 0);
				showTargetPos = new Vector3(-440f, 120f , 0);
				break;
			case AssetCategoryType.Makeup_Lipgloss:
				hideTargetPos = new Vector3(200f, 130f , 0);
				showTargetPos = new Vector3(-440f, 130f , 0);
				break;					
			case AssetCategoryType.Makeup_Eyeline:
				hideTargetPos = new Vector3(200f, 130f , 0);
				showTargetPos = new Vector3(-440f, 130f , 0);
				break;
			case AssetCategoryType.Makeup_Cheek:
				hideTargetPos = new Vector3(200f, 100 , 0);
				showTargetPos = new Vector3(-440f, 100 , 0);
				break;
			}
		}
	}

	#region EventSystems

	/// <summary>
	/// Carries the asset the drag tool should switch to, and GameMakeupDragToolView.Init handles
	/// it.
	/// </summary>
	public class InitMakeupDragToolViewSignal : Signal<TallenorAssetData>
	{

	}

	/// <summary>
	/// Has no payload. HideDragTool handles it by clearing the current asset id and sliding the
	/// tool out.
	/// </summary>
	public class HideMakeupDragToolViewSignal : Signal
	{
		
	}



	#endregion
}
