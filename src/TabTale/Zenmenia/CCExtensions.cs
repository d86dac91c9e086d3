using UnityEngine;
using System.Collections.Generic;

namespace TabTale.Zenmenia
{
	/// <summary>
	/// Extension methods of the CC family on engine and collection types.
	/// </summary>
	public static class CCExtensions
	{
		public static float GetWidth(this RectTransform pRect)
		{
			return pRect.rect.width;
		}

		public static float GetHeight(this RectTransform pRect)
		{
			return pRect.rect.height;
		}

		/// <summary>
		/// Changes sizeDelta so that the rect is pHeight high, whatever its anchors are.
		/// </summary>
		public static void SetHeight(this RectTransform pRect, float pHeight)
		{
			Vector2 tSize = pRect.sizeDelta;
			tSize.y += pHeight - pRect.rect.height;
			pRect.sizeDelta = tSize;
		}

		/// <summary>
		/// The direct children in sibling order, taken at the call, so they may be moved away while
		/// the result is walked.
		/// </summary>
		public static IEnumerable<Transform> GetChildren(this Transform pTransform)
		{
			List<Transform> tChildren = new List<Transform>();
			for (int i = 0; i < pTransform.childCount; i++)
				tChildren.Add(pTransform.GetChild(i));
			return tChildren;
		}

		public static T GetRandomItem<T>(this IList<T> pList)
		{
			return pList[Random.Range(0, pList.Count)];
		}
	}
}
