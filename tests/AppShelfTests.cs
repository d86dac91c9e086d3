using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Boomlagoon.JSON;
using RenreRia.EmbeddedAdvertising;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Zenmenia.Tests
{
	public class AppShelfTests
	{
		private static string WriteIcon(string pFolder, string pName, int pWidth)
		{
			string tPath = Path.Combine(pFolder, pName);
			File.WriteAllBytes(tPath, new Texture2D(pWidth, 2).EncodeToPNG());
			return tPath;
		}

		// The ad index with the given platform and device language, restored afterwards.
		private static TallenorAdIndexAppData FirstApp(string pJson, RuntimePlatform pPlatform, SystemLanguage pSystemLanguage, string pCulture)
		{
			CultureInfo tCulture = CultureInfo.CurrentUICulture;
			try
			{
				EngineHost.Platform = pPlatform;
				EngineHost.Language = pSystemLanguage;
				CultureInfo.CurrentUICulture = new CultureInfo(pCulture);
				return TallenorAdIndexData.PhaseData(JSONObject.Parse(pJson)).AppDatas[0];
			}
			finally
			{
				CultureInfo.CurrentUICulture = tCulture;
				EngineHost.Reset();
			}
		}

		[Fact]
		public void AppShelfShowsTheIconsOfItsIndexInTurn()
		{
			GameHost.Start();
			string tFolder = Path.Combine(EngineHost.DataFolder, "moreapps");
			Directory.CreateDirectory(tFolder);
			string tIcon1 = WriteIcon(tFolder, "icon1.png", 3);
			string tIcon2 = WriteIcon(tFolder, "icon2.png", 5);
			// The second app has its own icon for this platform; its plain icon is not there.
			string tIndex = Path.Combine(tFolder, "index.json");
			File.WriteAllText(tIndex, "{\"version\":\"0.1\",\"loop_delay\":1,\"more_apps\":[{\"icon\":\"" + tIcon1 + "\"},7,"
				+ "{\"icon\":\"" + tFolder + "/missing.png\",\"icon_googleplay\":\"" + tIcon2 + "\"}]}");
			GameObject tShelf = new GameObject("AppShelf");
			tShelf.transform.SetParent(EngineHost.FindByPath("CoverPage/Canvas").transform);
			RawImage tImage = tShelf.AddComponent<RawImage>();
			tShelf.AddComponent<TallenorAppShelfFadeDisplay>();
			// The test plays the app-shelf server: the index is a local file, loaded before the display asks for its own.
			TallenorAppShelfIconController.InitAd(tIndex);
			HashSet<int> tShown = new HashSet<int>();
			for (int i = 0; i < 30 * 25; i++)
			{
				EngineHost.Frame();
				if (tImage.texture != null) tShown.Add(tImage.texture.width);
			}
			Assert.Equal(new HashSet<int> { 3, 5 }, tShown);
			Assert.Equal(1f, tImage.color.a);
		}

		[Theory]
		[InlineData(RuntimePlatform.LinuxPlayer, SystemLanguage.Japanese, "en-US", "Pati")]
		[InlineData(RuntimePlatform.LinuxPlayer, SystemLanguage.Korean, "en-US", "Party")]
		[InlineData(RuntimePlatform.Android, SystemLanguage.English, "zh-HK", "PaiDui")]
		[InlineData(RuntimePlatform.Android, SystemLanguage.Japanese, "zh-SG", "Party")]
		public void AppNameFollowsTheDeviceLanguageWithEnglishAsFallBack(RuntimePlatform pPlatform, SystemLanguage pSystemLanguage, string pCulture, string pName)
		{
			string tJson = "{\"version\":\"0.1\",\"more_apps\":[{\"name\":{\"en\":\"Party\",\"ja\":\"Pati\",\"zh_TW\":\"PaiDui\",\"ko\":7}}]}";
			Assert.Equal(pName, FirstApp(tJson, pPlatform, pSystemLanguage, pCulture).Name);
		}

		[Theory]
		[InlineData("{\"version\":\"0.2\",\"more_apps\":[]}")]
		[InlineData("{\"version\":\"0.1\",")]
		public void AdIndexOfAnotherLayoutIsRefused(string pJson)
		{
			Assert.Null(TallenorAdIndexData.PhaseData(JSONObject.Parse(pJson)));
		}
	}
}
