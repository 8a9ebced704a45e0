/*
 * Gives every manRef below this object a hair type, hair colour and skin colour, drawn from the
 * inspector arrays with the random generator seeded by this object's instance ID.
 */
using UnityEngine;

public class ManRandomizer : MonoBehaviour
{
	public Color[] hairColors;
	public int[] hairTypes;
	public Color[] skinColors;
	public int seed;
	
	private void Awake () 
	{
		seed = gameObject.GetInstanceID();
		Random.seed = seed;
		manRef[] manrefs = GetComponentsInChildren<manRef>();
		foreach(manRef man in manrefs)
		{
			// Random.Range with int bounds excludes the upper bound, so each index stays within
			// its array.
			man.hairType   = hairTypes  [Random.Range(0,hairTypes.Length)];
			man.hairColor  = hairColors [Random.Range(0,hairColors.Length)];
			man.skinColor  = skinColors [Random.Range(0,skinColors.Length)];
		}
	}
	
	private void Start () 
	{
	
	}
	
	private void Update () 
	{
	
	}
}
