/*
 * Drifts a cloud with the map's wind and wraps it across the map edges. truePos keeps the
 * unrounded position; only x is rounded when the transform is set. When two clouds overlap, the
 * one with the higher instance ID removes itself.
 */
using UnityEngine;

public class cloud : MonoBehaviour {

	public float z = 10;

	void Start () {
	}

	Vector2 truePos;

	void Update () {
		// Zero means unset here, so the start position is read from the transform again for as
		// long as truePos is exactly zero.
		if(truePos == Vector2.zero){
			truePos = transform.localPosition;
		}
		transform.localPosition = new Vector3 (Mathf.Round(truePos.x), truePos.y, z);
		truePos += manager.WindVelocity () * unit.dt ();

		Vector2 bo = manager.MapBounds();
		// Leaving one edge wraps the cloud near the opposite edge, 10 units inside: with bounds x
		// = 500, x = 505 becomes -485.
		if(truePos.x > bo.x){truePos = new Vector2(truePos.x - bo.x * 2 + 10, truePos.y);}
		if(truePos.x < -bo.x){truePos = new Vector2(truePos.x + bo.x * 2 - 10, truePos.y);}
		if(truePos.y > bo.y){truePos = new Vector2(truePos.x, truePos.y - bo.y * 2 + 10);}
		if(truePos.y < -bo.y){truePos = new Vector2(truePos.x, truePos.y + bo.y * 2 - 10);}
		// If a large step leaves the cloud still outside the bounds, it is mirrored through the
		// centre and pulled in by 5 percent.
		if(Mathf.Abs(truePos.x) > manager.MapBounds().x || Mathf.Abs(truePos.y) > manager.MapBounds().y){
			truePos = -truePos * 0.95f;
		}
	}

	void OnTriggerEnter2D(Collider2D c){
		if(c.gameObject.tag == "cloud"){
			// Both clouds get this callback, and the strict comparison means only the higher ID is
			// destroyed.
			if(gameObject.GetInstanceID() > c.gameObject.GetInstanceID()){
				Destroy(gameObject);
			}
		}
	}
}
