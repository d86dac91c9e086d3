namespace TabTale.Zenmenia 
{
	/// <summary>
	/// Cleans a spa category's paint off the face: the canvas layer that the category paints on the face kit (its own
	/// layer, as the makeup setup gives each category) is taken off, and what lies under it shows again.
	/// </summary>
	public class SpaCleanMainPaintCommand : strange.extensions.command.impl.Command 
	{
		[Inject]
		public AssetCategoryType categoryType { get; set; }

		[Inject]
		public GameMakeupController makeupController { get; set; }

		public override void Execute ()
		{
			makeupController.SetCurrentCanvasLayerId ((int)categoryType);
			makeupController.ResetCurrentStepType ();
		}
	}
}
