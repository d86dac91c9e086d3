using UnityEngine;
using UnityEngine.EventSystems;

namespace TabTale.Zenmenia
{
	/// <summary>
	/// Full-screen mask over a scene that can be locked. The load command sends true as each scene opens: the mask shows
	/// while the scene is unpaid, its image catching every tap before the scene beneath, and a tap on it opens the mini
	/// store. The mini store sends false as it closes: the mask clears once the scene is bought. It starts hidden.
	/// </summary>
	public class GameSceneLockMaskView : GameView, IPointerClickHandler
	{
		[Inject]
		public GameSceneLockMaskSignal lockMaskSignal { get; set; }

		[Inject]
		public GameShowMiniStoreSignal showMiniStoreSignal { get; set; }

		[Inject]
		public GameMainController mainController { get; set; }

		protected override void OnRegister()
		{
			base.OnRegister();
			lockMaskSignal.AddListener(OnLockMask);
			gameObject.SetActive(false);
		}

		protected override void OnUnRegister()
		{
			lockMaskSignal.RemoveListener(OnLockMask);
			base.OnUnRegister();
		}

		private void OnLockMask(bool pShow)
		{
			// True shows the mask only on a locked scene; false clears it only once the scene is unlocked.
			if (pShow == mainController.getCurSceneLock)
				gameObject.SetActive(pShow);
		}

		public void OnPointerClick(PointerEventData eventData)
		{
			showMiniStoreSignal.Dispatch(true);
		}
	}
}
