/*
 * A map location that takes a name from its type and seed, swaps its sprite when it enters a
 * forest-tagged trigger, and can replace itself with a town, forest or castle prefab.
 */
using UnityEngine;

public class mapLocationOLD : MonoBehaviour {
	public string locationName;
	public mapLocationOLD parent;
	public int type;

	public GameObject castle;
	public GameObject forest;
	public GameObject town;

	public int seed;
	public bool gen = true;

	public bool inForest;


	void OnTriggerEnter2D (Collider2D c) {
		if (c.gameObject.tag == "forest") {
			inForest = true;

			if (type == 0){
				// A type-0 location gets castle sprite 3 and a type-1 location gets town sprite 1,
				// both through the mapSprites singleton.
				GetComponent <SpriteRenderer> ().sprite = mapSprites.GetCastle (3);
			}
			if (type == 1){
				GetComponent <SpriteRenderer> ().sprite = mapSprites.GetTown (1);
			}
		}
	}

	public void Randomize (int locSeed) {
		seed = locSeed;
		// Type 0 gets a castle name and type 1 a town name. Any other type except 2 keeps its
		// name.
		switch (type) {
		case (0):
			locationName = locationNames.GetRandomCastleName (seed);
			break;
		case (1):
			locationName = locationNames.GetRandomTownName (seed);
			break;
		case (2):
			locationName = "CAMPSITE";
			break;
		}

	}
	public void CreateType (int i) {
		GameObject o;
		// Here 0 is town, 1 forest and 2 castle. Any other value spawns nothing, but the object is
		// still destroyed.
		switch (i) {
		case (0):
			o = Instantiate <GameObject> (town);
			o.transform.position = transform.position;
			break;
		case (1):
			o = Instantiate <GameObject> (forest);
			o.transform.position = transform.position;
			break;
		case (2):
			o = Instantiate <GameObject> (castle);
			o.transform.position = transform.position;
			break;
		}
		Destroy (gameObject);
	}
}
