using UnityEngine;
using TabTale;

namespace TabTale.Zenmenia
{
	/// <summary>
	/// The tool tip of one category: shown while the scene asks for that category's tip, hidden otherwise.
	/// </summary>
	public class GameToolTipView : GameView
	{
		public AssetCategoryType targetCategoryType;

		[Inject]
		public ShowOrHideToolTipSignal showToolTipSignal { get; set; }

		protected override void OnRegister()
		{
			base.OnRegister();
			showToolTipSignal.AddListener(ShowOrHideToolTip);
			gameObject.SetActive(false);
		}

		protected override void OnUnRegister()
		{
			showToolTipSignal.RemoveListener(ShowOrHideToolTip);
			base.OnUnRegister();
		}

		private void ShowOrHideToolTip(AssetCategoryType pCategoryType, bool pShow)
		{
			gameObject.SetActive(pShow && pCategoryType == targetCategoryType);
		}
	}
}
