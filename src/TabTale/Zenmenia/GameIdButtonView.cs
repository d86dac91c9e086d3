using UnityEngine;
using TabTale;
using UnityEngine.EventSystems;

namespace TabTale.Zenmenia
{
	/// <summary>
	/// Button that sends targetButtonId on GameCommonIdButtonSignal when tapped; each listener acts on the ids it knows.
	/// </summary>
	public class GameIdButtonView : GameView, IPointerClickHandler
	{
		public GameButtonID targetButtonId;

		[Inject]
		public GameCommonIdButtonSignal commonIdButtonSignal { get; set; }

		[Inject]
		public SoundManager soundManager { get; set; }

		public void OnPointerClick(PointerEventData eventData)
		{
			soundManager.PlaySound(CustomSoundMapping.Map.CommonButtonClick, SoundLayer.Main, false);
			commonIdButtonSignal.Dispatch(targetButtonId);
		}
	}
}
