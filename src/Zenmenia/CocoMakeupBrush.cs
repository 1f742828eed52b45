/*
 * A brush shape: Strength gives the coverage at a point of the brush square and is 0 outside that
 * square. Without a mask it is a hard circle of radius 0.5 around the center; with a mask it is
 * the mask's alpha.
 */
using UnityEngine;

namespace TabTale.Zenmenia
{
	public class CocoMakeupBrush
	{
		readonly Texture2D mMask;

		public CocoMakeupBrush(Texture2D pMask)
		{
			mMask = pMask;
			// Integer division: a 64-pixel mask gives Size 32, and no mask gives 0.
			Size = (MaskWidth + 1) / 2;
		}

		public float Size { get; set; }

		public int MaskWidth
		{
			get { return mMask == null ? 0 : mMask.width; }
		}

		// u, v: the point inside the brush square, 0..1 on each axis.
		public float Strength(float u, float v)
		{
			if (u < 0 || u > 1 || v < 0 || v > 1)
				return 0;
			if (mMask == null)
				return (u - 0.5f) * (u - 0.5f) + (v - 0.5f) * (v - 0.5f) <= 0.25f ? 1 : 0;
			return CocoMakeupMask.Sample(mMask, u, v).a;
		}
	}
}
