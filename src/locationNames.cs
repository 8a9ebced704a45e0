using UnityEngine;

public class locationNames : MonoBehaviour {

	public TextAsset castlePre;
	public TextAsset castleSuf;
	public TextAsset townPre;
	public TextAsset townSuf;

	string[] cPre;
	string[] cSuf;
	string[] tPre;
	string[] tSuf;

	public static locationNames inst;

	/// <summary>
	/// A line may end in a carriage return, which the name builders strip off.
	/// </summary>
	char[] c = new char[] { '\n' };
	
	// Use this for initialization
	void Awake () {
		// Lists whose TextAsset is unassigned stay null, and the matching name builder will then
		// throw.
		inst = this;
		if(castlePre != null) {
			cPre = castlePre.text.Split(c);
		}
		if(castleSuf != null) {
			cSuf = castleSuf.text.Split(c);
		}

		if(townPre != null) {
			tPre = townPre.text.Split(c);
		}
		if(townSuf != null) {
			tSuf = townSuf.text.Split(c);
		}
	}
	
	/// <summary>
	/// The same seed always gives the same name, but InitState also reseeds Unity's shared Random
	/// for every later caller.
	/// </summary>
	public static string GetRandomCastleName(int seed) {
		Random.InitState(seed);
		string cn = "";
		do {
			string p1 = inst.cPre[Mathf.FloorToInt(Random.value*inst.cPre.Length)];
			// Drops the carriage return that the Split leaves on each line of a file with CRLF
			// endings; an empty entry is kept empty.
			p1 = p1.TrimEnd('\r');
			string p2 = inst.cSuf[Mathf.FloorToInt(Random.value*inst.cSuf.Length)];
			p2 = p2.TrimEnd('\r');
			cn = p1 + p2;
		} while (cn.Length <= 4);
		return cn;
	}

	public static string GetRandomTownName(int seed) {
		Random.InitState(seed);
		string cn = "";
		do {
			string p1 = inst.tPre[Mathf.FloorToInt(Random.value*inst.tPre.Length)];
			p1 = p1.TrimEnd('\r');
			string p2 = inst.tSuf[Mathf.FloorToInt(Random.value*inst.tSuf.Length)];
			p2 = p2.TrimEnd('\r');
			cn = p1 + p2;
		} while (cn.Length <= 4);
		return cn;
	}

}
