using UnityEngine;
using TabTale;
using UnityEngine.EventSystems;

namespace TabTale.Zenmenia
{
	/// <summary>
	/// Button that loads targetSceneId when tapped. GameControlButtonSignal turns the touch of every
	/// such button on or off, so a subclass can lock the others while its own transition plays.
	/// </summary>
	public class GameLoadLevelButtonView : GameView, IPointerClickHandler
	{
		public GameSceneID targetSceneId;

		[Inject]
		public GameLoadLevelSignal loadLevelSignal { get; set; }

		[Inject]
		public GameControlButtonSignal controlButtonSignal { get; set; }

		[Inject]
		public SoundManager soundManager { get; set; }

		protected bool allowTouch = true;

		protected override void OnRegister()
		{
			base.OnRegister();
			controlButtonSignal.AddListener(OnControlButton);
		}

		protected override void OnUnRegister()
		{
			controlButtonSignal.RemoveListener(OnControlButton);
			base.OnUnRegister();
		}

		public void OnPointerClick(PointerEventData eventData)
		{
			OnButtonClicked();
		}

		public virtual void OnButtonClicked()
		{
			if (!allowTouch)
				return;
			soundManager.PlaySound(CustomSoundMapping.Map.CommonButtonClick, SoundLayer.Main, false);
			loadLevelSignal.Dispatch(targetSceneId);
		}

		private void OnControlButton(bool pAllowTouch)
		{
			allowTouch = pAllowTouch;
		}
	}
}
