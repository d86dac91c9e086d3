using UnityEngine;

namespace TabTale.Zenmenia
{
	/// <summary>
	/// One dress, makeup, nail or spa item: its config fields, the bundle paths read from the item's
	/// assets, and the objects, materials and icons that the download commands fill in.
	/// </summary>
	public class TallenorAssetData
	{
		public string targetAssetId;
		public int targetVersion;
		public int targetIndex;
		public AssetCategoryType targetCategoryType;
		public AssetColorType targetColorType;
		public bool lockDefault;
		public string[] targetSMRPaths;
		public string[] targetMatPaths;
		public string[] targetIconPaths;

		public string targetCharacterName;
		public bool showEffect;

		public SkinnedMeshRenderer[] targetSMRs;
		public GameObject[] targetGameObjs;
		public Material[] targetMats;
		public Texture2D[] targetIcons;
		public GameObject[] targetTempBones;

		/// <summary>
		/// Destroys the instantiated models that only carried the bones; the renderers were moved out
		/// of them before. Safe to call more than once.
		/// </summary>
		public void CleanTempBones()
		{
			if (targetTempBones == null)
				return;
			for (int i = 0; i < targetTempBones.Length; i++)
			{
				if (targetTempBones[i] != null)
					Object.Destroy(targetTempBones[i]);
				targetTempBones[i] = null;
			}
			targetTempBones = null;
		}

		/// <summary>
		/// Takes the item off: destroys its renderer objects and left-over bone models. The slots stay,
		/// empty, so loops over them still skip nulls.
		/// </summary>
		public void CleanModelsAsset()
		{
			CleanTempBones();
			if (targetGameObjs != null)
			{
				for (int i = 0; i < targetGameObjs.Length; i++)
				{
					if (targetGameObjs[i] != null)
						Object.Destroy(targetGameObjs[i]);
					targetGameObjs[i] = null;
				}
			}
			if (targetSMRs != null)
			{
				for (int i = 0; i < targetSMRs.Length; i++)
					targetSMRs[i] = null;
			}
		}
	}
}
