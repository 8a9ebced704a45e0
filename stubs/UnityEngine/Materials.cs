// Stand-in for UnityEngine.Material, Shader, Texture, Texture2D, RenderTexture, Sprite, Graphics and GL: a material
// keeps the shader values set on it so they read back, a Texture2D keeps real pixels; nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Shader : Object
	{
		static readonly Dictionary<string, int> ids = new Dictionary<string, int>();

		Shader() { }
		public static Shader Find(string name) { return new Shader { name = name }; }
		public static int PropertyToID(string name)
		{
			lock (ids)
			{
				if (!ids.TryGetValue(name, out int id)) ids[name] = id = ids.Count + 1;
				return id;
			}
		}
	}

	public class Material : Object
	{
		Dictionary<int, Color> colors = new Dictionary<int, Color>();
		Dictionary<int, float> floats = new Dictionary<int, float>();
		Dictionary<int, Vector4> vectors = new Dictionary<int, Vector4>();
		Dictionary<int, Vector2> offsets = new Dictionary<int, Vector2>();

		public Shader shader;

		Material() { }
		internal Material(string name) { this.name = name; }
		public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : ""; }
		public Material(Material source)
		{
			name = source.name;
			shader = source.shader;
			colors = new Dictionary<int, Color>(source.colors);
			floats = new Dictionary<int, float>(source.floats);
			vectors = new Dictionary<int, Vector4>(source.vectors);
			offsets = new Dictionary<int, Vector2>(source.offsets);
		}

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }

		// Colours never set read as white.
		public Color GetColor(string name) { return GetColor(Shader.PropertyToID(name)); }
		public Color GetColor(int id) { return colors.TryGetValue(id, out Color c) ? c : Color.white; }
		public void SetColor(string name, Color value) { SetColor(Shader.PropertyToID(name), value); }
		public void SetColor(int id, Color value) { colors[id] = value; }

		public float GetFloat(string name) { return GetFloat(Shader.PropertyToID(name)); }
		public float GetFloat(int id) { return floats.TryGetValue(id, out float f) ? f : 0f; }
		public void SetFloat(string name, float value) { SetFloat(Shader.PropertyToID(name), value); }
		public void SetFloat(int id, float value) { floats[id] = value; }

		public void SetVector(string name, Vector4 value) { vectors[Shader.PropertyToID(name)] = value; }

		public Vector2 GetTextureOffset(string name) { return offsets.TryGetValue(Shader.PropertyToID(name), out Vector2 v) ? v : Vector2.zero; }
		public void SetTextureOffset(string name, Vector2 value) { offsets[Shader.PropertyToID(name)] = value; }
	}

	public enum FilterMode { Point, Bilinear, Trilinear }

	public class Texture : Object
	{
		internal int widthValue, heightValue;
		public int width { get { return widthValue; } }
		public int height { get { return heightValue; } }
		public FilterMode filterMode = FilterMode.Bilinear;
	}

	public class Texture2D : Texture
	{
		Color[] pixels;

		// A placeholder texture (as Resources makes for missing art) is one pixel.
		Texture2D() : this(1, 1) { }
		public Texture2D(int width, int height)
		{
			if (width <= 0 || height <= 0) throw new ArgumentException("Texture2D: width and height must be positive");
			pixels = new Color[width * height];
			widthValue = width;
			heightValue = height;
		}

		// Coordinates outside the texture wrap round, as with Unity's default wrap mode (Repeat).
		int Index(int x, int y)
		{
			x %= width; if (x < 0) x += width;
			y %= height; if (y < 0) y += height;
			return y * width + x;
		}
		public Color GetPixel(int x, int y) { return pixels[Index(x, y)]; }
		public void SetPixel(int x, int y, Color color) { pixels[Index(x, y)] = color; }
		// Rows from the bottom, left to right.
		public Color[] GetPixels() { return (Color[])pixels.Clone(); }
		public void SetPixels(Color[] colors)
		{
			if (colors == null || colors.Length < pixels.Length) throw new ArgumentException("Array size must be at least width*height");
			Array.Copy(colors, pixels, pixels.Length);
		}
		public void Apply() { }
	}

	public class RenderTexture : Texture
	{
		public static RenderTexture active;

		RenderTexture() { }
		public RenderTexture(int width, int height, int depth) { widthValue = width; heightValue = height; }

		public static RenderTexture GetTemporary(int width, int height) { return new RenderTexture(width, height, 0); }
		public static void ReleaseTemporary(RenderTexture temp) { }
	}

	public class Sprite : Object
	{
		Sprite() { }

		Texture2D textureValue;
		Rect rectValue;
		Vector2 pivotValue;
		float pixelsPerUnitValue = 100f;
		public Texture2D texture { get { return textureValue; } }
		public Rect rect { get { return rectValue; } }
		// In pixels from the rect's bottom-left corner.
		public Vector2 pivot { get { return pivotValue; } }
		public float pixelsPerUnit { get { return pixelsPerUnitValue; } }

		// As Unity's: pivot is given as a fraction of the rect (0.5, 0.5 is the centre).
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
		{
			return new Sprite
			{
				textureValue = texture,
				rectValue = rect,
				pivotValue = new Vector2(pivot.x * rect.width, pivot.y * rect.height),
				pixelsPerUnitValue = pixelsPerUnit,
				name = texture != null ? texture.name : "",
			};
		}
	}

	public static class Graphics
	{
		public static void Blit(Texture source, RenderTexture dest) { }
		public static void Blit(Texture source, RenderTexture dest, Material mat) { }
	}

	public static class GL
	{
		public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor) { }
	}
}
