using System.IO;
using TabTale.Zenmenia;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Zenmenia.Tests
{
	public class PhotoTests
	{
		// The photo studio opened through the game's own level load on the given platform. Its scene holds three
		// backdrop panels side by side (-1 slot, centre, +1 slot) on a canvas, as the scene file would.
		private static GameContext OpenPhotoStudio(RuntimePlatform pPlatform)
		{
			GameContext ctx = GameHost.Start();
			EngineHost.Platform = pPlatform;
			EngineHost.SceneLoaded += AddBackdropPanels;
			ctx.Go(GameSceneID.PhotoStudio, 8f);
			Assert.Equal("PhotoStudio", EngineHost.CurrentScene);
			return ctx;
		}

		private static void AddBackdropPanels(string pScene)
		{
			if (pScene != "PhotoStudio") return;
			GameObject tCanvas = EngineHost.FindByPath("PhotoStudio/Canvas");
			tCanvas.AddComponent<CanvasScaler>();
			for (int i = 0; i < 3; i++)
			{
				GameObject tPanel = new GameObject("Backdrop" + i);
				tPanel.transform.SetParent(tCanvas.transform);
				tPanel.AddComponent<RectTransform>();
				tPanel.AddComponent<RawImage>();
				tPanel.transform.localPosition = new Vector3(1366f * (i - 1), 0f, 0f);
				tPanel.AddComponent<GamePhotoBgImageView>().selfBgIndex = i;
			}
			GameObject tCamera = new GameObject("FrontCameraBackdrop");
			tCamera.transform.SetParent(tCanvas.transform);
			tCamera.AddComponent<RectTransform>();
			tCamera.AddComponent<RawImage>();
			tCamera.AddComponent<GamePhotoRealBgImageView>();
		}

		private static RawImage CentrePanel()
		{
			foreach (GamePhotoBgImageView tPanel in EngineHost.FindByPath("PhotoStudio/Canvas").GetComponentsInChildren<GamePhotoBgImageView>())
				if (tPanel.transform.localPosition.x == 0f) return tPanel.GetComponent<RawImage>();
			return null;
		}

		private static string WritePicture()
		{
			string tPath = Path.Combine(EngineHost.DataFolder, "album-picture.png");
			Directory.CreateDirectory(EngineHost.DataFolder);
			File.WriteAllBytes(tPath, new Texture2D(6, 4).EncodeToPNG());
			return tPath;
		}

		[Fact]
		public void PictureFromAlbumBecomesTheCentreBackdrop()
		{
			GameContext ctx = OpenPhotoStudio(RuntimePlatform.Android);
			GameData gameData = ctx.Get<GameData>();
			int tCount = gameData.listPhotoImageData.Count;
			Assert.NotNull(CentrePanel().texture);
			string tPath = WritePicture();
			ctx.Get<GameCommonIdButtonSignal>().Dispatch(GameButtonID.Photo_PickImageByAlbum);
			EngineHost.RunSeconds(2f);
			Assert.Equal(tCount, gameData.listPhotoImageData.Count);
			Assert.True(EtceteraAndroidManager.albumChooserSucceeded(tPath));
			EngineHost.RunSeconds(1f);
			Assert.Equal(tCount + 1, gameData.listPhotoImageData.Count);
			Assert.Equal(AssetCategoryType.Photo_AlbumImage, gameData.listPhotoImageData[gameData.PhotoStudioCenterImageIndex].targetCategoryType);
			Assert.Equal(6, CentrePanel().texture.width);
		}
	
		// This machine's one camera faces front: the camera button finds no back camera, the change button shows the front one.
		[Fact]
		public void FrontCameraBackdropPlaysTheCameraFrames()
		{
			GameContext ctx = OpenPhotoStudio(RuntimePlatform.Android);
			RawImage tImage = EngineHost.FindByPath("PhotoStudio/Canvas/FrontCameraBackdrop").GetComponent<RawImage>();
			ctx.Get<GameCommonIdButtonSignal>().Dispatch(GameButtonID.Photo_SwitchToCamera);
			Assert.Null(tImage.texture);
			ctx.Get<GameCommonIdButtonSignal>().Dispatch(GameButtonID.Photo_ChangeCamera);
			EngineHost.RunFrames(3);
			WebCamTexture tFrames = Assert.IsType<WebCamTexture>(tImage.texture);
			Assert.True(tFrames.isPlaying);
			Assert.Equal(new Vector2(1024, 768), new Vector2(tFrames.width, tFrames.height));
			Assert.Equal(0f, tImage.transform.localPosition.y);
			Assert.NotEqual(new Rect(0f, 0f, 1f, 1f), tImage.uvRect);
		}

		[Fact]
		public void CancelledPickLeavesTheBackdropsAsTheyWere()
		{
			GameContext ctx = OpenPhotoStudio(RuntimePlatform.Android);
			GameData gameData = ctx.Get<GameData>();
			int tCount = gameData.listPhotoImageData.Count;
			Texture tShown = CentrePanel().texture;
			string tResult = null;
			ctx.Get<ResultPickImageByAlbumSignal>().AddListener(d => tResult = d.targetIconPaths[0]);
			ctx.Get<GameCommonIdButtonSignal>().Dispatch(GameButtonID.Photo_PickImageByAlbum);
			EngineHost.RunSeconds(1f);
			Assert.True(EtceteraAndroidManager.albumChooserCancelled());
			EngineHost.RunSeconds(1f);
			Assert.Equal("", tResult);
			Assert.Equal(tCount, gameData.listPhotoImageData.Count);
			Assert.Same(tShown, CentrePanel().texture);
		}

		[Fact]
		public void OffAndroidThePickAnswersWithTheBundledPictureAfterASecond()
		{
			GameContext ctx = OpenPhotoStudio(RuntimePlatform.LinuxPlayer);
			GameData gameData = ctx.Get<GameData>();
			int tCount = gameData.listPhotoImageData.Count;
			ctx.Get<GameCommonIdButtonSignal>().Dispatch(GameButtonID.Photo_PickImageByAlbum);
			EngineHost.RunSeconds(0.9f);
			Assert.Equal(tCount, gameData.listPhotoImageData.Count);
			EngineHost.RunSeconds(0.3f);
			Assert.Equal(tCount + 1, gameData.listPhotoImageData.Count);
			Assert.Equal(Application.dataPath + "/RenreRia/CommonTools/Textures/texture_loading_indicator.png",
				gameData.listPhotoImageData[gameData.PhotoStudioCenterImageIndex].targetIconPaths[0]);
		}
	}
}
