using UnityEngine;

namespace TabTale.Zenmenia
{
	/// <summary>
	/// Sits on each finger collider of a character model (nail_collider01..05, ring_collider01..05, ...)
	/// and tells the nail scene what the finger takes when an item is dragged over it.
	/// </summary>
	public class NailColliderObject : MonoBehaviour
	{
		public AssetCategoryType m_NailCategoryType;
	}
}
