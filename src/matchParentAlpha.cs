/*
 * Drives this object's sprite or text alpha from a source's alpha. The source is the override
 * sprite if set, else the parent's sprite or text. Both renderers start invisible. If the source
 * also has this component with push_to_children set, Start adds this one to that component's
 * children list, and the source refreshes it right after itself within the same LateUpdate.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class matchParentAlpha : MonoBehaviour {
	public SpriteRenderer overrideToMatch;

	SpriteRenderer sr;
	SpriteRenderer psr;
	TextMesh tr,ptr;
	public bool push_to_children;
	public float scale=1,power=1;
	public float speed=-1;
	List<matchParentAlpha> children=new List<matchParentAlpha> ();
	void Awake(){
		sr=GetComponent<SpriteRenderer> ();
		tr=GetComponent<TextMesh> ();
		tools.SetAlpha (sr, 0);
		tools.SetAlpha (tr, 0);
	}
	// Use this for initialization
	void Start () {
		if (overrideToMatch != null) {
			psr = overrideToMatch;
		} else {
			if (transform.parent == null) {
				this.enabled = false;
				return;
			}
			psr = transform.parent.GetComponent<SpriteRenderer> ();
		}
		if (psr == null)
			ptr = transform.parent.GetComponent<TextMesh> ();

		matchParentAlpha mpa = null;
		if (psr != null)
			mpa = psr.GetComponent<matchParentAlpha> ();
		else if (ptr != null)
			mpa = ptr.GetComponent<matchParentAlpha> ();

		if (mpa != null && mpa.push_to_children) {
			mpa.children.Add (this);
		}
	}
	void LateUpdate () {
		Refresh ();
	}
	void Refresh(){
		// -1 marks "no source", and the a >= 0 checks below then leave alpha untouched.
		float a=-1;
		if (psr != null) {

			if (!psr.enabled)
				a = 0;
			else
				a = psr.color.a;
		} else if (ptr != null) {
			a = ptr.color.a;
		}
		// Shapes the curve: for example, power 2 turns 0.5 into 0.25 before scale is applied.
		if (power != 1)
			a = Mathf.Pow (a, power);

		// Zero or negative speed sets alpha at once. Positive speed passes Time.deltaTime*speed to
		// tools.MoveAlphaTo as the step.
		if (speed <= 0) {
			if (sr != null && a >= 0)
				if (sr.color.a != a)
					tools.SetAlpha (sr, a * scale);
			if (tr != null && a >= 0)
				if (tr.color.a != a)
					tools.SetAlpha (tr, a * scale);
		} else {
			if(sr!=null&&a>=0)	
				if(sr.color.a!=a)
					tools.MoveAlphaTo(sr, a*scale, Time.deltaTime*speed);
			if(tr!=null&&a>=0)	
				if(tr.color.a!=a)
					tools.MoveAlphaTo(tr, a*scale, Time.deltaTime*speed);
		}
		if (push_to_children) {
			for (int i = 0; i < children.Count; i++) {
				children [i].Refresh ();
			}
		}
	}
}
