/*
 * Awake publishes the shadow colour statically and sizes the child Gridmap to a square centred on
 * the origin (a bound of 256 gives -256 to 256, 512 wide and high). It fills the grid empty, lets
 * plainsMaker generate terrain from seed, and builds colliders only afterwards. Static Generate
 * reruns the terrain on the existing instance with a new seed and location.
 */
using UnityEngine;

public class battleGenerator : MonoBehaviour
{
	public static battleGenerator inst;
	public int seed;
	public mapLocationOLD loc;
	public Gridmap gMap;
	public Vector2 bound = new Vector2(256,256);
	public static Color shadowColor;
	public Color shadow;
	void Awake ()
	{
		shadowColor = this.shadow;
		gMap = GetComponentInChildren<Gridmap> ();
		gMap.origin = -bound;
		gMap.scanOrigin = gMap.origin;
		gMap.scanWidth = bound.x * 2;
		gMap.scanHeight = bound.y * 2;
		gMap.AutoCreateEmpty ();
		inst = this;
		loc = new mapLocationOLD ();
		Create ();

		gMap.AutoCreateColliderTest ();
	}

	public void Create(){
		GetComponent<plainsMaker> ().Generate (seed);
	}

	public void CreatePlains(){
		
	}

	public static void Generate(int seed, mapLocationOLD location){
		inst.seed = seed;
		inst.loc = location;
		inst.Create ();
	}
}
