using UnityEngine;

namespace TabTale.Zenmenia
{
	/// <summary>
	/// The colors a paint kit lays down: the pixels of the pattern texture (GetPixels32 order) and how
	/// they are laid over the canvas. A null texture is one opaque white pixel.
	/// </summary>
	public class TallenorMakeupPattern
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

		public TallenorMakeupPattern(Texture2D pPattern, FillMode pFillMode)
		{
			if (pPattern != null)
			{
				mWidth = pPattern.width;
				mHeight = pPattern.height;
				mPixels = pPattern.GetPixels32();
			}
			else
			{
				mWidth = 1;
				mHeight = 1;
				mPixels = new Color32[] { new Color32(255, 255, 255, 255) };
			}
			mFillMode = pFillMode;
		}

		public int Width { get { return mWidth; } }
		public int Height { get { return mHeight; } }
		public Color32[] Pixels { get { return mPixels; } }
		public FillMode Mode { get { return mFillMode; } }

		private int mWidth;
		private int mHeight;
		private Color32[] mPixels;
		private FillMode mFillMode;
	}
}
