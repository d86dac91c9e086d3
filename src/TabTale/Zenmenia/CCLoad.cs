using UnityEngine;

namespace TabTale.Zenmenia
{
	/// <summary>
	/// Loading helper of the CC family.
	/// </summary>
	public static class CCLoad
	{
		/// <summary>
		/// Loads the prefab at a Resources path and puts a copy of it under pParent, keeping the prefab's
		/// local position, rotation and scale. Returns null when no prefab is at the path.
		/// </summary>
		public static GameObject LoadGameObject(string pPath, Transform pParent)
		{
			GameObject tPrefab = Resources.Load(pPath, typeof(GameObject)) as GameObject;
			if (tPrefab == null)
			{
				Debug.LogError("CCLoad: no prefab at " + pPath);
				return null;
			}
			GameObject tInstance = GameObject.Instantiate(tPrefab);
			tInstance.transform.SetParent(pParent, false);
			return tInstance;
		}
	}
}
