using UnityEngine;

/// <summary>
/// One slot of the legacy save selector: holds the save in "save&lt;index&gt;.xml", if any, shows
/// whether the slot is empty, and blinks while flashing (after it was chosen).
/// </summary>
public class saveLoader : MonoBehaviour
{
	public int index;

	public save currentSave;

	public bool flashing;

	float flashTimer;

	void Awake()
	{
		Load();
	}

	/// <summary>
	/// Reads the slot's file again; an empty slot has no save and reads "NEW GAME".
	/// </summary>
	public void Load()
	{
		string path = "save" + index + ".xml";
		if (saveLoad.Exists(path))
		{
			currentSave = saveLoad.ReadXML(path);
			GetComponent<TextMesh>().text = currentSave.hero.name.ToUpper();
		}
		else
		{
			currentSave = null;
			GetComponent<TextMesh>().text = "NEW GAME";
		}
	}

	void Update()
	{
		if (!flashing)
		{
			return;
		}

		// The blink cycle is 0.1 s, hidden for the last 0.05 s of each cycle.
		flashTimer -= unit.dt();
		if (flashTimer < 0)
		{
			flashTimer = 0.1f;
		}
		GetComponent<Renderer>().enabled = flashTimer >= 0.05f;
	}
}
