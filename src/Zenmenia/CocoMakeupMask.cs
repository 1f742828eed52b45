/*
 * Limits paint by canvas position: Strength is the mask's alpha at a UV point, or 1 everywhere
 * when there is no mask.
 */
using UnityEngine;

namespace TabTale.Zenmenia
{
	public class CocoMakeupMask
	{
		readonly Texture2D mMask;

		public CocoMakeupMask(Texture2D pMask)
		{
			mMask = pMask;
		}

		public float Strength(float u, float v)
		{
			return mMask == null ? 1 : Sample(mMask, u, v).a;
		}

		internal static Color Sample(Texture2D pTexture, float u, float v)
		{
			// Shared with the brush and the pattern: u 0.5 on a 64-pixel-wide texture reads pixel
			// column 32.
			return pTexture.GetPixel(Mathf.FloorToInt(u * pTexture.width), Mathf.FloorToInt(v * pTexture.height));
		}
	}
}
