/*
 * Spawns smoke puffs every timeBetweenParticles seconds at random pixel-rounded points within
 * radius, parenting them under spriteRef, and destroys the emitter when deathTimer runs out.
 */
using UnityEngine;

public class smokeTrail : MonoBehaviour {
	public GameObject smokeObj;
	public float relativeZ;
	public int scale = 1;
	public float radius;
	public float timeBetweenParticles = 0.5f;
	
	public float deathTimer;
	private float timer;
	
	void Update () {
		timer-=unit.dt();
		deathTimer-=unit.dt();
		if(deathTimer<=0){
			Destroy(gameObject);
		}
		// Using a loop here means one long frame that spans several intervals emits several puffs.
		while(timer<=0) {
			timer+=timeBetweenParticles;
			GameObject smk = (GameObject)Instantiate(smokeObj);
			smk.transform.localScale = new Vector3(scale,scale,scale);
			smk.transform.position=tools.RoundVector((Vector2)transform.position+Random.insideUnitCircle*radius,transform.position.z+relativeZ);
			smk.transform.parent=spriteRef.GetTransform();
			
		}
	}
}
