using UnityEngine;

/// <summary>
/// Forces a full GC every 30 frames. It survives only as a child of an fgm object.
/// </summary>
public class garbageCollector : MonoBehaviour 
{
	int timer = 0;

	public static float timeBetweenGC = .5f;

	// Use this for initialization
	void Start () 
	{
		if(transform.parent == null || transform.parent.GetComponent<fgm>() == null)
		{
			Destroy(gameObject);
		}
    }
	
	// Update is called once per frame
	void Update () 
	{
		// timer starts at 0, so the first collection runs on the first frame.
		timer--;

        if (timer < 0)
        {
			System.GC.Collect();
            timer = 30;
        }

        
	}
}
