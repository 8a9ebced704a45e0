/*
 * Seeds Unity's random generator from the current millisecond and scatters numClouds random clouds
 * evenly across the map rectangle, parented here.
 */
using UnityEngine;

public class cloudGen : MonoBehaviour {
	public int numClouds;
	void Start () {
		System.DateTime dt = System.DateTime.Now;
		Random.InitState(dt.Millisecond);
		for(int i = 0; i < numClouds; i++){
			GameObject cl = Instantiate(mapTiles.RandomCloud(System.DateTime.Now.Millisecond));
			// -bounds plus up to twice bounds on each axis covers the range from -bounds to
			// +bounds; z is 0.
			cl.transform.position = -manager.MapBounds() + new Vector2(manager.MapBounds().x * Random.value * 2, manager.MapBounds().y * Random.value * 2);
			cl.transform.parent = transform;
		}
	}
}
