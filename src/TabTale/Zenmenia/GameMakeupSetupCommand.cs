using UnityEngine;

namespace TabTale.Zenmenia 
{
	/// <summary>
	/// Builds the paint step of a makeup or nail item and hands it to the makeup controller. The shared brush
	/// (the "brush/brush" resource the spa scene also loads) is the brush and erase mask; the item's texture is
	/// the canvas mask and the pattern stretched over the canvas, so its alpha bounds where its colour goes.
	/// Each category paints its own canvas layer. Eyeline and eye shadow go to the eye kit, nail polish to the
	/// nail kits, every other category to the face kit.
	/// </summary>
	public class GameMakeupSetupCommand : strange.extensions.command.impl.Command 
	{
		private const string BrushPath = "brush/brush";

		[Inject]
		public AssetCategoryType categoryType { get; set; }

		[Inject]
		public Texture2D targetTexture { get; set; }

		[Inject]
		public MakeupStepData stepData { get; set; }

		[Inject]
		public GameMakeupController makeupController { get; set; }

		public override void Execute ()
		{
			stepData.layerId = (int)categoryType;
			stepData.brushMask = Resources.Load (BrushPath, typeof(Texture)) as Texture2D;
			stepData.eraseMask = stepData.brushMask;
			stepData.canvasMask = targetTexture;
			stepData.patternMask = targetTexture;
			stepData.patternFillMode = TallenorMakeupPattern.FillMode.CanvasArea;

			switch (categoryType)
			{
			case AssetCategoryType.Makeup_EyeShadow:
			case AssetCategoryType.Makeup_Eyeline:
				makeupController.SetMakeupEyeShadowData (stepData);
				break;
			case AssetCategoryType.Nail_Polish:
				makeupController.SetNailData (stepData);
				break;
			default:
				makeupController.SetMakeupData (stepData);
				break;
			}
		}
	}
}
