using System.Collections.Generic;
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Boomlagoon.JSON;
using RenreRia.EmbeddedAdvertising;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Zenmenia.Tests
{
	public class AppShelfTests
	{
		// Plays the app-shelf server on this machine: each path is answered with its bytes, others with 404.
		private static HttpListener Serve(Dictionary<string, byte[]> pFiles, out string pUrl)
		{
			TcpListener tPort = new TcpListener(IPAddress.Loopback, 0);
			tPort.Start();
			pUrl = "http://127.0.0.1:" + ((IPEndPoint)tPort.LocalEndpoint).Port + "/";
			tPort.Stop();
			HttpListener tServer = new HttpListener();
			tServer.Prefixes.Add(pUrl);
			tServer.Start();
			Task.Run(() =>
			{
				while (true)
				{
					HttpListenerContext tAsk = tServer.GetContext();
					byte[] tBytes;
					if (pFiles.TryGetValue(tAsk.Request.Url.AbsolutePath, out tBytes)) tAsk.Response.OutputStream.Write(tBytes, 0, tBytes.Length);
					else tAsk.Response.StatusCode = 404;
					tAsk.Response.Close();
				}
			});
			return tServer;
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
			Dictionary<string, byte[]> tFiles = new Dictionary<string, byte[]>();
			string tUrl;
			using (HttpListener tServer = Serve(tFiles, out tUrl))
			{
				tFiles["/icon1.png"] = new Texture2D(3, 2).EncodeToPNG();
				tFiles["/icon2.png"] = new Texture2D(5, 2).EncodeToPNG();
				// The second app has its own icon for this platform; its plain icon is not there.
				tFiles["/index.json"] = Encoding.UTF8.GetBytes("{\"version\":\"0.1\",\"loop_delay\":1,\"more_apps\":[{\"icon\":\"" + tUrl + "icon1.png\"},7,"
					+ "{\"icon\":\"" + tUrl + "missing.png\",\"icon_googleplay\":\"" + tUrl + "icon2.png\"}]}");
				GameObject tShelf = new GameObject("AppShelf");
				tShelf.transform.SetParent(EngineHost.FindByPath("CoverPage/Canvas").transform);
				RawImage tImage = tShelf.AddComponent<RawImage>();
				tShelf.AddComponent<TallenorAppShelfFadeDisplay>();
				// The shelf is pointed at this machine: the first index asked for is the one loaded, before the display asks for its own.
				TallenorAppShelfIconController.InitAd(tUrl + "index.json");
				HashSet<int> tShown = new HashSet<int>();
				for (int i = 0; i < 30 * 25; i++)
				{
					EngineHost.Frame();
					if (tImage.texture != null) tShown.Add(tImage.texture.width);
				}
				Assert.Equal(new HashSet<int> { 3, 5 }, tShown);
				// The waits are random, so the last frame may fall in a fade; a fade and its return take half a second.
				for (int i = 0; i < 30 && tImage.color.a < 1f; i++) EngineHost.Frame();
				Assert.Equal(1f, tImage.color.a);
			}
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
