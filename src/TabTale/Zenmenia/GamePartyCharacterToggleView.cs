using UnityEngine;
using UnityEngine.EventSystems;
using TabTale;

namespace TabTale.Zenmenia
{
	/// <summary>
	/// The party's girl picker: each click turns it on or off and sends its object's name ("PartyCharacater1" to "4") with
	/// the new state on selectDanceCharacterSignal. The party turns on the player's own girl's picker by name.
	/// </summary>
	public class GamePartyCharacterToggleView : GameView, IPointerClickHandler
	{
		public bool isOn = false;

		[Inject]
		public GameData gameData { get; set; }

		protected override void OnRegister()
		{
			base.OnRegister();
			gameData.selectDanceCharacterByNameSignal.AddListener(SelectByName);
		}

		protected override void OnUnRegister()
		{
			gameData.selectDanceCharacterByNameSignal.RemoveListener(SelectByName);
			base.OnUnRegister();
		}

		public void OnPointerClick(PointerEventData eventData)
		{
			isOn = !isOn;
			gameData.selectDanceCharacterSignal.Dispatch(name, isOn);
		}

		private void SelectByName(string pName)
		{
			if (pName == name)
			{
				isOn = true;
			}
		}
	}
}
