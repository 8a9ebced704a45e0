/*
 * Copies the source's SpriteRenderer or TextMesh color onto this object's matching renderer,
 * scaling alpha by alpha_scale, in both Update and LateUpdate. The source is overrideParent or, if
 * that is unset, the parent.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Also runs in the editor, so the copied color shows without entering play mode.
/// </summary>
[ExecuteInEditMode]
public class matchParentColor : MonoBehaviour {
	public Transform overrideParent;

	SpriteRenderer sr;
	SpriteRenderer psr;
	TextMesh tm,ptm;
	public float alpha_scale=1;
	// Use this for initialization
	void Start () {
		if (overrideParent == null)
			overrideParent = transform.parent;
		
		sr = GetComponent<SpriteRenderer> ();
		tm = GetComponent<TextMesh> ();


		psr=overrideParent.GetComponent<SpriteRenderer> ();
		ptm=overrideParent.GetComponent<TextMesh> ();

	}
	
	// Update is called once per frame
	void Update () {
		if (sr != null) {
			sr.color= psr.color;
			tools.SetAlpha (sr, sr.color.a * alpha_scale);

		}
		if (tm != null) {
			tm.color= ptm.color;
			tools.SetAlpha (tm, tm.color.a * alpha_scale);
			
		}


	}
	void LateUpdate (){
		if (sr != null) {
			sr.color= psr.color;
			tools.SetAlpha (sr, sr.color.a * alpha_scale);
			
		}
		if (tm != null) {
			tm.color= ptm.color;
			tools.SetAlpha (tm, tm.color.a * alpha_scale);
			
		}

	}
}
