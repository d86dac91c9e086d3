using System.IO;
using System.Linq;
using System.Reflection;
using TabTale;
using TabTale.Zenmenia;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Zenmenia.Tests
{
	public class PhotoTests
	{
		// The photo studio, bought by the test's own call unless told otherwise, opened through the game's own level load on the given
		// platform.
		private static GameContext OpenPhotoStudio(RuntimePlatform pPlatform, bool pBought = true)
		{
			GameContext ctx = GameHost.Start();
			EngineHost.Platform = pPlatform;
			if (pBought)
			{
				ctx.Own(GameProductId.Photo);
			}
			ctx.Go(GameSceneID.PhotoStudio, 8f);
			Assert.Equal("PhotoStudio", EngineHost.CurrentScene);
			return ctx;
		}

		private static void TapButton(string pName)
		{
			EngineHost.Tap(EngineHost.FindByPath("PhotoStudio/Canvas/Button - " + pName));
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

		// The picture, wider than the panel, shows its full height and the middle of its width, whatever the backdrop before showed.
		[Fact]
		public void PictureFromAlbumBecomesTheCentreBackdropCroppedToThePanel()
		{
			GameContext ctx = OpenPhotoStudio(RuntimePlatform.Android);
			GameData gameData = ctx.Get<GameData>();
			int tCount = gameData.listPhotoImageData.Count;
			Assert.NotNull(CentrePanel().texture);
			string tPath = WritePicture();
			TapButton("PickImageFromAlbum");
			EngineHost.RunSeconds(2f);
			Assert.Equal(tCount, gameData.listPhotoImageData.Count);
			Assert.True(EtceteraAndroidManager.albumChooserSucceeded(tPath));
			EngineHost.RunSeconds(1f);
			Assert.Equal(tCount + 1, gameData.listPhotoImageData.Count);
			Assert.Equal(AssetCategoryType.Photo_AlbumImage, gameData.listPhotoImageData[gameData.PhotoStudioCenterImageIndex].targetCategoryType);
			Assert.Equal(6, CentrePanel().texture.width);
			Rect tUv = CentrePanel().uvRect;
			Assert.Equal(new[] { 0f, 1f }, new[] { tUv.y, tUv.height });
			Assert.Equal(1024f / 1152f, tUv.width, 4);
		}
	
		// An album picture whose file is gone leaves the backdrop as it was.
		[Fact]
		public void AlbumPictureWhoseFileIsGoneLeavesTheBackdropAsItWas()
		{
			GameContext ctx = OpenPhotoStudio(RuntimePlatform.Android);
			GameData gameData = ctx.Get<GameData>();
			Texture tShown = CentrePanel().texture;
			TapButton("PickImageFromAlbum");
			EngineHost.RunSeconds(1f);
			Assert.True(EtceteraAndroidManager.albumChooserSucceeded(Path.Combine(EngineHost.DataFolder, "gone.png")));
			EngineHost.RunSeconds(1f);
			Assert.Equal(AssetCategoryType.Photo_AlbumImage, gameData.listPhotoImageData[gameData.PhotoStudioCenterImageIndex].targetCategoryType);
			Assert.Same(tShown, CentrePanel().texture);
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
			TapButton("PickImageFromAlbum");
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
			TapButton("PickImageFromAlbum");
			EngineHost.RunSeconds(0.9f);
			Assert.Equal(tCount, gameData.listPhotoImageData.Count);
			EngineHost.RunSeconds(0.3f);
			Assert.Equal(tCount + 1, gameData.listPhotoImageData.Count);
			Assert.Equal(Application.dataPath + "/RenreRia/CommonTools/Textures/texture_loading_indicator.png",
				gameData.listPhotoImageData[gameData.PhotoStudioCenterImageIndex].targetIconPaths[0]);
		}

		private static Transform OnCanvas(string pName)
		{
			return EngineHost.FindByPath("PhotoStudio/Canvas/" + pName).transform;
		}

		// The camera button hides the studio backdrops behind the back camera's and swaps the buttons; the change button
		// turns to the front camera, the one camera of this machine, which plays its frames; the image button brings the studio back.
		[Fact]
		public void CameraButtonsSwitchTheBackdropAndTheButtons()
		{
			OpenPhotoStudio(RuntimePlatform.Android);
			TapButton("SwitchToCameraImageBg");
			Assert.Equal(1000f, CentrePanel().transform.localPosition.y);
			Assert.Equal(0f, OnCanvas("BackCamera").localPosition.y);
			Assert.False(OnCanvas("Button - PickImageFromAlbum").gameObject.activeSelf);
			Assert.Null(OnCanvas("BackCamera").GetComponent<RawImage>().texture);
			TapButton("ChangeFrontOrBackCamera");
			EngineHost.RunFrames(3);
			Assert.Equal(0f, OnCanvas("FrontCamera").localPosition.y);
			WebCamTexture tFrames = Assert.IsType<WebCamTexture>(OnCanvas("FrontCamera").GetComponent<RawImage>().texture);
			Assert.True(tFrames.isPlaying);
			Assert.Equal(1000f, OnCanvas("BackCamera").localPosition.y);
			TapButton("SwitchToImageBg");
			Assert.Equal(0f, CentrePanel().transform.localPosition.y);
			Assert.True(OnCanvas("Button - SwitchToCameraImageBg").gameObject.activeSelf);
			Assert.False(OnCanvas("Button - ChangeFrontOrBackCamera").gameObject.activeSelf);
		}

		[Fact]
		public void SavedScreenshotLeavesAPngOfTheScreensSizeInTheAlbum()
		{
			OpenPhotoStudio(RuntimePlatform.Android);
			TapButton("ScreenShot");
			EngineHost.RunSeconds(0.5f);
			Transform tPopup = EngineHost.FindByPath("PhotoStudio_Photo_Prefab(Clone)").transform;
			Assert.Equal(Screen.width, tPopup.Find("photoImage").GetComponent<RawImage>().texture.width);
			EngineHost.Tap(tPopup.Find("Save").gameObject);
			string[] tFiles = Directory.GetFiles(Path.Combine(EngineHost.DataFolder, "album"), "*.png");
			Texture2D tPhoto = new Texture2D(1, 1);
			Assert.True(tPhoto.LoadImage(File.ReadAllBytes(Assert.Single(tFiles))));
			Assert.Equal(Screen.width, tPhoto.width);
			Assert.Equal(Screen.height, tPhoto.height);
		}

		[Fact]
		public void CoverShootOpensWithTheGirlAndShowsThePickedCover()
		{
			GameContext ctx = GameHost.Start();
			ctx.Go(GameSceneID.CoverShoot);
			Assert.Equal("CoverShoot", EngineHost.CurrentScene);
			Assert.NotEmpty(EngineHost.FindByPath("MainCharacter_Parent/MainCharacter").GetComponentsInChildren<SkinnedMeshRenderer>());
			Transform tPicker = EngineHost.FindByPath("CoverShoot_SelectCover_Prefab(Clone)").transform;
			EngineHost.Tap(tPicker.Find("Cover1").gameObject);
			Assert.Equal(CoverIndex.Ella_ID, ctx.Get<GameData>().CurSelectCoverIndex);
			Assert.Equal("mBGSpr_Select", tPicker.Find("Cover1").GetComponent<Image>().sprite.name);
			Assert.Equal("mBGSpr_Normal", tPicker.Find("Cover0").GetComponent<Image>().sprite.name);
			// The scene reset its camera to its first place as it opened, and the camera drifts from there.
			Vector3 tPlace = EngineHost.FindByPath("CoverShoot/Camera").transform.position;
			EngineHost.RunSeconds(2f);
			Assert.NotEqual(tPlace, EngineHost.FindByPath("CoverShoot/Camera").transform.position);
			Assert.True((tPlace - new Vector3(0f, 1f, -10f)).magnitude < 0.01f);
		}

		// In a bought studio each of three presses of the particle button plays an effect, never the one of the press before; under
		// the lock mask of an unpaid one the button plays none.
		[Theory]
		[InlineData(false)]
		[InlineData(true)]
		public void ParticleButtonPlaysAnotherEffectEachPressOnlyWhenBought(bool pBought)
		{
			OpenPhotoStudio(RuntimePlatform.Android, pBought);
			GamePhotoSceneManager tScene = EngineHost.FindByPath("PhotoStudio").GetComponent<GamePhotoSceneManager>();
			FieldInfo tPicked = typeof(GamePhotoSceneManager).GetField("mLastRandom", BindingFlags.Instance | BindingFlags.NonPublic);
			int tLast = -1;
			for (int i = 0; i < 3; i++)
			{
				TapButton("ParticleEffect");
				int tIndex = (int)tPicked.GetValue(tScene);
				Assert.Equal(pBought, tScene.photoParticleEffects[tIndex].isPlaying);
				Assert.True(!pBought || tIndex != tLast);
				tLast = tIndex;
			}
			Assert.Equal(pBought, tScene.photoParticleEffects.Any(e => e.isPlaying));
		}

		// Screen gestures under the lock mask of an unpaid studio change nothing; in a bought one a drag hides its tip and a pinch
		// moves the camera.
		[Theory]
		[InlineData(false)]
		[InlineData(true)]
		public void ScreenGesturesReachOnlyABoughtStudio(bool pBought)
		{
			OpenPhotoStudio(RuntimePlatform.Android, pBought);
			Vector3 tCamera = Camera.main.transform.localPosition;
			EngineHost.Drag(null, new Vector2(300f, 300f), new Vector2(600f, 300f), 10);
			EngineHost.Pinch(new Vector2(500f, 400f), new Vector2(500f, 400f), 100f, 300f, 10);
			Assert.Equal(pBought, !EngineHost.FindByPath("PhotoStudio").GetComponent<GamePhotoSceneManager>().oneFingerDragTip.activeSelf);
			Assert.Equal(pBought, tCamera != Camera.main.transform.localPosition);
		}
	}
}
