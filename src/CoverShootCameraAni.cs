/*
 * Moves the object in a slow looping drift after each pose reset. A handler on CameraResetSignal,
 * added in OnRegister and removed in OnUnRegister, snaps the local position and rotation to an
 * array entry and then sets CanShowCameraAni, whose setter starts or stops the showCameraAni
 * coroutine by its string name.
 */
using UnityEngine;
using System.Collections;
using TabTale.Zenmenia;



public class CoverShootCameraAni : TabTale.GameView
{
	/// <summary>
	/// Assigning this field directly neither starts nor stops the drift; only the property setter
	/// does.
	/// </summary>
	public bool mCanShowCameraAni = false;
	public Vector3[] mCameraPos;
	public Vector3[] mCameraAngel;
	#region Signals
	[Inject]public CameraResetSignal cameraResetSignal { get; set; }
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
	
	public bool CanShowCameraAni
	{
		set{		
			mCanShowCameraAni = value;
			if(mCanShowCameraAni)
			{
				StartCoroutine("showCameraAni");
			}
			else
			{
				StopCoroutine("showCameraAni");
			} 
		}
		get{
			return mCanShowCameraAni;
		}
	}
	
	IEnumerator showCameraAni()
	{
		// One pass is six 5-second legs, and on each axis the offsets sum to zero (x: +0.005
		// −0.005 −0.005 +0.005 +0.005 −0.005), so the object ends each pass roughly where it
		// began.
		while(CanShowCameraAni)
		{	
			// Targets are read from the current world position, and each 5-second tween ends as
			// the 5-second wait does, so the next leg starts from where this one ended.
			LeanTween.moveX(gameObject, transform.position.x + 0.005f, 5);
			LeanTween.moveZ(gameObject, transform.position.z + 0.005f, 5);
			
			yield return new WaitForSeconds(5f);
			LeanTween.moveX(gameObject, transform.position.x - 0.005f, 5);
			LeanTween.moveY(gameObject, transform.position.y + 0.005f, 5);
			LeanTween.moveZ(gameObject, transform.position.z - 0.005f, 5);
			yield return new WaitForSeconds(5f);
			LeanTween.moveX(gameObject, transform.position.x - 0.005f, 5);
			LeanTween.moveY(gameObject, transform.position.y - 0.005f, 5);
			LeanTween.moveZ(gameObject, transform.position.z - 0.005f, 5);
			yield return new WaitForSeconds(5f);
			LeanTween.moveX(gameObject, transform.position.x + 0.005f, 5);
			LeanTween.moveY(gameObject, transform.position.y - 0.005f, 5);
			LeanTween.moveZ(gameObject, transform.position.z + 0.005f, 5);
			yield return new WaitForSeconds(5f);
			LeanTween.moveX(gameObject, transform.position.x + 0.005f, 5);
			LeanTween.moveY(gameObject, transform.position.y + 0.005f, 5);
			LeanTween.moveZ(gameObject, transform.position.z + 0.005f, 5);
			yield return new WaitForSeconds(5f);
			LeanTween.moveX(gameObject, transform.position.x - 0.005f, 5);
			LeanTween.moveZ(gameObject, transform.position.z - 0.005f, 5);
			yield return new WaitForSeconds(5f);
		}
	}
	
	protected override void OnRegister ()
	{
		base.OnRegister ();
		
		
		cameraResetSignal.AddListener(cameraReset);
	}
	
	protected override void OnUnRegister ()
	{
		cameraResetSignal.RemoveListener(cameraReset);
		// Stopping here means no coroutine keeps moving the object once the view is unregistered.
		StopCoroutine("showCameraAni");
		
		base.OnUnRegister ();
	}
	
	void cameraReset(int pPoseIndex)
	{
		// pPoseIndex indexes both arrays, so they must be the same length and cover every value sent.
		// A drift already running stops with its tweens, so the reset pose holds and one drift runs.
		StopCoroutine("showCameraAni");
		LeanTween.cancel(gameObject);
		this.transform.localPosition = mCameraPos[pPoseIndex];
		this.transform.localEulerAngles = mCameraAngel[pPoseIndex];
		CanShowCameraAni = true;
	}
	#endregion
}
