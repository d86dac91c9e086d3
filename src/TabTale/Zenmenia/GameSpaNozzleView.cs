using UnityEngine;

namespace TabTale.Zenmenia
{
	/// <summary>
	/// The spa's nozzle: beside the shower head whose spray a held spa tool plays as its particle effect. It tells the
	/// spa whether the nozzle runs (the mask tools wait on it), and where the spray lands on the face it paints its
	/// category's layer with its paint texture, set up as the makeup tools set up theirs.
	/// </summary>
	public class GameSpaNozzleView : GameView
	{
		public AssetCategoryType targetCategoryType;
		public Texture2D paintTexture;

		[Inject]
		public SpaNozzleStatusSignal nozzleStatusSignal { get; set; }

		[Inject]
		public GameMakeupSetupSignal makeupSetupSignal { get; set; }

		[Inject]
		public GameMakeupController makeupController { get; set; }

		private TallenorMakeupShowerhead showerhead;
		private bool isRunning;

		protected override void OnRegister()
		{
			base.OnRegister();
			showerhead = GetComponent<TallenorMakeupShowerhead>();
			showerhead.OnShowerCollision += OnShowerCollision;
		}

		protected override void OnUnRegister()
		{
			showerhead.OnShowerCollision -= OnShowerCollision;
			base.OnUnRegister();
		}

		private void Update()
		{
			if (showerhead.ShowerIsRunning == isRunning)
				return;
			isRunning = showerhead.ShowerIsRunning;
			// Each run paints this nozzle's step; the controller's start and end bound its strokes.
			if (isRunning)
			{
				makeupSetupSignal.Dispatch(targetCategoryType, paintTexture);
				makeupController.ProcessMakeupStart();
			}
			else
			{
				makeupController.ProcessMakeupEnd();
			}
			nozzleStatusSignal.Dispatch(isRunning);
		}

		private void OnShowerCollision(Bounds pBounds)
		{
			makeupController.ProcessMakeupUpdate(Camera.main.WorldToScreenPoint(pBounds.center));
		}
	}
}
