using UnityEngine;
using RenreRia.MakeupSalon;

namespace TabTale.Zenmenia
{
	/// <summary>
	/// The brush stamp of a paint kit: a TallenorMakeupBrushInfo made from the mask texture alone (its
	/// alpha, size and stroke spacing). The kit takes colour and pattern from its TallenorMakeupPattern.
	/// Size and MaskWidth are the names the makeup scripts use for the brush info's values.
	/// </summary>
	public class TallenorMakeupBrush : TallenorMakeupBrushInfo
	{
		public TallenorMakeupBrush(Texture2D pMask) : base(pMask, null)
		{
		}

		public float Size
		{
			get { return BrushSize; }
			set { BrushSize = value; }
		}

		public int MaskWidth { get { return BrushMaskWidth; } }
	}
}
