using UnityEngine;

namespace TabTale.Zenmenia
{
	public class CocoMakeupPattern
	{
		public enum FillMode
		{
			BrushArea,
			CanvasArea
		}

		readonly Texture2D mPattern;
		readonly FillMode mMode;

		public CocoMakeupPattern(Texture2D pPattern, FillMode pFillMode)
		{
			mPattern = pPattern;
			mMode = pFillMode;
		}

		// brushUV: the point inside the brush square; canvasUV: the point on the canvas.
		public Color ColorAt(Vector2 brushUV, Vector2 canvasUV)
		{
			if (mPattern == null)
				return Color.white;
			Vector2 uv = mMode == FillMode.BrushArea ? brushUV : canvasUV;
			return CocoMakeupMask.Sample(mPattern, uv.x, uv.y);
		}
	}
}
