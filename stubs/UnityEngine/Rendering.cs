// Stand-in for UnityEngine.Renderer, SpriteRenderer and the other renderers, SpriteMask and TextMesh: plain
// holders of what the game sets and reads; nothing is drawn. Bounds are worked out from the sprite or the text,
// so the game's layout code has sizes to read.
using System;
using System.Text.RegularExpressions;

namespace UnityEngine
{
	public class Renderer : Component
	{
		static Material defaultMaterial, spriteMaterial;
		Material shared;
		Material own;
		int ownerId;

		public bool enabled = true;
		public string sortingLayerName = "Default";
		public int sortingOrder;

		// Unity's default material, shared by every renderer that has none of its own.
		internal virtual Material DefaultMaterial()
		{
			return defaultMaterial ??= new Material("Default-Material");
		}
		internal static Material SpriteMaterial() { return spriteMaterial ??= new Material("Sprites-Default"); }

		public Material sharedMaterial
		{
			get { return shared ?? DefaultMaterial(); }
			set { shared = value; }
		}

		// As in Unity: the first read makes this renderer its own copy of the shared material, named "… (Instance)",
		// and later reads return that copy (a clone made by Instantiate makes its own). A material assigned here is
		// used as it is.
		public Material material
		{
			get
			{
				Material m = sharedMaterial;
				if (m != null && (m != own || ownerId != GetInstanceID()))
				{
					own = shared = new Material(m) { name = m.name + " (Instance)" };
					ownerId = GetInstanceID();
				}
				return own;
			}
			set { shared = own = value; ownerId = GetInstanceID(); }
		}

		// World-space box around what is drawn; a point at the transform for renderers whose shape isn't known.
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

		// The box around a local rectangle (x0, y0)-(x1, y1) placed by the transform.
		internal Bounds LocalRectBounds(float x0, float y0, float x1, float y1)
		{
			Vector3 a = transform.TransformPoint(new Vector3(x0, y0, 0f));
			Vector3 min = a, max = a;
			foreach (Vector3 p in new[] { new Vector3(x1, y0, 0f), new Vector3(x0, y1, 0f), new Vector3(x1, y1, 0f) })
			{
				Vector3 w = transform.TransformPoint(p);
				min = new Vector3(Math.Min(min.x, w.x), Math.Min(min.y, w.y), Math.Min(min.z, w.z));
				max = new Vector3(Math.Max(max.x, w.x), Math.Max(max.y, w.y), Math.Max(max.z, w.z));
			}
			return new Bounds((min + max) * 0.5f, max - min);
		}
	}

	public enum SpriteMaskInteraction { None, VisibleInsideMask, VisibleOutsideMask }

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
		public bool flipX;
		public SpriteMaskInteraction maskInteraction;

		internal override Material DefaultMaterial() { return SpriteMaterial(); }

		// The sprite's rectangle in world units around its pivot, mirrored by flipX.
		public override Bounds bounds
		{
			get
			{
				if (sprite == null) return base.bounds;
				Rect r = sprite.rect;
				float ppu = sprite.pixelsPerUnit;
				float x0 = -sprite.pivot.x / ppu, y0 = -sprite.pivot.y / ppu;
				float x1 = x0 + r.width / ppu, y1 = y0 + r.height / ppu;
				if (flipX) { float t = x0; x0 = -x1; x1 = -t; }
				return LocalRectBounds(x0, y0, x1, y1);
			}
		}
	}

	public class SpriteMask : Renderer
	{
		public float alphaCutoff = 0.2f;

		internal override Material DefaultMaterial() { return SpriteMaterial(); }
	}

	public class MeshRenderer : Renderer
	{
		// A text mesh's box, from its text; other meshes aren't known here.
		public override Bounds bounds
		{
			get
			{
				TextMesh t = GetComponent<TextMesh>();
				return t != null ? t.Bounds(this) : base.bounds;
			}
		}
	}

	public class LineRenderer : Renderer
	{
		Vector3[] positions = { Vector3.zero, new Vector3(0f, 0f, 1f) };

		public bool useWorldSpace = true;
		public Color startColor = Color.white, endColor = Color.white;
		public Gradient colorGradient = new Gradient();
		public float widthMultiplier = 1f;

		public int positionCount
		{
			get { return positions.Length; }
			set { Array.Resize(ref positions, Math.Max(0, value)); }
		}
		public void SetPosition(int index, Vector3 position) { positions[index] = position; }
		public Vector3 GetPosition(int index) { return positions[index]; }
		// Sets the first positionCount points, as Unity does; positionCount itself is not changed.
		public void SetPositions(Vector3[] points) { Array.Copy(points, positions, Math.Min(points.Length, positions.Length)); }
		// Widths only matter for drawing, so they are not kept.
		public void SetWidth(float start, float end) { }
		public void SetColors(Color start, Color end) { startColor = start; endColor = end; }
	}

	public class TrailRenderer : Renderer
	{
		bool autodestructValue;

		public float time = 5f;
		public float startWidth = 1f, endWidth = 1f;

		// In Unity the object goes once its trail has faded, time seconds after it stops moving; here, time seconds
		// after this is set.
		public bool autodestruct
		{
			get { return autodestructValue; }
			set
			{
				autodestructValue = value;
				if (value && gameObject.Live) Destroy(gameObject, time);
			}
		}
		public void Clear() { }
	}

	// Unity's numbering: row * 3 + column, from the upper left.
	public enum TextAnchor { UpperLeft = 0, UpperRight = 2, LowerLeft = 6 }

	public class Font : Object { }

	// Unity's TextMesh comes with a MeshRenderer, which draws it and reports its bounds.
	[RequireComponent(typeof(MeshRenderer))]
	public class TextMesh : Component
	{
		public string text = "";
		public Color color = Color.white;
		public Font font;
		public TextAnchor anchor;
		public float lineSpacing = 1f;

		static readonly Regex tags = new Regex("<[^>]*>");

		// The text's box, reckoning each line 1.6 units high (Unity's default font size of 16, at ten to a unit)
		// and each character half that wide, placed by the anchor.
		internal Bounds Bounds(Renderer r)
		{
			string[] lines = tags.Replace(text ?? "", "").Split('\n');
			int longest = 0;
			foreach (string l in lines) longest = Math.Max(longest, l.TrimEnd('\r').Length);
			float em = 1.6f;
			float w = longest * em * 0.5f;
			float h = em + (lines.Length - 1) * em * lineSpacing;
			int col = (int)anchor % 3, row = (int)anchor / 3;
			float x0 = -w * col / 2f, y1 = h * row / 2f;
			return r.LocalRectBounds(x0, y1 - h, x0 + w, y1);
		}
	}
}
