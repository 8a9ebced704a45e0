/*
 * Draws expanding ring distortions over the camera image. Callers queue a wave through the static
 * DoShockwave, Update grows and fades each one and drops it once faded or past radius 2048, and
 * OnRenderImage runs the material once per live wave, chaining passes through temporary textures.
 * DoShockwave does nothing until Awake has set inst.
 */
using System.Collections.Generic;
using UnityEngine;

public class ShockwaveDrawer : MonoBehaviour {
	private Material shockwaveMat;

	public static ShockwaveDrawer inst;


	private Camera cam;
	public List<Shockwave> shockwaves = new List<Shockwave>();

	void Awake() {
		cam = GetComponent<Camera>();
		inst = this;
	}


	void Update() {
		for (int i = 0; i < shockwaves.Count; i++) {
			shockwaves[i].DoUpdate();
			// Stepping i back after RemoveAt keeps the next wave, which has slid into slot i, from
			// being skipped.
			if (shockwaves[i].w_magnitude <= 0 || shockwaves[i].w_radius > 2048) {
				shockwaves.RemoveAt(i);
				i--;
			}
		}
	}

	public static void DoShockwave(Vector3 worldpos, float mag) {
		if (inst == null) return;
		Shockwave shockwave = new Shockwave();
		shockwave.w_pos = worldpos;
		// With mag 1 the magnitude starts at 24 and fades 1 per second, but the radius grows 128
		// per second and reaches 2048 after 16 seconds, so that wave ends by size first.
		shockwave.w_magnitude = mag*24;
		shockwave.w_speed = 128;
		shockwave.w_magfalloff = 1;
		shockwave.w_thickness = 32 + 16*mag;
		inst.shockwaves.Add(shockwave);
	}

	void OnRenderImage(RenderTexture source, RenderTexture destination) {
		if (shockwaveMat == null) {
			shockwaveMat = Resources.Load<Material>("VFX_Shockwave");
		}

		RenderTexture previousSource = null;
		foreach (Shockwave shockwave in shockwaves) {
			RenderTexture target = RenderTexture.GetTemporary(source.width, source.height);
			//Apply shockwave settings
			shockwave.SetMaterial(cam, shockwaveMat);
			//Blit the source into temp target with the shockwave material
			Graphics.Blit(source, target, shockwaveMat);
			// The previous temporary is freed only after this blit has read it, so each pass
			// stacks on the result of the last; with no waves the source goes straight to the
			// destination.
			if (previousSource != null) RenderTexture.ReleaseTemporary(previousSource);
			previousSource = target;
			source = target;
		}
		Graphics.Blit(source, destination);
		if (previousSource != null) RenderTexture.ReleaseTemporary(previousSource);
	}

	public class Shockwave {
		public Vector3 w_pos;
		public float w_radius;
		public float w_speed;
		public float w_thickness;
		public float w_magnitude;
		public float w_magfalloff;

		public void DoUpdate() {
			w_radius += w_speed*Time.deltaTime;

			w_magnitude -= w_magfalloff*Time.deltaTime;
			if (w_magnitude <= 0) w_magnitude = 0;
		}

		public void SetMaterial(Camera cam, Material m) {
			Vector2 viewPos = cam.WorldToScreenPoint(w_pos);
			viewPos.x /= Screen.width;
			viewPos.y /= Screen.height;

			// For an orthographic camera this is the view's world width, so radius, magnitude and
			// thickness reach the shader as fractions of screen width, matching the normalised
			// position.
			float screenDiag = 2 * cam.orthographicSize * Screen.width / Screen.height;

			m.SetVector("_Position", viewPos);
			m.SetFloat("_Radius", w_radius/screenDiag);
			m.SetFloat("_Mag", w_magnitude/screenDiag);
			m.SetFloat("_Thickness", w_thickness/screenDiag);
		}
	}
}
