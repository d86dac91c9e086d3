using UnityEngine;
using TabTale;

namespace TabTale.Zenmenia
{
	/// <summary>
	/// Cover picker popup of the cover shoot scene. Its covers take clicks only while IsCanClick;
	/// confirming closes the popup once and sends CoverShootSelectCoverSignal.
	/// </summary>
	public class GameCoverShootCoverPopupView : TallenorUIPopupView
	{
		[Inject]
		public CoverShootSelectCoverSignal coverShootSelectCoverSignal { get; set; }

		[Inject]
		public SoundManager soundManager { get; set; }

		public bool IsCanClick { get; private set; }

		protected override void OnRegister()
		{
			base.OnRegister();
			IsCanClick = true;
		}

		public void OnConfirmClicked()
		{
			if (!IsCanClick)
				return;
			IsCanClick = false;
			soundManager.PlaySound(CustomSoundMapping.Map.CommonButtonClick, SoundLayer.Main, false);
			coverShootSelectCoverSignal.Dispatch();
			DisappearPopupView();
		}
	}
}
