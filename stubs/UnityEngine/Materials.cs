// Stand-in for UnityEngine.Material, Shader, Texture, Texture2D, RenderTexture, Sprite, Graphics and GL: a material
// keeps the colours and texture offsets set on it so they read back, a Texture2D keeps real pixels; nothing is drawn.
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
			if (!ids.TryGetValue(name, out int id)) ids[name] = id = ids.Count + 1;
			return id;
		}
	}

	public class Material : Object
	{
		Dictionary<int, Color> colors = new Dictionary<int, Color>();
		Dictionary<int, Vector2> offsets = new Dictionary<int, Vector2>();

		Material() { }
		internal Material(string name) { this.name = name; }
		public Material(Shader shader) { name = shader != null ? shader.name : ""; }
		public Material(Material source)
		{
			name = source.name;
			colors = new Dictionary<int, Color>(source.colors);
			offsets = new Dictionary<int, Vector2>(source.offsets);
		}

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }

		// Colours never set read as white.
		public Color GetColor(string name) { return colors.TryGetValue(Shader.PropertyToID(name), out Color c) ? c : Color.white; }
		public void SetColor(string name, Color value) { colors[Shader.PropertyToID(name)] = value; }

		// Nothing reads floats or vectors back, so they are not kept.
		public void SetFloat(string name, float value) { }
		public void SetFloat(int id, float value) { }
		public void SetVector(string name, Vector4 value) { }

		public Vector2 GetTextureOffset(string name) { return offsets.TryGetValue(Shader.PropertyToID(name), out Vector2 v) ? v : Vector2.zero; }
		public void SetTextureOffset(string name, Vector2 value) { offsets[Shader.PropertyToID(name)] = value; }
	}

	public enum FilterMode { Point, Bilinear }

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
		public void SetPixels(Color[] colors) { Array.Copy(colors, pixels, pixels.Length); }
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

	// The sprites here are the blank placeholders Resources makes: an empty rect, at 100 pixels per unit.
	public class Sprite : Object
	{
		Sprite() { }

		public Rect rect { get; }
		// In pixels from the rect's bottom-left corner.
		public Vector2 pivot { get; }
		public float pixelsPerUnit { get; } = 100f;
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
