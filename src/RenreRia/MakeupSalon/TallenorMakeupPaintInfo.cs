/*
 * Holds the state of one paintable region: a type id, its mask reduced to alpha bytes, a private
 * copy of the original pixels, and one paint alpha byte per original pixel. UpdatePaintAlpha
 * changes one pixel's paint alpha and keeps count of the pixels whose alpha is above zero, which
 * IsPainted reads. CleanPaintAlpha zeroes both the alphas and the count.
 */
using UnityEngine;

namespace RenreRia.MakeupSalon
{
	public class TallenorMakeupPaintInfo
	{
		public TallenorMakeupPaintInfo(int			pPaintTypeId,
									Texture2D	pPaintMask,
									Color32[]	pPaintOriginPixels)
		{
			mTypeId = pPaintTypeId;
			if (pPaintMask != null)
			{
				mMaskWidth = pPaintMask.width;
				mMaskHeight = pPaintMask.height;
				Color32[] lMaskPixels = pPaintMask.GetPixels32();
				mMaskPoints = new byte[lMaskPixels.Length];
				for (int i = 0; i < lMaskPixels.Length; i ++)
				{
					mMaskPoints[i] = lMaskPixels[i].a;
				}
			}
			else 
			{
				mMaskWidth = 1;
				mMaskHeight = 1;
				mMaskPoints = new byte[1] { 255 };
			}

			// The origin pixels are cloned, so later changes to the caller's array do not affect
			// this object; the paint alpha array matches the origin length, not the mask's.
			mOriginPixels = (Color32[])pPaintOriginPixels.Clone();
			mPaintAlphas = new byte[mOriginPixels.Length];
			mPaintPixelCount = 0;
		}

		public int			PaintTypeId					{
															get {
																return mTypeId;
															}
														}

		public int			PaintMaskWidth				{
															get {
																return mMaskWidth;
															}
														}

		public int			PaintMaskHeight				{
															get {
																return mMaskHeight;
															}
														}

		public byte[]		PaintMaskPoints				{
															get {
																return mMaskPoints;
															}
														}

		public Color32[]	PaintOriginPixels			{
															get {
																return mOriginPixels;
															}
														}

		public bool			IsPainted					{
															get {
																return mPaintPixelCount > 0;
															}
														}

		public int			UpdatePaintAlpha(int pIndex, int pDeltaAlpha, int pMaxAlpha = 255)
		{
			// An out-of-range index changes nothing and returns 0.
			if (pIndex < 0 || pIndex >= mPaintAlphas.Length) return 0;
			byte lOldAlpha = mPaintAlphas[pIndex];
			int lAlpha = Mathf.Clamp(lOldAlpha + pDeltaAlpha, 0, pMaxAlpha);       
			mPaintAlphas[pIndex] = (byte)lAlpha;

			// Example: alpha 0 plus 40 gives 40 and the count rises by one; 40 plus 20 gives 60
			// and the count is unchanged; 40 minus 60 clamps to 0 and the count falls by one.
			if (lAlpha > lOldAlpha && lOldAlpha == 0) mPaintPixelCount ++;
			else if (lAlpha < lOldAlpha && lAlpha == 0) mPaintPixelCount --;
			return lAlpha;
		}

		public void			CleanPaintAlpha()
		{
			for (int i = 0; i < mPaintAlphas.Length; i ++) mPaintAlphas[i] = 0;
			mPaintPixelCount = 0;
		}

		private int 		mTypeId;
		private int			mMaskWidth;
		private int			mMaskHeight;
		private byte[]		mMaskPoints;	// 1 channel alpha only

		private Color32[]	mOriginPixels;
		private byte[]		mPaintAlphas;

		private int			mPaintPixelCount;
	}
}
