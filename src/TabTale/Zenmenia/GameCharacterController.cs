/*
 * Dresses a Unity character from item ids. Request and remove calls resolve ids through
 * itemConfigModel, queue data into requestClothList or removeClothList, dispatch asset bundle
 * requests, and raise isProcessClothList. Each frame, Update waits until dressController has no
 * pending downloads, then runs RequestChangeClothProcess. That coroutine applies removals first
 * and then requests, storing each worn item in dicDressupStatus, which holds one item per category
 * and evicts conflicting categories. The controller also turns the character toward a camera,
 * builds random outfits, saves worn ids as records and scores the current look.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;

namespace TabTale.Zenmenia
{
	public class GameCharacterController : GameView 
	{
		[Inject]
		public ItemConfigModel itemConfigModel { get ; set; }
		[Inject]
		public GamePlayerDressController dressController { get; set; }
		[Inject]
		public InitCharacterSignal initCharacterSignal { get ; set; }
		[Inject]
		public GameData gameData { get; set; }
		[Inject]
		public RequestAddClothGroupSignal requestClothSignal { get ; set ; }
		[Inject]
		public RequestClothAssetBundleSignal requestAssetBundleSignal { get ; set ; }
		[Inject]
		public ResultClothAssetBundleSignal resultAssetBundleSignal { get ; set ; }
		[Inject]
		public ChangeColorButtonSignal changeColorButtonSignal { get ; set; }
		[Inject]
		public RequestPlayAnimSignal requestAnimSignal { get; set; }
		[Inject]
		public UICategoryItemButtonSelectSignal buttonSelectSignal { get ; set ; }
		[Inject]
		public TallenorAssetData tallenorAssetData { get ; set ; }
		[Inject]
		public GameRecordStateModel recordStateModel { get ; set; }
		[Inject]
		public InventoryStateModel inventoryStateModel { get ; set ; }

		/// <summary>
		/// Set from the init signal in InitCharacterEvent.
		/// </summary>
		public int selfCharacterIndex;
		/// <summary>
		/// Matched against signal arguments so that only this character reacts, and stamped onto
		/// each queued item. SaveClothRecord writes to recordStateModel only while this equals
		/// "MainCharacter".
		/// </summary>
		public string selfCharacterName = "MainCharacter";
		public DressPersonType selfPersonType = DressPersonType.tallenor;
		private string targetClothParticleEffect = "Tallenor SkinnedMesh ParticleEffect";
		
		// request new cloth record list id 
		private List<TallenorAssetData> requestClothList; 
		/// <summary>
		/// Items to take off in the next batch; RequestChangeClothProcess handles this list before
		/// requestClothList.
		/// </summary>
		private List<TallenorAssetData> removeClothList;
		/// <summary>
		/// Batch gate: request and remove methods set it, and Update clears it when it starts the
		/// change coroutine. RequestNewClothByClothAssetData and RemoveClothByClothAssetData return
		/// early while it is set.
		/// </summary>
		private bool isProcessClothList = false;

		/// <summary>
		/// Position that ShowOrHideCharacter(true) puts the character back to.
		/// </summary>
		private Vector3 recordPos = Vector3.zero;
		/// <summary>
		/// Yaw target that Update lerps toward while mIsFaceToCamera is true; Update clears the
		/// flag once the yaw is within 0.1 degrees.
		/// </summary>
		private Quaternion mTargetRotation;
		private bool mIsFaceToCamera = false;
		
		/// <summary>
		/// At most one item per category; adding a category also drops the categories that conflict
		/// with it.
		/// </summary>
		Dictionary<AssetCategoryType, TallenorAssetData> dicDressupStatus; //current dressup status
		/// <summary>
		/// Keyed by the category enum name, and only filled for categories whose name contains
		/// "Dressup".
		/// </summary>
		private Dictionary<string, SkinnedMeshRenderer[]> dicDressupSkinedMeshRenders; 
		
		#region Intialize
		/// <summary>
		/// The collections are created before the listeners are added, because the handlers and
		/// request methods use them.
		/// </summary>
		protected override void OnRegister ()
		{
			base.OnRegister ();
			dicDressupStatus = new Dictionary<AssetCategoryType, TallenorAssetData> ();
			dicDressupSkinedMeshRenders = new Dictionary<string, SkinnedMeshRenderer[]> ();
			
			requestClothList = new List<TallenorAssetData> ();
			removeClothList = new List<TallenorAssetData> ();

			initCharacterSignal.AddListener (InitCharacterEvent);
			requestClothSignal.AddListener(AddClothByGroupEvent);

			resultAssetBundleSignal.AddListener(OnAssetBundleResult);
		}
		
		/// <summary>
		/// Removes the three listeners added in OnRegister before the base teardown.
		/// </summary>
		protected override void OnUnRegister()
		{
			resultAssetBundleSignal.RemoveListener(OnAssetBundleResult);

			requestClothSignal.RemoveListener(AddClothByGroupEvent);
			initCharacterSignal.RemoveListener(InitCharacterEvent);
			base.OnUnRegister ();
		}
		#endregion
		Transform _mCharacterTrans;
		public Transform mCharacterTrans
		{
			set{
				_mCharacterTrans = value;
			}
			get{
				return _mCharacterTrans;
			}
		}
		Transform _mCharacterRootTrans;
		public Transform mCharacterRootTrans
		{
			set{
				_mCharacterRootTrans = value;
			}
			get{
				return _mCharacterRootTrans;
			}
		}

		/// <summary>
		/// True from the first queued request until Update starts the change coroutine.
		/// </summary>
		public bool IsProcessCloth{
			get{	return isProcessClothList;}
		}

		#region Public methods
		/// <summary>
		/// Resolves the id, then runs the full checks of the data overload.
		/// </summary>
		public void RequestNewClothByClothAssetData(string pTargetId, bool pShowEffect = true)
		{
			TallenorAssetData targetData = itemConfigModel.GetTallenorAssetDataById(pTargetId);	
			RequestNewClothByClothAssetData (targetData, pShowEffect);
		}
		
		/// <summary>
		/// Re-resolves the item by its id and rejects missing data. It skips an item that is
		/// already worn and returns while a batch is pending. Otherwise it sets the gate and, for
		/// each required partner category that is not worn, queues the role's design item in that
		/// category or else the basic item. Example: asking for a Tops item while no Bottoms is
		/// worn gives [Dressup_Bottoms]; the first Bottoms id among the design infos is queued, or
		/// the basic Bottoms if none matches.
		/// </summary>
		public void RequestNewClothByClothAssetData(TallenorAssetData pTargetItemData, bool pShowEffect = true)
		{
			TallenorAssetData targetData = itemConfigModel.GetTallenorAssetDataById(pTargetItemData.targetAssetId); 
			
			if (targetData == null || string.IsNullOrEmpty( targetData.targetAssetId))
			{
				Debug.LogError("Target Asset is NUll !!!");
				return;
			}
			// Listeners on the asset bundle signals tell characters apart by this name.
			targetData.targetCharacterName = this.selfCharacterName;

			TallenorAssetData dressupstatus = GetDressupStatusRef(targetData.targetCategoryType);
			if (dressupstatus != null &&
			    dressupstatus.targetAssetId == targetData.targetAssetId) 
			{
				Debug.LogWarning(" Already wear "+dressupstatus.targetAssetId );
				return;
			}
			
			// Placed after the already-worn check, so asking for the current item only logs a
			// warning even during a pending batch.
			if (isProcessClothList)
				return;


			isProcessClothList = true;
			List<AssetCategoryType> necessaryCategorys = GetCategoryNecessaryLists(targetData.targetCategoryType);
			// Design infos are the current role's default item ids; both gap filling and the
			// special rules draw from them.
			string[] targetDesignInfos = gameData.GameDesignDressInfos(gameData.curRole);
			foreach (AssetCategoryType currentCategory in necessaryCategorys)
			{
				if (!dicDressupStatus.ContainsKey(currentCategory))
				{
					bool containDesignCloth = false;
					for (int i = 0 ; i < targetDesignInfos.Length ; i ++) 
					{
						TallenorAssetData tempData = itemConfigModel.GetTallenorAssetDataById(targetDesignInfos[i]);
						// The first design item in the wanted category wins, because of the break.
						if (tempData.targetCategoryType == currentCategory)
						{
							RequestNewClothByDesign(tempData, pShowEffect);
							containDesignCloth = true;
							break;
						}
					}
					if (!containDesignCloth)
					{
						TallenorAssetData basicClothAssetData = itemConfigModel.GetBasicAssetDataByCategoryAndIndex(currentCategory);
						RequestNewClothByDesign(basicClothAssetData, pShowEffect);
					}
				}	
			}
			// Special rules queue their items before the target. In the coroutine, requests are
			// applied in list order, and AddDressupStatusRef replaces an existing entry of the
			// same category, so the last queued item in a category is the one that stays.
			ProcessSpecialCloth(targetData);		

			RequestNewClothByDesign(targetData, pShowEffect);
		}
		
		/// <summary>
		/// Returns silently for an empty or unknown id.
		/// </summary>
		public void RemoveClothByClothAssetData(string pTargetId, bool pShowEffect = true)
		{
			if (string.IsNullOrEmpty(pTargetId))
			{
				return;
			}
		
			TallenorAssetData targetClothAssetData = itemConfigModel.GetTallenorAssetDataById(pTargetId);
			if (targetClothAssetData == null) 
			{
				return;
			} 
			
			RemoveClothByClothAssetData(targetClothAssetData, pShowEffect);
		}
		/// <summary>
		/// While no batch is pending, it takes off an item or puts the role's default back in its
		/// place. It builds the role's default design data; if that is empty it logs and returns
		/// with the gate already set, so the next Update runs an empty batch.
		/// </summary>
		public void RemoveClothByClothAssetData(TallenorAssetData pTargetData, bool pShowEffect = true)
		{		
			if (isProcessClothList)
				return;
			
			isProcessClothList = true;
			
			string[] infoArr = gameData.GameDesignDressInfos(gameData.curRole);
			List<TallenorAssetData> defaultDressInfoAssetData = new List<TallenorAssetData>(); 
			for (int i = 0; i < infoArr.Length; i++)
			{
				TallenorAssetData temp = itemConfigModel.GetTallenorAssetDataById(infoArr[i]);
				defaultDressInfoAssetData.Add(temp);
			}
			
			if (defaultDressInfoAssetData.Count == 0)
			{
				Debug.LogError("Desing Cloth Info Error !!");		
				return;
			}

			// Special remove rules queue their own removals and requests before the target is
			// handled.
			ProcessSpecilaRemoveCloth(pTargetData);
			
			pTargetData.targetCharacterName = selfCharacterName;
			// The target is queued for removal but taken off the list again if a default exists in
			// its category. Example: removing a non-default top when the defaults hold a top
			// requests that default top, which replaces the target through AddDressupStatusRef.
			// Removing the default item itself queues nothing.
			removeClothList.Add(pTargetData);
			
			bool containsCategory = false;
			foreach (TallenorAssetData currentData in defaultDressInfoAssetData)
			{
				if (currentData.targetCategoryType == pTargetData.targetCategoryType)
				{
					if (currentData.targetAssetId != pTargetData.targetAssetId)
					{
						RequestNewClothByDesign(currentData, pShowEffect);
					}
					removeClothList.Remove(pTargetData);
					
					containsCategory = true;
					break;
				} 
			}
			
			// When no default shares the category, the target stays in removeClothList, and the
			// first default of each conflicting category is requested. Example: removing a Dress
			// with default Tops and Bottoms requests both, so the character is not left bare.
			if (!containsCategory)
			{
				List<AssetCategoryType> conflictsCategory = GetCategoryConflictsList(pTargetData.targetCategoryType);
				
				bool containsConflictsCategory = false;
				foreach (AssetCategoryType currentCategory in conflictsCategory)
				{
					foreach (TallenorAssetData tempData in defaultDressInfoAssetData)
					{
						if (tempData.targetCategoryType == currentCategory)
						{
							RequestNewClothByDesign(tempData, pShowEffect);
							containsConflictsCategory = true;
							break;
						}
					}
				}
			}
		}
		
		/// <summary>
		/// Resolves the id and queues it with no worn or busy check.
		/// </summary>
		public void RequestNewClothByDesign (string pTargetId, bool pShowEffect = true)
		{
			TallenorAssetData targetData = itemConfigModel.GetTallenorAssetDataById(pTargetId); 
			this.RequestNewClothByDesign(targetData, pShowEffect);
		}
		/// <summary>
		/// Core queueing step, with no busy or already-worn check; it only makes sure the gate is
		/// set. The argument is replaced by the instance the config model returns for its id, and
		/// that instance is stamped with this character's name and the effect flag. It is queued
		/// for the coroutine and passed to the asset bundle request signal.
		/// </summary>
		public void RequestNewClothByDesign (TallenorAssetData pTargetData , bool pShowEffect = true)
		{
			if(!isProcessClothList)
				isProcessClothList = true;

			pTargetData = itemConfigModel.GetTallenorAssetDataById(pTargetData.targetAssetId); 
			pTargetData.targetCharacterName = this.selfCharacterName;
			pTargetData.showEffect = pShowEffect;
			requestClothList.Add(pTargetData);
			requestAssetBundleSignal.Dispatch(pTargetData);
		}
		
		/// <summary>
		/// Becomes true only after the coroutine clears the queues, two frames after it starts.
		/// </summary>
		public bool IsAllClothReady
		{
			get{
				return requestClothList.Count == 0;
			}
		}
		
		
		/// <summary>
		/// Outfit ids containing "model_dressup_001_outfit_00" followed by 1 to 7 follow special
		/// rules. Such an outfit replaces hair and headwear, and wearing hair, headwear or
		/// separates on top of one brings back defaults. Other categories are left alone.
		/// </summary>
		private void ProcessSpecialCloth(TallenorAssetData pData)
		{
			switch (pData.targetCategoryType)
			{
			case AssetCategoryType.Dressup_Outfit:
				bool isFoundOutfit = false;
				// Contains is used, so any id that includes one of the seven prefixes counts as a
				// match.
				for (int i = 1; i < 8; i ++ )
				{
					if (pData.targetAssetId.Contains("model_dressup_001_outfit_00"+i.ToString()))
					{
						isFoundOutfit = true;
						break;
					}
				}
				
				// Queues a per-role reset hair and removes the current hair and headwear. Removals
				// run before requests in the coroutine, so the hair ends as the reset hair.
				// Example: for Ada that is hair_007_01; for a role not listed it stays
				// hair_004_01.
				if (isFoundOutfit)
				{
					//Reset Hair Style
					string resetHairId = "model_dressup_001_hair_004_01";
					switch (gameData.curRole) 
					{
					case GameCharacterTypes.Ada:
						resetHairId = "model_dressup_001_hair_007_01";
						break;
					case GameCharacterTypes.Bella:
						resetHairId = "model_dressup_001_hair_004_01";
						break;
					case GameCharacterTypes.Kelly:
						resetHairId = "model_dressup_001_hair_006_01";
						break;
					case GameCharacterTypes.Regina:
						resetHairId = "model_dressup_001_hair_011_01";
						break;
					default:
						break;
					}
					RequestNewClothByDesign(resetHairId);
					
					TallenorAssetData dressupHairData = GetDressupStatusRef(AssetCategoryType.Dressup_Hair);
					if (dressupHairData != null)
					{
						removeClothList.Add(dressupHairData);
					}
					
					TallenorAssetData dressupHeadWearData = GetDressupStatusRef(AssetCategoryType.Dressup_Headwear);
					if (dressupHeadWearData != null)
					{
						removeClothList.Add(dressupHeadWearData);
					}
				}
				break;
			// When a special outfit is worn, the outfit is removed and the role's default dress,
			// top and bottom are requested. Headwear also brings back the default hair. Each
			// design id is requested at most once, because the inner loop breaks on its first
			// matching part.
			case AssetCategoryType.Dressup_Hair:
			case AssetCategoryType.Dressup_Headwear:
				TallenorAssetData getTargetTallenorAssetData = GetDressupStatusRef(AssetCategoryType.Dressup_Outfit);
				if (getTargetTallenorAssetData != null)
				{
					bool isCurrentOutFit = false;
					for (int i = 1; i < 8; i ++ )
					{
						if (getTargetTallenorAssetData.targetAssetId.Contains("model_dressup_001_outfit_00"+i.ToString()))
						{
							isCurrentOutFit = true;
							break;
						}

                    }

                    if (isCurrentOutFit)
                    {
                        removeClothList.Add(getTargetTallenorAssetData);
                        
                        string[] targetDesignInfos = gameData.GameDesignDressInfos(gameData.curRole);

                        List<string> mustHaveClothPart = new List<string>();
                        mustHaveClothPart.Add("model_dressup_001_dress");
                        mustHaveClothPart.Add("model_dressup_001_top");
                        mustHaveClothPart.Add("model_dressup_001_bottom");

                        if (pData.targetCategoryType == AssetCategoryType.Dressup_Headwear)
                            mustHaveClothPart.Add("model_dressup_001_hair");


                        foreach (string tempClothId in targetDesignInfos)
                        {
                            foreach (string tempMustHavePart in mustHaveClothPart)
                            {
                                if (tempClothId.Contains(tempMustHavePart))
                                {
                                    RequestNewClothByDesign(tempClothId);
                                    break;
                                }
                            }
                        }
                    }
                }
                break;
			// Over a special outfit, only the default hair is requested. The outfit itself is
			// dropped later by the conflict handling in AddDressupStatusRef, since these three
			// categories conflict with Dressup_Outfit.
			case AssetCategoryType.Dressup_Dress:
			case AssetCategoryType.Dressup_Bottoms:
			case AssetCategoryType.Dressup_Tops:
				TallenorAssetData targetTallenorAssetData = GetDressupStatusRef(AssetCategoryType.Dressup_Outfit);
				if (targetTallenorAssetData != null)
				{		
					bool isCurrentOutFit = false;
					for (int i = 1; i < 8; i ++ )
					{
						if (targetTallenorAssetData.targetAssetId.Contains("model_dressup_001_outfit_00"+i.ToString()))
						{
							isCurrentOutFit = true;
							break;
						}
					}
					
					if (isCurrentOutFit)
					{
						string[] targetDesignInfos = gameData.GameDesignDressInfos(gameData.curRole);
						foreach (string tempClothId in targetDesignInfos)
						{
							if (tempClothId.Contains("model_dressup_001_hair"))
							{
								RequestNewClothByDesign(tempClothId);
								break;
							}
						}
					}
				}
				break;
			default:
				break;
			}
		}
		
		/// <summary>
		/// Removing a special outfit queues the current hair for removal and requests the role's
		/// first default hair. Removing hair reuses the hair rule of ProcessSpecialCloth, which
		/// drops a worn special outfit and brings back the default clothes.
		/// </summary>
		private void ProcessSpecilaRemoveCloth(TallenorAssetData pData)
		{
			switch (pData.targetCategoryType) 
			{
			case AssetCategoryType.Dressup_Outfit:
				bool isFoundOutfit = false;
				for (int i = 1; i < 8; i ++ )
				{
					if (pData.targetAssetId.Contains("model_dressup_001_outfit_00"+i.ToString()))
					{
						isFoundOutfit = true;
						break;
					}
				}
				
				if (isFoundOutfit)
				{
					TallenorAssetData dressupHairData = GetDressupStatusRef(AssetCategoryType.Dressup_Hair);
					if (dressupHairData != null)
					{
						removeClothList.Add(dressupHairData);
					}
					
					string[] targetDesignInfos = gameData.GameDesignDressInfos(gameData.curRole);
                    foreach (string tempDesign in targetDesignInfos)
                    {
                        if (tempDesign.Contains("model_dressup_001_hair"))
                        {
                            RequestNewClothByDesign(tempDesign);
                            break;
                        }
                    }
				}
				break;
			case AssetCategoryType.Dressup_Hair:
				ProcessSpecialCloth(pData);
				break;
			default:
				break;
			} 
		}
		
		/// <summary>
		/// Hides by moving the character 2000 units up in local space instead of deactivating it.
		/// </summary>
		public void ShowOrHideCharacter(bool pStatus)
		{
			if (!pStatus)
			{
				this.transform.localPosition = Vector3.up * 2000;
			}
			else 
			{
				this.transform.localPosition = recordPos;
			}
		}
		#endregion
		
		#region Event Handlers
		
		/// <summary>
		/// Acts only for this character's name. The Basic group queues every design id of the
		/// current role without effects; the other groups do nothing.
		/// </summary>
		private void AddClothByGroupEvent(string pName, GameDressGroup pGroup)
		{
			if (pName != selfCharacterName) return;

			switch (pGroup) 
			{
			case GameDressGroup.Basic:
				string[] dressIds = gameData.GameDesignDressInfos(gameData.curRole);
				
				foreach(string tempId in dressIds)
				{
					RequestNewClothByDesign(tempId, false);
				}
				
				// Also covers a role with no design ids, which then makes Update run an empty
				// batch.
				isProcessClothList = true;
				break;
			case GameDressGroup.Random_All:
				break;
			case GameDressGroup.Random_Lock:
				break;
			case GameDressGroup.Random_Unlock:
				break;
			case GameDressGroup.Spa_Towel:
				break;
			}
		}	

		/// <summary>
		/// Only the controller whose own transform is the target bone transform accepts the data.
		/// It renames the GameObject and takes on the new name, index and type, so later name
		/// checks match the new name.
		/// </summary>
		private void InitCharacterEvent(TallenorCharacterData pTargetData)
		{
			if (pTargetData.targetBoneTrans != transform)
			{
				return;
			}
			
			transform.name = pTargetData.targetPersonName;	
			mCharacterTrans = transform;
			mCharacterRootTrans = transform.parent;
			selfCharacterName = pTargetData.targetPersonName;	
			
			selfCharacterIndex = pTargetData.targetPersonIndex;
			selfPersonType = pTargetData.targetPersonType;
		}	
		
		private void OnAssetBundleResult (TallenorAssetData pClothAssetData)
		{
			if (pClothAssetData.targetCharacterName != this.selfCharacterName) 
				return;
		}
		#endregion
		
		#region One Update Process New Cloth
		/// <summary>
		///  Check all cloth is download finished
		/// </summary>
		public bool CheckAllDressDownloadReady
		{
			// Gate used by Update: the batch is held while dressController still lists download
			// ids.
			get{ return dressController.GetListDownloadIds.Count == 0;}
		}

		/// <summary>
		/// Applies one batch. Removals are sent on buttonSelectSignal with an id prefixed
		/// "RemoveItem_" and dropped from the status map. Requests are then applied and recorded,
		/// so a requested item survives a removal in the same category. The animation is reset and
		/// the record saved. The queues are cleared only after two end-of-frame waits, so
		/// IsAllClothReady stays false until then.
		/// </summary>
		IEnumerator RequestChangeClothProcess()
		{
			foreach (TallenorAssetData pTempData in removeClothList)
			{
				// The single injected tallenorAssetData object is overwritten for each removal and
				// reused for every dispatch.
				tallenorAssetData.targetCategoryType = pTempData.targetCategoryType;
				tallenorAssetData.targetAssetId = "RemoveItem_" + pTempData.targetAssetId;

				buttonSelectSignal.Dispatch(tallenorAssetData);
				RemoveDressupStatusRef(pTempData.targetCategoryType);
			}
			foreach (TallenorAssetData pTempData in requestClothList)
			{
				ProcessChangeCloth(pTempData);
				AddDressupStatusRef(pTempData.targetCategoryType, pTempData);
			}
			
			requestAnimSignal.Dispatch(this.selfCharacterName, (int)PlayerAnimStatus.NONE);
			dressController.SaveMainCharacterClothRecord();
			
			yield return new WaitForEndOfFrame();
			yield return new WaitForEndOfFrame();
			
			requestClothList.Clear();
			removeClothList.Clear();
		}
		
		/// <summary>
		/// Activates the item's sub-objects, then prepares each renderer. If the worn item in this
		/// category has a first renderer with the same name, the objects and renderers at each
		/// index are swapped between the two data, so this character's bound renderers carry on.
		/// The old entry, which AddDressupStatusRef cleans next, then holds the objects that came
		/// with the new data. Only new renderers get their bones bound again.
		/// </summary>
		private void ProcessChangeCloth(TallenorAssetData pTargetData)
		{
			// Get Target Current Cloth
			TallenorAssetData dressupstatus = GetDressupStatusRef(pTargetData.targetCategoryType);

			//--- Show submesh part ---
			for (int i = 0 ; i < pTargetData.targetGameObjs.Length  ; i ++) 
			{
				if (pTargetData.targetGameObjs[i] == null)	continue;
				
				pTargetData.targetGameObjs[i].SetActive(true);
			}			
			
			// Process Each Cloth
			for (int i = 0 ; i < pTargetData.targetSMRs.Length  ; i ++)
			{
				if (pTargetData.targetSMRs[i] == null)			continue;
				
				// Request Same Item , Exchange the data
				bool isNew = true;
				if (dressupstatus != null && dressupstatus.targetSMRs[0] != null) 
				{
					if (pTargetData.targetSMRs[0].name == dressupstatus.targetSMRs[0].name)  
					{
						isNew = false;
						
						GameObject tempGameObj = pTargetData.targetGameObjs[i];
						pTargetData.targetGameObjs[i] = dressupstatus.targetGameObjs[i];
						dressupstatus.targetGameObjs[i] = tempGameObj;
						
						SkinnedMeshRenderer tempSMR = pTargetData.targetSMRs[i];
						pTargetData.targetSMRs[i] = dressupstatus.targetSMRs[i];
						dressupstatus.targetSMRs[i] = tempSMR;
					}
				}
				
				// Process new cloth
				if (isNew)
				{
					// Bind new Bone to smr
					if (pTargetData.targetSMRs[i] == null) continue;
					
					// Each bone is matched by name to the first transform under this character;
					// bones with no same-named match are left out of the new array.
					List<Transform> newBones = new List<Transform>();
					// Includes this transform itself and is gathered again for every new renderer.
					Transform[] bones = GetComponentsInChildren<Transform>();
					
					foreach (Transform bone in pTargetData.targetSMRs[i].bones)
					{	
						foreach (Transform target in bones)
						{
							if (target.name == bone.name)
							{
								newBones.Add(target);
								break;
							}
						}
					}

					pTargetData.targetSMRs[i].bones = newBones.ToArray();
					pTargetData.targetSMRs[i].updateWhenOffscreen = true;
				}
				
				// Get The New Color
				Color targetColor = dressController.GetTargetColorByColorType(pTargetData.targetColorType);
				if (targetColor != Color.clear)
				{
					foreach (Material material in pTargetData.targetMats)
					{
						if (material.HasProperty("_Discolor"))
						{
							material.SetColor("_Discolor", targetColor);
						}
						else
						{
							material.SetColor("_Color", targetColor);
						}
					}
				}
				
				// Shares the item's materials and attaches the renderer under this character at
				// zero local position and unit scale.
				pTargetData.CleanTempBones();
				pTargetData.targetSMRs[i].sharedMaterials = pTargetData.targetMats;
				pTargetData.targetSMRs[i].transform.parent = this.transform;
				pTargetData.targetSMRs[i].transform.localPosition = Vector3.zero;
				pTargetData.targetSMRs[i].transform.localRotation = pTargetData.targetSMRs[i].transform.localRotation;
				pTargetData.targetSMRs[i].transform.localScale = Vector3.one;

				// One particle effect instance is created as a child of each renderer.
				if (pTargetData.showEffect)
				{
					GameObject effect = GameObject.Instantiate(dressController.skinnedParticleEffectPrefab);
					effect.transform.SetParent(pTargetData.targetSMRs[i].transform);
					effect.transform.localEulerAngles = Vector3.zero;
					effect.transform.localPosition = Vector3.zero;
					effect.transform.localScale = Vector3.one;
				}
			}
		}

		#endregion


		#region When update call
		public bool IsFacingCamera
		{
			get{ return mIsFaceToCamera; }
		}
		
		/// <summary>
		/// Defaults to this character and the main camera, and returns if either is null. Height is
		/// removed so only yaw changes. Example: camera at (0,1,5) and character at the origin give
		/// direction (0,0,5), which is yaw 0.
		/// </summary>
		public void MakeCharacterFaceToCamera(Transform pTargetCameraTrans = null, Transform pTargetTrans = null)
		{
			Transform targetTrans = (pTargetTrans == null)? mCharacterTrans :pTargetTrans; 
			Transform cameraTrans = (pTargetCameraTrans == null)? Camera.main.transform : pTargetCameraTrans;
			if (cameraTrans == null || targetTrans == null)
				return;
			
			Vector3 hisToMineVector = ( cameraTrans.position - targetTrans.position) ;
			hisToMineVector.y = 0;
			
			mTargetRotation = Quaternion.LookRotation(hisToMineVector);
			mIsFaceToCamera = true;
		}
		
		/// <summary>
		/// Each frame the rotation lerps by deltaTime*10 of the remaining turn, about 0.17 at 60
		/// fps. Turning stops when local yaw is within 0.1 of the target yaw.
		/// </summary>
		private void Update()
		{
			if( mIsFaceToCamera && mCharacterTrans != null)
			{
				mCharacterTrans.rotation = Quaternion.Lerp( mCharacterTrans.rotation, mTargetRotation, Time.deltaTime * 10f);

				Vector3 eulerAngle = mCharacterTrans.localEulerAngles;
				if (Mathf.Abs(eulerAngle.y - mTargetRotation.eulerAngles.y) < 0.1f)
				{
					mIsFaceToCamera = false;
				}
			}
			
			// While the gate is set and downloads are pending, this returns early, which also
			// skips the key check below. The gate is cleared on the same frame the coroutine
			// starts, so each batch starts once.
			if (isProcessClothList)
			{	
				if (!CheckAllDressDownloadReady)
					return;

				StartCoroutine(RequestChangeClothProcess());
				isProcessClothList = false;	
				Resources.UnloadUnusedAssets();
			}
			// The T key unloads unused assets on demand.
			if (Input.GetKeyDown(KeyCode.T))
			{
				Resources.UnloadUnusedAssets();
			}
		}

		#endregion	

		#region Save Clothes record
		
		/// <summary>
		/// Save current Chaaracter's Clothes To Local
		/// dressInfo
		/// </summary>
		public void SaveClothRecord()
		{
			// Saves the ids of all worn items without nail items, adds five fixed nail ids, and
			// writes the list for the current role. Enum.Parse throws if the config category name
			// is not an AssetCategoryType name.
			List<string> recordList = dicDressupStatus.Values.Select(item => item.targetAssetId).ToList();
			
			for (int i = 0; i < recordList.Count; i ++)
			{
				AssetCategoryType recordCategory = (AssetCategoryType)Enum.Parse(typeof(AssetCategoryType), itemConfigModel.GetCategory(recordList[i]));
				switch(recordCategory) 
				{
				case AssetCategoryType.Nail_Accessories:
				case AssetCategoryType.Nail_Polish:
				case AssetCategoryType.Nail_Pattern:
				case AssetCategoryType.Nail_Shape:
				case AssetCategoryType.Nail_Nail_1:
				case AssetCategoryType.Nail_Nail_2:
				case AssetCategoryType.Nail_Nail_3:
				case AssetCategoryType.Nail_Nail_4:
				case AssetCategoryType.Nail_Nail_5:
					// not Save the nail accessories recordList
					recordList.Remove(recordList[i]);
					// Steps back after a removal so the shifted next item is checked. Example: [a,
					// nail, b] gives i=1, nail is removed, i goes back to 0 and then 1, and b is
					// checked at index 1.
					i --;
					break;
				default:
					break;
				}
			}
			recordList.Add("nail_nail_item_001");
			recordList.Add("nail_nail_item_002");
			recordList.Add("nail_nail_item_003");
			recordList.Add("nail_nail_item_004");
			recordList.Add("nail_nail_item_005");

			if (selfCharacterName == "MainCharacter")
			{
				recordStateModel.SetCharacterRecord(gameData.recordRole, recordList);
			}
			
			gameData.AddCharacterDressRecord(gameData.curRole, recordList);
		}
		
		#endregion

		/// <summary>
		/// Adds a fixed score for each worn scored category. Example: a dress (360), hair (260),
		/// headwear (260) and shoes (240) give 1120. The result is clamped to 0..1340.
		/// </summary>
		public int GetDressScore()
		{
			Dictionary<AssetCategoryType, int> ScoreList = new Dictionary<AssetCategoryType, int>();
			ScoreList.Add(AssetCategoryType.Dressup_Dress, 360);
			ScoreList.Add(AssetCategoryType.Dressup_Outfit, 360);
			ScoreList.Add(AssetCategoryType.Dressup_Bottoms, 180);
			ScoreList.Add(AssetCategoryType.Dressup_Tops, 180);
			ScoreList.Add(AssetCategoryType.Dressup_Hair, 260);
			ScoreList.Add(AssetCategoryType.Dressup_Headwear, 260);
			ScoreList.Add(AssetCategoryType.Dressup_Shoes, 240);

			int getScore = 0;
			foreach (AssetCategoryType tempCategory in this.dicDressupStatus.Keys)
			{
				if (ScoreList.ContainsKey(tempCategory))
				{
					getScore = getScore + ScoreList[tempCategory];
				}
			}

			return Mathf.Clamp(getScore, 0 , 1340);
		}

		#region DressupStatus
		/// <summary>
		/// Returns the live dictionary itself, so callers that change it change this controller's
		/// state.
		/// </summary>
		public Dictionary<AssetCategoryType, TallenorAssetData> GetDressupStatusDic
		{
			get{ return dicDressupStatus;}
		}


		/// <summary>
		/// Replaces the entry for the category, cleaning the old item's models. Basic_Hand is
		/// cleaned but never stored. Conflicting categories are cleaned and removed too; example:
		/// adding an Outfit drops Tops, Bottoms and Dress. For Dressup categories, the color
		/// buttons are reset and the item's renderers are registered under the enum name.
		/// </summary>
		public void AddDressupStatusRef(AssetCategoryType pCategoryType, TallenorAssetData pClothAssetData)
		{
			if (dicDressupStatus.ContainsKey(pCategoryType))
			{
				dicDressupStatus[pCategoryType].CleanModelsAsset();
				dicDressupStatus.Remove (pCategoryType);
			}

			if (pCategoryType == AssetCategoryType.Basic_Hand)
				return;

			//check current conlifts
			List<AssetCategoryType> conflictsList =  GetCategoryConflictsList(pCategoryType);
			foreach (AssetCategoryType category in conflictsList)
			{
				if (dicDressupStatus.ContainsKey(category))
				{
					dicDressupStatus[category].CleanModelsAsset();
					dicDressupStatus.Remove (category);
				}
			}

			buttonSelectSignal.Dispatch(pClothAssetData);
			dicDressupStatus.Add(pCategoryType, pClothAssetData);
			
			string enumTitle = pCategoryType.ToString();
			if (enumTitle.Contains("Dressup"))
			{
				changeColorButtonSignal.Dispatch(ChangeColorType.BeDefault);

				AddDressupSkinedMeshRenders(enumTitle, pClothAssetData.targetSMRs);
			}
		}
		
		/// <summary>
		/// Null when nothing in that category is worn.
		/// </summary>
		public TallenorAssetData GetDressupStatusRef(AssetCategoryType pCategoryType)
		{
			if (dicDressupStatus.ContainsKey(pCategoryType))
			{
				return dicDressupStatus[pCategoryType];
			}
			
			return null;
		}
		
		public void RemoveDressupStatusRef(AssetCategoryType pCategoryType)
		{
			if (dicDressupStatus.ContainsKey(pCategoryType))
			{
				dicDressupStatus[pCategoryType].CleanModelsAsset();
				dicDressupStatus.Remove(pCategoryType);
			}
		}
		
		/// <summary>
		/// Cleans every worn item's models and empties both dictionaries; with no worn items it
		/// returns without touching the renderer map.
		/// </summary>
		public void ClearDressupStatusRef()
		{		
			if (dicDressupStatus.Count == 0)
				return;
			
			foreach(KeyValuePair<AssetCategoryType, TallenorAssetData> tempKV in dicDressupStatus)
			{
				tempKV.Value.CleanModelsAsset();
			}

			dicDressupStatus.Clear();
			dicDressupSkinedMeshRenders.Clear();

		}
		
		/// <summary>
		/// Returns a new empty list when nothing in the category is worn.
		/// </summary>
		public List<string> GetDressTagsByCategory(AssetCategoryType pCategoryType)
		{
			List<string> tagList = new List<string>(); 
			
			TallenorAssetData targetData =  GetDressupStatusRef(pCategoryType);
			if (targetData == null)
			{
				return tagList;
			}

			tagList = itemConfigModel.GetAssetDataTags(targetData.targetAssetId);
			return tagList;
		}
		
		/// <summary>
		/// Destroys the previously registered renderer components for this name (the components,
		/// not their GameObjects), nulls their slots, and stores the new array.
		/// </summary>
		public void AddDressupSkinedMeshRenders(string pCategoryName , SkinnedMeshRenderer[] pRenders)
		{
			SkinnedMeshRenderer[] getSMRArr;
			if (dicDressupSkinedMeshRenders.TryGetValue(pCategoryName, out getSMRArr))
			{			
				SkinnedMeshRenderer[] smrArr = dicDressupSkinedMeshRenders[pCategoryName];
				for (int i = 0 ; i < smrArr.Length ; i ++)
				{

					if (smrArr[i] != null)
					{
						Destroy(smrArr[i]);
					}
					smrArr[i] = null;
				}				
				dicDressupSkinedMeshRenders.Remove(pCategoryName);
			}
			
			dicDressupSkinedMeshRenders.Add(pCategoryName , pRenders);
		}
		#endregion
		
		
		public Dictionary<string, SkinnedMeshRenderer[]> GetDressupSkinedMeshRendersDic
		{
			get{ return dicDressupSkinedMeshRenders; }
		}
		
		#region Global New Cloth


		/// <summary>
		/// Dress and Outfit each exclude each other and both separates, while Tops and Bottoms only
		/// exclude Dress and Outfit, so they can be worn together. Every other category has no
		/// conflicts.
		/// </summary>
		private List<AssetCategoryType> GetCategoryConflictsList(AssetCategoryType pTargetType)
		{
			List<AssetCategoryType> removeCategoryList = new List<AssetCategoryType>();
			switch (pTargetType)
			{
			case AssetCategoryType.Dressup_Dress:
				removeCategoryList.Add(AssetCategoryType.Dressup_Tops);
				removeCategoryList.Add(AssetCategoryType.Dressup_Bottoms);
				removeCategoryList.Add(AssetCategoryType.Dressup_Outfit);
				break;
			case AssetCategoryType.Dressup_Bottoms:
				removeCategoryList = new List<AssetCategoryType>();
				removeCategoryList.Add(AssetCategoryType.Dressup_Dress);
				removeCategoryList.Add(AssetCategoryType.Dressup_Outfit);
				break;
			case AssetCategoryType.Dressup_Tops:
				removeCategoryList.Add(AssetCategoryType.Dressup_Dress);
				removeCategoryList.Add(AssetCategoryType.Dressup_Outfit);
				break;
			case AssetCategoryType.Dressup_Outfit:
				removeCategoryList.Add(AssetCategoryType.Dressup_Tops);
				removeCategoryList.Add(AssetCategoryType.Dressup_Bottoms);
				removeCategoryList.Add(AssetCategoryType.Dressup_Dress);
				break;
			default:
				break;
			}
			
			return removeCategoryList;
		}
		
		/// <summary>
		/// Tops and Bottoms each need the other; other categories need nothing.
		/// </summary>
		public List<AssetCategoryType> GetCategoryNecessaryLists(AssetCategoryType pTargetType)
		{
			List<AssetCategoryType> otherCategoryList = new List<AssetCategoryType>();
			switch (pTargetType)
			{
			case AssetCategoryType.Dressup_Bottoms:
				otherCategoryList = new List<AssetCategoryType> ();
				otherCategoryList.Add(AssetCategoryType.Dressup_Tops);
				break;
			case AssetCategoryType.Dressup_Tops:
				otherCategoryList.Add(AssetCategoryType.Dressup_Bottoms);
				break;
			default:
				break;
			}
			
			return otherCategoryList;
		}

		/// <summary>
		/// Random.Range(0, 3) on ints gives 0, 1 or 2: a dress, an outfit, or a top with bottoms.
		/// Shoes, hair, body, head and three makeup categories are always added, and headwear about
		/// half the time unless an outfit was chosen. Locked-by-default items are left out unless
		/// pIncludeLocked is set or the dressup bundle is owned. Every pick is queued with no busy
		/// check.
		/// </summary>
		public void RandomCharacterDress(bool pIncludeLocked = false , bool pShowEffect = false)
		{
			List<string> result = new List<string>();
			
			List<AssetCategoryType> necessaryCategoryTypes = new List<AssetCategoryType>(); 			
			int selectOutfitStatus = UnityEngine.Random.Range(0 , 3);
			switch (selectOutfitStatus)
			{
			case 0:
				necessaryCategoryTypes.Add(AssetCategoryType.Dressup_Dress);
				break;
			case 1:
				necessaryCategoryTypes.Add(AssetCategoryType.Dressup_Outfit);
				break;
			case 2:
				necessaryCategoryTypes.Add(AssetCategoryType.Dressup_Tops);
				necessaryCategoryTypes.Add(AssetCategoryType.Dressup_Bottoms);
				break;
			default:
				break;
			}
			necessaryCategoryTypes.Add(AssetCategoryType.Dressup_Shoes);
			necessaryCategoryTypes.Add(AssetCategoryType.Dressup_Hair);
			necessaryCategoryTypes.Add(AssetCategoryType.Basic_Body);
			necessaryCategoryTypes.Add(AssetCategoryType.Basic_Head);
			necessaryCategoryTypes.Add(AssetCategoryType.Makeup_Eyebrow);
			necessaryCategoryTypes.Add(AssetCategoryType.Makeup_Eye);
			necessaryCategoryTypes.Add(AssetCategoryType.Makeup_Eyelash);

			if (!necessaryCategoryTypes.Contains(AssetCategoryType.Dressup_Outfit))
			{
				if (UnityEngine.Random.value > 0.5f)
				{
					necessaryCategoryTypes.Add(AssetCategoryType.Dressup_Headwear);
				}
			}

			string currentOutFit = string.Empty;
			for (int i =0 ; i < necessaryCategoryTypes.Count; i++)
			{
				//Get Target Data
				List<string> targetCategoryTemp = itemConfigModel.GetItemsByCategory(necessaryCategoryTypes[i]).Select(item => item.id).ToList();
				List<string> targetList = new List<string>(targetCategoryTemp);
				
				if (pIncludeLocked == false)
				{
					if (!inventoryStateModel.HasItem(gameData.GetProductBundleIdentifier(GameProductId.DressupItem)))
					{
						targetList = targetCategoryTemp.Where(item => !itemConfigModel.GetLockDefault(item)).ToList();
					}
				}

				// case specil hair
				if (necessaryCategoryTypes[i] == AssetCategoryType.Dressup_Hair &&
				    necessaryCategoryTypes.Contains(AssetCategoryType.Dressup_Outfit))
				{
					// The outfit comes before hair in the category list, so currentOutFit is
					// already chosen; a special outfit limits hair to the four hair_004 variants.
					if (!string.IsNullOrEmpty(currentOutFit))
					{
						bool isOutFit = false;
						for (int j = 1; j < 8; j ++)
						{
							if (currentOutFit.Contains("model_dressup_001_outfit_00"+j.ToString()))
							{
								isOutFit = true;
								break;
							}
						}

						if (isOutFit)
						{
							targetList.Clear();
							targetList.Add("model_dressup_001_hair_004_01");
							targetList.Add("model_dressup_001_hair_004_02");
							targetList.Add("model_dressup_001_hair_004_03");
							targetList.Add("model_dressup_001_hair_004_04");
						}
					}	
				}
				
				
				string getId = targetList.GetRandomItem();
	
				result.Add(getId);
				if (necessaryCategoryTypes[i] == AssetCategoryType.Dressup_Outfit )
				{
					currentOutFit = getId;
				}
			}

			for (int i = 0 ; i < result.Count ; i++ )
			{
				RequestNewClothByDesign(result[i], pShowEffect);
			}
		}
		#endregion
	}
}
