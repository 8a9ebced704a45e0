using UnityEngine;

public class makeRootParent : MonoBehaviour
{

	void Start ()
	{
		if(transform.root != null)
		{
			// Reparents directly under the scene root, flattening any intermediate parents.
			transform.parent = transform.root;
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
}
