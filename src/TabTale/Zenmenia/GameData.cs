/*
 * Holds the game's shared in-memory state and fixed lookup tables. These cover scene names, store
 * product ids and prices, per-scene UI category layouts, character defaults, nail model paths, spa
 * positions, dance and pose animation names, phone messages, scores and many StrangeIoC signals.
 * The constructor fills every table through the Init methods. After that, most getters are
 * dictionary lookups that either fall back to an empty value or throw on an unknown key, depending
 * on the method. Some setters also dispatch a signal so listeners react to cover, photo, sprite
 * and score changes. UnityEngine.Random drives the pickers for dress codes, pillows, dance buttons
 * and roles.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using strange.extensions.signal.impl;
using TabTale.Zenmenia;

namespace TabTale.Zenmenia
{
	/// <summary>
	/// A plain class, not a MonoBehaviour. The properties marked [Inject] are filled by the
	/// injection binder only after the constructor has finished, so nothing reached from the
	/// constructor may dispatch through them.
	/// </summary>
	public class GameData
	{
		/// <summary>
		/// Order matters in two places. InitSceneUIData creates listRvGetButtonDatas. InitSpaData
		/// assigns mRandPimplePos before InitSpaToolsData copies it. initCoverShootData and
		/// initTShowData assign backing fields rather than the signal-dispatching properties, so no
		/// injected signal is touched before injection.
		/// </summary>
		public GameData(){
			InitProductsData();
			InitSceneData();
			InitSceneUIData();
			initCoverShootData();
			initTShowData();
			InitRoleData();
			InitSpaData();
			InitNailData();
			InitPillowFightData();
			InitPhotoStudioData();
			InitMesssageData();
			InitDressCodesData();
			InitAudioData();
			InitPartyData();
			InitSignalsRelatedData();
		}

		#region AudioRelated
		/// <summary>
		/// Maps character animation names to audio ids. Several names share one id: all four
		/// pillow_fight finish animations map to the same entry.
		/// </summary>
		Dictionary<string, string> dicCharacterAnimAudio;

		private void InitAudioData(){
			dicCharacterAnimAudio = new Dictionary<string, string>(){
				{"poss01","2.01"},
				{"poss02","2.02"},
				{"poss03","2.03"},
				{"poss04","2.04"},
				{"poss05","2.05"},
				{"photo01","2.06"},
				{"photo02","2.07"},
				{"photo03","2.08"},
				{"face_happylook","2.43"},
				{"face_sing","2.22"},
				{"face_no","2.23"},
				{"face_look","2.24"},
				{"face_see","2.25"},
				{"face_hi","2.26"},
				{"face_perfume","2.27"},
				{"face_stream","2.28"},
				{"face_pain","2.29"},
				{"face_nod","2.48"},
				{"party01_mouse","2.09"},
				{"party02_mouse","2.10"},
				{"party03_mouse","2.11"},
				{"party04_mouse","2.12"},
				{"party01_spider","2.13"},
				{"party02_spider","2.14"},
				{"party03_spider","2.15"},
				{"party04_spider","2.16"},
				{"party_mianju","2.18"},
				{"party_shoudian","2.21"},
				{"party_fear1_m","2.17"},
				{"party_fear2_m","2.19"},
				{"party_fear3_m","2.20"},
				{"pillow_fight01_hit","2.30"},
				{"pillow_fight02_hit","2.31"},
				{"pillow_fight03_hit","2.32"},
				{"pillow_fight04_hit","2.33"},
				{"pillow_fight01_throw","2.34"},
				{"pillow_fight02_throw","2.35"},
				{"pillow_fight03_throw","2.36"},
				{"pillow_fight04_throw","2.37"},
				{"pillow_fight01_finish","2.38"},
				{"pillow_fight02_finish","2.38"},
				{"pillow_fight03_finish","2.38"},
				{"pillow_fight04_finish","2.38"},
				{"party_ruchang01","2.44"},
				{"party_ruchang02","2.45"},
				{"party_ruchang03","2.46"},
				{"party_ruchang04","2.47"},
			};
		}

		/// <summary>
		/// Wraps the lookup in a new list holding zero or one id. An unmapped animation name yields
		/// an empty list, so callers can always iterate without a null check.
		/// </summary>
		public List<string> GetCharacterAnimAudioList(string pTargetAnimName){
			List<string> tAudioList = new List<string>();
			if(dicCharacterAnimAudio.ContainsKey(pTargetAnimName)){
				tAudioList.Add(dicCharacterAnimAudio[pTargetAnimName]);
			}
			return tAudioList;
		}

		/// <summary>
		/// Same lookup as a single string. Returns string.Empty instead of throwing when the
		/// animation name has no audio.
		/// </summary>
		public string GetCharacterAnimAudio(string pTargetAnimName){
			return dicCharacterAnimAudio.ContainsKey(pTargetAnimName) ? dicCharacterAnimAudio[pTargetAnimName] : string.Empty;
		}
		#endregion

		#region SceneUIRelated
		/// <summary>
		/// Categories for Dress, Nail, MakeUp and Spa share this one list in insertion order and
		/// are told apart only by targetSceneId.
		/// </summary>
		List<TallenorUICategoryData> mSceneUIBigCategoryGroup;
		public List<TallenorUICategoryData> SceneUIBigCategoryGroup{
			get{
				return mSceneUIBigCategoryGroup;
			}
		}

		/// <summary>
		/// Also creates listRvGetButtonDatas, which AddRvGetButtonDatas and GetExistRvButtonData
		/// depend on. Spa entries set only scene, name, prefab and category types; all other fields
		/// keep their defaults.
		/// </summary>
		private void InitSceneUIData(){
			listRvGetButtonDatas = new List<string>();
			mSceneUIBigCategoryGroup = new List<TallenorUICategoryData>();

			//Dress
			mSceneUIBigCategoryGroup.Add(new TallenorUICategoryData{
				targetSceneId = GameSceneID.Dress, categoryName = "Dressup_Dress",
				categoryPrefabName = "UIPrefabs/Dressup_Category_Dress", itemPrefabName = "UIPrefabs/Dressup_Item_button",
				assetCategoryTypes = new AssetCategoryType[]{AssetCategoryType.Dressup_Dress},
				itemGrideCellVec = new Vector2(100f,150f), itemGrideSpace = Vector2.up * 20f,
				cameraPos = new Vector3(-0.42f,1.75f,5.75f), characterPos = Vector3.zero, canChangeColor = false
			});
			mSceneUIBigCategoryGroup.Add(new TallenorUICategoryData{
				targetSceneId = GameSceneID.Dress, categoryName = "Dressup_Outfit",
				categoryPrefabName = "UIPrefabs/Dressup_Category_Outfit", itemPrefabName = "UIPrefabs/Dressup_Item_button",
				assetCategoryTypes = new AssetCategoryType[]{AssetCategoryType.Dressup_Outfit},
				itemGrideCellVec = new Vector2(100f,150f), itemGrideSpace = Vector2.up * 20f,
				cameraPos = new Vector3(-0.42f,1.75f,5.75f), characterPos = Vector3.zero, canChangeColor = false
			});
			mSceneUIBigCategoryGroup.Add(new TallenorUICategoryData{
				targetSceneId = GameSceneID.Dress, categoryName = "Dressup_Tops",
				categoryPrefabName = "UIPrefabs/Dressup_Category_Tops", itemPrefabName = "UIPrefabs/Dressup_Item_button",
				assetCategoryTypes = new AssetCategoryType[]{AssetCategoryType.Dressup_Tops},
				itemGrideCellVec = new Vector2(100f,150f), itemGrideSpace = Vector2.up * 20f,
				cameraPos = new Vector3(-0.42f,1.75f,5.75f), characterPos = Vector3.zero, canChangeColor = false
			});
			mSceneUIBigCategoryGroup.Add(new TallenorUICategoryData{
				targetSceneId = GameSceneID.Dress, categoryName = "Dressup_Bottoms",
				categoryPrefabName = "UIPrefabs/Dressup_Category_Bottoms", itemPrefabName = "UIPrefabs/Dressup_Item_button",
				assetCategoryTypes = new AssetCategoryType[]{AssetCategoryType.Dressup_Bottoms},
				itemGrideCellVec = new Vector2(100f,150f), itemGrideSpace = Vector2.up * 20f,
				cameraPos = new Vector3(-0.42f,1.75f,5.75f), characterPos = Vector3.zero, canChangeColor = false
			});
			// Hair and Headwear place the camera closer (z 3.06) than the other Dress categories
			// (z 5.75).
			mSceneUIBigCategoryGroup.Add(new TallenorUICategoryData{
				targetSceneId = GameSceneID.Dress, categoryName = "Dressup_Hair",
				categoryPrefabName = "UIPrefabs/Dressup_Category_Hair", itemPrefabName = "UIPrefabs/Dressup_Item_button",
				assetCategoryTypes = new AssetCategoryType[]{AssetCategoryType.Dressup_Hair},
				itemGrideCellVec = new Vector2(100f,150f), itemGrideSpace = Vector2.up * 20f,
				cameraPos = new Vector3(-0.22f,1.75f,3.06f), characterPos = new Vector3(0f,0f,0f), canChangeColor = false
			});
			mSceneUIBigCategoryGroup.Add(new TallenorUICategoryData{
				targetSceneId = GameSceneID.Dress, categoryName = "Dressup_Headwear",
				categoryPrefabName = "UIPrefabs/Dressup_Category_Headwear", itemPrefabName = "UIPrefabs/Dressup_Item_button",
				assetCategoryTypes = new AssetCategoryType[]{AssetCategoryType.Dressup_Headwear},
				itemGrideCellVec = new Vector2(100f,150f), itemGrideSpace = Vector2.up * 20f,
				cameraPos = new Vector3(-0.22f,1.75f,3.06f), characterPos = new Vector3(0f,0f,0f), canChangeColor = false
			});
			mSceneUIBigCategoryGroup.Add(new TallenorUICategoryData{
				targetSceneId = GameSceneID.Dress, categoryName = "Dressup_Shoes",
				categoryPrefabName = "UIPrefabs/Dressup_Category_Shoes", itemPrefabName = "UIPrefabs/Dressup_Item_button",
				assetCategoryTypes = new AssetCategoryType[]{AssetCategoryType.Dressup_Shoes},
				itemGrideCellVec = new Vector2(100f,150f), itemGrideSpace = Vector2.up * 20f,
				cameraPos = new Vector3(-0.42f,1.75f,5.75f), characterPos = new Vector3(0f,0f,0f), canChangeColor = false
			});

			//Nail
			mSceneUIBigCategoryGroup.Add(new TallenorUICategoryData{
				targetSceneId = GameSceneID.Nail, categoryName = "Nail_Shape",
				categoryPrefabName = "UIPrefabs/Nail_Category_Shape", itemPrefabName = "UIPrefabs/Nail_Drag_Item_Prefab",
				assetCategoryTypes = new AssetCategoryType[]{AssetCategoryType.Nail_Shape},
				itemGrideCellVec = new Vector2(164f,150f), itemGrideSpace = Vector2.up * 20f,
				cameraPos = new Vector3(0.044f,1.697f,0.285f), characterPos = Vector3.zero, canChangeColor = false
			});
			// The category name says Color but its asset type is Nail_Polish, so lookups by asset
			// type must use Nail_Polish.
			mSceneUIBigCategoryGroup.Add(new TallenorUICategoryData{
				targetSceneId = GameSceneID.Nail, categoryName = "Nail_Color",
				categoryPrefabName = "UIPrefabs/Nail_Category_Color", itemPrefabName = "UIPrefabs/Nail_Drag_Item_Prefab",
				assetCategoryTypes = new AssetCategoryType[]{AssetCategoryType.Nail_Polish},
				itemGrideCellVec = new Vector2(164f,120f), itemGrideSpace = Vector2.up * 20f,
				cameraPos = new Vector3(0.044f,1.697f,0.285f), characterPos = Vector3.zero, canChangeColor = false
			});
			mSceneUIBigCategoryGroup.Add(new TallenorUICategoryData{
				targetSceneId = GameSceneID.Nail, categoryName = "Nail_Pattern",
				categoryPrefabName = "UIPrefabs/Nail_Category_Pattern", itemPrefabName = "UIPrefabs/Nail_Drag_Item_Prefab",
				assetCategoryTypes = new AssetCategoryType[]{AssetCategoryType.Nail_Pattern},
				itemGrideCellVec = new Vector2(164f,150f), itemGrideSpace = Vector2.up * 20f,
				cameraPos = new Vector3(0.044f,1.697f,0.285f), characterPos = Vector3.zero, canChangeColor = false
			});
			// Ring and Accessories use the small drag item prefab and each has its own camera
			// position, unlike the three nail categories above, which share one.
			mSceneUIBigCategoryGroup.Add(new TallenorUICategoryData{
				targetSceneId = GameSceneID.Nail, categoryName = "Nail_Ring",
				categoryPrefabName = "UIPrefabs/Nail_Category_Ring", itemPrefabName = "UIPrefabs/Nail_Drag_SmallItem_Prefab",
				assetCategoryTypes = new AssetCategoryType[]{AssetCategoryType.Nail_Ring},
				itemGrideCellVec = new Vector2(164f,100f), itemGrideSpace = Vector2.up * 20f,
				cameraPos = new Vector3(0.055f,1.674f,0.252f), characterPos = Vector3.zero, canChangeColor = false
			});
			// Only this entry sets gridePos, shifting its grid by 26 on x.
			mSceneUIBigCategoryGroup.Add(new TallenorUICategoryData{
				targetSceneId = GameSceneID.Nail, categoryName = "Nail_Accessories",
				categoryPrefabName = "UIPrefabs/Nail_Category_Bracelet", itemPrefabName = "UIPrefabs/Nail_Drag_SmallItem_Prefab",
				assetCategoryTypes = new AssetCategoryType[]{AssetCategoryType.Nail_Accessories},
				itemGrideCellVec = new Vector2(164f,120f), itemGrideSpace = Vector2.up * 20f,
				cameraPos = new Vector3(0.032f,1.66f,0.4f), characterPos = Vector3.zero, canChangeColor = false,
				gridePos = new Vector3(26f,0f,0f)
			});

			//Makeup
			mSceneUIBigCategoryGroup.Add(new TallenorUICategoryData{
				targetSceneId = GameSceneID.MakeUp, categoryName = "Makeup_Eyebrow",
				categoryPrefabName = "UIPrefabs/Makeup_Category_EyeBrow", itemPrefabName = "UIPrefabs/Makeup_Click_Item_Prefab",
				assetCategoryTypes = new AssetCategoryType[]{AssetCategoryType.Makeup_Eyebrow},
				itemGrideCellVec = new Vector2(164f,155f), itemGrideSpace = Vector2.up * 20f,
				cameraPos = new Vector3(-0.09f,1.46f,0.59f), characterPos = Vector3.zero, canChangeColor = false
			});
			mSceneUIBigCategoryGroup.Add(new TallenorUICategoryData{
				targetSceneId = GameSceneID.MakeUp, categoryName = "Makeup_EyeShadow",
				categoryPrefabName = "UIPrefabs/Makeup_Category_EyeShadow", itemPrefabName = "UIPrefabs/Makeup_BigDrag_Item_Prefab",
				assetCategoryTypes = new AssetCategoryType[]{AssetCategoryType.Makeup_EyeShadow},
				itemGrideCellVec = new Vector2(164f,155f), itemGrideSpace = Vector2.up * 20f,
				cameraPos = new Vector3(-0.09f,1.46f,0.59f), characterPos = Vector3.zero, canChangeColor = false
			});
			// Lipstick, Lipgloss and Eyeline set itemGrideX and use tighter vertical spacing (10,
			// 3 and 0) than the 20 used by the other categories.
			mSceneUIBigCategoryGroup.Add(new TallenorUICategoryData{
				targetSceneId = GameSceneID.MakeUp, categoryName = "Makeup_Lipstick",
				categoryPrefabName = "UIPrefabs/Makeup_Category_Lipstick", itemPrefabName = "UIPrefabs/Makeup_Drag_Item_Prefab",
				assetCategoryTypes = new AssetCategoryType[]{AssetCategoryType.Makeup_Lipstick},
				itemGrideCellVec = new Vector2(164f,110f), itemGrideSpace = Vector2.up * 10f, itemGrideX = 10f,
				cameraPos = new Vector3(-0.09f,1.46f,0.59f), characterPos = Vector3.zero, canChangeColor = false
			});
			mSceneUIBigCategoryGroup.Add(new TallenorUICategoryData{
				targetSceneId = GameSceneID.MakeUp, categoryName = "Makeup_Lipgloss",
				categoryPrefabName = "UIPrefabs/Makeup_Category_Lipgloss", itemPrefabName = "UIPrefabs/Makeup_Drag_Item_Prefab",
				assetCategoryTypes = new AssetCategoryType[]{AssetCategoryType.Makeup_Lipgloss},
				itemGrideCellVec = new Vector2(164f,100f), itemGrideSpace = Vector2.up * 3f, itemGrideX = 10f,
				cameraPos = new Vector3(-0.09f,1.46f,0.59f), characterPos = Vector3.zero, canChangeColor = false
			});
			mSceneUIBigCategoryGroup.Add(new TallenorUICategoryData{
				targetSceneId = GameSceneID.MakeUp, categoryName = "Makeup_Cheek",
				categoryPrefabName = "UIPrefabs/Makeup_Category_Cheek", itemPrefabName = "UIPrefabs/Makeup_BigDrag_Item_Prefab",
				assetCategoryTypes = new AssetCategoryType[]{AssetCategoryType.Makeup_Cheek},
				itemGrideCellVec = new Vector2(164f,155f), itemGrideSpace = Vector2.up * 20f,
				cameraPos = new Vector3(-0.09f,1.46f,0.59f), characterPos = Vector3.zero, canChangeColor = false
			});
			mSceneUIBigCategoryGroup.Add(new TallenorUICategoryData{
				targetSceneId = GameSceneID.MakeUp, categoryName = "Makeup_Painting",
				categoryPrefabName = "UIPrefabs/Makeup_Category_Paintting", itemPrefabName = "UIPrefabs/Makeup_Painting_Item_Prefab",
				assetCategoryTypes = new AssetCategoryType[]{AssetCategoryType.Makeup_Painting},
				itemGrideCellVec = new Vector2(164f,155f), itemGrideSpace = Vector2.up * 20f,
				cameraPos = new Vector3(-0.09f,1.46f,0.59f), characterPos = Vector3.zero, canChangeColor = false
			});
			mSceneUIBigCategoryGroup.Add(new TallenorUICategoryData{
				targetSceneId = GameSceneID.MakeUp, categoryName = "Makeup_Eyelash",
				categoryPrefabName = "UIPrefabs/Makeup_Category_EyeLash", itemPrefabName = "UIPrefabs/Makeup_Click_Item_Prefab",
				assetCategoryTypes = new AssetCategoryType[]{AssetCategoryType.Makeup_Eyelash},
				itemGrideCellVec = new Vector2(164f,155f), itemGrideSpace = Vector2.up * 20f,
				cameraPos = new Vector3(-0.09f,1.46f,0.59f), characterPos = Vector3.zero, canChangeColor = false
			});
			mSceneUIBigCategoryGroup.Add(new TallenorUICategoryData{
				targetSceneId = GameSceneID.MakeUp, categoryName = "Makeup_Eyeline",
				categoryPrefabName = "UIPrefabs/Makeup_Category_EyeLine", itemPrefabName = "UIPrefabs/Makeup_Drag_Item_Prefab",
				assetCategoryTypes = new AssetCategoryType[]{AssetCategoryType.Makeup_Eyeline},
				itemGrideCellVec = new Vector2(164f,90f), itemGrideSpace = Vector2.up * 0f, itemGrideX = 20f,
				cameraPos = new Vector3(-0.09f,1.46f,0.59f), characterPos = Vector3.zero, canChangeColor = false
			});
			mSceneUIBigCategoryGroup.Add(new TallenorUICategoryData{
				targetSceneId = GameSceneID.MakeUp, categoryName = "Makeup_Eye",
				categoryPrefabName = "UIPrefabs/Makeup_Category_EyeColor", itemPrefabName = "UIPrefabs/Makeup_Click_Item_Prefab",
				assetCategoryTypes = new AssetCategoryType[]{AssetCategoryType.Makeup_Eye},
				itemGrideCellVec = new Vector2(164f,120f), itemGrideSpace = Vector2.up * 20f,
				cameraPos = new Vector3(-0.09f,1.46f,0.59f), characterPos = Vector3.zero, canChangeColor = false
			});

			//Spa
			mSceneUIBigCategoryGroup.Add(new TallenorUICategoryData{
				targetSceneId = GameSceneID.Spa, categoryName = "Spa_Cleanser",
				categoryPrefabName = "UIPrefabs/Spa_Category_Cleanser",
				assetCategoryTypes = new AssetCategoryType[]{AssetCategoryType.Spa_Cleanser}
			});
			mSceneUIBigCategoryGroup.Add(new TallenorUICategoryData{
				targetSceneId = GameSceneID.Spa, categoryName = "Spa_Mask",
				categoryPrefabName = "UIPrefabs/Spa_Category_Mask",
				assetCategoryTypes = new AssetCategoryType[]{AssetCategoryType.Spa_Mask}
			});
			// One UI category covers two asset types, Spa_Pimple and Spa_PimpleSwab.
			// dicNextCategoryNames sends both to the same next category.
			mSceneUIBigCategoryGroup.Add(new TallenorUICategoryData{
				targetSceneId = GameSceneID.Spa, categoryName = "Spa_Pimple",
				categoryPrefabName = "UIPrefabs/Spa_Category_Pimple",
				assetCategoryTypes = new AssetCategoryType[]{AssetCategoryType.Spa_Pimple,AssetCategoryType.Spa_PimpleSwab}
			});
			mSceneUIBigCategoryGroup.Add(new TallenorUICategoryData{
				targetSceneId = GameSceneID.Spa, categoryName = "Spa_Nosestrip",
				categoryPrefabName = "UIPrefabs/Spa_Category_Nosestrip",
				assetCategoryTypes = new AssetCategoryType[]{AssetCategoryType.Spa_Nosestrip}
			});
			mSceneUIBigCategoryGroup.Add(new TallenorUICategoryData{
				targetSceneId = GameSceneID.Spa, categoryName = "Spa_Steam",
				categoryPrefabName = "UIPrefabs/Spa_Category_Steam",
				assetCategoryTypes = new AssetCategoryType[]{AssetCategoryType.Spa_Steam}
			});
			mSceneUIBigCategoryGroup.Add(new TallenorUICategoryData{
				targetSceneId = GameSceneID.Spa, categoryName = "Spa_Pouch",
				categoryPrefabName = "UIPrefabs/Spa_Category_Pouch",
				assetCategoryTypes = new AssetCategoryType[]{AssetCategoryType.Spa_Pouch}
			});
			mSceneUIBigCategoryGroup.Add(new TallenorUICategoryData{
				targetSceneId = GameSceneID.Spa, categoryName = "Spa_Concealer",
				categoryPrefabName = "UIPrefabs/Spa_Category_Concealer",
				assetCategoryTypes = new AssetCategoryType[]{AssetCategoryType.Spa_Concealer}
			});
			mSceneUIBigCategoryGroup.Add(new TallenorUICategoryData{
				targetSceneId = GameSceneID.Spa, categoryName = "Spa_Perfume",
				categoryPrefabName = "UIPrefabs/Spa_Category_Perfume",
				assetCategoryTypes = new AssetCategoryType[]{AssetCategoryType.Spa_Perfume}
			});
		}

		/// <summary>
		/// Picks one of two camera positions. Makeup_Eyebrow, Makeup_Eye, Makeup_Eyelash and
		/// Makeup_Painting get (-0.09, 1.46, 0.59), the same as the makeup cameraPos above. Every
		/// other type, for example Makeup_Lipstick or a Dress type, gets the default (-0.07, 1.44,
		/// 0.53).
		/// </summary>
		public Vector3 GetCategoryTypeCamPos(AssetCategoryType pTargetType){
			Vector3 tCamPos = new Vector3(-0.07f, 1.44f, 0.53f);
			switch (pTargetType) {
				case AssetCategoryType.Makeup_Eyebrow:
				case AssetCategoryType.Makeup_Eye:
				case AssetCategoryType.Makeup_Eyelash:
				case AssetCategoryType.Makeup_Painting:
					tCamPos = new Vector3(-0.09f, 1.46f, 0.59f);
					break;
			}
			return tCamPos;
		}

		public bool processNewCategoryItem;
		public TallenorUICategoryData lastSceneUICategoryData;

		/// <summary>
		/// Static, so a single dictionary is shared by every GameData instance and survives a new
		/// instance being built. It holds at most one entry per category type.
		/// </summary>
		static Dictionary<AssetCategoryType,TallenorAssetData> listRecordMakupItemData = new Dictionary<AssetCategoryType, TallenorAssetData>();

		/// <summary>
		/// Removing before adding replaces the earlier record, so the latest data for a type wins.
		/// Dictionary.Add alone would throw ArgumentException on the repeated key.
		/// </summary>
		public void AddRecordMakupItemData(AssetCategoryType pType,TallenorAssetData pData){
			if(listRecordMakupItemData.ContainsKey(pType)){
				listRecordMakupItemData.Remove(pType);
			}
			listRecordMakupItemData.Add(pType,pData);
		}

		/// <summary>
		/// Removes by type only. pData is not compared, so whatever is recorded for that type is
		/// dropped.
		/// </summary>
		public void RemoveRecordMakupItemData(AssetCategoryType pType,TallenorAssetData pData){
			if(listRecordMakupItemData.ContainsKey(pType)){
				listRecordMakupItemData.Remove(pType);
			}
		}

		public string lastPaintingData{
			get;
			set;
		}

		List<string> listRvGetButtonDatas;
		/// <summary>
		/// Keeps each id at most once: a repeated id leaves the list unchanged. Contains is a
		/// linear scan.
		/// </summary>
		public void AddRvGetButtonDatas(string pTargetId){
			if(listRvGetButtonDatas.Contains(pTargetId)){
				return;
			}
			listRvGetButtonDatas.Add(pTargetId);
		}

		/// <summary>
		/// True once AddRvGetButtonDatas has stored the id. The list is never emptied in this
		/// class.
		/// </summary>
		public bool GetExistRvButtonData(string pTargetId){
			return listRvGetButtonDatas.Contains(pTargetId);
		}

		#endregion

		#region CoverShoot
		/// <summary>
		/// These three injected signals are null until injection. The CurSelectCoverIndex and
		/// CurSelectPhotoIndex setters and setCoverPhotoAttribute would throw
		/// NullReferenceException if called earlier.
		/// </summary>
		[Inject]
		public SelectCoverChangeSignal mSelectCoverChangeSingnal
		{
			get;
			set;
		}

		[Inject]
		public SelectPhotoChangeSignal mSelectPhotoChangeSingnal
		{
			get;
			set;
		}

		[Inject]
		public PhotoSpriteChangeSingnal mPhotoSpriteChangeSingnal
		{
			get;
			set;
		}

		private CoverIndex mCurSelectCoverIndex;

		private PhotoIndex mCurSelectPhotoIndex;

		//封面着色器路径
		private Dictionary<CoverIndex,string> mCoverName;

		//相片
		private Dictionary<PhotoIndex,CoverPhotoAttribute> mPhotos;

		/// <summary>
		/// A second name per cover, keyed exactly like mCoverName and read by
		/// getCurSelectCoverFlurryName.
		/// </summary>
		private Dictionary<CoverIndex,string> mCoverShootFlurryName;

		//***封面拍摄界面的初始化*****
		public void initCoverShootData(){
			// Starts with cover Visionplay_ID and photo None. Assigning the fields directly means
			// no selection signal is dispatched during construction.
			mCurSelectCoverIndex = CoverIndex.Visionplay_ID;
			mCurSelectPhotoIndex = PhotoIndex.None;
			loadCoverShootData ();

			// All three cover indices get a path. getCurSelectCover indexes without a check, so a
			// CoverIndex missing here would throw KeyNotFoundException.
			mCoverName = new Dictionary<CoverIndex, string>();
			mCoverName.Add(CoverIndex.Visionplay_ID,"CoverShoot/photo_cover1");
			mCoverName.Add(CoverIndex.Ella_ID,"CoverShoot/photo_cover2");
			mCoverName.Add(CoverIndex.TallenorBook_ID,"CoverShoot/photo_cover3");

			mCoverShootFlurryName = new Dictionary<CoverIndex, string>();
			mCoverShootFlurryName.Add (CoverIndex.Visionplay_ID,"Black_Magazine");
			mCoverShootFlurryName.Add (CoverIndex.Ella_ID,"Pink_Magazine");
			mCoverShootFlurryName.Add (CoverIndex.TallenorBook_ID,"Blue_Magazine");

			// One attribute object per photo slot, built with its own index. PhotoIndex.None has
			// no entry.
			mPhotos = new Dictionary<PhotoIndex, CoverPhotoAttribute>();
			CoverPhotoAttribute tPhotoAttribute0 = new CoverPhotoAttribute(PhotoIndex.Photo0_ID);
			mPhotos.Add(PhotoIndex.Photo0_ID,tPhotoAttribute0);
			CoverPhotoAttribute tPhotoAttribute1 = new CoverPhotoAttribute(PhotoIndex.Photo1_ID);
			mPhotos.Add(PhotoIndex.Photo1_ID,tPhotoAttribute1);
			CoverPhotoAttribute tPhotoAttribute2 = new CoverPhotoAttribute(PhotoIndex.Photo2_ID);
			mPhotos.Add(PhotoIndex.Photo2_ID,tPhotoAttribute2);
		}

		public void loadCoverShootData(){
		}

		private void saveCurSelectCoverIndex(){
		}

		// 当前所选择的封面
		public CoverIndex CurSelectCoverIndex{
			get{ return mCurSelectCoverIndex;}
			// Dispatches on every assignment, even when the value is unchanged, so listeners run
			// each time.
			set { 
				this.mCurSelectCoverIndex = value;
				saveCurSelectCoverIndex ();
				mSelectCoverChangeSingnal.Dispatch(mCurSelectCoverIndex);
			}
		}

		//当前所选择的图片
		public PhotoIndex CurSelectPhotoIndex{
			get{ return mCurSelectPhotoIndex;}
			// Like the cover setter, dispatches on every assignment. Setting None is allowed here,
			// but the photo getters below then throw.
			set { 
				mCurSelectPhotoIndex = value;
				saveCurSelectPhotoIndex ();
				mSelectPhotoChangeSingnal.Dispatch (mCurSelectPhotoIndex);
			}
		}

		private void saveCurSelectPhotoIndex(){
		}

		// 获取当前封面着色器路径
		public string getCurSelectCover()
		{
			// Direct indexer. The initial and reset cover, Visionplay_ID, is always mapped.
			return mCoverName[mCurSelectCoverIndex];
		}

		public string getCurSelectCoverFlurryName(){
			return mCoverShootFlurryName [mCurSelectCoverIndex];
		}

		public void setPhotoName(PhotoIndex pPhotoIndex,string pName)
		{

		}

		/// <summary>
		/// Updates the stored attribute first, then dispatches the index and new sprite so
		/// listeners read the new values. Throws KeyNotFoundException for an index without an
		/// entry, such as None.
		/// </summary>
		public void setCoverPhotoAttribute(PhotoIndex pPhotoIndex,Sprite pPhotoSprite,string pPhotoPath){
			mPhotos [pPhotoIndex].setAttribute (pPhotoIndex, pPhotoSprite, pPhotoPath);
			mPhotoSpriteChangeSingnal.Dispatch (pPhotoIndex, pPhotoSprite);
		}

		/// <summary>
		/// mCurSelectPhotoIndex starts as None, which has no entry in mPhotos. Calling this or
		/// getCurPhotoPath before a photo is selected or reset throws KeyNotFoundException.
		/// </summary>
		public Sprite getCurPhotoSprite(){
			return getPhotoSprite (mCurSelectPhotoIndex);
		}

		public Sprite getPhotoSprite(PhotoIndex pPhotoIndex){
			return mPhotos [pPhotoIndex].PhotoSprite;
		}

		public string getCurPhotoPath(){
			return mPhotos [mCurSelectPhotoIndex].PhotoPath;
		}

		/// <summary>
		/// Writes the fields directly, so unlike the property setters it dispatches no signal. The
		/// photo becomes Photo0_ID here, whereas initCoverShootData starts with None.
		/// </summary>
		public void resetCoverPhotoAttribute(){
			mCurSelectPhotoIndex = PhotoIndex.Photo0_ID;
			mCurSelectCoverIndex = CoverIndex.Visionplay_ID;

			mPhotos[PhotoIndex.Photo0_ID].resetAttribute();
			mPhotos[PhotoIndex.Photo1_ID].resetAttribute();
			mPhotos[PhotoIndex.Photo2_ID].resetAttribute();
		}
		#endregion

		[Inject]
		public GameRecordStateModel recordStateModel 
		{ 
			get; 
			set; 
		}

		public bool AppIsNewInstalled
		{ 
			get;
			set;
		}

		public int clickNumVbutton;

		EnteySceneClickType mClickEnteySceneType;
		public EnteySceneClickType ClickEnteySceneType{
			get{ 
				return mClickEnteySceneType;
			}
			set{
				mClickEnteySceneType = value;
			}
		}

		public GameSceneID currentSceneId
		{
			get;
			set;
		}

		public GameSceneID lastSceneId
		{ 
			get;
			set;
		}

		Dictionary<GameSceneID,string> targetSceneName;
		void InitSceneData(){
			#region sceneName
			// Scene ids to scene name strings. Some differ from the enum name: Dress becomes
			// "Dressup" and PaintPage becomes "PaintGame".
			targetSceneName = new Dictionary<GameSceneID, string> ();
			targetSceneName.Add (GameSceneID.CoverPage, "CoverPage");
			targetSceneName.Add (GameSceneID.Map, "Map");
			targetSceneName.Add (GameSceneID.Dress, "Dressup");
			targetSceneName.Add (GameSceneID.MakeUp, "MakeUp");
			targetSceneName.Add (GameSceneID.Spa, "Spa");
			targetSceneName.Add (GameSceneID.PhotoStudio, "PhotoStudio");
			targetSceneName.Add (GameSceneID.Party, "Party");
			targetSceneName.Add (GameSceneID.Home, "Home");
			targetSceneName.Add (GameSceneID.Pillow_Fight, "Pillow_Fight");
			targetSceneName.Add (GameSceneID.Nail, "Nail");
			targetSceneName.Add (GameSceneID.PaintPage,"PaintGame");
			targetSceneName.Add (GameSceneID.CoverShoot,"CoverShoot");
			#endregion
		}

		public string GetSceneName(GameSceneID pTargetSceneId){
			// Returns string.Empty for any GameSceneID not listed above rather than throwing.
			return targetSceneName.ContainsKey (pTargetSceneId) ? targetSceneName [pTargetSceneId] : string.Empty;
		}

		#region products
		/// <summary>
		/// Three tables: product ids to id strings, scene ids to the product that unlocks them, and
		/// product ids to price strings.
		/// </summary>
		Dictionary<GameProductId,string> dicGameProductIds;
		Dictionary<GameSceneID,GameProductId> sceneIdMappingProductId;
		Dictionary<GameProductId,string> dicGameProductPrices;

		void InitProductsData(){
			//bundleIdentifier mapping productId
			dicGameProductIds = new Dictionary<GameProductId, string>();
			// One id string per GameProductId. FullVersion and NoAds have no scene mapping below.
			dicGameProductIds.Add(GameProductId.DressupItem,"com.zenmenia.girlspjparty.allitems");
			dicGameProductIds.Add(GameProductId.Party,"com.zenmenia.girlspjparty.party");
			dicGameProductIds.Add(GameProductId.FullVersion,"com.zenmenia.girlspjparty.fullversion");
			dicGameProductIds.Add(GameProductId.Pillow,"com.zenmenia.girlspjparty.pillow");
			dicGameProductIds.Add(GameProductId.NoAds,"com.zenmenia.girlspjparty.noads");
			dicGameProductIds.Add(GameProductId.Photo,"com.zenmenia.girlspjparty.photo");
			dicGameProductIds.Add(GameProductId.Spa,"com.zenmenia.girlspjparty.spa");

			//products price
			dicGameProductPrices = new Dictionary<GameProductId, string>();

			//scene mapping products
			sceneIdMappingProductId = new Dictionary<GameSceneID, GameProductId>();
			// Dress, MakeUp, Nail and PaintPage all map to DressupItem. Pillow_Fight, PhotoStudio,
			// Party and Spa each have their own product.
			sceneIdMappingProductId.Add(GameSceneID.Pillow_Fight,GameProductId.Pillow);
			sceneIdMappingProductId.Add(GameSceneID.PhotoStudio,GameProductId.Photo);
			sceneIdMappingProductId.Add(GameSceneID.Party,GameProductId.Party);
			sceneIdMappingProductId.Add(GameSceneID.Spa,GameProductId.Spa);
			sceneIdMappingProductId.Add(GameSceneID.Dress,GameProductId.DressupItem);
			sceneIdMappingProductId.Add(GameSceneID.MakeUp,GameProductId.DressupItem);
			sceneIdMappingProductId.Add(GameSceneID.Nail,GameProductId.DressupItem);
			sceneIdMappingProductId.Add(GameSceneID.PaintPage,GameProductId.DressupItem);
		}

		/// <summary>
		/// Scenes without a mapping fall back to NoAds. For example, Map or Home returns NoAds,
		/// while Nail returns DressupItem.
		/// </summary>
		public GameProductId SceneMiniStoreMappingProduct(GameSceneID pId){
			if(sceneIdMappingProductId.ContainsKey(pId)){
				return sceneIdMappingProductId [pId];
			}else{
				return GameProductId.NoAds;
			}
		}

		public string GetProductBundleIdentifier(GameProductId productId)
		{
			string tProductId;
			// TryGetValue does one lookup and leaves tProductId null on a miss. The else branch
			// returns string.Empty instead.
			if(dicGameProductIds.TryGetValue(productId,out tProductId)){
				return tProductId;
			}else{
				return string.Empty;
			}
		}
			
		//get all data
		public Dictionary<GameProductId,string> GetGameProductIdsDic{
			// Returns the live dictionary, not a copy, so a caller's changes alter what
			// GetProductBundleIdentifier returns.
			get{
				return dicGameProductIds;
			}
		}

		public string GetProductPrice(GameProductId productId)
		{
			string tProductPrice;
			// Empty until AddProductPrice has stored a price for the product. The price table
			// starts with no entries.
			if(dicGameProductPrices.TryGetValue(productId,out tProductPrice)){
				return tProductPrice;
			}else{
				return string.Empty;
			}
		}

		/// <summary>
		/// The first price stored for a product stays. Later calls with another price for the same
		/// product are ignored.
		/// </summary>
		public void AddProductPrice(GameProductId productId,string productPrice){
			if(dicGameProductPrices.ContainsKey(productId)){
				return;
			}
			dicGameProductPrices.Add(productId,productPrice);
		}
		#endregion

		#region Dress
		void InitDressCodesData(){
			// Each DressCode pairs a master style with the deputy styles it may combine with. The
			// same name can be a master in one entry and a deputy in others, for example
			// "Elegant".
			mDressCodes = new DressCode[]{
				new DressCode("BlackTie",new string[]{"Elegant","Floral","Romantic","Lace"}),
				new DressCode("Cocktail",new string[]{"Floral","Vintage","Lace","Metallic"}),
				new DressCode("RedCarpet",new string[]{"Elegant","Floral","Romantic","Lace"}),
				new DressCode("AttheOffice",new string[]{"Elegant","Vintage","PolkaDots"}),
				new DressCode("Streetwear",new string[]{"Floral","Vintage","Nautical","Boho","Sporty","Beachy","Lace","Leopard","Denim","PolkaDots","Prints","Neutral"}),
				new DressCode("Punk",new string[]{"Leather","Metallic","Neutral"}),
				new DressCode("Elegant",new string[]{"AttheOffice","Floral","Romantic","Vintage"}),
				new DressCode("Floral",new string[]{"Streetwear","Elegant","Romantic","Vintage","Beachy"}),
				new DressCode("Romantic",new string[]{"Elegant","Floral"}),
				new DressCode("Vintage",new string[]{"AttheOffice","Streetwear","Elegant","Floral","Nautical","Boho","Lace","PolkaDots","Prints"}),
			};
		}
		//***Dress*****
		private DressCode[] mDressCodes;
		/// <summary>
		/// Raw style names, null until RandromPropertys runs or the default setters assign them.
		/// </summary>
		private string mCurMasterProperty;
		private string mCurDeputyProperty;

		// 随机时装属性
		public void RandromPropertys()
		{
			//同一主题属性下的副属性
			int tCurIndex = UnityEngine.Random.Range(0, mDressCodes.Length);
			// Master and deputy always come from the same DressCode. Random.Range with ints
			// excludes the upper bound, so each of the 10 entries is equally likely.
			mCurMasterProperty = mDressCodes[tCurIndex].getMasterProperty();
			mCurDeputyProperty = mDressCodes[tCurIndex].randromDeputyProperty();
		}

		public string CurMasterProperty
		{
			// Builds a localization key from the lowercased raw name, for example "AttheOffice"
			// becomes "txt_dress_style_attheoffice". Throws NullReferenceException if no master
			// style has been set yet.
			get { return GameLocalization.Get("txt_dress_style_" + mCurMasterProperty.ToLower()); }
		}

		public string CurDeputyProperty
		{
			// Same key scheme for the deputy style, with the same null precondition.
			get { return GameLocalization.Get("txt_dress_style_" + mCurDeputyProperty.ToLower()); }
		}

		public string CurDefaultMasterProperty
		{
			// Raw, unlocalized name. Setting it changes the key that CurMasterProperty localizes.
			get { return mCurMasterProperty; }
			set { mCurMasterProperty = value; }
		}

		public string CurDefaultDeputyProperty
		{
			get { return mCurDeputyProperty; }
			set { mCurDeputyProperty = value; }
		}
		#endregion

		#region phoneMessageRelated 
		PhoneMsgType _CurMsg;
		void InitMesssageData(){
			_CurMsg = PhoneMsgType.None;
		}

		/// <summary>
		/// Gets a value indicating whether this instance has msg.
		/// </summary>
		/// <value><c>true</c> if this instance has msg; otherwise, <c>false</c>.</value>
		public bool hasMsg{
			// True for any message other than None. Reading it does not consume the message,
			// unlike useCurMsg.
			get{ 
				if (_CurMsg == PhoneMsgType.None) {
					return false;
				} else {
					return true;
				}
			}
		}

		/// <summary>
		/// Gets or sets the current message.
		/// </summary>
		/// <value>The current message.</value>
		/// 
		///消息比较特殊
		///100－199 是女孩对话
		///101/102是瞬时消息 用于提示完成度
		///200-599  是引导以及各个地方的 提示 
		///设置过程中，采用按顺序取最后这条消息，最长这条消息是不同id都可以取 
		public PhoneMsgType curMsg{
			get { return _CurMsg; }
			set {
				// Mathf.Clamp(x,100,199)==x is a range test. If both the new and pending values
				// are in 100–199, the new one replaces it even when lower: pending 150, new 120
				// gives 120. Otherwise the new value is kept only if it is not lower. Pending 120,
				// new 300 gives 300. Pending 300, new 250 keeps 300. Pending 300, new 120 also
				// keeps 300, because only the new value is in range.
				if (Mathf.Clamp ((int)value, 100, 199) == (int)value && Mathf.Clamp ((int)_CurMsg, 100, 199) == (int)_CurMsg) {
					_CurMsg = value;
				} else if ((int)_CurMsg <= (int)value) {
					_CurMsg = value;
				}
			}
		}

		/// <summary>
		/// Uses the current message.
		/// </summary>
		/// <value>The use current message.</value>
		public PhoneMsgType useCurMsg{
			// The getter has a side effect: it returns the pending message and resets it to None.
			// A second read, or one from a debugger watch, returns None.
			get { 
				PhoneMsgType tOldType = _CurMsg;
				_CurMsg = PhoneMsgType.None;
				return tOldType;
			}
		}
		#endregion

		#region NailRelated
		// 美甲戒指模型字典
		private Dictionary<string,string> mNailRingModels;
		/// <summary>
		/// Maps the five nail collider names to the per-finger asset types Nail_Nail_1 to
		/// Nail_Nail_5.
		/// </summary>
		private Dictionary<string,AssetCategoryType> mNailNailCategoryTypes;
		/// <summary>
		/// Flat array of 6 shapes × 5 fingers = 30 models, stored at index shape * 5 + finger.
		/// </summary>
		private NailModel[] mNailnailModels;
		private string mCurAccessoriesId;
		/// <summary>
		/// Current selections per finger. Ring ids are keyed by ring collider names; shape, polish
		/// and pattern ids are keyed by nail collider names.
		/// </summary>
		private Dictionary<string,string> mCurRingIds;
		private Dictionary<string,string> mCurShapeIds;
		private Dictionary<string,string> mCurPolishIds;
		private Dictionary<string,string> mCurPatternIds;

		private const string Nail_Ring_001 = "nail_ring_item_001";
		private const string Nail_Ring_002 = "nail_ring_item_002";
		private const string Nail_Ring_003 = "nail_ring_item_003";
		private const string Nail_Ring_004 = "nail_ring_item_004";
		private const string Nail_Ring_005 = "nail_ring_item_005";
		private const string Nail_Ring_006 = "nail_ring_item_006";
		private const string Nail_Ring_007 = "nail_ring_item_007";
		private const string Nail_Ring_008 = "nail_ring_item_008";
		private const string Nail_Ring_009 = "nail_ring_item_009";
		private const string Nail_Ring_010 = "nail_ring_item_010";
		private const string Nail_Ring_011 = "nail_ring_item_011";
		private const string Nail_Ring_012 = "nail_ring_item_012";

		private const string Nail_Nail_001 = "nail_nailshape_item_001";
		private const string Nail_Nail_002 = "nail_nailshape_item_002";
		private const string Nail_Nail_003 = "nail_nailshape_item_003";
		private const string Nail_Nail_004 = "nail_nailshape_item_004";
		private const string Nail_Nail_005 = "nail_nailshape_item_005";
		private const string Nail_Nail_006 = "nail_nailshape_item_006";

		/// <summary>
		/// Nail collider names, used as keys for shape, polish, pattern and category type lookups.
		/// </summary>
		private const string Nail_Finger_001 = "nail_collider01";
		private const string Nail_Finger_002 = "nail_collider02";
		private const string Nail_Finger_003 = "nail_collider03";
		private const string Nail_Finger_004 = "nail_collider04";
		private const string Nail_Finger_005 = "nail_collider05";


		/// <summary>
		/// Ring collider names, used only as keys of mCurRingIds.
		/// </summary>
		private const string Nail_RingFinger_001 = "ring_collider01";
		private const string Nail_RingFinger_002 = "ring_collider02";
		private const string Nail_RingFinger_003 = "ring_collider03";
		private const string Nail_RingFinger_004 = "ring_collider04";
		private const string Nail_RingFinger_005 = "ring_collider05";

		/// <summary>
		/// Thirty model ids, one per shape and finger pair in the order the grid below consumes
		/// them.
		/// </summary>
		private const string Nail_Nail_Model_Path_001 = "nail_nail_item_001";
		private const string Nail_Nail_Model_Path_002 = "nail_nail_item_002";
		private const string Nail_Nail_Model_Path_003 = "nail_nail_item_003";
		private const string Nail_Nail_Model_Path_004 = "nail_nail_item_004";
		private const string Nail_Nail_Model_Path_005 = "nail_nail_item_005";
		private const string Nail_Nail_Model_Path_006 = "nail_nail_item_006";
		private const string Nail_Nail_Model_Path_007 = "nail_nail_item_007";
		private const string Nail_Nail_Model_Path_008 = "nail_nail_item_008";
		private const string Nail_Nail_Model_Path_009 = "nail_nail_item_009";
		private const string Nail_Nail_Model_Path_010 = "nail_nail_item_010";
		private const string Nail_Nail_Model_Path_011 = "nail_nail_item_011";
		private const string Nail_Nail_Model_Path_012 = "nail_nail_item_012";
		private const string Nail_Nail_Model_Path_013 = "nail_nail_item_013";
		private const string Nail_Nail_Model_Path_014 = "nail_nail_item_014";
		private const string Nail_Nail_Model_Path_015 = "nail_nail_item_015";
		private const string Nail_Nail_Model_Path_016 = "nail_nail_item_016";
		private const string Nail_Nail_Model_Path_017 = "nail_nail_item_017";
		private const string Nail_Nail_Model_Path_018 = "nail_nail_item_018";
		private const string Nail_Nail_Model_Path_019 = "nail_nail_item_019";
		private const string Nail_Nail_Model_Path_020 = "nail_nail_item_020";
		private const string Nail_Nail_Model_Path_021 = "nail_nail_item_021";
		private const string Nail_Nail_Model_Path_022 = "nail_nail_item_022";
		private const string Nail_Nail_Model_Path_023 = "nail_nail_item_023";
		private const string Nail_Nail_Model_Path_024 = "nail_nail_item_024";
		private const string Nail_Nail_Model_Path_025 = "nail_nail_item_025";
		private const string Nail_Nail_Model_Path_026 = "nail_nail_item_026";
		private const string Nail_Nail_Model_Path_027 = "nail_nail_item_027";
		private const string Nail_Nail_Model_Path_028 = "nail_nail_item_028";
		private const string Nail_Nail_Model_Path_029 = "nail_nail_item_029";
		private const string Nail_Nail_Model_Path_030 = "nail_nail_item_030";

		private void InitNailData(){
			// 初始化Ring模型
			mNailRingModels = new Dictionary<string, string>();
			// Twelve ring ids, each mapped to a model path. The default "nail_ring_item_000" used
			// in initNailIds is not among them.
			mNailRingModels.Add(Nail_Ring_001, "Nail/Ring/models/ring_001");
			mNailRingModels.Add(Nail_Ring_002, "Nail/Ring/models/ring_002");
			mNailRingModels.Add(Nail_Ring_003, "Nail/Ring/models/ring_003");
			mNailRingModels.Add(Nail_Ring_004, "Nail/Ring/models/ring_004");
			mNailRingModels.Add(Nail_Ring_005, "Nail/Ring/models/ring_005");
			mNailRingModels.Add(Nail_Ring_006, "Nail/Ring/models/ring_006");
			mNailRingModels.Add(Nail_Ring_007, "Nail/Ring/models/ring_007");
			mNailRingModels.Add(Nail_Ring_008, "Nail/Ring/models/ring_008");
			mNailRingModels.Add(Nail_Ring_009, "Nail/Ring/models/ring_009");
			mNailRingModels.Add(Nail_Ring_010, "Nail/Ring/models/ring_010");
			mNailRingModels.Add(Nail_Ring_011, "Nail/Ring/models/ring_011");
			mNailRingModels.Add(Nail_Ring_012, "Nail/Ring/models/ring_012");

			// 初始化指甲categorytype
			mNailNailCategoryTypes = new Dictionary<string, AssetCategoryType>();
			mNailNailCategoryTypes.Add(Nail_Finger_001,AssetCategoryType.Nail_Nail_1);
			mNailNailCategoryTypes.Add(Nail_Finger_002,AssetCategoryType.Nail_Nail_2);
			mNailNailCategoryTypes.Add(Nail_Finger_003,AssetCategoryType.Nail_Nail_3);
			mNailNailCategoryTypes.Add(Nail_Finger_004,AssetCategoryType.Nail_Nail_4);
			mNailNailCategoryTypes.Add(Nail_Finger_005,AssetCategoryType.Nail_Nail_5);

			// 初始化指甲模型
			string[] tNailNailIds = new string[6] {Nail_Nail_001,Nail_Nail_002,Nail_Nail_003,Nail_Nail_004,Nail_Nail_005,Nail_Nail_006};
			string[] tNailFingerIds = new string[5] {Nail_Finger_001,Nail_Finger_002,Nail_Finger_003,Nail_Finger_004,Nail_Finger_005};
			string[] tNailModelPaths = new string[30] {Nail_Nail_Model_Path_001,Nail_Nail_Model_Path_002,Nail_Nail_Model_Path_003,Nail_Nail_Model_Path_004,Nail_Nail_Model_Path_005,Nail_Nail_Model_Path_006,Nail_Nail_Model_Path_007,Nail_Nail_Model_Path_008,Nail_Nail_Model_Path_009,
				Nail_Nail_Model_Path_010,Nail_Nail_Model_Path_011,Nail_Nail_Model_Path_012,Nail_Nail_Model_Path_013,Nail_Nail_Model_Path_014,Nail_Nail_Model_Path_015,Nail_Nail_Model_Path_016,Nail_Nail_Model_Path_017,Nail_Nail_Model_Path_018,Nail_Nail_Model_Path_019,Nail_Nail_Model_Path_020,
				Nail_Nail_Model_Path_021,Nail_Nail_Model_Path_022,Nail_Nail_Model_Path_023,Nail_Nail_Model_Path_024,Nail_Nail_Model_Path_025,Nail_Nail_Model_Path_026,Nail_Nail_Model_Path_027,Nail_Nail_Model_Path_028,Nail_Nail_Model_Path_029,Nail_Nail_Model_Path_030};
			// The array is sized from the two id arrays, so tNailModelPaths must hold exactly
			// their product (6 × 5 = 30) entries in row order.
			mNailnailModels = new NailModel[tNailNailIds.Length * tNailFingerIds.Length];
			for(int i = 0;i < tNailNailIds.Length; i++){
				for(int j = 0;j < tNailFingerIds.Length; j++){
					NailModel tNailModle = new NailModel();
					// Row i is the shape, column j is the finger. For example, shape
					// "nail_nailshape_item_002" (i = 1) on "nail_collider03" (j = 2) uses index 1
					// * 5 + 2 = 7, which is "nail_nail_item_008".
					tNailModle.init(tNailNailIds[i],tNailFingerIds[j],tNailModelPaths[i * tNailFingerIds.Length + j]);
					mNailnailModels[i * tNailFingerIds.Length + j] = tNailModle;
				}
			}

			// 初始化所有选中数据
			initNailIds ();
		}

		/// <summary>
		/// Public and callable again to restore every default. It replaces each dictionary with a
		/// new one, so references held elsewhere keep the old contents.
		/// </summary>
		public void initNailIds(){
			this.mCurAccessoriesId = "nail_accessories_item_000";

			this.mCurRingIds = new Dictionary<string, string> ();
			this.mCurRingIds.Add (Nail_RingFinger_001,"nail_ring_item_000");
			this.mCurRingIds.Add (Nail_RingFinger_002,"nail_ring_item_000");
			this.mCurRingIds.Add (Nail_RingFinger_003,"nail_ring_item_000");
			this.mCurRingIds.Add (Nail_RingFinger_004,"nail_ring_item_000");
			this.mCurRingIds.Add (Nail_RingFinger_005,"nail_ring_item_000");

			this.mCurShapeIds = new Dictionary<string, string> ();
			// Default shapes are model paths 001–005, which is row 0 of the grid (shape 001 on
			// fingers 01–05). The stored values are model path ids, not nailshape ids.
			this.mCurShapeIds.Add (Nail_Finger_001,Nail_Nail_Model_Path_001);
			this.mCurShapeIds.Add (Nail_Finger_002,Nail_Nail_Model_Path_002);
			this.mCurShapeIds.Add (Nail_Finger_003,Nail_Nail_Model_Path_003);
			this.mCurShapeIds.Add (Nail_Finger_004,Nail_Nail_Model_Path_004);
			this.mCurShapeIds.Add (Nail_Finger_005,Nail_Nail_Model_Path_005);

			this.mCurPolishIds = new Dictionary<string, string> ();
			this.mCurPolishIds.Add (Nail_Finger_001,"nail_nailpolish_item_001");
			this.mCurPolishIds.Add (Nail_Finger_002,"nail_nailpolish_item_001");
			this.mCurPolishIds.Add (Nail_Finger_003,"nail_nailpolish_item_001");
			this.mCurPolishIds.Add (Nail_Finger_004,"nail_nailpolish_item_001");
			this.mCurPolishIds.Add (Nail_Finger_005,"nail_nailpolish_item_001");

			this.mCurPatternIds = new Dictionary<string, string> ();
			this.mCurPatternIds.Add (Nail_Finger_001,"nail_nailpattern_item_000");
			this.mCurPatternIds.Add (Nail_Finger_002,"nail_nailpattern_item_000");
			this.mCurPatternIds.Add (Nail_Finger_003,"nail_nailpattern_item_000");
			this.mCurPatternIds.Add (Nail_Finger_004,"nail_nailpattern_item_000");
			this.mCurPatternIds.Add (Nail_Finger_005,"nail_nailpattern_item_000");
		}

		public string CurAccessoriesId{
			get{ return mCurAccessoriesId;}
			set{ mCurAccessoriesId = value;}
		}

		// 获取当前戒指的id
		public string getCurRingId(string pName)
		{
			// string.Empty for an unknown ring collider name. Each known name starts at
			// "nail_ring_item_000".
			if (mCurRingIds.ContainsKey (pName)) {
				return mCurRingIds [pName];
			} else {
				return string.Empty;
			}
		}

		// 设置当前戒指的id
		public void setCurRingId(string pName,string pId)
		{
			// Indexer assignment adds the key when missing, so an unknown name creates a new entry
			// instead of throwing. The other setters behave the same way.
			mCurRingIds [pName] = pId;
		}

		// 获取当前指甲类型的id
		public string getCurShapeId(string pName)
		{
			// string.Empty for names other than the five nail collider names.
			if (mCurShapeIds.ContainsKey (pName)) {
				return mCurShapeIds [pName];
			} else {
				return string.Empty;
			}
		}

		// 设置当前指甲类型的id
		public void setCurShapeId(string pName,string pId)
		{
			mCurShapeIds [pName] = pId;
		}

		// 获取当前指甲颜色的id
		public string getCurPolishId(string pName)
		{
			if (mCurPolishIds.ContainsKey (pName)) {
				return mCurPolishIds [pName];
			} else {
				return string.Empty;
			}
		}

		// 设置当前指甲颜色的id
		public void setCurPolishId(string pName,string pId)
		{
			mCurPolishIds [pName] = pId;
		}

		// 获取当前指甲图案的id
		public string getCurPatternId(string pName)
		{
			if (mCurPatternIds.ContainsKey (pName)) {
				return mCurPatternIds [pName];
			} else {
				return string.Empty;
			}
		}

		// 设置当前指甲图案的id
		public void setCurPatternId(string pName,string pId)
		{
			mCurPatternIds [pName] = pId;
		}

		// 获取戒指的模型
		public string getNailRingModel(string pId)
		{
			// Direct indexer. An id not in mNailRingModels, including the default
			// "nail_ring_item_000", throws KeyNotFoundException.
			return mNailRingModels [pId];
		}

		// 获取指甲的AssetCategoryType
		public AssetCategoryType getNailNailCategoryType(string pFingerId)
		{
			// Throws KeyNotFoundException for anything other than the five nail collider names.
			return mNailNailCategoryTypes [pFingerId];
		}

		// 获取指甲的模型
		public string getNailNailModel(string pId,string pFingerId)
		{
			// Linear scan of all 30 models matching both ids. For example,
			// ("nail_nailshape_item_006", "nail_collider05") finds index 29, "nail_nail_item_030".
			foreach (NailModel tNailModel in mNailnailModels) {
				if (tNailModel.NailAssetItemId == pId && tNailModel.NailFingerId == pFingerId)
					return tNailModel.NailModelPath;
			}
			// With no match, returns the first model's path, "nail_nail_item_001", instead of
			// throwing.
			return mNailnailModels [0].NailModelPath;
		}
		#endregion

		#region PartyRelated
		private void InitPartyData()
		{
			// ResetPartyData later replaces this list with a new one.
			listDesignStageData = new List<string> ();
		}

		/// <summary>
		/// Sets curTimeRecord five seconds past Time.time, the scaled seconds since the game
		/// started, then hides the category tip. The signal comes from a field initializer, so it
		/// exists even before injection.
		/// </summary>
		public void AddPartyIdleTime(){
			//in game timeSynce with Unity isPlay time
			curTimeRecord = Time.time + 5f;

			hidePartyCategoryTipSignal.Dispatch ();
		}

		// 重置部分数据
		public void ResetPartyData()
		{	
			// Assigns new lists rather than clearing the old ones, so code still holding the old
			// references keeps their contents.
			alreadyFinishedCategoryList = new List<string>();
			listDesignStageData = new List<string>();
			curClickedItemNum = 0;
		}
		#endregion

		#region PhotoStudioRelated
		private void InitPhotoStudioData()
		{
		}

		public int PhotoStudioCenterImageIndex{
			get;
			set;
		}
		#endregion

		#region fightPillow
		private void InitPillowFightData()
		{
		    // The 28 entries include repeats that weight the random pick. Each "game_item_01_x_yy"
		    // appears once (1/28), while "game_item_02" to "game_item_05" appear four times each
		    // (4/28, or 1/7 apiece).
		    mPillows = new string[] { "game_item_01_1_01", "game_item_01_1_02", "game_item_01_1_03", "game_item_01_1_04","game_item_01_2_01", "game_item_01_2_02", "game_item_01_2_03", "game_item_01_2_04","game_item_01_3_01", "game_item_01_3_02", "game_item_01_3_03", "game_item_01_3_04","game_item_02", "game_item_02", "game_item_02", "game_item_02","game_item_03", "game_item_03", "game_item_03", "game_item_03","game_item_04", "game_item_04", "game_item_04", "game_item_04","game_item_05", "game_item_05", "game_item_05", "game_item_05" };

			// Effect name returned by DizzyEffect. This class only assigns it here.
			mDizzyEffect = "effect_dizzy@star_rotate_01";

			mPillowFightResult = false;
		}

		private string[] mPillows;

		private bool mPillowFightResult;

		//for Ai 
		public bool PillowFightResult{
			get { return mPillowFightResult; }
			set{ mPillowFightResult = value;}
		}

		private string mDizzyEffect;

		public string DizzyEffect{
			get{return mDizzyEffect; }
		}

		bool mPlayerHide;

		public bool PlayerHide{
			get{ return mPlayerHide; }
			set{ mPlayerHide = value;}
		}

		public string getPillowPath()
		{
			// The int overload of Random.Range excludes the upper bound, giving indices 0 to 27,
			// each equally likely.
			int tIndex = UnityEngine.Random.Range (0, mPillows.Length);
			return mPillows [tIndex];
		}
		#endregion 

		public bool firstEnterDance;

		public void ClearRateusLimitData(){
			// Empties the list in place, so every holder of RateusSceneList sees it cleared.
			RateusSceneList.Clear ();
		}

		public int rateusSceneNumberLimit = 3;
		public List<GameSceneID> RateusSceneList = new List<GameSceneID>();

		#region CharactersRelated
		GameCharacterTypes mCurRole = GameCharacterTypes.Bella;

		GameCharacterTypes mRecordRole = GameCharacterTypes.Bella;
		public GameCharacterTypes recordRole{
			get{ 
				return mRecordRole; 
			}
		}

		/// <summary>
		/// Plain storage. Setting it dispatches nothing; selectCharacterByTypeSignal is a separate
		/// signal.
		/// </summary>
		public GameCharacterTypes curRole{
			get{ 
				return mCurRole; 
			}
			set{
				this.mCurRole = value;
			}
		}

		/// <summary>
		/// Field-initialized, so listeners can be added from construction on, without injection.
		/// </summary>
		public Signal<GameCharacterTypes> selectCharacterByTypeSignal = new Signal<GameCharacterTypes>();

		/// <summary>
		/// Gets the name of the current role.
		/// </summary>
		/// <value>The name of the current role.</value>
		public string CurRoleName(bool pIsCur){
			if(pIsCur){
				// The enum member's name, as returned by ToString.
				return mCurRole.ToString ();
			}else{
				GameCharacterTypes random;
				do{
					// Draws enum values 1 to 4, since the int overload of Random.Range excludes 5,
					// until one differs from mCurRole. If mCurRole is one of those four, one of
					// the other three comes back. Otherwise the first draw is kept.
					random = (GameCharacterTypes)UnityEngine.Random.Range(1,5);
				}while(random == mCurRole);

				return random.ToString ();
			}
		}

		#region RoleData
		/// <summary>
		/// Each call fills its own dictionary and none reads another's, so their order does not
		/// matter.
		/// </summary>
		void InitRoleData(){
			InitDesignDressData();
			InitDesignfaceliftFata ();
			InitDesignColorInfos ();
			InitMegaMapping ();
			InitCharacterDressRecordDic ();
		}

		// 该类用于存放四个孩子的基础模型信息：体型、发色、美甲、生理特征、眼部、眉毛、睫毛、裙子、鞋子
		Dictionary<GameCharacterTypes,string[]> mGameDesignDressInfos;
		/// <summary>
		/// Returns the stored array itself, so a caller editing it changes the defaults for later
		/// reads. On a miss it logs an error and returns an empty array.
		/// </summary>
		public string[] GameDesignDressInfos(GameCharacterTypes pTypes){
			if(mGameDesignDressInfos.ContainsKey(pTypes)){
				return mGameDesignDressInfos [pTypes];
			}else{
				Debug.LogError ("can't find " + pTypes);
				return new string[]{ };
			}
		}

		void InitDesignDressData(){
			mGameDesignDressInfos = new Dictionary<GameCharacterTypes, string[]> ();
			// Every character's array holds 14 ids in the same order: head, body, hair, four eye
			// makeup ids, dress, shoes, then the five default nail model paths that match
			// initNailIds.
			mGameDesignDressInfos.Add (GameCharacterTypes.Ada, new string[]{ 
				"model_basic_001_head_001","model_basic_001_body_001",
				"model_dressup_001_hair_007_01",
				"makeup_eyecolor_item_004","makeup_eyebrow_item_004", "makeup_eyelash_item_001","makeup_eye_item_001",
				"model_dressup_001_dress_002_01","model_dressup_001_shoes_011_01",
				Nail_Nail_Model_Path_001,Nail_Nail_Model_Path_002,Nail_Nail_Model_Path_003,Nail_Nail_Model_Path_004,Nail_Nail_Model_Path_005});

			mGameDesignDressInfos.Add (GameCharacterTypes.Bella, new string[]{ 
				"model_basic_001_head_001","model_basic_001_body_001",
				"model_dressup_001_hair_013_01",
				"makeup_eyecolor_item_001","makeup_eyebrow_item_003","makeup_eyelash_item_001","makeup_eye_item_002",
				"model_dressup_001_dress_002_01","model_dressup_001_shoes_001_01",
				Nail_Nail_Model_Path_001,Nail_Nail_Model_Path_002,Nail_Nail_Model_Path_003,Nail_Nail_Model_Path_004,Nail_Nail_Model_Path_005});

			mGameDesignDressInfos.Add (GameCharacterTypes.Kelly, new string[]{ 
				"model_basic_001_head_001","model_basic_001_body_001",
				"model_dressup_001_hair_001_01",
				"makeup_eyecolor_item_009","makeup_eyebrow_item_015","makeup_eyelash_item_001","makeup_eye_item_003",
				"model_dressup_001_dress_002_01","model_dressup_001_shoes_003_01",
				Nail_Nail_Model_Path_001,Nail_Nail_Model_Path_002,Nail_Nail_Model_Path_003,Nail_Nail_Model_Path_004,Nail_Nail_Model_Path_005});

			mGameDesignDressInfos.Add (GameCharacterTypes.Regina, new string[]{ 
				"model_basic_001_head_001","model_basic_001_body_001",
				"model_dressup_001_hair_011_01",
				"makeup_eyecolor_item_010","makeup_eyebrow_item_016","makeup_eyelash_item_001","makeup_eye_item_004",
				"model_dressup_001_dress_002_01","model_dressup_001_shoes_004_01",
				Nail_Nail_Model_Path_001,Nail_Nail_Model_Path_002,Nail_Nail_Model_Path_003,Nail_Nail_Model_Path_004,Nail_Nail_Model_Path_005});
		}

		//返回传入的 dressId是否是 GameData中的值。 true为是gameData中的四个默认初始值
		public bool IsDefaultDress(string pDressId){
			// Scans all four arrays and returns true at the first match. Ids shared by every
			// character, such as head, body, dress and nail paths, count as default for all of
			// them.
			foreach (KeyValuePair<GameCharacterTypes,string[]> tData in mGameDesignDressInfos) {
				for(int i = 0;i < tData.Value.Length;i++){
					if(tData.Value[i] == pDressId){
						return true; 
					}
				}
			}
			return false; 
		}

		//脸型的pinch数据参数
		Dictionary<GameCharacterTypes,Dictionary<RoleMegaTypes,float[]>> mGameDesignFaceliftInfos;
		/// <summary>
		/// On a miss it logs an error and returns a new empty dictionary that is not stored.
		/// </summary>
		public Dictionary<RoleMegaTypes,float[]> GameDesignFaceliftInfos(GameCharacterTypes pTypes){
			if(mGameDesignFaceliftInfos.ContainsKey(pTypes)){
				return mGameDesignFaceliftInfos [pTypes];
			}else{
				Debug.LogError ("can't find " + pTypes);
				return new Dictionary<RoleMegaTypes,float[]> ();
			}
		}

		void InitDesignfaceliftFata(){
			mGameDesignFaceliftInfos = new Dictionary<GameCharacterTypes, Dictionary<RoleMegaTypes, float[]>> ();
			// Each character has Head, Eye, Eyebrow and Eyelash entries of three weights. Ada's
			// new float[3] is all zeros. Bella, Kelly and Regina put 100 in the first, second and
			// third slot respectively.
			Dictionary<RoleMegaTypes,float[]> tTemp = null;

			//Ada
			tTemp = new Dictionary<RoleMegaTypes,float[]> ();
			tTemp.Add (RoleMegaTypes.Head, new float[3]);
			tTemp.Add (RoleMegaTypes.Eye, new float[3]);
			tTemp.Add (RoleMegaTypes.Eyebrow, new float[3]);
			tTemp.Add (RoleMegaTypes.Eyelash, new float[3]);
			mGameDesignFaceliftInfos.Add (GameCharacterTypes.Ada, tTemp);

			//Bella
			tTemp = new Dictionary<RoleMegaTypes,float[]> ();
			tTemp.Add (RoleMegaTypes.Head, new float[]{ 100,0,0} );
			tTemp.Add (RoleMegaTypes.Eye, new float[]{ 100,0,0 });
			tTemp.Add (RoleMegaTypes.Eyebrow, new float[]{ 100,0,0 });
			tTemp.Add (RoleMegaTypes.Eyelash, new float[]{ 100,0,0 });
			mGameDesignFaceliftInfos.Add (GameCharacterTypes.Bella, tTemp);

			//Kelly
			tTemp = new Dictionary<RoleMegaTypes,float[]> ();
			tTemp.Add (RoleMegaTypes.Head, new float[]{ 0,100,0} );
			tTemp.Add (RoleMegaTypes.Eye, new float[]{ 0,100,0 });
			tTemp.Add (RoleMegaTypes.Eyebrow, new float[]{ 0,100,0 });
			tTemp.Add (RoleMegaTypes.Eyelash, new float[]{ 0,100,0 });
			mGameDesignFaceliftInfos.Add (GameCharacterTypes.Kelly, tTemp);

			//Regina
			tTemp = new Dictionary<RoleMegaTypes,float[]> ();
			tTemp.Add (RoleMegaTypes.Head, new float[]{ 0,0,100} );
			tTemp.Add (RoleMegaTypes.Eye, new float[]{ 0,0,100 });
			tTemp.Add (RoleMegaTypes.Eyebrow, new float[]{ 0,0,100 });
			tTemp.Add (RoleMegaTypes.Eyelash, new float[]{ 0,0,100 });
			mGameDesignFaceliftInfos.Add (GameCharacterTypes.Regina, tTemp);
		}

		//皮肤颜色
		//1.通过材质的color
		Dictionary<GameCharacterTypes,Color> mGameDesignColorInfosByColor;
		/// <summary>
		/// Returns Color.white after logging when the character has no entry.
		/// </summary>
		public Color GameDesignSkinColorByColor(GameCharacterTypes pType){
			if(mGameDesignColorInfosByColor.ContainsKey(pType)){
				return mGameDesignColorInfosByColor [pType];
			}else{
				Debug.LogError("can't find");
				return Color.white;
			}
		}
		//2.通过材质的mainTexture
		Dictionary<GameCharacterTypes,Dictionary<RoleMegaTypes,string>> mGameDesignColorInfosByTexture;
		/// <summary>
		/// Returns null on a miss, unlike the sibling lookups, which return an empty or default
		/// value, so callers need a null check.
		/// </summary>
		public Dictionary<RoleMegaTypes,string> GameDesignSkinColorByTexture(GameCharacterTypes pType){
			if(mGameDesignColorInfosByTexture.ContainsKey(pType)){
				return mGameDesignColorInfosByTexture [pType];
			}else{
				Debug.LogError("can't find");
				return null;
			}
		}

		void InitDesignColorInfos(){
			mGameDesignColorInfosByColor = new Dictionary<GameCharacterTypes, Color> ();
			mGameDesignColorInfosByColor.Add (GameCharacterTypes.Ada, Color.black);
			mGameDesignColorInfosByColor.Add (GameCharacterTypes.Bella, Color.red);
			mGameDesignColorInfosByColor.Add (GameCharacterTypes.Kelly, Color.green);
			mGameDesignColorInfosByColor.Add (GameCharacterTypes.Regina, Color.blue);

			// Each character's texture table holds only Body and Head paths.
			mGameDesignColorInfosByTexture = new Dictionary<GameCharacterTypes, Dictionary<RoleMegaTypes, string>> ();
			Dictionary<RoleMegaTypes,string> tTemp;
			//Ada
			tTemp = new Dictionary<RoleMegaTypes,string> ();
			tTemp.Add (RoleMegaTypes.Body, "Skin/body_000");
			tTemp.Add (RoleMegaTypes.Head, "Skin/head_000");
			mGameDesignColorInfosByTexture.Add (GameCharacterTypes.Ada, tTemp);

			//Bella
			tTemp = new Dictionary<RoleMegaTypes,string> ();
			tTemp.Add (RoleMegaTypes.Body, "Skin/body_001");
			tTemp.Add (RoleMegaTypes.Head, "Skin/head_001");
			mGameDesignColorInfosByTexture.Add (GameCharacterTypes.Bella, tTemp);

			//kelly
			tTemp = new Dictionary<RoleMegaTypes,string> ();
			tTemp.Add (RoleMegaTypes.Body, "Skin/body_002");
			tTemp.Add (RoleMegaTypes.Head, "Skin/head_002");
			mGameDesignColorInfosByTexture.Add (GameCharacterTypes.Kelly, tTemp);

			//regina
			tTemp = new Dictionary<RoleMegaTypes,string> ();
			tTemp.Add (RoleMegaTypes.Body, "Skin/body_003");
			tTemp.Add (RoleMegaTypes.Head, "Skin/head_003");
			mGameDesignColorInfosByTexture.Add (GameCharacterTypes.Regina, tTemp);
		}

		// mega 的映射
		Dictionary<RoleMegaTypes,string> mMegaMapping;
		/// <summary>
		/// Lowercases the stored prefix on every call, for example Eye gives "eyecolor_". Body has
		/// no entry, so it logs and returns string.Empty.
		/// </summary>
		public string MegaMapping(RoleMegaTypes pType){
			if(mMegaMapping.ContainsKey(pType)){
				return mMegaMapping [pType].ToLower();
			}else{
				Debug.LogError("can't find");
				return string.Empty;
			}
		}
		void InitMegaMapping(){
			mMegaMapping = new Dictionary<RoleMegaTypes, string> ();
			mMegaMapping.Add (RoleMegaTypes.Head, "head_");
			mMegaMapping.Add (RoleMegaTypes.Eye, "eyecolor_");
			mMegaMapping.Add (RoleMegaTypes.Eyebrow, "eyebrow_");
			mMegaMapping.Add (RoleMegaTypes.Eyelash, "eyelash_");
		}
		#endregion

		#region CharacterDressRecord
		Dictionary<GameCharacterTypes,List<string>> recordCharacterDressDic;

		/// <summary>
		/// Public. Calling it again discards every stored record.
		/// </summary>
		public void InitCharacterDressRecordDic(){
			recordCharacterDressDic = new Dictionary<GameCharacterTypes, List<string>>();
		}

		/// <summary>
		/// Replaces any earlier record. It stores the caller's list, not a copy, so later changes
		/// to that list show through.
		/// </summary>
		public void AddCharacterDressRecord(GameCharacterTypes pCharacterType,List<string> pDressList){
			RemoveCharacterDressRecord (pCharacterType);
			recordCharacterDressDic.Add (pCharacterType,pDressList);
		}

		public void RemoveCharacterDressRecord(GameCharacterTypes pCharacterType){
			if(recordCharacterDressDic.ContainsKey(pCharacterType)){
				recordCharacterDressDic.Remove (pCharacterType);
			}
		}

		/// <summary>
		/// Returns the stored list itself when present. Otherwise it returns a new empty list that
		/// is not stored, so adding to it records nothing.
		/// </summary>
		public List<string> GetCharacterDressRecord(GameCharacterTypes pCharacterType){
			List<string> tList = new List<string> ();
			if(recordCharacterDressDic.ContainsKey(pCharacterType)){
				return recordCharacterDressDic[pCharacterType];
			}
			return tList;
		}
		#endregion
		#endregion

		#region SpaRelated
		public SceneProgress curSceneProcess;
		public List<string> listDesignStageData;
		public int curClickedItemNum;
		public bool isSwitingSceneProgress;

		public int selectGirlNum;
		public float curTimeRecord;
		public bool showSelectCategoryTip;
		public List<TallenorAssetData> listPhotoImageData;

		//Just contains blackhead point position
		public Vector2[] mRandPimplePos;
		/// <summary>
		/// listSpaNozzlePos, listSpaPaintPos, listSpaPutPos and listPhotoImageData are not created
		/// by InitSpaData. They stay null until assigned.
		/// </summary>
		public List<Vector2> listSpaNozzlePos;
		public List<Vector2> listSpaPaintPos;
		public List<Vector3> listSpaPutPos;
		public List<Vector2> listPimeplePos;
		public List<Vector2> listPimepleSwabPos;
		public bool spaDropItemInUse;
		public List<Transform> listNoseStripTrans;

		public List<AssetCategoryType> listSpaOverCategory;
		public List<AssetCategoryType> listMakeupOverCategory;

		public List<AssetCategoryType> listTipCategoryDatas;
		public bool isTipShow;

		private void InitSpaData(){
			//mask center point postion
			mRandPimplePos = new Vector2[]{
				new Vector2(0.4902f,0.707f),
				new Vector2(0.5547f,0.6543f),
				new Vector2(0.4355f,0.502f),
				new Vector2(0.6348f,0.4844f),
				new Vector2(0.3242f,0.4219f),
				new Vector2(0.502f,0.332f),
				new Vector2(0.7168f,0.4199f)
			};

			// Must run after mRandPimplePos is assigned, because it copies that array. Run
			// earlier, it would throw NullReferenceException.
			InitSpaToolsData();

			listNoseStripTrans = new List<Transform>();
			listSpaOverCategory = new List<AssetCategoryType>();
			listTipCategoryDatas = new List<AssetCategoryType>();
			listMakeupOverCategory = new List<AssetCategoryType>();

			dicNextCategoryNames = new Dictionary<AssetCategoryType, string>();
			// Chains the Spa categories in order. Values are the categoryName strings used in
			// mSceneUIBigCategoryGroup. Spa_Perfume maps to itself, so asking after the last step
			// returns the last step again.
			dicNextCategoryNames.Add(AssetCategoryType.Spa_Cleanser,"Spa_Mask");
			dicNextCategoryNames.Add(AssetCategoryType.Spa_Mask,"Spa_Pimple");
			dicNextCategoryNames.Add(AssetCategoryType.Spa_Pimple,"Spa_Nosestrip");
			dicNextCategoryNames.Add(AssetCategoryType.Spa_PimpleSwab,"Spa_Nosestrip");
			dicNextCategoryNames.Add(AssetCategoryType.Spa_Nosestrip,"Spa_Steam");
			dicNextCategoryNames.Add(AssetCategoryType.Spa_Steam,"Spa_Pouch");
			dicNextCategoryNames.Add(AssetCategoryType.Spa_Pouch,"Spa_Concealer");
			dicNextCategoryNames.Add(AssetCategoryType.Spa_Concealer,"Spa_Perfume");
			dicNextCategoryNames.Add(AssetCategoryType.Spa_Perfume,"Spa_Perfume");
		}

		Dictionary<AssetCategoryType,string> dicNextCategoryNames;

		/// <summary>
		/// string.Empty for any type outside the Spa chain, for example a Makeup type.
		/// </summary>
		public string GetNextSpaCategoryName(AssetCategoryType pTargetCategoryType){
			if(dicNextCategoryNames.ContainsKey(pTargetCategoryType)){
				return dicNextCategoryNames [pTargetCategoryType];
			}else{
				return string.Empty;
			}
		}

		/// <summary>
		/// Public, so calling it again refills both pimple lists with all seven positions and
		/// empties the over and tip category lists.
		/// </summary>
		public void InitSpaToolsData(){
			listPimeplePos = new List<Vector2>();
			listPimepleSwabPos = new List<Vector2>();

			for(int i = 0;i<mRandPimplePos.Length;i++){
				listPimeplePos.Add(mRandPimplePos[i]);
				// Vector2 is a struct, so each list gets its own copies. Removing from one list
				// leaves the other list and mRandPimplePos intact.
				listPimepleSwabPos.Add (mRandPimplePos [i]);
			}

			listSpaOverCategory = new List<AssetCategoryType>();
			listTipCategoryDatas = new List<AssetCategoryType>();
		}

		#endregion

		#region TshowRelated
		private const string IsFristEnterTShowKey = "IsFristEnterTShowKey";
		private const int DanceButtonNum = 5;

		int mDressUpScore;
		int mSPAScore;
		int mMakeUpScore;
		//score data
		int mTShowScore;
		//动画名称的字典
		Dictionary<TShowAniName,string> mCharacterTShowAniNames;
		/// <summary>
		/// Maps pose values to animation enums, which getTShowAniName then turns into state names.
		/// </summary>
		Dictionary<TPoesAniValue,TShowAniName> mTPosAniNames;
		//舞蹈数据
		TallenorDanceOneButtonClickData[] mDanceOneButtonDatas;
		/// <summary>
		/// Five one-button and five two-button entries. The pickers below rely on each array having
		/// at least two entries.
		/// </summary>
		TallenorDanceTwoButtonClickData[] mDanceTwoButtonDatas;

		[Inject]
		public TShowScoreChangeSignal tShowScoreChangeSignal
		{
			get;
			set;
		}

		public void initTShowData(){
			// Assigns fields, not properties, so the injected tShowScoreChangeSignal is not
			// dispatched during construction.
			mTShowScore = 0;
			mDressUpScore = 0;
			mSPAScore = 0;
			mMakeUpScore = 0;
			//初始化动画字典
			mCharacterTShowAniNames = new Dictionary<TShowAniName, string>();
			// Values are Animator state paths prefixed with the layer name "Base Layer.".
			mCharacterTShowAniNames.Add(TShowAniName.AniName_Stand,"Base Layer.stand");
			mCharacterTShowAniNames.Add(TShowAniName.AniName_Walk,"Base Layer.walk");
			mCharacterTShowAniNames.Add(TShowAniName.AniName_Error,"Base Layer.error");
			mCharacterTShowAniNames.Add(TShowAniName.AniName_Win,"Base Layer.win");
			mCharacterTShowAniNames.Add(TShowAniName.AniName_Fall,"Base Layer.fall");
			mCharacterTShowAniNames.Add(TShowAniName.AniName_Fall1,"Base Layer.fall_ce");
			mCharacterTShowAniNames.Add(TShowAniName.AniName_TPoes1,"Base Layer.Tpose_01");
			mCharacterTShowAniNames.Add(TShowAniName.AniName_TPoes2,"Base Layer.Tpose_02");
			mCharacterTShowAniNames.Add(TShowAniName.AniName_TPoes3,"Base Layer.Tpose_03");
			mCharacterTShowAniNames.Add(TShowAniName.AniName_TPoes4,"Base Layer.Tpose_04");
			mCharacterTShowAniNames.Add(TShowAniName.AniName_TPoes5,"Base Layer.Tpose_05");
			//初始化TPos动画字典
			mTPosAniNames = new Dictionary<TPoesAniValue, TShowAniName>();
			mTPosAniNames.Add(TPoesAniValue.AniValue_TPoes1,TShowAniName.AniName_TPoes1);
			mTPosAniNames.Add(TPoesAniValue.AniValue_TPoes2,TShowAniName.AniName_TPoes2);
			mTPosAniNames.Add(TPoesAniValue.AniValue_TPoes3,TShowAniName.AniName_TPoes3);
			mTPosAniNames.Add(TPoesAniValue.AniValue_TPoes4,TShowAniName.AniName_TPoes4);
			mTPosAniNames.Add(TPoesAniValue.AniValue_TPoes5,TShowAniName.AniName_TPoes5);
			//初始化舞蹈数据
			mDanceOneButtonDatas = new TallenorDanceOneButtonClickData[]{
				new TallenorDanceOneButtonClickData(177f,116f),
				new TallenorDanceOneButtonClickData(-235f,104f),
				new TallenorDanceOneButtonClickData(171f,-211f),
				new TallenorDanceOneButtonClickData(-246f,-186f),
				new TallenorDanceOneButtonClickData(187f,-232f)
			};
			mDanceTwoButtonDatas = new TallenorDanceTwoButtonClickData[]{
				new TallenorDanceTwoButtonClickData(-246f,-203f,180f,-123f),
				new TallenorDanceTwoButtonClickData(-243f,83f,223f,135f),
				new TallenorDanceTwoButtonClickData(-245f,-209f,181f,-125f),
				new TallenorDanceTwoButtonClickData(-206f,94f,180f,135f),
				new TallenorDanceTwoButtonClickData(-270f,-226f,190f,-166f)
			};

			loadTShowData();
		}

		public void loadTShowData(){
		}
		bool isFristEnterTShow = true;
		public  bool IsFristEnterTShow{
			get { return isFristEnterTShow; }
			set{ isFristEnterTShow = value;}
		}
		// 根据动画类型返回动画名称
		public string getTShowAniName(TShowAniName pAniName){
			// Direct indexer. An enum value without an entry throws KeyNotFoundException.
			return mCharacterTShowAniNames[pAniName];
		}

		// 获得倒地的动画名称
		public string getFallAniName(int pIndex){
			// 1 gives "fall", 2 gives "fall_ce", and any other value, such as 0, 3 or a negative
			// number, also gives "fall".
			switch (pIndex) {
				case 1:
					return getTShowAniName (TShowAniName.AniName_Fall);
				case 2:
					return getTShowAniName (TShowAniName.AniName_Fall1);
				default:
					return getTShowAniName (TShowAniName.AniName_Fall);
			}
		}
		// 获得TPos动画名称
		public string getTShowTpoesAniName(int pValue)
		{
			// Enum.ToObject accepts any int, even one with no named member. Ints without an entry
			// in mTPosAniNames then throw KeyNotFoundException.
			TPoesAniValue tTPosValueAniName = (TPoesAniValue)Enum.ToObject (typeof(TPoesAniValue), pValue);
			return getTShowAniName (mTPosAniNames [tTPosValueAniName]);
		}

		/// <summary>
		/// -1 means no previous pick, so the first draw is always accepted.
		/// </summary>
		int mDanceFontIndex = -1;
		public TallenorDanceOneButtonClickData getDanceOneButtonData(){
			int tIndex = UnityEngine.Random.Range (0, mDanceOneButtonDatas.Length);
			// Redraws until the index differs from the previous pick, so the same button position
			// never appears twice in a row. With five entries each retry repeats with chance 1/5.
			// With one entry the loop could not end.
			while (tIndex == mDanceFontIndex) {
				tIndex = UnityEngine.Random.Range (0, mDanceOneButtonDatas.Length);
			}
			mDanceFontIndex = tIndex;
			return mDanceOneButtonDatas[tIndex];
		}

		int mDanceTwoFontIndex = -1;
		public TallenorDanceTwoButtonClickData getDanceTwoButtonData(){
			int tIndex = UnityEngine.Random.Range (0, mDanceTwoButtonDatas.Length);
			// Same no-immediate-repeat rule as the one-button picker, with its own previous index.
			while (tIndex == mDanceTwoFontIndex) {
				tIndex = UnityEngine.Random.Range (0, mDanceTwoButtonDatas.Length);
			}
			mDanceTwoFontIndex = tIndex;
			return mDanceTwoButtonDatas[tIndex];
		}

		/// <summary>
		/// Gets the total score.
		/// </summary>
		/// <value>The total score.</value>
		public int TotalScore{
			// Sum of the four stored scores, for example 10 + 20 + 5 + 15 = 50. Nothing clamps it.
			get { return mTShowScore + mDressUpScore + mSPAScore + mMakeUpScore; }
		}
		/// <summary>
		/// Gets or sets the T show score.
		/// </summary>
		/// <value>The T show score.</value>
		public int TShowScore{
			get { return mTShowScore; }
			// Dispatches on every assignment, even with an unchanged value. The other three score
			// setters dispatch nothing.
			set { 
				mTShowScore = value;
				tShowScoreChangeSignal.Dispatch(mTShowScore);
			}
		}
		/// <summary>
		/// Gets or sets the dress up score.
		/// </summary>
		/// <value>The dress up score.</value>
		public int DressUpScore{
			get { return mDressUpScore; }
			set { 
				mDressUpScore = value;
			}
		}
		/// <summary>
		/// Gets or sets the SP a score.
		/// </summary>
		/// <value>The SP a score.</value>
		public int SPAScore{
			get { return mSPAScore; }
			set { 
				mSPAScore = value;
			}
		}
		/// <summary>
		/// Gets or sets the make up score.
		/// </summary>
		/// <value>The make up score.</value>
		public int MakeUpScore{
			get { return mMakeUpScore; }
			set { 
				mMakeUpScore = value;
			}
		}
		/// <summary>
		/// Reset the T show.
		/// </summary>
		public void resetTShow(){
			// Goes through the property, so listeners receive 0. The dress, spa and makeup scores
			// are left unchanged, so TotalScore stays at their sum.
			TShowScore = 0;
		}
		#endregion

		#region signalsRelated
		private void InitSignalsRelatedData(){
		}

		/// <summary>
		/// Like every signal created in field initializers here, these exist from construction,
		/// unlike the [Inject] signals.
		/// </summary>
		public Signal<TeachStep> processTeachStepSignal = new Signal<TeachStep>();
		public Signal refreshUISelectSignal = new Signal();
		public Signal<string> clickItemByNameSignal = new Signal<string>();
		public Signal<GameSceneID> switchSceneByIdSignal = new Signal<GameSceneID>();

		public double giftTime = 6;

		ArrayList EnterTShowArr = new ArrayList();
		public Signal<SceneProgress> sceneProgressSignal = new Signal<SceneProgress> ();
		public Signal<bool> pauseGameSignal = new Signal<bool> ();
		public Signal<bool> muteGameMusicSignal = new Signal<bool> ();
		public Signal<SceneProgress,string> curDanceCategorySelectSignal = new Signal<SceneProgress, string> ();
		public Signal<SceneProgress,string> curDanceItemSelectSignal = new Signal<SceneProgress, string> ();

		public Signal checkDesignStageOverSignal = new Signal ();

		public Signal<bool> showSelecCharacterUISignal = new Signal<bool>();
		public Signal<bool> showPlayDanceEffectUISignal = new Signal<bool>();
		public Signal<string,bool> selectDanceCharacterSignal = new Signal<string,bool>();
		public Signal<string> selectDanceCharacterByNameSignal = new Signal<string>();
		public Signal<string,bool> playSceneParticelSignal = new Signal<string,bool>();
		public Signal<Animator,int> processCharacterIdleAnimSignal = new Signal<Animator,int>();
		public Signal<string> designPartyCompletedCategorySignal = new Signal<string> ();
		/// <summary>
		/// Public lists that this class only replaces, in ResetPartyData for
		/// alreadyFinishedCategoryList. Callers add and read entries directly.
		/// </summary>
		public List<GameCharacterTypes> alreadyDressedGirlTypes = new List<GameCharacterTypes>();
		public List<string> alreadyFinishedCategoryList = new List<string>();
		public Signal hidePartyCategoryTipSignal = new Signal();
		#endregion
	}
}
