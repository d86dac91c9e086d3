using UnityEngine;
using TabTale;

namespace TabTale.Zenmenia
{
	/// <summary>
	/// The map's tips, one per TeachStep in its order: shows the tip of the step that the map sends and hides the others.
	/// </summary>
	public class GameMapTeachTipView : GameView
	{
		public GameObject[] teachTips;

		[Inject]
		public GameData gameData { get; set; }

		protected override void OnRegister()
		{
			base.OnRegister();
			gameData.processTeachStepSignal.AddListener(ShowTeachTip);
		}

		protected override void OnUnRegister()
		{
			gameData.processTeachStepSignal.RemoveListener(ShowTeachTip);
			base.OnUnRegister();
		}

		private void ShowTeachTip(TeachStep pStep)
		{
			for (int i = 0; i < teachTips.Length; i++)
			{
				teachTips[i].SetActive(i == (int)pStep);
			}
		}
	}
}
