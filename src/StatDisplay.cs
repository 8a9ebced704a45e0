/*
 * Writes vitality, strength, defense, speed and range into five text meshes, taking them from a
 * man, from integers with a shared prefix, or from ready-made strings.
 */
using UnityEngine;

public class StatDisplay : MonoBehaviour
{
	public TextMesh vit;
	public TextMesh str;
	public TextMesh def;
	public TextMesh spd;
	public TextMesh rng;

	public void SetStats(man m)
	{
		vit.text = m.vitality.ToString();
		str.text = m.strength.ToString();
		def.text = m.Defense().ToString();
		spd.text = m.speed.ToString();
		rng.text = m.range.ToString();
	}

	public void SetStats(int v, int st, int de, int sp, int rn, string append = "")
	{
		// append goes before every value; for example, append "+" with v 3 shows "+3".
		vit.text = append + v.ToString();
		str.text = append + st.ToString();
		def.text = append + de.ToString();
		spd.text = append + sp.ToString();
		rng.text = append + rn.ToString();
	}

	public void SetStats(string v, string st, string de, string sp, string rn)
	{
		vit.text = v.ToString();
		str.text = st.ToString();
		def.text = de.ToString();
		spd.text = sp.ToString();
		rng.text = rn.ToString();
	}
}
