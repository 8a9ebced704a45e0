/*
 * Spawns the prefab in thing, with no rotation, wherever this object is when it is destroyed.
 */
using UnityEngine;

public class CreateOnDestroy : MonoBehaviour {
	public GameObject thing;

	void Start () {
		
	}
	
	void Update () {
		
	}

	void OnDestroy(){
		Instantiate(thing, transform.position, Quaternion.identity);
	}
}
