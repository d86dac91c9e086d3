/*
 * Popup view that, on registration, shows an optional grey backdrop and scales its content from 1%
 * to full size with an ease-out-back tween. DisappearPopupView hides the backdrop, scales the
 * content to zero, then closes the popup through the AppModalView on the same GameObject. With
 * handleDisappear off, it does nothing.
 */
using UnityEngine;
using TabTale;

namespace TabTale.Zenmenia
{
	public class TallenorUIPopupView : GameView
	{
		public GameObject uiScaleParent = null;
		public GameObject grayBgObj = null;
		public bool handleDisappear = true;
		/// <summary>
		/// When true, the tweens run in real time, so they still play while Time.timeScale is zero.
		/// </summary>
		public bool ignoreTimeScale = true;

		#region implemented abstract members of GameView

		protected override void OnRegister ()
		{
			base.OnRegister ();

			if( uiScaleParent == null ) uiScaleParent = gameObject;
			AppearSelfView();
		}


		protected override void OnUnRegister ()
		{
			Resources.UnloadUnusedAssets ();
			base.OnUnRegister ();
		}


		public void DisappearPopupView()
		{
			if( handleDisappear ) DisappearSelfView();
		}


		private void AppearSelfView()
		{
			if( grayBgObj != null ) grayBgObj.SetActive( true );
			if( uiScaleParent != null ) 
			{
				uiScaleParent.transform.localScale = Vector3.one * 0.01f;
				LeanTween.scale ( uiScaleParent, Vector3.one, 0.3f ).setIgnoreTimeScale( ignoreTimeScale ).setEase ( LeanTweenType.easeOutBack );
			}
		}


		private void DisappearSelfView()
		{
			if( grayBgObj != null ) grayBgObj.SetActive( false );
			if( uiScaleParent != null ) 
			{
				LeanTween.scale ( uiScaleParent, Vector3.zero, 0.3f ).setIgnoreTimeScale( ignoreTimeScale ).setEase ( LeanTweenType.easeInBack ).setOnComplete( GetComponent<AppModalView>().Close );
			}
		}
		#endregion
	}
}
