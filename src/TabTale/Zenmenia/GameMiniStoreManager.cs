/*
 * Wires the mini store: a GoStore id-button click dispatches the show-store signal, and each
 * store-popup close signal plays the click sound, closes the AppModalView on this object and
 * dispatches the lock mask with false. Both listeners are added in OnRegister and removed in
 * OnUnRegister.
 */
using strange.extensions.mediation.impl;
using UnityEngine;

namespace TabTale.Zenmenia
{
	public class GameMiniStoreManager : GameView 
	{
		[Inject]
		public GameCommonIdButtonSignal commomIdButtonSignal { get; set; }
		[Inject]
		public GameShowNormalStoreSignal showNormalStoreSignal { get; set; }

		[Inject]
		public GameSceneLockMaskSignal lockMaskSignal { get; set; }
        [Inject]
        public SoundManager soundManager { get; set; } 
        [Inject]
        public StorePopupCloseSignal storePopupCloseSignal { get; set; }
		protected override void OnRegister()
		{
			base.OnRegister();
			commomIdButtonSignal.AddListener(OnCommonIdButtonClicked);
            storePopupCloseSignal.AddListener(OnCloseBtnClicked);

		}

		protected override void OnUnRegister()
		{
			commomIdButtonSignal.RemoveListener(OnCommonIdButtonClicked);
            storePopupCloseSignal.RemoveListener(OnCloseBtnClicked);
            
			base.OnUnRegister();
		}

		private void OnCommonIdButtonClicked(GameButtonID pTargetId)
		{
			switch (pTargetId)
			{
				case GameButtonID.GoStore:
					showNormalStoreSignal.Dispatch();
					break;
				default:
					break;
			}
		}

		private void DestroySelf()
		{
			Destroy(gameObject);
		}

        /// <summary>
        /// Needs an AppModalView component on the same GameObject.
        /// </summary>
        public void OnCloseBtnClicked()
        {
            soundManager.PlaySound(CustomSoundMapping.Map.CommonButtonClick, SoundLayer.Main, false);  
            GetComponent<AppModalView>().Close();
            lockMaskSignal.Dispatch(false);
        }
	}
}
