/*
 * Makes an arrow projectile grow as it flies. Each physics step raises scale and scales the
 * collider box, the trail width, the trail lifetime and the arrow's collision radius from their
 * Awake values, while accelerating the arrow.
 */
using UnityEngine;

public class snipeBeam : MonoBehaviour {
	arrow a;
	public float acc = 25f;
	public float scaleIncrease = 1f;
	Vector3 big = new Vector3(1000f,1000f,1000f);
	public TrailRenderer tr;
	float scale = 1f;
	float originalBoxScale;
	BoxCollider2D col;
	
	void Awake () {
		a = GetComponent<arrow>();
		col = GetComponent<BoxCollider2D>();
		originalBoxScale = col.size.x;
		originalTrailWidth = tr.startWidth;
	}
	float originalTrailWidth;
	void FixedUpdate () {
		scale+=scaleIncrease*unit.fdt();
		// Moving towards the direction times 10000 adds acc per second to the speed without
		// turning the arrow.
		a.velocity = Vector2.MoveTowards(a.velocity,a.velocity.normalized*10000f,acc*unit.fdt());
		col.size = new Vector2(scale,scale)*originalBoxScale;
		
		if(tr!=null){
			tr.startWidth = originalTrailWidth*scale;
			tr.endWidth = originalTrailWidth*scale;
			tr.time = Mathf.Sqrt(scale)*0.05f;
		}
		
		a.radiusForCollision = scale*originalBoxScale/2;
	}
}
