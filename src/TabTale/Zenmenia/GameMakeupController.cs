/*
 * Drives touch painting of makeup onto three kinds of 3D target: a face mesh, an eye-shadow mesh
 * and up to five nails. A Set*Target call adds a MeshCollider built from the target's skinned mesh
 * and creates its TallenorMakeupPaintKit. A Set*Data call then loads a step's brush, canvas mask
 * and pattern into that kit, and the Process*Update calls raycast a screen point onto the collider
 * and paint at the hit's texture coordinate. CleanAssets and its variants unload step textures,
 * while Clean also destroys the colliders and drops the nail kits, so targets must be set again
 * afterwards.
 */
using UnityEngine;
using strange.extensions.command.impl;
using strange.extensions.context.impl;

namespace TabTale.Zenmenia
{
	public class GameMakeupController : GameView
	{
		/// <summary>
		/// Indexed like mNailKits and mNailTargets, and created with five slots by SetNailsTarget
		/// when still null.
		/// </summary>
		public MakeupStepData[] mNailDatas;			// 指甲数据

		/// <summary>
		/// One kit per nail index from 0 to 4, each bound to its own nail target.
		/// </summary>
		public TallenorMakeupPaintKit[] mNailKits;		// 指甲画板(绘制组件)

		/// <summary>
		/// Replaced by SetMakeupTarget with a kit bound to the face target. The brush, layer and
		/// reset methods below act on this kit.
		/// </summary>
		[Inject]
		public TallenorMakeupPaintKit mMakeupKit{ get; set;}

		/// <summary>
		/// Non-null only while a face step is active, and ProcessMakeupUpdate does nothing while it
		/// is null.
		/// </summary>
		[Inject]
		public MakeupStepData mCurrMakeupStepData{ get; set;}	// 当前化妆数据

		/// <summary>
		/// Non-null only while an eye-shadow step is active, and checked by
		/// ProcessMakeupEyeShadowUpdate.
		/// </summary>
		[Inject]
		public MakeupStepData mCurrEyeShadowMakeupStepData {get; set;}	// 当前化妆数据

		[Inject]
		public TallenorMakeupPaintKit mMainMakeupKit {get; set;}

		[Inject]
		public TallenorMakeupPaintKit mMakeupEyeShadowKit {get; set;}

		private Transform mMakeupTarget;		// 化妆目标
		private MeshCollider mMeshCollider;		// 模型碰撞组件

		private Transform mMakeupEyeShadowTarget;		// 化妆目标
		private MeshCollider mEyeShadowMeshCollider;	// 眼影碰撞组件
		private Transform[] mNailTargets;				// 指甲目标
		private MeshCollider[] mNailMeshColliders;		// 指甲碰撞组件数组

		public Transform MakeupTargetTrans
		{
			get
			{
				return this.mMakeupTarget;
			}
		}

		public Transform MakeupEyeShadowTarget
		{
			get
			{
				return this.mMakeupEyeShadowTarget;
			}
		}

		public Transform[] NailTargets
		{
			get
			{
				return this.mNailTargets;
			}
		}

		//clean all data
		public void Clean()
		{
			// Brush, mask and pattern are dropped from the face and eye-shadow kits, but those
			// kits stay. The nail kits are discarded together with their array.
			mMakeupKit.CurrentBrush = null;
			mMakeupKit.CurrentPaintMask = null;
			mMakeupKit.CurrentPattern = null;

			mMakeupEyeShadowKit.CurrentBrush = null;
			mMakeupEyeShadowKit.CurrentPaintMask = null;
			mMakeupEyeShadowKit.CurrentPattern = null;

			if(mNailKits != null)
			{
				for(int i = 0; i < mNailKits.Length; i++)
				{
					mNailKits[i].CurrentBrush = null;
					mNailKits[i].CurrentPaintMask = null;
					mNailKits[i].CurrentPattern = null;
					mNailKits[i] = null;
				}
				mNailKits = null;
			}

			// Textures are unloaded before the colliders and targets are released, and afterwards
			// every step data reference is null.
			CleanAssets ();

			if(mMeshCollider != null)
			{
				// The mesh reference is cleared at once, while Destroy removes the component only
				// at the end of the frame.
				mMeshCollider.sharedMesh = null;
				Destroy(mMeshCollider);
			}
			mMeshCollider = null;

			if(mEyeShadowMeshCollider != null)
			{
				mEyeShadowMeshCollider.sharedMesh = null;
				Destroy(mEyeShadowMeshCollider);	
			}
			mEyeShadowMeshCollider = null;

			if(mNailMeshColliders != null)
			{
				for(int i = 0; i < mNailMeshColliders.Length; i++)
				{
					if(mNailMeshColliders[i] != null)
					{
						mNailMeshColliders[i].sharedMesh = null;
						Destroy(mNailMeshColliders[i]);
					}
					mNailMeshColliders[i] = null;
				}
				mNailMeshColliders = null;
			}

			// Only references are dropped here, and the target objects themselves stay in the
			// scene.
			mMakeupTarget = null;
			if(mNailTargets != null)
			{
				for(int i = 0; i < mNailTargets.Length; i++)
				{
					if(mNailTargets[i] != null)
					{
						mNailTargets[i] = null;
					}
				}
				mNailTargets = null;
			}


		}

		/// <summary>
		/// Unloads the four textures of the face, eye-shadow and every nail step and nulls each
		/// reference, then nulls the face and eye-shadow step objects. The nail array keeps its
		/// length, but all of its slots become null.
		/// </summary>
		public void CleanAssets()
		{
			if(mCurrMakeupStepData != null)
			{
				Resources.UnloadAsset(mCurrMakeupStepData.brushMask);
				mCurrMakeupStepData.brushMask = null;

				Resources.UnloadAsset(mCurrMakeupStepData.eraseMask);
				mCurrMakeupStepData.eraseMask = null;

				Resources.UnloadAsset(mCurrMakeupStepData.canvasMask);
				mCurrMakeupStepData.canvasMask = null;

				Resources.UnloadAsset(mCurrMakeupStepData.patternMask);
				mCurrMakeupStepData.patternMask = null;
			}
			mCurrMakeupStepData = null;

			if(mCurrEyeShadowMakeupStepData != null)
			{
				Resources.UnloadAsset(mCurrEyeShadowMakeupStepData.brushMask);
				mCurrEyeShadowMakeupStepData.brushMask = null;

				Resources.UnloadAsset(mCurrEyeShadowMakeupStepData.eraseMask);
				mCurrEyeShadowMakeupStepData.eraseMask = null;

				Resources.UnloadAsset(mCurrEyeShadowMakeupStepData.canvasMask);
				mCurrEyeShadowMakeupStepData.canvasMask = null;

				Resources.UnloadAsset(mCurrEyeShadowMakeupStepData.patternMask);
				mCurrEyeShadowMakeupStepData.patternMask = null;
			}
			mCurrEyeShadowMakeupStepData = null;

			if(mNailDatas != null)
			{
				for(int i = 0; i < mNailDatas.Length; i++)
				{
					if(mNailDatas[i] != null)
					{
						Resources.UnloadAsset(mNailDatas[i].brushMask);
						mNailDatas[i].brushMask = null;

						Resources.UnloadAsset(mNailDatas[i].eraseMask);
						mNailDatas[i].eraseMask = null;

						Resources.UnloadAsset(mNailDatas[i].canvasMask);
						mNailDatas[i].canvasMask = null;

						Resources.UnloadAsset(mNailDatas[i].patternMask);
						mNailDatas[i].patternMask = null;
					}
					mNailDatas[i] = null;
				}
			}

		}

		/// <summary>
		/// Requires a SkinnedMeshRenderer on the target, whose shared mesh backs the collider. A
		/// null target leaves all state unchanged. The new kit and empty step data replace the
		/// current ones, so any brush set earlier is lost.
		/// </summary>
		public void SetMakeupTarget(Transform pTarget, string pMaterialProperty = null)
		{
			if(pTarget == null)
				return;
			mMakeupTarget = pTarget;

			// The Y rotation is zeroed and the scale set to one while the collider is added, and
			// the original scale is put back after. The position is set to zero and stays there.
			Vector3 eulerAngles = mMakeupTarget.localEulerAngles;
			eulerAngles.y = 0;
			mMakeupTarget.localEulerAngles = eulerAngles;
			Vector3 scale = mMakeupTarget.localScale;
			mMakeupTarget.localScale = Vector3.one;
			mMakeupTarget.localPosition = new Vector3(0,0,0);
			mMeshCollider = mMakeupTarget.gameObject.AddComponent<MeshCollider>();
			SkinnedMeshRenderer skin = mMakeupTarget.GetComponent<SkinnedMeshRenderer>();
			mMeshCollider.sharedMesh = skin.sharedMesh;
			mMakeupTarget.localScale = scale;
			mMakeupKit = new TallenorMakeupPaintKit(mMakeupTarget.gameObject, pMaterialProperty);
			mCurrMakeupStepData = new MakeupStepData ();
		}

		/// <summary>
		/// Works like SetMakeupTarget for the eye-shadow mesh, but moves it to a fixed small local
		/// offset instead of the origin.
		/// </summary>
		public void SetMakeupEyeShadowTarget(Transform pTarget, string pMaterialProperty = null)
		{
			if(pTarget == null)
				return;
			mMakeupEyeShadowTarget = pTarget;

			Vector3 eulerAngles = mMakeupEyeShadowTarget.localEulerAngles;
			eulerAngles.y = 0;
			mMakeupEyeShadowTarget.localEulerAngles = eulerAngles;
			Vector3 scale = mMakeupEyeShadowTarget.localScale;
			mMakeupEyeShadowTarget.localScale = Vector3.one;
			mMakeupEyeShadowTarget.localPosition = new Vector3 (0, 0.0021f, -0.0007f);
			mEyeShadowMeshCollider = mMakeupEyeShadowTarget.gameObject.AddComponent<MeshCollider>();
			SkinnedMeshRenderer eyeShadowMeshRenderer = mMakeupEyeShadowTarget.GetComponent<SkinnedMeshRenderer>();
			mEyeShadowMeshCollider.sharedMesh = eyeShadowMeshRenderer.sharedMesh;
			mMakeupEyeShadowTarget.localScale = scale;
			mMakeupEyeShadowKit = new TallenorMakeupPaintKit(mMakeupEyeShadowTarget.gameObject, pMaterialProperty);
			mCurrEyeShadowMakeupStepData = new MakeupStepData ();
		}

		/// <summary>
		/// pIndex must be 0 to 4, because the four nail arrays are created with five slots on the
		/// first call and never grow. Each index gets its own collider, kit and empty step data.
		/// </summary>
		public void SetNailsTarget(Transform pTarget, int pIndex, string pMaterialProperty = null)
		{
			if(pTarget == null)
				return;
			if(mNailTargets == null)
				mNailTargets = new Transform[5];
			if(mNailMeshColliders == null)
				mNailMeshColliders = new MeshCollider[5];
			if(mNailKits == null)
				mNailKits = new TallenorMakeupPaintKit[5];
			if(mNailDatas == null)
				mNailDatas = new MakeupStepData[5];

			mNailTargets[pIndex] = pTarget;
			Vector3 eulerAngles = mNailTargets[pIndex].localEulerAngles;
			eulerAngles.y = 0;
			mNailTargets[pIndex].localEulerAngles = eulerAngles;
			Vector3 scale = mNailTargets[pIndex].localScale;
			mNailTargets[pIndex].localScale = Vector3.one;
			mNailTargets[pIndex].localPosition = new Vector3(0,0,0);
			mNailMeshColliders[pIndex] = mNailTargets[pIndex].gameObject.AddComponent<MeshCollider>();
			mNailMeshColliders[pIndex].sharedMesh = mNailTargets[pIndex].GetComponent<SkinnedMeshRenderer>().sharedMesh;
			mNailTargets[pIndex].localScale = scale;
			mNailKits[pIndex] = new TallenorMakeupPaintKit(mNailTargets[pIndex].gameObject, pMaterialProperty);
			mNailDatas[pIndex] = new MakeupStepData ();
		}

		public void ClearMakeupData()
		{
			// Because CleanAssets unloads every kind of step data, setting the data for one kind
			// also clears the other two.
			CleanAssets ();

			mCurrMakeupStepData = null;
			mCurrEyeShadowMakeupStepData = null;
			if(mNailDatas != null)
			{
				for(int i = 0; i < mNailDatas.Length; i++)
					mNailDatas[i] = null;
			}
		}

		/// <summary>
		/// Unloads the same textures as CleanAssets but keeps the face and eye-shadow step objects,
		/// now with null textures, so their update guards still pass. Nail slots are nulled.
		/// </summary>
		public void ClearMakupDataAssets()
		{
			if(mCurrMakeupStepData != null)
			{
				Resources.UnloadAsset(mCurrMakeupStepData.brushMask);
				mCurrMakeupStepData.brushMask = null;

				Resources.UnloadAsset(mCurrMakeupStepData.eraseMask);
				mCurrMakeupStepData.eraseMask = null;

				Resources.UnloadAsset(mCurrMakeupStepData.canvasMask);
				mCurrMakeupStepData.canvasMask = null;

				Resources.UnloadAsset(mCurrMakeupStepData.patternMask);
				mCurrMakeupStepData.patternMask = null;
			}
			if(mCurrEyeShadowMakeupStepData != null)
			{
				Resources.UnloadAsset(mCurrEyeShadowMakeupStepData.brushMask);
				mCurrEyeShadowMakeupStepData.brushMask = null;

				Resources.UnloadAsset(mCurrEyeShadowMakeupStepData.eraseMask);
				mCurrEyeShadowMakeupStepData.eraseMask = null;

				Resources.UnloadAsset(mCurrEyeShadowMakeupStepData.canvasMask);
				mCurrEyeShadowMakeupStepData.canvasMask = null;

				Resources.UnloadAsset(mCurrEyeShadowMakeupStepData.patternMask);
				mCurrEyeShadowMakeupStepData.patternMask = null;
			}
			if(mNailDatas != null)
			{
				for(int i = 0; i < mNailDatas.Length; i++)
				{
					if(mNailDatas[i] != null)
					{
						Resources.UnloadAsset(mNailDatas[i].brushMask);
						mNailDatas[i].brushMask = null;

						Resources.UnloadAsset(mNailDatas[i].eraseMask);
						mNailDatas[i].eraseMask = null;

						Resources.UnloadAsset(mNailDatas[i].canvasMask);
						mNailDatas[i].canvasMask = null;

						Resources.UnloadAsset(mNailDatas[i].patternMask);
						mNailDatas[i].patternMask = null;
					}

					mNailDatas[i] = null;
				}
			}
		}

		public void SetMakeupData(MakeupStepData pData)
		{
			// This also unloads the eye-shadow and nail textures and nulls their data, so those
			// update methods stop painting until their data is set again.
			ClearMakeupData ();

			mCurrMakeupStepData = pData;
			mMakeupKit.SetCurrentCanvasLayer(mCurrMakeupStepData.layerId);
			mMakeupKit.CurrentBrush = new TallenorMakeupBrush(mCurrMakeupStepData.brushMask);
			// The default size is about an eighth of the mask width: a 63-pixel-wide mask gives
			// (63+1)/2/4 = 8.
			mMakeupKit.CurrentBrush.Size = (mMakeupKit.CurrentBrush.MaskWidth+1)/2/4;
			mMakeupKit.CurrentPaintMask = new TallenorMakeupMask(mCurrMakeupStepData.canvasMask);
			mMakeupKit.CurrentPattern = new TallenorMakeupPattern(mCurrMakeupStepData.patternMask, mCurrMakeupStepData.patternFillMode);
			
		}

		public void SetMakeupEyeShadowData(MakeupStepData pData)
		{
			ClearMakeupData ();

			mCurrEyeShadowMakeupStepData = pData;
			mMakeupEyeShadowKit.SetCurrentCanvasLayer(mCurrEyeShadowMakeupStepData.layerId);
			mMakeupEyeShadowKit.CurrentBrush = new TallenorMakeupBrush(mCurrEyeShadowMakeupStepData.brushMask);
			mMakeupEyeShadowKit.CurrentBrush.Size = (mMakeupEyeShadowKit.CurrentBrush.MaskWidth+1)/2/4;
			mMakeupEyeShadowKit.CurrentPaintMask = new TallenorMakeupMask(mCurrEyeShadowMakeupStepData.canvasMask);
			mMakeupEyeShadowKit.CurrentPattern = new TallenorMakeupPattern(mCurrEyeShadowMakeupStepData.patternMask, mCurrEyeShadowMakeupStepData.patternFillMode);
		}

		public void SetNailData(MakeupStepData pData)
		{
			ClearMakeupData ();
			// Without nail targets there are no kits and nothing is set. Otherwise every slot from
			// 0 to 4 needs a kit from SetNailsTarget, and all slots share the same pData object.
			if(mNailKits == null)
				return;
			for(int i = 0; i < mNailDatas.Length; i++)
			{
				mNailDatas[i] = pData;
				mNailKits[i].SetCurrentCanvasLayer(mNailDatas[i].layerId);
				mNailKits[i].CurrentBrush = new TallenorMakeupBrush(mNailDatas[i].brushMask);
				mNailKits[i].CurrentBrush.Size = (mNailKits[i].CurrentBrush.MaskWidth+1)/2/4;
				mNailKits[i].CurrentPaintMask = new TallenorMakeupMask(mNailDatas[i].canvasMask);
				mNailKits[i].CurrentPattern = new TallenorMakeupPattern(mNailDatas[i].patternMask, mNailDatas[i].patternFillMode);
			}
		}

		public void UpdateBrushSize(float pSize)
		{
			// Overrides the default size set in SetMakeupData, so a brush must already be set.
			mMakeupKit.CurrentBrush.Size = pSize;
		}

		public void UpdateEyeShadowBrushSize(float pSize)
		{
			mMakeupEyeShadowKit.CurrentBrush.Size = pSize;
		}

		public void UpdateNailBrushSize(float pSize)
		{
			if(mNailKits == null)
				return;
			for (int i = 0; i < mNailKits.Length; i++)
			{
				// Applies one size to all of the nail kits.
				mNailKits[i].CurrentBrush.Size = pSize;
			}
		}
		
		public TallenorMakeupPaintKit MakeupKit
		{
			get
			{
				return this.mMakeupKit;
			}
		}
		
		public void ProcessMakeupStart()
		{
		}
		
		public void ProcessMakeupUpdate(Vector3 pPropPoint)
		{
			if(mCurrMakeupStepData == null)
				return;
			// pPropPoint is a screen position and Camera.main must exist. Only this target's
			// collider is tested, so other colliders cannot block the ray. RaycastHit.textureCoord
			// is filled only for MeshCollider hits, which is why SetMakeupTarget adds a
			// MeshCollider.
			Ray ray = Camera.main.ScreenPointToRay (pPropPoint);
			MeshCollider collider = mMakeupTarget.GetComponent<MeshCollider> ();
			RaycastHit hit;
			if (collider.Raycast (ray, out hit, Mathf.Infinity)) {
				mMakeupKit.Paint(hit.textureCoord);
			} else
			{
				// A miss ends the current stroke the same way ProcessMakeupEnd does.
				mMakeupKit.PaintEnd();
			}
		}

		public void ProcessMakeupEyeShadowUpdate(Vector3 pPropPoint)
		{
			if(mCurrEyeShadowMakeupStepData == null)
				return;
			Ray ray = Camera.main.ScreenPointToRay (pPropPoint);
			MeshCollider collider = mMakeupEyeShadowTarget.GetComponent<MeshCollider> ();
			RaycastHit hit;
			if (collider.Raycast (ray, out hit, Mathf.Infinity)) {
				mMakeupEyeShadowKit.Paint(hit.textureCoord);
			} else
			{
				mMakeupEyeShadowKit.PaintEnd();
			}
		}

		public void ProcessNailUpdate(Vector3 pPropPoint, int pIndex)
		{
			// Needs the nail arrays created by SetNailsTarget. A null slot, as after
			// ClearMakeupData, skips painting.
			if(mNailDatas[pIndex] == null)
				return;
			Ray ray = Camera.main.ScreenPointToRay (pPropPoint);
			MeshCollider collider = mNailTargets[pIndex].GetComponent<MeshCollider> ();
			RaycastHit hit;
			if (collider.Raycast (ray, out hit, Mathf.Infinity)) {
				mNailKits[pIndex].Paint(hit.textureCoord);
			} else
			{
				mNailKits[pIndex].PaintEnd();
			}
		}
		
		public void ProcessMakeupEnd()
		{
			// These kit methods act on the face kit only and do nothing before one exists.
			if(mMakeupKit==null)
				return;
			mMakeupKit.PaintEnd();
		}
		
		public void ResetCurrentStepType()
		{
			if(mMakeupKit==null)
				return;
			mMakeupKit.ResetCurrentLayer();
		}
		
		public void SetCurrentCanvasLayerId(int pId)
		{
			if(mMakeupKit==null)
				return;
			mMakeupKit.SetCurrentCanvasLayer(pId);
		}
		
		public void ResetAll()
		{
			if(mMakeupKit==null)
				return;
			mMakeupKit.Reset();
		}
	}
	
	/// <summary>
	/// Holds one makeup step: layerId picks the kit's canvas layer, and the textures give the brush
	/// shape, canvas mask and pattern, all of which the clean methods release with
	/// Resources.UnloadAsset.
	/// </summary>
	public class MakeupStepData{
		
		public MakeupStepType stepType;
		public string stepName;
		public int layerId;
		public Texture2D brushMask;
		public Texture2D eraseMask;
		public Texture2D canvasMask;
		public Texture2D patternMask;
		public TallenorMakeupPattern.FillMode patternFillMode;
		
	}
}
