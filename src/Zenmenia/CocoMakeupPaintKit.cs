/*
 * Paints brush stamps onto per-layer canvas textures of a target. Paint converts a UV point to
 * canvas pixels and stamps there, filling the gap from the last point while a stroke is open;
 * PaintEnd, changing layer, resetting and SetTarget close the stroke. Each stamp scales the brush
 * strength by the optional paint mask, then blends toward the pattern color, or toward clear in
 * erase mode. Without a target or renderer, a layer still gets a 512-pixel square canvas, but it
 * is set on no material.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TabTale.Zenmenia
{
	// One canvas texture per layer, set on the target's material as <materialProperty><layer>. A new canvas starts as a copy
	// of the texture the material had there (else clear); resetting a layer brings that back.
	public class CocoMakeupPaintKit
	{
		const int DefaultCanvasSize = 512;
		const string DefaultMaterialProperty = "_PaintLayer";

		GameObject mTarget;
		string mMaterialProperty = DefaultMaterialProperty;
		/// <summary>
		/// GetCanvas fills these two together; ResetLayer copies the snapshot back onto the canvas.
		/// </summary>
		readonly Dictionary<int, Texture2D> mCanvases = new Dictionary<int, Texture2D>();
		readonly Dictionary<int, Color[]> mOriginals = new Dictionary<int, Color[]>();
		int mCurrentLayer;
		bool mInStroke;
		/// <summary>
		/// The previous Paint point in canvas pixels, used only while mInStroke is true.
		/// </summary>
		Vector2 mLastPoint;

		public CocoMakeupPaintKit()
		{
		}

		public CocoMakeupPaintKit(GameObject pTarget, string pMaterialProperty)
		{
			SetTarget(pTarget, pMaterialProperty);
		}

		public CocoMakeupBrush CurrentBrush { get; set; }
		public CocoMakeupMask CurrentPaintMask { get; set; }
		public CocoMakeupPattern CurrentPattern { get; set; }
		public MakeupStepType CurrentStepType { get; set; }
		public bool IsEraseMode { get; set; }

		public void SetTarget(GameObject pTarget, string pMaterialProperty)
		{
			mTarget = pTarget;
			mMaterialProperty = string.IsNullOrEmpty(pMaterialProperty) ? DefaultMaterialProperty : pMaterialProperty;
			// A new target drops all canvases, so each layer is rebuilt from the new material when
			// it is next used.
			mCanvases.Clear();
			mOriginals.Clear();
			mInStroke = false;
		}

		public void SetCurrentCanvasLayer(int pLayer)
		{
			// Ends the stroke so the next Paint does not draw a line from a point on the old
			// layer.
			PaintEnd();
			mCurrentLayer = pLayer;
		}

		public Texture2D GetCanvas(int pLayer)
		{
			Texture2D canvas;
			if (mCanvases.TryGetValue(pLayer, out canvas))
				return canvas;
			// For example, layer 2 with the default property reads and sets _PaintLayer2.
			string property = mMaterialProperty + pLayer;
			Renderer renderer = mTarget == null ? null : mTarget.GetComponent<Renderer>();
			Material material = renderer == null ? null : renderer.material;
			Texture2D source = material == null ? null : material.GetTexture(property) as Texture2D;
			canvas = source == null ? new Texture2D(DefaultCanvasSize, DefaultCanvasSize) : new Texture2D(source.width, source.height);
			if (source != null)
				canvas.SetPixels(source.GetPixels());
			canvas.Apply();
			mCanvases[pLayer] = canvas;
			mOriginals[pLayer] = canvas.GetPixels();
			if (material != null)
				material.SetTexture(property, canvas);
			return canvas;
		}

		public void Paint(Vector2 pUV)
		{
			if (CurrentBrush == null)
				return;
			Texture2D canvas = GetCanvas(mCurrentLayer);
			// Converts UV to pixels: (0.25, 0.5) on a 512 canvas is (128, 256).
			Vector2 point = new Vector2(pUV.x * canvas.width, pUV.y * canvas.height);
			if (mInStroke)
			{
				float spacing = Mathf.Max(1, CurrentBrush.Size / 2);
				// Stamps are at most half a brush size apart and at least one pixel. Size 8 and a
				// 20-pixel move give 5 stamps 4 pixels apart, ending on the new point. The old
				// point is not stamped again, and a zero move stamps nothing.
				int steps = Mathf.CeilToInt(Vector2.Distance(mLastPoint, point) / spacing);
				for (int i = 1; i <= steps; i++)
					Stamp(canvas, mLastPoint + (point - mLastPoint) * ((float)i / steps));
			}
			else
			{
				Stamp(canvas, point);
			}
			canvas.Apply();
			mLastPoint = point;
			mInStroke = true;
		}

		public void PaintEnd()
		{
			mInStroke = false;
		}

		public void ResetCurrentLayer()
		{
			ResetLayer(mCurrentLayer);
		}

		public void Reset()
		{
			foreach (int layer in mCanvases.Keys)
				ResetLayer(layer);
		}

		void ResetLayer(int pLayer)
		{
			PaintEnd();
			Texture2D canvas;
			if (!mCanvases.TryGetValue(pLayer, out canvas))
				return;
			canvas.SetPixels(mOriginals[pLayer]);
			canvas.Apply();
		}

		void Stamp(Texture2D pCanvas, Vector2 pCenter)
		{
			// The radius is at least half a pixel, so a brush of size 0, which is how a maskless
			// brush starts, still has a stamp area.
			float radius = Mathf.Max(CurrentBrush.Size, 0.5f);
			int xMin = Mathf.Max(0, Mathf.FloorToInt(pCenter.x - radius)), xMax = Mathf.Min(pCanvas.width - 1, Mathf.CeilToInt(pCenter.x + radius));
			int yMin = Mathf.Max(0, Mathf.FloorToInt(pCenter.y - radius)), yMax = Mathf.Min(pCanvas.height - 1, Mathf.CeilToInt(pCenter.y + radius));
			for (int y = yMin; y <= yMax; y++)
			{
				for (int x = xMin; x <= xMax; x++)
				{
					// Maps each pixel center into the brush square's 0..1 range: with center x 100
					// and radius 4, pixel 103 gives 3.5/8 + 0.5 = 0.9375.
					Vector2 brushUV = new Vector2((x + 0.5f - pCenter.x) / (2 * radius) + 0.5f, (y + 0.5f - pCenter.y) / (2 * radius) + 0.5f);
					Vector2 canvasUV = new Vector2((x + 0.5f) / pCanvas.width, (y + 0.5f) / pCanvas.height);
					float strength = CurrentBrush.Strength(brushUV.x, brushUV.y);
					if (strength > 0 && CurrentPaintMask != null)
						strength *= CurrentPaintMask.Strength(canvasUV.x, canvasUV.y);
					if (strength <= 0)
						continue;
					Color old = pCanvas.GetPixel(x, y);
					if (IsEraseMode)
					{
						pCanvas.SetPixel(x, y, Color.Lerp(old, Color.clear, strength));
						continue;
					}
					Color paint = CurrentPattern == null ? Color.white : CurrentPattern.ColorAt(brushUV, canvasUV);
					// Paint is written opaque; strength and pattern alpha set how far the pixel
					// blends, so 0.5 and 0.5 move it a quarter of the way.
					pCanvas.SetPixel(x, y, Color.Lerp(old, new Color(paint.r, paint.g, paint.b, 1), strength * paint.a));
				}
			}
		}
	}
}
