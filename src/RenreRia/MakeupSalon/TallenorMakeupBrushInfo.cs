/*
 * Describes a paint brush as raw pixel data: the mask texture is reduced to one alpha byte per
 * pixel and the pattern texture to Color32 pixels, alongside a color, a size and a fill mode. The
 * constructor sets the mask before the size because the default size is derived from the mask
 * width. The size setter in turn derives the maximum point spacing. Null textures fall back to a
 * single opaque pixel, so the pixel arrays are never empty.
 */
using UnityEngine;

namespace RenreRia.MakeupSalon
{
	public class TallenorMakeupBrushInfo
	{
		public enum PatternFillMode
		{
			Area,
			Point,
		}

		public TallenorMakeupBrushInfo(Texture2D		pBrushMask,
									Texture2D		pBrushPattern,
									PatternFillMode pBrushPatternFillMode = PatternFillMode.Area)
		{
			BrushMask = pBrushMask;
			BrushPattern = pBrushPattern;
			BrushPatternFillMode = pBrushPatternFillMode;
			// Integer division rounds half the mask width up: a 64-pixel mask gives 32, a 5-pixel
			// mask gives 3, and the null-mask fallback of width 1 gives 1.
			BrushSize =  (BrushMaskWidth + 1) / 2;
			BrushColor = Color.gray;
		}

		public float			BrushSize				{
															get {
																return mSize;
															}
															set {
																mSize = value;
																// Sizes below 1 are raised to 1. Above 8, spacing is
																// one eighth of the size, otherwise it is 1, so size
																// 32 gives spacing 4 and size 6 gives 1.
																if (mSize < 1) mSize = 1;
																mMaxSpacing = (mSize > 8f)?mSize / 8f : 1;														
															}
														}

		public float			BrushMaxPointSpacing		{
																get {
																	return mMaxSpacing;
																}
															}

		public Color32			BrushColor					{ 
																get { 
																	return mColor;
																}
																set {
																	mColor = value;
																}
															}

		/// <summary>
		/// This property is write-only: only the texture's dimensions and alpha channel are kept,
		/// so later edits to the texture are not seen here.
		/// </summary>
		public Texture2D		BrushMask					{
																set {
																	if (value != null)
																	{
																		mMaskWidth = value.width;
																		mMaskHeight = value.height;
																		Color32[] lPixels = value.GetPixels32();
																		mMaskPoints = new byte[lPixels.Length];
																		for (int i = 0; i < lPixels.Length; i ++)
																		{
																			mMaskPoints[i] = lPixels[i].a;
																		}
																	}
																	else
																	{
																		mMaskWidth = 1;
																		mMaskHeight = 1;
																		// A null mask becomes one fully opaque pixel.
																		mMaskPoints = new byte[1] { 255 };
																	}
																}
															}

		public int				BrushMaskWidth				{
																	get {
																		return mMaskWidth;
																	}
																}

		public int				BrushMaskHeight				{
																	get {
																		return mMaskHeight;
																	}
																}

		/// <summary>
		/// Returns the stored array itself, in GetPixels32 order, row after row starting from the
		/// bottom.
		/// </summary>
		public byte[]			MaskPoints					{
																get {
																	return mMaskPoints;
																}
															}

		public Texture2D		BrushPattern				{
																set {
																	if (value != null)
																	{
																		mPatternPixels = value.GetPixels32();
																		mPatternWidth = value.width;
																		mPatternHeight = value.height;
																	}
																	else
																	{
																		// A null pattern becomes one opaque white pixel, 1
																		// by 1.
																		mPatternPixels = new Color32[1] { new Color32(255, 255, 255, 255) };
																		mPatternWidth = 1;
																		mPatternHeight = 1;
																	}
																}
															}

		public int				BrushPatternWidth			{ 
																get {
																	return mPatternWidth;
																}
															}
		public int				BrushPatternHeight			{
																get {
																	return mPatternHeight;
																}
															} 

		public Color32[]		BrushPatternPixels			{
																get {
																	return mPatternPixels;
																}
															}

		public PatternFillMode	BrushPatternFillMode		{ get; set; } 


		private float			mSize;
		private float			mMaxSpacing;
		private Color32			mColor;
		private int				mMaskWidth;
		private int				mMaskHeight;
		private byte[]			mMaskPoints;	// 1 channel alpha only

		private int				mPatternWidth;
		private int				mPatternHeight;
		private Color32[]		mPatternPixels;
	}
}
