/*
 * Fills five text meshes with current's stats only when current changes to a different non-null
 * man; stat changes on the same man are not redrawn.
 */
using UnityEngine;

public class statList : MonoBehaviour
{
	public man current;
	man prev;
	public TextMesh vit;
	public TextMesh str;
	public TextMesh def;
	public TextMesh spd;
	public TextMesh rng;

	void Update()
	{

		if (prev != current && current != null)
		{
			StatUpdate();
			prev = current;
		}
	}

	void StatUpdate()
	{
		vit.text = current.vitality.ToString();
		str.text = current.strength.ToString();
		def.text = current.Defense().ToString();
		spd.text = current.speed.ToString();
		rng.text = current.range.ToString();
	}
}
