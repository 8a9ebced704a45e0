/*
 * Lets the player paint a flag texture pixel by pixel, using the color and brush size chosen in a
 * FlagPaint_Palette. Two textures are kept: the RawImage's own texture is redrawn every frame as a
 * preview, and actual holds the committed drawing. Each frame, the preview is reset from actual
 * and the brush is stamped on it under the cursor; holding the left button also stamps actual.
 * Arrow buttons shift actual by one pixel with wraparound. ToJSON and JSONToTexture convert a
 * texture to and from an indexed-color JSON form, and ResetRandom reuses that form to recolor a
 * random template.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System;

public class FlagPaint : MonoBehaviour {

	public FlagPaint_Palette palette;

	RawImage img;
	CanvasRenderer cvr;
	Canvas canv;
	public Camera cam;
	RectTransform rt;

	public menuButton leftbtn;
	public menuButton rightbtn;
	public menuButton downbtn;
	public menuButton upbtn;

	/// <summary>
	/// The committed drawing; the displayed texture is only a preview, rebuilt from this every
	/// frame.
	/// </summary>
	Texture2D actual;

	/// <summary>
	/// Lets SetActual run the setup before Awake has, without Awake repeating it later.
	/// </summary>
	[System.NonSerialized] bool did_awake = false;

	void Awake(){
		if (!did_awake) DoAwake();
	}

	public void DoAwake() {
		did_awake = true;
		
		img = GetComponent<RawImage>();
		cvr = GetComponent<CanvasRenderer>();
		canv = GetComponent<Canvas>();
		rt = GetComponent<RectTransform>();
		// Copies the displayed texture's pixels into a separate texture, so that preview stamps on
		// the display never reach the saved drawing.
		actual = new Texture2D(img.texture.width, img.texture.height);

		Texture2D t = (Texture2D)img.texture;

		actual.SetPixels(t.GetPixels());
	}

	void Update(){
		Vector2 mpos = cam.ScreenToWorldPoint(FInput.mousePosition);
		Vector3[] corners = new Vector3[4];

		// GetWorldCorners fills the array clockwise from the bottom-left, so corners[0] and
		// corners[2] are opposite corners and their difference is the rect's world size.
		rt.GetWorldCorners(corners);

		Vector2 topleft = corners[0];
		Vector2 topright = corners[2];
		Vector2 size = topright - topleft;

		Vector2 rel = mpos - topleft;

		// When the cursor is outside the rect, the preview is just reset to the committed pixels,
		// which clears any hover stamp left from the previous frame.
		if (rel.x < 0 || rel.y < 0 || rel.x > size.x || rel.y > size.y){
			Texture2D t = (Texture2D)img.texture;
			t.SetPixels(actual.GetPixels());
			t.Apply();
		} else {

			Texture2D t = (Texture2D)img.texture;
			replacementMouse.hovering = true;

			CursorControl.hovering = true;

			// Maps the cursor into texel coordinates; for example, a cursor halfway across a
			// 32-texel-wide texture gives x = FloorToInt(0.5 * 32) = 16.
			int x = Mathf.FloorToInt(rel.x/size.x * t.width);
			int y = Mathf.FloorToInt(rel.y/size.y * t.height);

			Color previous = actual.GetPixel(x, y);

			// Restoring from actual before stamping keeps only the current frame's hover brush on
			// the preview.
			t.SetPixels(actual.GetPixels());

			TrySetWithBrush(t, x, y, palette.selected_color, palette.brush_size);

			t.Apply();

			// Paints the committed texture on every frame the button is held, not only on the
			// press, so dragging draws a line.
			if (FInput.GetMouseButton(0)){
				TrySetWithBrush(actual, x, y, palette.selected_color, palette.brush_size);
				actual.Apply();
			}
		}

		Vector2 dispv = Vector2.zero;

		// Only the first button in this order that reports a click is used, so a frame moves the
		// drawing by at most one pixel.
		if (leftbtn != null && leftbtn.ClickOff()){
			dispv = Vector2.left;
		} else if (rightbtn != null && rightbtn.ClickOff()){
			dispv = Vector2.right;
		} else if (upbtn != null && upbtn.ClickOff()){
			dispv = Vector2.up;
		} else if (downbtn != null && downbtn.ClickOff()){
			dispv = Vector2.down;
		}

		if (dispv.magnitude > 0){
			Displace(dispv);
		}
	}

	/// <summary>
	/// Shifts the drawing by one whole pixel step with wraparound, then swaps in the new texture
	/// and destroys the old one. The offset is negated because each destination pixel reads from
	/// its source: for Vector2.left, x becomes +1, so pixel i takes pixel i+1 and the picture moves
	/// one pixel left, with column 0 wrapping to the right edge.
	/// </summary>
	void Displace(Vector2 v){
		Texture2D clone = new Texture2D(actual.width, actual.height);

		int x = Mathf.RoundToInt(v.x);
		int y = Mathf.RoundToInt(v.y);

		x = -x;
		y = -y;

		for (int i = 0; i < actual.width; i++){
			for (int j = 0; j < actual.height; j++){
				int ii = i + x;
				int jj = j + y;

				if (ii < 0) ii += actual.width;
				if (ii >= actual.width) ii -= actual.width;
				if (jj < 0) jj += actual.height;
				if (jj >= actual.height) jj -= actual.height;

				clone.SetPixel(i, j, actual.GetPixel(ii, jj));
			}
		}

		clone.Apply();

		Texture2D da = actual;
		actual = clone;

		Destroy(da);
	}

	/// <summary>
	/// Size 0 stamps one pixel, size 1 a plus of 5 pixels, size 2 a diamond of 13 pixels
	/// (distance-2 points on the axes plus the four diagonals). The ring pixels use the palette's
	/// selected color rather than c.
	/// </summary>
	void TrySetWithBrush(Texture2D t, int x, int y, Color c, int size){
		TrySet(t, x, y, c);

		if (size >= 1){
			Color able = palette.selected_color;

			TrySet(t, x-1, y, able);
			TrySet(t, x+1, y, able);
			TrySet(t, x, y+1, able);
			TrySet(t, x, y-1, able);
		}

		if (size >= 2){
			Color able = palette.selected_color;

			TrySet(t, x-2, y, able);
			TrySet(t, x+2, y, able);
			TrySet(t, x, y+2, able);
			TrySet(t, x, y-2, able);

			TrySet(t, x+1, y+1, able);
			TrySet(t, x+1, y-1, able);
			TrySet(t, x-1, y+1, able);
			TrySet(t, x-1, y-1, able);
		}
	}

	/// <summary>
	/// Drops any coordinate outside the texture, so brushes at the edges are clipped instead of
	/// calling SetPixel out of range.
	/// </summary>
	void TrySet(Texture2D t, int x, int y, Color c){
		if (x >= t.width || y >= t.height) return;
		if (x < 0 || y < 0) return;
		t.SetPixel(x, y, c);
	}

	/// <summary>
	/// Runs the setup first so img and the other references exist even when this is called before
	/// Awake; the given texture itself becomes actual.
	/// </summary>
	public void SetActual(Texture2D t) {
		if (!did_awake) DoAwake();
		actual = t;
		actual.Apply();
	}

	/// <summary>
	/// Encodes the texture as a palette plus indexes. "colors" holds each distinct color once, as
	/// RGBA hex joined with commas, in order of first appearance; "pixels" is Base64 of one byte
	/// per pixel giving that color's index. For example, a 2x1 red-then-blue image gives
	/// "FF0000FF,0000FFFF" and bytes [0, 1].
	/// </summary>
	public JSONObject ToJSON(Texture2D t = null){
		if (t == null) t = actual;

		JSONObject jso = new JSONObject();

		Color[] allpixels = t.GetPixels();

		List<Color> uniquePixels = new List<Color>();
		List<byte> pixelKey = new List<byte>();

		for (int i = 0; i < allpixels.Length; i++){
			Color c = allpixels[i];

			int index = 0;

			if (uniquePixels.Contains(c)){
				index = uniquePixels.IndexOf(c);
			} else {
				index = uniquePixels.Count;
				uniquePixels.Add(c);
			}

			pixelKey.Add((byte)index);
		}

		string pixelKeyText = Convert.ToBase64String(pixelKey.ToArray());
		string uniqueText = string.Empty;

		for (int i = 0; i < uniquePixels.Count; i++) {
			uniqueText += ColorUtility.ToHtmlStringRGBA(uniquePixels[i]);
			if (i < uniquePixels.Count-1) uniqueText += ",";
		}

		jso.AddField("colors", uniqueText); // All unique colors
		jso.AddField("pixels", pixelKeyText); // Indexes of pixels in the flag
		jso.AddField("w", t.width);
		jso.AddField("h", t.height);

		return jso;
	}

	/// <summary>
	/// Rebuilds a point-filtered texture from ToJSON's output. It returns null if the object is
	/// null or lacks "w" or "h". Each hex color is parsed with a "#" prefix, and each pixel byte is
	/// looked up in that color list in order.
	/// </summary>
	public static Texture2D JSONToTexture(JSONObject jso){
		if (jso == null) return null;

		string uniqueText = NetIO.JSOString(jso.GetField("colors"));
		string pixelKeyText = NetIO.JSOString(jso.GetField("pixels"));
		byte[] pixelKey = Convert.FromBase64String(pixelKeyText);
		Color[] cs = new Color[pixelKey.Length];

		if (!jso.HasField("w") || !jso.HasField("h"))
			return null;

		List<Color> uniquePixels = new List<Color>();

		string[] all_colors = uniqueText.Split(',');

		for (int i = 0; i < all_colors.Length; i++){
			Color c;
			ColorUtility.TryParseHtmlString("#" + all_colors[i], out c);
			uniquePixels.Add(c);
		}

		for (int i = 0; i < pixelKey.Length; i++){
			Color c = uniquePixels[pixelKey[i]];

			cs[i] = c;
		}

		int w = NetIO.JSOInt(jso.GetField("w"), -1);

		int h = NetIO.JSOInt(jso.GetField("h"), -1);

		Texture2D t = new Texture2D(w, h);
		t.filterMode = FilterMode.Point;
		t.SetPixels(cs);
		t.Apply();

		return t;
	}

	public Texture2D[] randoms;

	/// <summary>
	/// Keeps a random template's pixel layout but gives it new colors from the palette image. For
	/// each distinct template color, one palette color is taken, starting at a random index and
	/// stepping forward by a random 1 to clamp(paletteCount / colorCount, 1, 10), wrapping at the
	/// end. Each pick is randomly put at the front or back of the list, so the order of the new
	/// colors is shuffled before they replace the template's "colors" field.
	/// </summary>
	public void ResetRandom(){
		Texture2D t = randoms[UnityEngine.Random.Range(0, randoms.Length)];
		Texture2D tt = new Texture2D(t.width, t.height);

		Color[] colors = ((Texture2D)palette.img.texture).GetPixels();

		List<Color> r_colors = new List<Color>();

		JSONObject jso = ToJSON(t);

		string uniqueText = NetIO.JSOString(jso.GetField("colors"));
		string[] splits = uniqueText.Split(',');

		string new_unique = string.Empty;

		int i = UnityEngine.Random.Range(0, colors.Length-1);

		for (int j = 0; j < splits.Length; j++){
			if (UnityEngine.Random.Range(0f, 1f) > 0.5f)
				r_colors.Insert(0, colors[i]);
			else
				r_colors.Add(colors[i]);

			i += UnityEngine.Random.Range(1, Mathf.Clamp(colors.Length / splits.Length, 1, 10));
			while (i >= colors.Length) i-=colors.Length;
		}

		for (int j = 0; j < r_colors.Count; j++){
			new_unique += ColorUtility.ToHtmlStringRGBA(r_colors[j]);
			if (j < r_colors.Count-1) new_unique += ",";
		}

		jso.SetField("colors", new_unique);

		actual = JSONToTexture(jso);
	}


}
