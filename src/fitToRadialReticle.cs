/*
 * Each frame scales this object to the parent radialReticle's radius and copies its colour,
 * keeping the material's own alpha.
 */
using UnityEngine;

public class fitToRadialReticle : MonoBehaviour {
    private radialReticle r;
    private MeshRenderer mr;

	void Start () {
        r = transform.parent.GetComponent<radialReticle>();
        mr = GetComponent<MeshRenderer>();
	}
	
	void Update () {
        transform.localScale = new Vector3(r.radius, r.radius, 1);
        Color g = r.GetColor();
        mr.material.color = new Color(g.r, g.g, g.b, mr.material.color.a);
	}
}
