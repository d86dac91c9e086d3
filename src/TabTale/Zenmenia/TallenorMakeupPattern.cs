using UnityEngine;
using RenreRia.MakeupSalon;

namespace TabTale.Zenmenia
{
	/// <summary>
	/// The colors a paint kit lays down: a TallenorMakeupBrushInfo made from the pattern texture alone (its
	/// BrushPatternPixels; a null texture is one opaque white pixel), and how they are laid over the canvas.
	/// </summary>
	public class TallenorMakeupPattern : TallenorMakeupBrushInfo
	{
		/// <summary>
		/// BrushArea: the pattern is fitted to each brush stamp. CanvasArea: it is stretched over
		/// the whole canvas.
		/// </summary>
		public enum FillMode
		{
			BrushArea,
			CanvasArea,
		}

		public TallenorMakeupPattern(Texture2D pPattern, FillMode pFillMode) : base(null, pPattern)
		{
			mFillMode = pFillMode;
		}

		public FillMode Mode { get { return mFillMode; } }

		private FillMode mFillMode;
	}
}
