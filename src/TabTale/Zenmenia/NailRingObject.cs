using UnityEngine;

namespace TabTale.Zenmenia
{
	/// <summary>
	/// Beside a ring collider's NailColliderObject: the anchors on the left and right hand that the ring
	/// models are put under; their MeshRenderer children are the rings worn.
	/// </summary>
	public class NailRingObject : MonoBehaviour
	{
		public GameObject m_LeftRingObj;
		public GameObject m_RightRingObj;
	}
}
