/*
 * Lets the editor cycle through unit types, showing the chosen type's name and, for special mobs,
 * a preview sprite. It turns the current choice into a challengeUnit for placement. The first
 * entry hands off to basicUnitEditor. Every other entry is loaded as a prefab from
 * challenges/specials by its display name, and that prefab's newSpawner supplies the team and the
 * sprite set.
 */
using UnityEngine;

public class challengeUnitEditor:MonoBehaviour
{
	public TextMesh typeText;
	public menuButton typeDec;
	public menuButton typeInc;
	public basicUnitEditor basics;

	public SpriteRenderer mobRenderer;
	public int index = 0;
	string [] types = {"Basic Units", 
		"Black Knight", 
		"Stone Knight", 
		"Black Mark", 
		"Bazu", 
		"Naawa"
	};

	public static challengeUnitEditor inst;

	void Awake()
	{
		inst = this;
	}

	bool fu = true;
	public void FirstUpdate()
	{
		Vector2 baseCoord = uiCam.UICam().ScreenToWorldPoint(new Vector3(Screen.width,0,0));
		transform.position = baseCoord;
		fu = false;
	}

	void Update()
	{
		if(fu)
			FirstUpdate();

		bool updateMobRenderer = false;

		// The label is set before the buttons are read, so a change shows on the next frame.
		typeText.text = types[index];
		if(typeDec.ClickOn())
		{
			index -- ;
			updateMobRenderer = true;
			if(index < 0)
				index = types.Length - 1;
		}
		if(typeInc.ClickOn())
		{
			index ++ ;
			updateMobRenderer = true;
			if(index >= types.Length)
				index = 0;
		}

		if(updateMobRenderer)
		{
			// The preview updates only when a button changes the index; before any click it stays
			// as set in the scene.
			switch(types[index])
			{
				case "Basic Units":
					mobRenderer.sprite = null;
					basics.gameObject.SetActive(true);
					break;
				default:
					basics.gameObject.SetActive(false);
					GameObject Gmob = Resources.Load<GameObject>("challenges/specials/" + types[index]);
					newSpawner s = Gmob.GetComponent<newSpawner>();
					Sprite [] sList = Resources.LoadAll<Sprite>("mobs/" + s.mobStats.name);
					mobRenderer.sprite = sList[0];
					break;
			}
		}


	}

	public challengeUnit InstanceOfUnit()
	{
		return new challengeUnit();
	}

	void BasicUnitUpdate()
	{

	}

	public challengeUnit Export()
	{
		switch(types[index])
		{
			case "Basic Units":
				return basics.Export();


		}
		return ExportFromString(types[index]);
	}

	/// <summary>
	/// A special unit carries only its team and mob name; the caller fills in the position.
	/// </summary>
	public challengeUnit ExportFromString(string s)
	{
		GameObject g = Resources.Load<GameObject>("challenges/specials/" + s);
		newSpawner n = g.GetComponent<newSpawner>();
		challengeUnit cu = new challengeUnit();
		cu.team = n.team;
		cu.mobName = s;
		return cu;
	}
}
