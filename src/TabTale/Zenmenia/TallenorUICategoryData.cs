using UnityEngine;

namespace TabTale.Zenmenia
{
	/// <summary>
	/// One category menu of a scene: its button prefab, the item prefab and grid layout of its items,
	/// the asset categories it lists, and where the camera and character go while it is open.
	/// </summary>
	public class TallenorUICategoryData
	{
		public GameSceneID targetSceneId;
		public string categoryName;
		public string categoryPrefabName;
		public string itemPrefabName;
		public AssetCategoryType[] assetCategoryTypes;
		public Vector2 itemGrideCellVec;
		public Vector2 itemGrideSpace;
		public float itemGrideX;
		public Vector3 gridePos;
		public Vector3 cameraPos;
		public Vector3 characterPos;
		public bool canChangeColor;
	}
}
