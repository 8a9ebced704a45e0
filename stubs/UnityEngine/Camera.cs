// Stand-in for UnityEngine.Camera: an orthographic camera whose screen/viewport/world conversions do Unity's
// maths (the camera's rotation is ignored: the game's cameras look straight down +z); nothing is rendered.
namespace UnityEngine
{
	public enum CameraClearFlags { Skybox = 1, Depth = 3, Nothing = 4 }

	public class Camera : Behaviour
	{
		static Camera mainCache;
		float? aspectValue;

		public float orthographicSize = 5f;
		public float depth;
		public Color backgroundColor = new Color(0.192f, 0.302f, 0.475f, 0f);
		public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
		public int cullingMask = -1;
		public RenderTexture targetTexture;
		public float nearClipPlane = 0.3f, farClipPlane = 1000f;
		public bool allowHDR = true, allowMSAA = true, useOcclusionCulling = true;

		// The first enabled camera tagged "MainCamera" on an active object.
		public static Camera main
		{
			get
			{
				if (IsMain(mainCache)) return mainCache;
				mainCache = null;
				foreach (Camera c in FindObjectsOfType<Camera>())
					if (IsMain(c)) return mainCache = c;
				return null;
			}
		}
		static bool IsMain(Camera c) { return c != null && c.enabled && c.CompareTag("MainCamera") && c.gameObject.activeInHierarchy; }

		// Width over height of what the camera draws to, unless set.
		public float aspect
		{
			get { return aspectValue ?? PixelWidth / PixelHeight; }
			set { aspectValue = value; }
		}

		float PixelWidth { get { return targetTexture != null ? targetTexture.width : Screen.width; } }
		float PixelHeight { get { return targetTexture != null ? targetTexture.height : Screen.height; } }

		public void Render() { }

		// Screen: pixels from (0, 0) at the bottom left; viewport: 0 to 1; z is the distance in front of the camera.
		public Vector3 ScreenToViewportPoint(Vector3 p) { return new Vector3(p.x / PixelWidth, p.y / PixelHeight, p.z); }
		public Vector3 ViewportToScreenPoint(Vector3 p) { return new Vector3(p.x * PixelWidth, p.y * PixelHeight, p.z); }

		public Vector3 ViewportToWorldPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			return new Vector3(c.x + (p.x * 2f - 1f) * orthographicSize * aspect, c.y + (p.y * 2f - 1f) * orthographicSize, c.z + p.z);
		}
		public Vector3 WorldToViewportPoint(Vector3 w)
		{
			Vector3 c = transform.position;
			return new Vector3((w.x - c.x) / (orthographicSize * aspect) * 0.5f + 0.5f, (w.y - c.y) / orthographicSize * 0.5f + 0.5f, w.z - c.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 p) { return ViewportToWorldPoint(ScreenToViewportPoint(p)); }
		public Vector3 WorldToScreenPoint(Vector3 w) { return ViewportToScreenPoint(WorldToViewportPoint(w)); }
	}
}
