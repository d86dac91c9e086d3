using UnityEngine;
using System.Collections.Generic;
using RenreRia.MakeupSalon;

namespace TabTale.Zenmenia
{
	/// <summary>
	/// Paints brush strokes into the texture of a target's material at texture coordinates. The
	/// texture is replaced by a readable copy, the canvas. Each canvas layer id keeps its own paint
	/// alphas (a TallenorMakeupPaintInfo) over the pixels the canvas had when the layer was first
	/// painted, so a layer can be erased or reset without touching what lies under it.
	/// </summary>
	public class TallenorMakeupPaintKit
	{
		// The injector builds kits without a target; those paint nothing until replaced.
		public TallenorMakeupPaintKit() : this(null, null)
		{
		}

		public TallenorMakeupPaintKit(GameObject pTarget, string pMaterialProperty)
		{
			mProperty = string.IsNullOrEmpty(pMaterialProperty) ? "_MainTex" : pMaterialProperty;
			if (pTarget == null) return;
			mRenderer = pTarget.GetComponent<Renderer>();
			if (mRenderer == null) return;
			Texture2D lSource = mRenderer.material.GetTexture(mProperty) as Texture2D;
			if (lSource != null) CreateCanvas(lSource.width, lSource.height, lSource.GetPixels32());
		}

		// --------------------------------------------------------------------------------
		// Public interfaces
		// --------------------------------------------------------------------------------
		public bool						IsEraseMode			{ get; set; }

		public MakeupStepType			CurrentStepType		{ get; set; }

		public TallenorMakeupBrush		CurrentBrush		{ get; set; }

		public TallenorMakeupMask		CurrentPaintMask	{ get; set; }

		public TallenorMakeupPattern	CurrentPattern		{ get; set; }

		public void		SetCurrentCanvasLayer(int pLayerId)
		{
			PaintEnd();
			mLayerId = pLayerId;
		}

		/// <summary>
		/// Paints at a texture coordinate (0..1 each way). Within one stroke, dabs are laid along the
		/// line from the last dab no further apart than the brush spacing, so a fast drag stays
		/// unbroken; a move shorter than the spacing waits for the next call.
		/// </summary>
		public void		Paint(Vector2 pUV)
		{
			if (!PrepareToPaint()) return;
			Vector2 lPoint = new Vector2(pUV.x * mWidth, pUV.y * mHeight);
			if (!mIsStroking)
			{
				Dab(lPoint);
				mLastPoint = lPoint;
				mIsStroking = true;
			}
			else
			{
				float lSpacing = CurrentBrush.BrushMaxPointSpacing;
				float lDistance = Vector2.Distance(mLastPoint, lPoint);
				if (lDistance < lSpacing) return;
				Vector2 lFrom = mLastPoint;
				int lCount = (int)(lDistance / lSpacing);
				for (int i = 1; i <= lCount; i ++)
				{
					mLastPoint = Vector2.Lerp(lFrom, lPoint, i * lSpacing / lDistance);
					Dab(mLastPoint);
				}
			}
			ApplyCanvas();
		}

		public void		PaintEnd()
		{
			mIsStroking = false;
		}

		/// <summary>
		/// Takes the current layer's paint off the canvas; the layer starts afresh on its next stroke.
		/// </summary>
		public void		ResetCurrentLayer()
		{
			PaintEnd();
			TallenorMakeupPaintInfo lLayer;
			if (mCanvas == null || !mLayers.TryGetValue(mLayerId, out lLayer)) return;
			if (lLayer.IsPainted)
			{
				Color32[] lOrigin = lLayer.PaintOriginPixels;
				for (int i = 0; i < mPixels.Length; i ++)
				{
					// A zero change reads the alpha back without altering it.
					if (lLayer.UpdatePaintAlpha(i, 0) > 0) mPixels[i] = lOrigin[i];
				}
				ApplyCanvas();
			}
			mLayers.Remove(mLayerId);
		}

		/// <summary>
		/// Drops every layer and puts back the texture the kit started from.
		/// </summary>
		public void		Reset()
		{
			PaintEnd();
			mLayers.Clear();
			if (mCanvas == null) return;
			mPixels = (Color32[])mOriginPixels.Clone();
			ApplyCanvas();
		}

		// --------------------------------------------------------------------------------
		// Painting
		// --------------------------------------------------------------------------------
		private bool	PrepareToPaint()
		{
			if (CurrentBrush == null) return false;
			if (mCanvas == null)
			{
				// A material without the texture gets a blank canvas the size of the canvas mask, which
				// shares the canvas's texture coordinates.
				if (mRenderer == null || CurrentPaintMask == null || CurrentPaintMask.BrushMaskWidth <= 1) return false;
				CreateCanvas(CurrentPaintMask.BrushMaskWidth, CurrentPaintMask.BrushMaskHeight, null);
			}
			if (!mLayers.TryGetValue(mLayerId, out mLayer))
			{
				mLayer = new TallenorMakeupPaintInfo(mLayerId, null, mPixels);
				mLayers[mLayerId] = mLayer;
			}
			return true;
		}

		/// <summary>
		/// One brush dab centred on a canvas point. The brush mask is stretched over a square of twice
		/// the brush size; each covered pixel gains (or, erasing, loses) a quarter of the mask alpha in
		/// paint, up to the canvas mask's alpha there, and shows the layer's origin blended toward the
		/// paint colour by that amount times the colour's own alpha.
		/// </summary>
		private void	Dab(Vector2 pCenter)
		{
			int lRadius = Mathf.CeilToInt(CurrentBrush.BrushSize);
			int lSide = lRadius * 2;
			int lLeft = (int)System.Math.Round(pCenter.x) - lRadius;
			int lBottom = (int)System.Math.Round(pCenter.y) - lRadius;
			byte[] lBrushMask = CurrentBrush.MaskPoints;
			int lBrushW = CurrentBrush.BrushMaskWidth;
			int lBrushH = CurrentBrush.BrushMaskHeight;
			TallenorMakeupMask lCanvasMask = (CurrentPaintMask != null) ? CurrentPaintMask : mNoMask;
			Color32[] lOrigin = mLayer.PaintOriginPixels;

			for (int dy = 0; dy < lSide; dy ++)
			{
				int y = lBottom + dy;
				if (y < 0 || y >= mHeight) continue;
				for (int dx = 0; dx < lSide; dx ++)
				{
					int x = lLeft + dx;
					if (x < 0 || x >= mWidth) continue;
					int lStrength = lBrushMask[(dy * lBrushH / lSide) * lBrushW + dx * lBrushW / lSide];
					if (lStrength == 0) continue;
					int lMaxAlpha = lCanvasMask.MaskPoints[(y * lCanvasMask.BrushMaskHeight / mHeight) * lCanvasMask.BrushMaskWidth + x * lCanvasMask.BrushMaskWidth / mWidth];
					int lIndex = y * mWidth + x;
					int lOldAlpha = mLayer.UpdatePaintAlpha(lIndex, 0);
					int lDelta = (lStrength + 3) / 4;
					int lAlpha = mLayer.UpdatePaintAlpha(lIndex, IsEraseMode ? -lDelta : lDelta, IsEraseMode ? 255 : lMaxAlpha);
					if (lAlpha == lOldAlpha) continue;
					if (IsEraseMode)
					{
						// Erasing keeps the colour already there and only pulls it back toward the origin.
						mPixels[lIndex] = Mix(lOrigin[lIndex], mPixels[lIndex], lAlpha * 255 / lOldAlpha);
					}
					else
					{
						Color32 lColor = PaintColor(x, y, dx, dy, lSide);
						mPixels[lIndex] = Mix(lOrigin[lIndex], new Color32(lColor.r, lColor.g, lColor.b, 255), lAlpha * lColor.a / 255);
					}
				}
			}
		}

		/// <summary>
		/// BrushArea fits the pattern to each dab; CanvasArea stretches it over the whole canvas. No
		/// pattern paints white.
		/// </summary>
		private Color32	PaintColor(int pX, int pY, int pDabX, int pDabY, int pDabSide)
		{
			TallenorMakeupPattern lPattern = CurrentPattern;
			if (lPattern == null) return new Color32(255, 255, 255, 255);
			if (lPattern.Mode == TallenorMakeupPattern.FillMode.CanvasArea)
			{
				return lPattern.BrushPatternPixels[(pY * lPattern.BrushPatternHeight / mHeight) * lPattern.BrushPatternWidth + pX * lPattern.BrushPatternWidth / mWidth];
			}
			return lPattern.BrushPatternPixels[(pDabY * lPattern.BrushPatternHeight / pDabSide) * lPattern.BrushPatternWidth + pDabX * lPattern.BrushPatternWidth / pDabSide];
		}

		// pWeight 0..255 of the way from pFrom to pTo, channel by channel.
		private static Color32 Mix(Color32 pFrom, Color32 pTo, int pWeight)
		{
			return new Color32((byte)(pFrom.r + (pTo.r - pFrom.r) * pWeight / 255), (byte)(pFrom.g + (pTo.g - pFrom.g) * pWeight / 255),
			                   (byte)(pFrom.b + (pTo.b - pFrom.b) * pWeight / 255), (byte)(pFrom.a + (pTo.a - pFrom.a) * pWeight / 255));
		}

		private void	CreateCanvas(int pWidth, int pHeight, Color32[] pPixels)
		{
			mWidth = pWidth;
			mHeight = pHeight;
			mCanvas = new Texture2D(pWidth, pHeight);
			mOriginPixels = (pPixels != null) ? pPixels : mCanvas.GetPixels32();
			mPixels = (Color32[])mOriginPixels.Clone();
			ApplyCanvas();
			mRenderer.material.SetTexture(mProperty, mCanvas);
		}

		private void	ApplyCanvas()
		{
			mCanvas.SetPixels32(mPixels);
			mCanvas.Apply();
		}

		private Renderer									mRenderer;
		private string										mProperty;
		private Texture2D									mCanvas;
		private int											mWidth;
		private int											mHeight;
		private Color32[]									mOriginPixels;
		private Color32[]									mPixels;

		private TallenorMakeupMask							mNoMask = new TallenorMakeupMask(null);

		private int											mLayerId;
		private TallenorMakeupPaintInfo						mLayer;
		private Dictionary<int, TallenorMakeupPaintInfo>	mLayers = new Dictionary<int, TallenorMakeupPaintInfo>();

		private bool										mIsStroking;
		private Vector2										mLastPoint;
	}
}
