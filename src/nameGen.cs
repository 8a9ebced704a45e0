/*
 * Gives seeded random person names and house names drawn from newline-separated text assets that
 * Awake splits into arrays. Awake disables its GameObject unless an fgm component sits on it, and
 * otherwise sets the static inst that the static generators read. Both generators reseed Unity's
 * shared Random, so the same seed returns the same result, and later Random users continue from
 * that reseeded sequence.
 */
using UnityEngine;

public class nameGen : MonoBehaviour {
	public static nameGen inst;

	public TextAsset namesText;
	public TextAsset housePrefixesText;
	public TextAsset houseSuffixesText;

	string[] names;
	string[] prefixes;
	string[] suffixes;

	private string[] c = new string[1]{"\n"};
	
	public static string Capitalize(string s)
	{
		// An empty string is returned unchanged; otherwise only the first character is uppercased.
		if (s.Length == 0) return s;
		string ret = char.ToUpper(s[0]) + string.Copy(s).Remove(0, 1);
        return ret;
	}

	// Use this for initialization
	void Awake () {
		if (base.GetComponent<fgm>() == null) {
			this.gameObject.SetActive(false);
			return;
		}

		inst = this;
		if (namesText != null)
			names = namesText.text.Split(c, System.StringSplitOptions.None);
		if (housePrefixesText != null)
			prefixes = housePrefixesText.text.Split(c, System.StringSplitOptions.None);
		if (houseSuffixesText != null)
			suffixes = houseSuffixesText.text.Split(c, System.StringSplitOptions.None);
	}

	public static string GetRandomName(int seed) {
		Random.InitState(seed);
		string name = inst.names[Mathf.FloorToInt(Random.value * (float)inst.names.Length)];
		name = name.Replace("\n", " ");
		name = name.Replace("\\n", " ");
		// Returns a second draw from the seeded sequence, so the result still depends only on the
		// seed and the list.
		return inst.names[Mathf.FloorToInt(Random.value * (float)inst.names.Length)];
	}

	public static string GetRandomHouseName(int seed) {
		Random.InitState(seed);
		string a, b, ret;
		// Keeps drawing until prefix plus suffix is longer than four characters: a two-letter
		// prefix with a two-letter suffix gives four and is drawn again.
		while (true) {
			a = inst.prefixes[Mathf.FloorToInt(Random.value * (float)inst.prefixes.Length)];
			// chop off \r
				a = a.TrimEnd('\r');

			b = inst.suffixes[Mathf.FloorToInt(Random.value * (float)inst.suffixes.Length)];
			// chop off \r
				b = b.TrimEnd('\r');
			
			ret = a + b;
			if (ret.Length > 4)
				break;
		}

		return ret;
	}
}
