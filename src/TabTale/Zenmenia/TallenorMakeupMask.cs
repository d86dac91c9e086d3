using UnityEngine;
using RenreRia.MakeupSalon;

namespace TabTale.Zenmenia
{
	/// <summary>
	/// Where a paint kit may paint: a TallenorMakeupBrushInfo made from the mask texture alone, whose mask alpha
	/// (MaskPoints) is scaled over the canvas. A null texture is one opaque point, so the whole canvas may be painted.
	/// </summary>
	public class TallenorMakeupMask : TallenorMakeupBrushInfo
	{
		public TallenorMakeupMask(Texture2D pMask) : base(pMask, null)
		{
		}
	}
}
