using UnityEngine;

namespace TabTale.Zenmenia
{
	/// <summary>
	/// Where a paint kit may paint: the alpha of the mask texture (GetPixels32 order), scaled over the
	/// canvas. A null texture is one opaque point, so the whole canvas may be painted.
	/// </summary>
	public class TallenorMakeupMask
	{
		public TallenorMakeupMask(Texture2D pMask)
		{
			if (pMask != null)
			{
				mWidth = pMask.width;
				mHeight = pMask.height;
				Color32[] tPixels = pMask.GetPixels32();
				mPoints = new byte[tPixels.Length];
				for (int i = 0; i < tPixels.Length; i++)
					mPoints[i] = tPixels[i].a;
			}
			else
			{
				mWidth = 1;
				mHeight = 1;
				mPoints = new byte[] { 255 };
			}
		}

		public int Width { get { return mWidth; } }
		public int Height { get { return mHeight; } }
		public byte[] Points { get { return mPoints; } }

		private int mWidth;
		private int mHeight;
		private byte[] mPoints;
	}
}
