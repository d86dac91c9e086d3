using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Boomlagoon.JSON;

namespace RenreRia.EmbeddedAdvertising
{
	/// <summary>
	/// Loads the app-shelf index and the icons of its apps once, then hands the icons in turn to
	/// the display hook, LoopDelay seconds apart. Without the index or any icon nothing is shown.
	/// </summary>
	public class TallenorAppShelfIconController : MonoBehaviour
	{
		public static Func<Texture2D, IEnumerator>	DisplayAdCoroutneFunc;

		private static TallenorAppShelfIconController	sInstance;

		/// <summary>
		/// Only the first call loads; the controller then lives for the rest of the app.
		/// </summary>
		public static void InitAd(string pIndexUrl)
		{
			if (sInstance != null) return;
			GameObject lHolder = new GameObject("TallenorAppShelfIconController");
			DontDestroyOnLoad(lHolder);
			sInstance = lHolder.AddComponent<TallenorAppShelfIconController>();
			sInstance.StartCoroutine(sInstance.ShowIcons(pIndexUrl));
		}

		private IEnumerator ShowIcons(string pIndexUrl)
		{
			WWW lIndexWww = new WWW(pIndexUrl);
			yield return lIndexWww;
			if (!string.IsNullOrEmpty(lIndexWww.error))
			{
				Debug.LogWarning("TallenorAppShelfIconController: index not loaded: " + lIndexWww.error);
				yield break;
			}

			TallenorAdIndexData lIndex = TallenorAdIndexData.PhaseData(JSONObject.Parse(lIndexWww.text));
			if (lIndex == null || lIndex.AppDatas == null) yield break;

			List<Texture2D> lIcons = new List<Texture2D>();
			foreach (TallenorAdIndexAppData lApp in lIndex.AppDatas)
			{
				if (string.IsNullOrEmpty(lApp.Icon)) continue;
				WWW lIconWww = new WWW(lApp.Icon);
				yield return lIconWww;
				if (string.IsNullOrEmpty(lIconWww.error)) lIcons.Add(lIconWww.texture);
			}
			if (lIcons.Count == 0) yield break;

			// The display's own waits already space the swaps; LoopDelay adds to them.
			float lDelay = (lIndex.LoopDelay > 0) ? (float)lIndex.LoopDelay : 0f;
			for (int i = 0; ; i = (i + 1) % lIcons.Count)
			{
				if (DisplayAdCoroutneFunc != null)
				{
					yield return StartCoroutine(DisplayAdCoroutneFunc(lIcons[i]));
				}
				else
				{
					yield return null;
				}
				if (lDelay > 0) yield return new WaitForSeconds(lDelay);
			}
		}
	}
}
