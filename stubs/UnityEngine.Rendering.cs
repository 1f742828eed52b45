// Stand-in for the engine's cameras, screen, physics queries, colliders, meshes, renderers, materials and textures.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace UnityEngine
{
	public static class Screen
	{
		/// <summary>
		/// Fixed, writable values here; in Unity width and height are read-only and give the real
		/// screen size in pixels.
		/// </summary>
		public static int width = 1024, height = 768;
	}

	/// <summary>Orthographic: a screen point maps to a ray straight along the camera's forward axis.</summary>
	public class Camera : Behaviour
	{
		public int cullingMask = -1;
		public float orthographicSize = 5;
		public RenderTexture targetTexture;

		public static Camera main
		{
			get
			{
				return EngineHost.objects.Where(g => g.activeInHierarchy && g.tag == "MainCamera")
					.Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);
			}
		}

		/// <summary>
		/// Only an orthographic mapping, unlike Unity, which also projects for perspective cameras:
		/// with orthographicSize 5 and height 768 one pixel is 10/768 world units, and the screen
		/// centre (512, 384) maps to the camera position.
		/// </summary>
		float PixelSize { get { return 2 * orthographicSize / Screen.height; } }

		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			Transform t = transform;
			float k = PixelSize;
			return t.position + t.right * ((p.x - Screen.width / 2f) * k) + t.up * ((p.y - Screen.height / 2f) * k) + t.forward * p.z;
		}

		public Vector3 WorldToScreenPoint(Vector3 w)
		{
			Transform t = transform;
			Vector3 d = w - t.position;
			float k = PixelSize;
			return new Vector3(Vector3.Dot(d, t.right) / k + Screen.width / 2f, Vector3.Dot(d, t.up) / k + Screen.height / 2f, Vector3.Dot(d, t.forward));
		}

		public Ray ScreenPointToRay(Vector3 p) { return new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, 0)), transform.forward); }

		/// <summary>
		/// Unity draws the scene into targetTexture; this stub only fills it with black.
		/// </summary>
		public void Render()
		{
			if (targetTexture != null)
				targetTexture.Fill(Color.black);
		}
	}

	public struct Ray
	{
		public Vector3 origin, direction;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
		public Vector3 GetPoint(float distance) { return origin + direction * distance; }
	}

	public struct RaycastHit
	{
		public Vector2 textureCoord;
		public float distance;
		public Collider collider;
		public Transform transform { get { return collider == null ? null : collider.transform; } }
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = ~(1 << 2);

		public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			hit = default(RaycastHit);
			bool found = false;
			foreach (GameObject go in EngineHost.objects.ToArray())
			{
				if (!go.activeInHierarchy || (layerMask & (1 << go.layer)) == 0)
					continue;
				foreach (Collider c in go.GetComponents<Collider>())
				{
					RaycastHit h;
					if (c.Raycast(ray, out h, maxDistance) && (!found || h.distance < hit.distance))
					{
						hit = h;
						found = true;
					}
				}
			}
			return found;
		}

		public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hit, int layerMask = DefaultRaycastLayers)
		{
			return Raycast(new Ray(start, end - start), out hit, (end - start).magnitude, layerMask);
		}
	}

	public abstract class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;

		public bool Raycast(Ray ray, out RaycastHit hit, float maxDistance)
		{
			hit = default(RaycastHit);
			float t;
			if (!enabled || !Hit(ray, out t, out hit.textureCoord) || t > maxDistance)
				return false;
			hit.distance = t;
			hit.collider = this;
			return true;
		}

		internal abstract bool Hit(Ray ray, out float t, out Vector2 uv);
	}

	/// <summary>Tested as a sphere (centre, radius times the largest lossy scale); a ray starting inside it does not hit.</summary>
	public class CapsuleCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f, height = 2;

		internal override bool Hit(Ray ray, out float t, out Vector2 uv)
		{
			uv = Vector2.zero;
			Vector3 s = transform.lossyScale;
			float r = radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
			Vector3 oc = ray.origin - transform.TransformPoint(center);
			float b = Vector3.Dot(oc, ray.direction), disc = b * b - (oc.sqrMagnitude - r * r);
			t = -b - Mathf.Sqrt(Mathf.Max(disc, 0));
			return disc >= 0 && t >= 0;
		}
	}

	/// <summary>Its mesh is a unit square in the local XY plane centred on the transform; uv = local xy + 0.5.</summary>
	public class MeshCollider : Collider
	{
		public Mesh sharedMesh;

		internal override bool Hit(Ray ray, out float t, out Vector2 uv)
		{
			t = 0;
			uv = Vector2.zero;
			Vector3 o = transform.InverseTransformPoint(ray.origin), d = transform.InverseTransformPoint(ray.origin + ray.direction) - o;
			if (sharedMesh == null || Mathf.Abs(d.z) < 1e-9f)
				return false;
			t = -o.z / d.z;
			Vector3 p = o + d * t;
			uv = new Vector2(p.x + 0.5f, p.y + 0.5f);
			return t >= 0 && Mathf.Abs(p.x) <= 0.5f && Mathf.Abs(p.y) <= 0.5f;
		}
	}

	public class Mesh : Object {}

	public class Renderer : Component
	{
		public Material[] sharedMaterials = new Material[0];
		bool instanced;

		/// <summary>Like the engine: the first read gives this renderer its own copies of the shared materials.</summary>
		public Material[] materials
		{
			get
			{
				if (!instanced)
				{
					instanced = true;
					sharedMaterials = sharedMaterials.Select(m => m == null ? null : new Material(m)).ToArray();
				}
				return sharedMaterials;
			}
		}

		public Material material
		{
			get
			{
				if (sharedMaterials.Length == 0)
					sharedMaterials = new[] { new Material() };
				return materials[0];
			}
		}
	}

	public class MeshRenderer : Renderer {}

	public class SkinnedMeshRenderer : Renderer
	{
		public Mesh sharedMesh;
		readonly Dictionary<int, float> blendShapeWeights = new Dictionary<int, float>();

		/// <summary>
		/// Empty here, unlike Unity, which fills the mesh with the current skinned pose.
		/// </summary>
		public void BakeMesh(Mesh mesh) {}
		public void SetBlendShapeWeight(int index, float value) { blendShapeWeights[index] = value; }
		public float GetBlendShapeWeight(int index) { float v; return blendShapeWeights.TryGetValue(index, out v) ? v : 0; }
	}

	public class Material : Object
	{
		readonly Dictionary<string, object> properties = new Dictionary<string, object>();
		public Vector2 mainTextureOffset;

		public Material() {}

		public Material(Material source)
		{
			name = source.name;
			properties = new Dictionary<string, object>(source.properties);
			mainTextureOffset = source.mainTextureOffset;
		}

		/// <summary>
		/// True only once the property has been set on this material, whereas Unity asks the
		/// material's shader.
		/// </summary>
		public bool HasProperty(string name) { return properties.ContainsKey(name); }
		public void SetColor(string name, Color value) { properties[name] = value; }
		public void SetTexture(string name, Texture value) { properties[name] = value; }
		public Texture GetTexture(string name) { object v; return properties.TryGetValue(name, out v) ? v as Texture : null; }
		public Color GetColor(string name) { object v; return properties.TryGetValue(name, out v) ? (Color)v : default(Color); }
	}

	public enum TextureFormat { RGB24 = 3, RGBA32 = 4 }

	public class Texture : Object
	{
		public int width { get; protected set; }
		public int height { get; protected set; }
	}

	/// <summary>Holds its pixels, row 0 at the bottom; new pixels are clear.</summary>
	public class Texture2D : Texture
	{
		internal Color[] pixels;
		public TextureFormat format = TextureFormat.RGBA32;

		public Texture2D() : this(32, 32) {}

		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
			pixels = new Color[width * height];
		}

		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { this.format = format; }

		/// <summary>
		/// Always clamps, where Unity clamps or repeats out-of-range coordinates according to the
		/// texture's wrap mode.
		/// </summary>
		public Color GetPixel(int x, int y) { return pixels[Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1)]; }

		public void SetPixel(int x, int y, Color c)
		{
			if (x >= 0 && y >= 0 && x < width && y < height)
				pixels[y * width + x] = c;
		}

		public Color[] GetPixels() { return (Color[])pixels.Clone(); }
		public void SetPixels(Color[] colors) { Array.Copy(colors, pixels, pixels.Length); }
		public void Apply() {}

		internal void Fill(Color c)
		{
			for (int i = 0; i < pixels.Length; i++)
				pixels[i] = c;
		}

		/// <summary>Copies the rect of RenderTexture.active (its rows from the bottom) to (x, y).</summary>
		public void ReadPixels(Rect source, int destX, int destY)
		{
			RenderTexture from = RenderTexture.active;
			for (int y = 0; y < (int)source.height; y++)
				for (int x = 0; x < (int)source.width; x++)
					SetPixel(destX + x, destY + y, from == null ? Color.clear : from.GetPixel((int)source.x + x, (int)source.y + y));
		}

		public byte[] EncodeToPNG()
		{
			bool alpha = format != TextureFormat.RGB24;
			int channels = alpha ? 4 : 3;
			var raw = new MemoryStream();
			for (int y = height - 1; y >= 0; y--)
			{
				raw.WriteByte(0);
				for (int x = 0; x < width; x++)
				{
					Color c = pixels[y * width + x];
					float[] v = { c.r, c.g, c.b, c.a };
					for (int i = 0; i < channels; i++)
						raw.WriteByte((byte)Mathf.RoundToInt(Mathf.Clamp01(v[i]) * 255));
				}
			}
			var idat = new MemoryStream();
			using (var z = new ZLibStream(idat, CompressionLevel.Optimal, true))
				raw.WriteTo(z);
			var png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
			var header = new MemoryStream();
			WriteInt(header, width);
			WriteInt(header, height);
			header.Write(new byte[] { 8, (byte)(alpha ? 6 : 2), 0, 0, 0 }, 0, 5);
			WriteChunk(png, "IHDR", header.ToArray());
			WriteChunk(png, "IDAT", idat.ToArray());
			WriteChunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static void WriteInt(Stream s, int v)
		{
			s.Write(new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v }, 0, 4);
		}

		static void WriteChunk(Stream s, string type, byte[] data)
		{
			byte[] body = System.Text.Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
			WriteInt(s, data.Length);
			s.Write(body, 0, body.Length);
			uint crc = 0xFFFFFFFF;
			foreach (byte b in body)
			{
				crc ^= b;
				for (int k = 0; k < 8; k++)
					crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
			}
			WriteInt(s, (int)~crc);
		}
	}

	/// <summary>Nothing is drawn into it: its pixels stay blank until a camera renders (clears) it.</summary>
	public class RenderTexture : Texture2D
	{
		public static RenderTexture active;

		/// <summary>
		/// Depth is ignored; unlike Unity, where RenderTexture is not a Texture2D, its pixels here
		/// are an ordinary array that ReadPixels copies from.
		/// </summary>
		public RenderTexture(int width, int height, int depth) : base(width, height) {}

		public void Release() { pixels = new Color[width * height]; }
	}

	public class Sprite : Object
	{
		public Texture2D texture { get; private set; }

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			// Rect and pivot are ignored, where Unity cuts the sprite from rect and places it by
			// pivot.
			return new Sprite { texture = texture, name = texture.name };
		}
	}
}
