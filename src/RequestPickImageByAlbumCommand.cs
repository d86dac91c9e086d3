/*
 * Lets the user pick an image from the device album and reports its path through
 * ResultPickImageByAlbumSignal. Execute retains the command and runs the coroutine on the main
 * controller. The coroutine hooks the picker's success and cancel events and prompts. On Android
 * it then waits each frame for a handler to set mProcessResult; elsewhere it waits one second and
 * feeds in a fixed project texture path. It then unhooks, stores the path as the single
 * Photo_AlbumImage icon path in TallenorAssetData, dispatches it and releases.
 */
using UnityEngine;
using System.Collections;
using System.IO;

using strange.extensions.command.impl;
using TabTale.Zenmenia;



public class RequestPickImageByAlbumCommand : Command 
{

	[Inject]
	public GameMainController mainController { get; set; }
	
	[Inject]
	public ResultPickImageByAlbumSignal resultPickImageSignal { get; set; }
	
	[Inject]
	public TallenorAssetData tallenorAssetData { get; set; }
	
	private ProcessResult mProcessResult = ProcessResult.None;
	
	private string targetImagePath = string.Empty;
	
	public override void Execute ()
	{
		
		Retain();
		mainController.StartCoroutine(ProcessPickImageByAlbum());
	}
	
	private IEnumerator ProcessPickImageByAlbum()
	{
		mProcessResult = ProcessResult.None;
		
		EtceteraAndroidManager.albumChooserSucceededEvent += PhotoAlbumImagePicked;
		EtceteraAndroidManager.albumChooserCancelledEvent += PhotoAlbumImagePickCancelled;

		
		string pictureName = Path.GetFileNameWithoutExtension(Application.temporaryCachePath);
		
		
		EtceteraAndroid.promptForPictureFromAlbum(pictureName);
		
		
		if(Application.platform == RuntimePlatform.Android)
		{
			// Waits with no time limit; the command stays retained until one of the two handlers
			// runs.
			while(mProcessResult == ProcessResult.None)
			{
				yield return new WaitForEndOfFrame();
			}
		}
		else
		{
			
			yield return new WaitForSeconds(1f);
			
			string path = Application.dataPath + "/RenreRia/CommonTools/Textures/texture_loading_indicator.png";
			PhotoAlbumImagePicked(path);
		}
		
		EtceteraAndroidManager.albumChooserSucceededEvent -= PhotoAlbumImagePicked;
		EtceteraAndroidManager.albumChooserCancelledEvent -= PhotoAlbumImagePickCancelled;
		
		
		
		
		tallenorAssetData.targetCategoryType = AssetCategoryType.Photo_AlbumImage;
		tallenorAssetData.targetIconPaths = new string[1];
		// After a cancel this is string.Empty, and the result is still dispatched.
		tallenorAssetData.targetIconPaths[0] = targetImagePath;
		
		OnPickImageFinished();
	}
	
	private void OnPickImageFinished()
	{
		resultPickImageSignal.Dispatch(tallenorAssetData);
		Release();
	}
	
	private void PhotoAlbumImagePicked(string pPath)
	{
		targetImagePath = pPath;
		mProcessResult = ProcessResult.ProcessSucceed;
	}
	
	private void PhotoAlbumImagePickCancelled()
	{
		targetImagePath = string.Empty;
		mProcessResult = ProcessResult.ProcessCancelled;
	}
	
	private enum ProcessResult
	{
		None = 0,
		ProcessSucceed,
		ProcessFailed,
		ProcessCancelled,
	}
}
