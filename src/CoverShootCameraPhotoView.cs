/*
 * Renders a given camera off-screen into a new RGB24 Texture2D of the requested size, then points
 * the camera back at the screen; the lifecycle overrides only call the base class.
 */
using UnityEngine;
using TabTale.Zenmenia;


public class CoverShootCameraPhotoView : TabTale.GameView
{
	
	#region Signals
	[Inject]public TabTale.Zenmenia.GameMainController gameMainController { get; set; }
	[Inject]public TabTale.Zenmenia.GamePluginManager gamePluginManager { get; set; }
	[Inject]public TabTale.Zenmenia.GameData gameData { get; set; }
	#endregion
	#region Methods
	protected override void Awake()
	{
		base.Awake();
	}
	
	protected override void Start() 
	{
		base.Start ();
	}

	protected override void OnRegister ()
	{
		base.OnRegister ();
	}
	
	protected override void OnUnRegister ()
	{
		base.OnUnRegister ();
	}
	
	/// <summary>
	/// The caller owns the returned texture and has to destroy it when done with it.
	/// </summary>
	Texture2D CaptureScreen(Camera pCamera, int pWidth, int pHeight)
	{
		// 创建一个新的Texture2D对象
		Texture2D result = new Texture2D(pWidth, pHeight, TextureFormat.RGB24, false);
		
		// 创建一个RenderTexture对象
		RenderTexture rt = new RenderTexture(pWidth, pHeight, 24);
		
		// 临时设置相关相机的targetTexture为rt, 并手动渲染相关相机
		pCamera.targetTexture = rt;
		pCamera.Render();
		
		// 激活这个rt, 并从中中读取像素。
		RenderTexture.active = rt;
		// ReadPixels copies from RenderTexture.active, so the assignment above must come first.
		result.ReadPixels(new Rect(0, 0, pWidth, pHeight), 0, 0);
		
		// 重置相关参数，以使用camera继续在屏幕上显示
		pCamera.targetTexture = null;
		
		RenderTexture.active = null;
		rt.Release();
		Destroy(rt);
		
		return result;
	}
	
	
	
	#endregion
	
}
