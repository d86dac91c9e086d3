/*
 * Swaps the app-shelf icon shown in a RawImage using a timed fade. While enabled, the display
 * hands its DisplayImage coroutine to TallenorAppShelfIconController as a static hook, and new
 * textures arrive through that hook. DisplayImage waits a random one to three seconds, fades the
 * GameObject to transparent, swaps the texture, fades back to white, then waits again.
 */
using System;
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

namespace RenreRia.EmbeddedAdvertising
{
	[AddComponentMenu("RenreRia/Embedded Advertising/AppShelf Fade Display")]
	public class TallenorAppShelfFadeDisplay  : TabTale.GameView
	{
		public RawImage        mIconRawTexture;

		public TallenorAppShelfFadeDisplay()
		{

		}


		void Start ()
		{
			// Falls back to a RawImage on this same GameObject. The result can still be null,
			// which DisplayImage checks before doing anything.
			if(mIconRawTexture == null)
			{
				mIconRawTexture = transform.GetComponent<RawImage>();
			}

			TallenorAppShelfIconController.InitAd( "http://apps-catalog.example/unity_more_apps/girlspjparty_moreapps.json" );
		}


		// Update is called once per frame
		void Update () 
		{

		}
			

		void OnEnable()
		{
			// The hook is static, so only the last enabled display receives images. OnDisable
			// clears it only while it is still this display's.
			TallenorAppShelfIconController.DisplayAdCoroutneFunc = DisplayImage;
		}

		void OnDisable()
		{
			if (TallenorAppShelfIconController.DisplayAdCoroutneFunc == (Func<Texture2D, IEnumerator>)DisplayImage)
				TallenorAppShelfIconController.DisplayAdCoroutneFunc = null;
		}
			

		IEnumerator DisplayImage( Texture2D pNewTexture )
		{
			if( mIconRawTexture == null ) yield break;
			// Skips the whole fade cycle when the incoming texture is already the one shown.
			if( mIconRawTexture.texture  != null && mIconRawTexture.texture == pNewTexture ) yield break;

			float pDurationTime = UnityEngine.Random.Range( 1.0f, 3.0f );
			yield return new WaitForSeconds( pDurationTime );

			yield return StartCoroutine( ChangColor( true ) );

			mIconRawTexture.texture = pNewTexture;

			yield return StartCoroutine( ChangColor( false ) );

			pDurationTime = UnityEngine.Random.Range( 1.0f, 3.0f );
			yield return new WaitForSeconds( pDurationTime );
		}


		/// <summary>
		/// Tweens the whole GameObject's colour over 0.25 seconds and waits the same time, so a
		/// caller yielding on it resumes once the fade ends. True fades to transparent white and
		/// false fades back to opaque white.
		/// </summary>
		IEnumerator ChangColor( bool pIsClear )
		{
			Color pColor = pIsClear ? new Color(1.0f,1.0f,1.0f,0.0f) : Color.white;
			LeanTween.color (gameObject, pColor, 0.25f);

			yield return new WaitForSeconds( 0.25f );
		}
	}
}
