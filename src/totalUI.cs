/*
 * Keeps one active UI root. On Awake, an instance other than inst is disabled unless excuseUISpawn
 * is set, and the surviving root creates and parents a TutorialBox from Resources.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class totalUI : MonoBehaviour {
	
	public static totalUI inst;
	public static bool excuseUISpawn;
	
	public static tutorialBox tutBox;
	
	void Awake()
	{
		this.transform.position = Vector3.zero;
		if (inst != this && !excuseUISpawn)
		{
			Debug.Log(excuseUISpawn);
			this.gameObject.SetActive(false);
			return;
		}
		
		// The flag excuses a single spawn only.
		excuseUISpawn = false;
		
		
		tutBox =  (Instantiate(Resources.Load("TutorialBox")) as GameObject).GetComponent<tutorialBox>();
		tutBox.isAttachedToTotalUI = true;
		
		tutBox.transform.parent = this.transform;
	}

	public void Hide()
	{
		// Hiding moves the object far away instead of deactivating it, so it and its children keep
		// running.
		transform.position = new Vector3(-10000, -10000, -10000);
	}
	public void Show()
	{
		transform.position = Vector3.zero;
	}
}
