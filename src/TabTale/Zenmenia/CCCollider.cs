using UnityEngine;
using System.Collections.Generic;

namespace TabTale.Zenmenia
{
	/// <summary>
	/// Raycast helper of the CC family: the components of a type on every collider under a screen point.
	/// </summary>
	public static class CCCollider
	{
		/// <summary>
		/// Casts a ray from pCamera through pScreenPos and returns, nearest first, the T on each collider
		/// it passes through; colliders without a T are skipped. After each hit the ray goes on from just
		/// behind the hit point, so colliders lying behind one another are all found.
		/// </summary>
		public static List<T> GetComponents<T>(Camera pCamera, Vector3 pScreenPos) where T : Component
		{
			List<T> tResult = new List<T>();
			List<Collider> tHitColliders = new List<Collider>();
			Ray tRay = pCamera.ScreenPointToRay(pScreenPos);
			RaycastHit tHit;
			while (Physics.Raycast(tRay, out tHit) && !tHitColliders.Contains(tHit.collider))
			{
				tHitColliders.Add(tHit.collider);
				T tItem = tHit.collider.GetComponent<T>();
				if (tItem != null)
					tResult.Add(tItem);
				tRay.origin = tHit.point + tRay.direction * 0.001f;
			}
			return tResult;
		}
	}
}
