/*
 * Builds named dressable characters and keeps a shared cache of downloaded asset bundles. Each
 * character is instantiated from a Resources prefab under its own root object and given a trigger
 * capsule and a GameCharacterController. It is announced through initCharacterSignal and stored by
 * name. The most recently added character becomes the current one, and colour changes apply to the
 * category picked by the last UI category selection. Bundle downloads are deduplicated by a
 * URL-plus-version key, cached in a static dictionary and released by Unload. OnRegister must run
 * first because it creates the collections the other methods use.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using strange.extensions.mediation.impl;
namespace TabTale.Zenmenia
{
    public class PillowFightFinishedSignal : strange.extensions.signal.impl.Signal { }
	public class GamePlayerDressController : GameView
	{
		public GameObject skinnedParticleEffectPrefab;

		/// <summary>
		/// Set by the first CreateMainCharacter call, so every later call returns the same
		/// controller without building another.
		/// </summary>
		private bool mIsUpdatedCharacterDress;
		private string mDollPrefabName = "player";
		/// <summary>
		/// Keyed by character name; adding a name that already exists destroys the old character
		/// before storing the new one.
		/// </summary>
		private Dictionary<string, GameCharacterController> dicCharacters;
		private AssetCategoryType mCurCategoryType;
		/// <summary>
		/// Taken from the first asset category of the last selected UI category; it decides which
		/// worn asset OnChangeSkinnedMRColor recolours.
		/// </summary>
		private AssetCategoryType mCurDressupCategoryType;
		[Inject] public InitCharacterSignal initCharacterSignal {get;set;}
		[Inject] public RequestAddClothGroupSignal requestClothSignal {get;set;}
		[Inject] public UICategoryButtonSelectSignal categoryButtonSelectSignal {get;set;}
		[Inject] public ChangeColorSignal changeColorSignal {get;set;}

		protected override void OnRegister ()
		{
			base.OnRegister ();

			// The cache is static, so it is created only when missing and bundles cached by an
			// earlier instance survive re-registration.
			if(dicAssetBundleRefs == null)
				dicAssetBundleRefs = new Dictionary<string,AssetBundleRef> ();
			// The download bookkeeping lists are per instance and start empty on every
			// registration.
			listDownloadTask = new List<string> ();
			listDownloadId = new List<string> ();

			dicCharacters = new Dictionary<string, GameCharacterController> ();

			categoryButtonSelectSignal.AddListener (OnDressupItemsCreateEvent);
			changeColorSignal.AddListener (OnChangeSkinnedMRColor);
		}
		protected override void OnUnRegister ()
		{
			categoryButtonSelectSignal.RemoveListener (OnDressupItemsCreateEvent);
			changeColorSignal.RemoveListener (OnChangeSkinnedMRColor);

			base.OnUnRegister ();
		}
		/// <summary>
		/// Only the first call builds the character, and it also becomes the current character
		/// through CreateNewCharaterTrans; later calls ignore pLoadBasicDress and return the cached
		/// controller.
		/// </summary>
		public GameCharacterController CreateMainCharacter(bool pLoadBasicDress = true)
		{
			if(mIsUpdatedCharacterDress == true)
			{
				return mCharacterController;
			}

			mIsUpdatedCharacterDress = true;
			mCharacterController = CreateNewCharaterTrans( "MainCharacter",DressPersonType.tallenor,0);
			mCharacterTrans = mCharacterController.transform;
			mCharacterRootTrans = mCharacterTrans.parent;

			// The root wrapper is kept rather than the character itself, so the wrapper and its
			// child both persist across scene loads.
			DontDestroyOnLoad(mCharacterRootTrans.gameObject);

			if(pLoadBasicDress == true)
			{
				requestClothSignal.Dispatch("MainCharacter",GameDressGroup.Basic);
			}

			return mCharacterController;
		}


		/// <summary>
		/// Wraps a fresh prefab instance in a new root named after the character, e.g.
		/// "MainCharacter" gives "MainCharacter_Parent". It ensures a trigger capsule and a
		/// controller exist, broadcasts the character data, then registers it, replacing any
		/// character with the same name.
		/// </summary>
		public GameCharacterController CreateNewCharaterTrans(string pCharacterName,DressPersonType pPersonType = DressPersonType.tallenor,int pIndex = 0)
		{
			GameObject targetPlayerObj = Instantiate(Resources.Load(mDollPrefabName, typeof(GameObject))) as GameObject;
			var targetPlayerTrans = targetPlayerObj.transform;

			if(targetPlayerTrans == null)
			{
				Debug.LogError("Target Bone is NULL !!");
			}

			var targetRootTrans = new GameObject("SceneRootTrans").transform;
			targetRootTrans.name = pCharacterName + "_Parent";
			targetPlayerTrans.SetParent(targetRootTrans);

			var targetCol = targetPlayerTrans.GetComponent<CapsuleCollider>();
			if(targetCol == null)
			{
				targetCol = targetPlayerTrans.gameObject.AddComponent<CapsuleCollider>();
			}

			targetCol.isTrigger = true;
			// A height of 1.6 centred at 0.8 makes the capsule span from the feet at 0 up to 1.6
			// units.
			targetCol.center = Vector3.up * 0.8f;
			targetCol.radius = 0.2f;
			targetCol.height = 1.6f;

			var targetCharacterController = targetPlayerTrans.GetComponent<GameCharacterController>();

			if(targetCharacterController == null)
			{
				targetCharacterController = targetPlayerTrans.gameObject.AddComponent<GameCharacterController>();
			}

			TallenorCharacterData targetTallenorData = new TallenorCharacterData();
			targetTallenorData.targetPersonName = pCharacterName;
			targetTallenorData.targetPersonIndex = pIndex;
			targetTallenorData.targetPersonType = pPersonType;
			targetTallenorData.targetBoneTrans = targetPlayerTrans;

			// Listeners such as the shadow controller compare targetBoneTrans with their own
			// transform to tell which character this data is for.
			initCharacterSignal.Dispatch(targetTallenorData);

			mCurCharacterTrans = targetPlayerTrans;

			AddCharacterController(pCharacterName,targetCharacterController);

			return targetCharacterController;
		}

		public Transform mCharacterTrans{ get; set; }
		public GameCharacterController mCharacterController{ get; set; }
		public Transform mCharacterRootTrans{ get; set; }
		public Transform mCurCharacterTrans { get; set; }
		public GameCharacterController mCurCharacterController { get; set; }

		public void ShowOrHideCharacters(bool pStatus)
		{
			// Entries whose Unity object has been destroyed compare equal to null and are skipped.
			foreach(var pCharacterController in dicCharacters.Values)
			{
				if(pCharacterController == null)
				{
					continue;
				}

				pCharacterController.ShowOrHideCharacter(pStatus);
			}
		}
		private void AddCharacterController(string pName,GameCharacterController pController)
		{
			// Removing first keeps Dictionary.Add from throwing on a duplicate name, and destroys
			// the replaced character's object.
			RemoveCharacterController(pName);

			dicCharacters.Add(pName,pController);
			mCurCharacterController = pController;
		}
		/// <summary>
		/// An unknown name does nothing; a known one has its dress references cleared, its
		/// character object destroyed and its entry dropped.
		/// </summary>
		public void RemoveCharacterController(string pName)
		{
			if(dicCharacters.ContainsKey(pName))
			{
				var characterController = dicCharacters[pName];
				characterController.ClearDressupStatusRef();

				if(characterController != null)
				{
					Destroy(characterController.gameObject);
				}

				dicCharacters.Remove(pName);
			}
		}
		/// <summary>
		/// A missing name creates a new character instead of returning null; the default name is
		/// the one the main character uses.
		/// </summary>
		public GameCharacterController GetCharacterControllerByName(string pName = "MainCharacter")
		{
			if(dicCharacters.ContainsKey(pName))
			{
				return dicCharacters[pName];
			}
			return CreateNewCharaterTrans(pName,DressPersonType.tallenor,0);
		}

		public void MakeCharacterFaceToCamera(Transform pTargetCameraTrans = null, Transform pTargetTrans = null)
		{
		}

		public void SaveMainCharacterClothRecord()
		{
			if(mCharacterController == null)
			{
				return;
			}

			mCharacterController.SaveClothRecord();
		}


		private void OnDressupItemsCreateEvent(TallenorUICategoryData pTargetData)
		{
			// Only the first category type of the selection is used.
			mCurCategoryType = pTargetData.assetCategoryTypes[0];
			mCurDressupCategoryType = pTargetData.assetCategoryTypes[0];
		}
		private void OnChangeSkinnedMRColor(Color pTargetColor)
		{
			if(mCurCharacterController == null)
			{
				return;
			}
			// A null result, meaning nothing is worn in that category, makes ChangeTargetMRColor
			// return without changes.
			TallenorAssetData targetData = mCurCharacterController.GetDressupStatusRef(mCurDressupCategoryType);
			ChangeTargetMRColor(targetData ,pTargetColor);
		}
		private void ChangeTargetMRColor(TallenorAssetData pTargetAssetData,Color pTargetColor)
		{
			if(pTargetAssetData == null)
			{
				return;
			}

			SkinnedMeshRenderer[] targetSMRs = pTargetAssetData.targetSMRs;
			foreach(SkinnedMeshRenderer item in targetSMRs)
			{
				// Reading Renderer.materials yields per-renderer material instances, so other
				// renderers sharing the source materials keep their colour.
				foreach( Material mat in item.materials)
				{
					// Shaders that expose _Discolor are tinted through it; all other shaders get
					// their _Color set.
					if(mat.HasProperty("_Discolor"))
					{
						mat.SetColor("_Discolor", pTargetColor);
					}
					else
					{
						mat.SetColor("_Color", pTargetColor);
					}
				}
			}
		}

		/// <summary>
		/// Colours are opaque RGB values. Default keeps white but sets alpha to 0, and any unlisted
		/// type returns Color.clear.
		/// </summary>
		public Color GetTargetColorByColorType(AssetColorType pTargetColorType)
		{
			Color pTargetColor = Color.white;
			switch(pTargetColorType)
			{
			case AssetColorType.Color_Red:
				pTargetColor = new Color( 1f, 0.0f, 0.0f, 1f);
				break;
			case AssetColorType.Color_Powder:
				pTargetColor = new Color( 1f, 0.0f, 0.92941177f, 1f);
				break;
			case AssetColorType.Color_Purple:
				pTargetColor = new Color( 0.36470588f, 0.0f, 1f, 1f);
				break;
			case AssetColorType.Color_Navy:
				pTargetColor = new Color( 0f, 0.09019608f, 1f, 1f);
				break;
			case AssetColorType.Color_Blue:
				pTargetColor = new Color( 0f, 0.67058825f, 1f, 1f);
				break;
			case AssetColorType.Color_Young:
				pTargetColor = new Color( 0f, 1f, 0.91764706f, 1f);
				break;
			case AssetColorType.Color_Green:
				pTargetColor = new Color( 0.24313726f, 1f, 0f, 1f);
				break;
			case AssetColorType.Color_Yellow:
				pTargetColor = new Color( 0.81960785f, 1f, 0f, 1f);
				break;
			case AssetColorType.Color_Naturals:
				pTargetColor = new Color( 1f, 0.55686283f, 0.0f , 1f);
				break;
			case AssetColorType.Color_Orange:
				pTargetColor = new Color( 1f, 0.22745098f, 0f, 1f);
				break;
			case AssetColorType.Default:
				pTargetColor.a = 0f;
				break;
			default:
				pTargetColor = Color.clear;
				break;
			}

			return pTargetColor;
		}

		#region -- Extensions --
		public string assetBundlePath
		{
			get
			{
				string preUrl = Application.platform != RuntimePlatform.Android ? 
					"file://" : string.Empty;
				string bdlFolder = "/assetbundles_android";
				return preUrl + Application.streamingAssetsPath + bdlFolder +
					"/models/";
			}
		}
		public AssetBundle GetAssetBundle(string targetUrl,int targetVersion)
		{
			// The key is the URL followed by the version text, e.g. "x.bundle" with version 3
			// gives "x.bundle3".
			string keyName = targetUrl + targetVersion.ToString();

			if(dicAssetBundleRefs.ContainsKey(keyName))
			{
				return dicAssetBundleRefs[keyName].assetBundle;
			}

			return null;
		}

		public bool AllDownloadTaskFinished
		{
			get
			{
				// True only when this instance has no bundle download in progress.
				return listDownloadTask.Count == 0;
			}
		}

		public List<string> GetListDownloadIds
		{
			get
			{
				return listDownloadId;
			}
		}

		public IEnumerator DownloadAssetBundle(string pId,string pUrl,int pVersion)
		{
			string keyName = pUrl + pVersion.ToString();

			if(listDownloadTask.Contains(keyName))
			{
				// Delay to next frame
				yield return new WaitForEndOfFrame();

				while(listDownloadTask.Contains(keyName))
				{
					yield return new WaitForEndOfFrame();
				}
			}
			else
			{
				listDownloadTask.Add(keyName);
				listDownloadId.Add(pId);				
			}

			// if it's already downloaded, exit it
			if(dicAssetBundleRefs.ContainsKey(keyName))
			{
				yield break;
			}

			using(WWW www = WWW.LoadFromCacheOrDownload(pUrl, pVersion))
			{
				yield return www;
				if(www.error != null)
				{
					UnityEngine.Debug.LogError("WWW download : " + www.error + " url is :" + pUrl);
				}

				AssetBundleRef abRef = new AssetBundleRef(pUrl, pVersion);
				abRef.assetBundle = www.assetBundle;
				
				dicAssetBundleRefs.Add(keyName,abRef);

				// The task key is cleared before the extra frame so waiting coroutines can resume,
				// and the id is dropped a frame later.
				listDownloadTask.Remove(keyName);
				yield return new WaitForEndOfFrame();
				
				listDownloadId.Remove(pId);				
			}

		}

		public void Unload(string pUrl,int pVersion,bool allObjects = false)
		{
			string keyName = pUrl + pVersion.ToString();

			if(dicAssetBundleRefs.ContainsKey(keyName))
			{
				// Unknown keys are ignored.
				AssetBundleRef abRef = dicAssetBundleRefs[keyName];
				// The bundle is released, and with allObjects true also the objects loaded from
				// it, before the entry leaves the cache; a failed download cached no bundle to release.
				if(abRef.assetBundle != null)
					abRef.assetBundle.Unload(allObjects);
				abRef.assetBundle = null;

				dicAssetBundleRefs.Remove(keyName);
			}
		}

		/// <summary>
		/// Same release as Unload, deferred to the end of the current frame.
		/// </summary>
		public IEnumerator UnloadByCoro(string pUrl,int pVersion,bool allObjects = false)
		{
			yield return new WaitForEndOfFrame();

			string keyName = pUrl + pVersion.ToString();
			
			if(dicAssetBundleRefs.ContainsKey(keyName))
			{
				AssetBundleRef abRef = dicAssetBundleRefs[keyName];
				if(abRef.assetBundle != null)
					abRef.assetBundle.Unload(allObjects);
				abRef.assetBundle = null;
				
				dicAssetBundleRefs.Remove(keyName);
			}		
		}
		
		/// <summary>
		/// Pairs a loaded bundle with the URL and version it was requested with.
		/// </summary>
		class AssetBundleRef
		{
			public AssetBundle assetBundle;
			public int version;
			public string url;
			public AssetBundleRef(string pUrl,int pVersion)
			{
				url = pUrl;
				version = pVersion;
			}
		}
		#endregion

		/// <summary>
		/// Static, so cached bundles are shared by every instance; the first OnRegister makes it and
		/// later ones keep it.
		/// </summary>
		private static Dictionary<string,AssetBundleRef> dicAssetBundleRefs;
		/// <summary>
		/// Keys of downloads this instance has started and not yet finished;
		/// AllDownloadTaskFinished checks it.
		/// </summary>
		private List<string> listDownloadTask;
		/// <summary>
		/// Ids of started downloads, exposed through GetListDownloadIds.
		/// </summary>
		private List<string> listDownloadId;
	}
}
