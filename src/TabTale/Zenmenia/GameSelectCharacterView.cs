using UnityEngine.EventSystems;

namespace TabTale.Zenmenia
{
	/// <summary>
	/// Girl picker of the dress-up scene's select step: a tap picks its characterType through
	/// gameData.selectCharacterByTypeSignal, and the scene manager takes her to dressing.
	/// </summary>
	public class GameSelectCharacterView : GameView, IPointerClickHandler
	{
		public GameCharacterTypes characterType;

		[Inject]
		public GameData gameData { get; set; }

		public void OnPointerClick(PointerEventData eventData)
		{
			gameData.selectCharacterByTypeSignal.Dispatch(characterType);
		}
	}
}
