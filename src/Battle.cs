/*
 * Sets up a battle scene. Awake creates fgm from Resources and runs its DoAwake when fgm.inst is
 * null. Generate then instantiates the gridmap, battle cameras and main battle objects, records
 * them in generatedObjects, moves the main camera here and switches off this object's own Camera.
 */
using UnityEngine;
using System.Collections.Generic;

public class Battle : MonoBehaviour
{
	public List<GameObject> generatedObjects;
	bool generated = false;
	public bool generateOnStart = true;
	void Awake(){
		if (fgm.inst == null) {
			fgm f = tools.CreateFromResources ("fgm").GetComponent<fgm> ();
			f.gameObject.SetActive (true);
			f.DoAwake ();
		}
		if (this.enabled == true && generateOnStart == true) {
			Generate ();
		}
	}

	void OnEnable(){
		if (generateOnStart == true && generated == false) {
			Generate ();
		}
	}

	void Start(){
		if (generateOnStart == true && generated == false) {
			Generate ();
		}
	}

	// Use this for initialization
	public void Generate()
	{
		// Awake, OnEnable and Start can each call Generate; this flag makes only the first call do
		// the work.
		if (generated)
			return;

		generated = true;

		generatedObjects = new List<GameObject> ();
		Gridmap map = tools.CreateFromResources ("Battle Assets/Gridmap").GetComponent<Gridmap>();
		generatedObjects.Add (map.gameObject);

		generatedObjects.Add (tools.CreateFromResources ("Battle Assets/Battle Cameras"));
		generatedObjects.Add(tools.CreateFromResources ("Battle Assets/Main Battle Objects"));

		Camera.main.transform.position = transform.position;
		GetComponent<Camera> ().enabled = false;//we dont need it

	}


}
