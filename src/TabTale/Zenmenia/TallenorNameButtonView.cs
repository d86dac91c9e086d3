/*
 * Configurable named button whose click can toggle its own sprite, toggle a selection marker and
 * invoke a UnityEvent, then dispatches its name through nameButtonSignal. Clicks come from pointer
 * input, from the back button when subscribed, from a timed auto click, or from
 * HandleCommonNameButtonSignal carrying this button's name. OnRegister records the starting scale
 * and sprites, wires these sources and keeps the button disabled for disableButtonTime seconds.
 * OnUnRegister removes the listeners it added.
 */
using UnityEngine;
using UnityEngine.UI;
using TabTale;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using strange.extensions.signal.api;
using strange.extensions.command.impl;

namespace TabTale.Zenmenia
{
	public class TallenorNameButtonView : GameView, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler, IBackButtonListener
	{
		[SerializeField]
		private bool                        handleBackButton             = false;
		public  bool						enableButton				 = true;
		public	bool 						handleClick					 = true;
		public	bool 						handleScale					 = true;
		public	bool						handleEvents 				 = false;
		public  bool						handleNameSignal             = false;
		public UnityEvent 					targetEvent;
		public Vector3 						toScale                      = Vector3.one * 1.1f;
		/// <summary>
		/// Seconds after OnRegister before ResumeButtonClick switches enableButton back on.
		/// </summary>
		public float                        disableButtonTime            = 0.0f;
		/// <summary>
		/// When set, a click fires autoWorkTime seconds after registering unless a pointer click
		/// cancels it first.
		/// </summary>
		public bool                         autoWorkClick                = false;
		public float                        autoWorkTime                 = 5.0f;

		[SerializeField]
		private string selfButtonName = "NoName";
		public  bool                        handleImage                  = false;
		public  Sprite						toSprite;
		/// <summary>
		/// Sprite captured at registration so toggling isOn off can restore the original.
		/// </summary>
		private Sprite						recordSprite;
		public	bool						isOn						 = false;
		public	bool 						handleSelectImage			 = false;
		public 	GameObject				    selectImage;
		public	bool						isSelect					 = false;
		public 	bool						handlePressImage			 = false;
		public 	Image						targetImage					 = null;
		public 	Sprite						targetSprite;
		private Sprite						targetRecordSprite;

		private Image                       selfImage                    = null;
		/// <summary>
		/// Scale captured at registration and restored on pointer up.
		/// </summary>
		private Vector3 						fromScale                    = Vector3.one;


		#region implemented abstract members of GameView

		public TallenorNameButtonView ()
		{
		}


		[Inject]
		public BackButtonService backButtonService { get; set; }


		[Inject]
		public GameCommonNameButtonSignal nameButtonSignal { get; set; }

		[Inject]
		public HandleCommonNameButtonSignal handleNameButtonSignal { get; set; }

		[Inject]
		public SoundManager soundManager { get; set; }
			

		protected override void OnRegister ()
		{
			base.OnRegister ();
			fromScale = transform.localScale;

			selfImage = GetComponent<Image> ();
			recordSprite = (selfImage != null) ? selfImage.sprite : null;

			// Applies the inspector's isOn, so toSprite shows from the start when it is true.
			SetSpriteStatus (isOn);

			if( selectImage != null )
			{
				selectImage.SetActive( isSelect );
			}

			// Without an assigned target, press images go to this GameObject's own Image, the same
			// one used for the on/off sprite.
			if( targetImage == null ) 
			{
				targetImage = GetComponent<Image>();
				targetRecordSprite = (targetImage != null) ? targetImage.sprite : null;
			}
			else
			{
				targetRecordSprite = targetImage.sprite;
			}

			if( handleNameSignal )
			{
				handleNameButtonSignal.AddListener( HandleNameButtonEvent );
			}

			if (handleBackButton)
			{
				SubscribeToBackButtonEvent();
			}
				
			// Overrides any inspector value, so the button always starts disabled until
			// ResumeButtonClick runs.
			enableButton = false;
			Invoke( "ResumeButtonClick" , disableButtonTime );

			if(autoWorkClick)
			{
				Invoke( "AutoButtonClick" , autoWorkTime );
			}
		}


		protected override void OnUnRegister ()
		{
			if( autoWorkClick )
			{
				// CancelInvoke stops every pending invoke on this behaviour, including
				// ResumeButtonClick, but only when autoWorkClick is set.
				CancelInvoke();
			}
				
			
			if( handleNameSignal )
			{
				handleNameButtonSignal.RemoveListener( HandleNameButtonEvent );
			}

			if (handleBackButton)
			{
				UnSubscribeFromBackButtonEvent();
			}

			base.OnUnRegister ();
		}


		void ResumeButtonClick()
		{
			enableButton = true;
		}


		void AutoButtonClick()
		{
			if( !handleClick ) return;
			OnButtonClicked();
		}


		void SetSpriteStatus( bool pStatus )
		{
			if (selfImage == null) return;

			selfImage.sprite = !pStatus ? recordSprite : toSprite;
		}


		public void OnPointerClick(PointerEventData eventData)
		{
			if (!enableButton) return;
			soundManager.PlaySound (CustomSoundMapping.Map.CommonButtonClick, SoundLayer.Main, false);

			// The click sound plays before this check, so buttons with handleClick off still make
			// a sound.
			if( !handleClick ) return;
			// Cancels the pending auto click so a manual click is not followed by a second one. It
			// also cancels ResumeButtonClick, but enableButton is already true at this point.
			CancelInvoke();
			OnButtonClicked();
		}


		public void OnPointerDown(PointerEventData eventData)
		{
			if (!enableButton) return;
			if( !handleClick ) return;
			{
				if( handleScale == true ) transform.localScale = toScale;
				if( handlePressImage == true ) targetImage.sprite = targetSprite;
			}
		}


		public void OnPointerUp(PointerEventData eventData)
		{
			if (!enableButton) return;
			if( !handleClick ) return;
			{
				if( handleScale == true ) transform.localScale = fromScale;
				if( handlePressImage == true ) targetImage.sprite = targetRecordSprite;
			}
		}


		public void OnButtonClicked()
		{
			// Auto clicks, back presses and name signals pass through this guard too, so they are
			// dropped during the disable delay.
			if (!enableButton) return;

			if (handleImage)
			{
				isOn = !isOn;
				SetSpriteStatus( isOn );
			}
				
			if( handleSelectImage == true && selectImage != null )
			{
				isSelect = !isSelect;
				selectImage.SetActive( isSelect );
			}
				
			if( handleEvents )
			{
				targetEvent.Invoke();
			}
				
			// Sent after the local toggles and the event, using the name set in the inspector.
			nameButtonSignal.Dispatch( selfButtonName );
		}


		private void HandleNameButtonEvent( string pTargetButtonName )
		{
			if (string.IsNullOrEmpty (pTargetButtonName)) return;
			if (selfButtonName == pTargetButtonName)
			{
				OnButtonClicked();
			}
		}
		#endregion


		#region BackButton

		public void SubscribeToBackButtonEvent()
		{
			backButtonService.AddListener(this);
		}
		public void UnSubscribeFromBackButtonEvent()
		{
			backButtonService.RemoveListener(this);
		}

		/// <summary>
		/// Returning true claims every back press while this button is subscribed.
		/// </summary>
		public bool HandleBackButtonPress()
		{
			OnButtonClicked();
			return true;
		}
			
		#endregion
	}
}
