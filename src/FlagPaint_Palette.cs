/*
 * Shows a color palette image that the user picks the paint color from, and runs a set of
 * brush-size buttons. The palette is loaded from Resources and copied, so highlighting changes the
 * copy and not the asset. Each frame, the texel under the cursor is brightened on the display, a
 * left-click takes that texel's color from the clean copy in actual, and the buttons are tinted
 * with the chosen color. FlagPaint reads selected_color and brush_size.
 */
using UnityEngine;
using UnityEngine.UI;

public class FlagPaint_Palette : MonoBehaviour {

	[HideInInspector] public RawImage img;
	CanvasRenderer cvr;
	Canvas canv;
	public Camera cam;
	public RawImage show_selected_color;

	RectTransform rt;

	Texture2D actual;

	void Awake(){
		Texture2D loaded = Resources.Load<Texture2D>("Flag Palettes/00");
		Texture2D copy = new Texture2D(loaded.width, loaded.height);
		copy.filterMode = FilterMode.Point;
		copy.SetPixels(loaded.GetPixels());
		copy.Apply();

		img = GetComponent<RawImage>();
		img.texture = copy;

		cvr = GetComponent<CanvasRenderer>();
		canv = GetComponent<Canvas>();
		rt = GetComponent<RectTransform>();
		actual = new Texture2D(img.texture.width, img.texture.height);

		Texture2D t = (Texture2D)img.texture;

		actual.SetPixels(t.GetPixels());
	}

	public Color selected_color = Color.white;

	void Update(){
		show_selected_color.color = selected_color;

		Vector2 mpos = cam.ScreenToWorldPoint(FInput.mousePosition);
		Vector3[] corners = new Vector3[4];

		rt.GetWorldCorners(corners);

		Vector2 topleft = corners[0];
		Vector2 topright = corners[2];
		Vector2 size = topright - topleft;

		Vector2 rel = mpos - topleft;

		if (rel.x < 0 || rel.y < 0 || rel.x > size.x || rel.y > size.y){
			Texture2D t = (Texture2D)img.texture;
			t.SetPixels(actual.GetPixels());
			t.Apply();
		} else {

			Texture2D t = (Texture2D)img.texture;
			replacementMouse.hovering = true;

			CursorControl.hovering = true;

			int x = Mathf.FloorToInt(rel.x/size.x * t.width);
			int y = Mathf.FloorToInt(rel.y/size.y * t.height);

			Color previous = actual.GetPixel(x, y);

			t.SetPixels(actual.GetPixels());

			// Adds 0.1 to each of R, G and B on the hovered texel only; the previous frame's
			// highlight is already gone because the display was just reset from actual.
			t.SetPixel(x, y, t.GetPixel(x, y) + new Color(0.1f, 0.1f, 0.1f));

			t.Apply();

			// Takes the color from actual, read before highlighting, so the brightened hover color
			// is never picked.
			if (FInput.GetMouseButtonDown(0)){
				selected_color = previous;
			}
		}

		// A button's array index becomes the brush size, and FlagPaint draws sizes 0, 1 and 2. The
		// chosen button shows the color at its own alpha, the others at alpha 0.5, while all share
		// the same highlight and click colors.
		for (int i = 0; i < brushes.Length; i++){
			if (brushes[i].ClickOff()){
				brush_size = i;
			}

			if (i == brush_size){
				brushes[i].regulars[0] = selected_color;
			} else {
				Color c = selected_color;
				c.a = 0.5f;
				brushes[i].regulars[0] = c;
			}
			brushes[i].highlights[0] = selected_color;
			brushes[i].clicks[0] = selected_color;
		}
	}

	[HideInInspector]
	public int brush_size = 0;
	public menuButton[] brushes;

}
