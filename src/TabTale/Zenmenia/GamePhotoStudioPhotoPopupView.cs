using System;
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using TabTale;

namespace TabTale.Zenmenia
{
	/// <summary>
	/// Photo popup of the photo studio: takes a shot of the screen as it opens and shows it in photoImage. Saving writes
	/// the shot as a PNG to GamePluginManager.ScreenshotPath and sends PhotoAlbumSaveImageSignal with that path.
	/// </summary>
	public class GamePhotoStudioPhotoPopupView : TallenorUIPopupView
	{
		[Inject]
		public GamePluginManager pluginManager { get; set; }

		[Inject]
		public PhotoAlbumSaveImageSignal saveImageSignal { get; set; }

		[Inject]
		public SoundManager soundManager { get; set; }

		public RawImage photoImage;

		private Texture2D mPhoto;

		protected override void OnRegister()
		{
			base.OnRegister();
			StartCoroutine(TakePhoto());
		}

		/// <summary>
		/// The screen can be read only once the frame is drawn.
		/// </summary>
		private IEnumerator TakePhoto()
		{
			yield return new WaitForEndOfFrame();
			mPhoto = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
			mPhoto.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
			mPhoto.Apply();
			photoImage.texture = mPhoto;
		}

		public void OnSaveClicked()
		{
			soundManager.PlaySound(CustomSoundMapping.Map.CommonButtonClick, SoundLayer.Main, false);
			// ScreenshotPath adds no separator, so the name starts with one.
			string tPath = pluginManager.ScreenshotPath("/Photo_" + DateTime.Now.ToString("yyyyMMddHHmmss"));
			File.WriteAllBytes(tPath, mPhoto.EncodeToPNG());
			saveImageSignal.Dispatch(tPath);
		}
	}
}
