/*
 * Drives a world-map screen. Awake records the instance and reads origin and size from the child
 * zoneGen. Start places the avatar on the first location and parks the tag and selector
 * off-screen. Each Update finds the location under the mouse, moves the selector onto it and
 * slides the name tag in or out, and LateUpdate sends the avatar there on a click.
 */
using System.Collections.Generic;
using UnityEngine;

public class worldMap : MonoBehaviour {
	public Vector2 origin;
	public Vector2 bounds;
	public mapAvatar avatar;
	public mapLocationOLD[] locs;
	public float roadRange;
	public SpriteRenderer locationTag;
	public TextMesh tagText;
	public LayerMask locationMask;
	private Vector3 target;
	private mapLocationOLD ml;
	public static worldMap inst;
	float d = 0f;
	public Transform selector;

	void Awake () {
		this.avatar = GetComponentInChildren<mapAvatar>();
		inst = this;
		origin = GetComponentInChildren<zoneGen>().localOrigin;
		bounds = GetComponentInChildren<zoneGen>().size;
	}

	void Start () {
		locationTag.transform.parent = Camera.main.transform;
		locs = GetComponentInChildren<zoneGen>().mLocs;
		avatar.transform.position = locs[0].transform.position;
		avatar.DoStart();
		d = 5f;
		target = Vector3.zero;
		locationTag.transform.position = new Vector3(1000, 0, -90);
		selector.position = new Vector3(1000, 0, -90);
	}
	void SetRoads()
	{
		GameObject a = spriteRef.GetMapBlip();
		SetRoadsFrom(locs[0], roadRange);
	}
	
	void SetRoadsFrom(mapLocationOLD ml, float range)
	{
		// Each nearby location without a parent gets ml's parent and a dotted road of map blips
		// from ml toward it, one per world unit; a distance of 3.5 spawns 4 blips at 0, 1, 2 and 3
		// units.
		mapLocationOLD[] locs = GetInRange(ml, range);
		foreach (mapLocationOLD l in locs)
		{
			if (l.parent == null)
			{
				Debug.Log(1);
				l.parent = ml.parent;
				float dist = Vector2.Distance(l.transform.position, ml.transform.position);
				for (int i = 0; i < dist; i++)
				{
					Vector2 spawnPos = ml.transform.position + ((l.transform.position - ml.transform.position).normalized * i);
					Instantiate(spriteRef.GetMapBlip(), spawnPos, Quaternion.identity);
				}
			}
		}
	}
	
	mapLocationOLD[] GetInRange(mapLocationOLD ml, float d)
	{
		List<mapLocationOLD> fuck = new List<mapLocationOLD>();
		GameObject[] locs = GameObject.FindGameObjectsWithTag("mapLoc");
		foreach(GameObject n in locs)
		{
			// Only objects tagged mapLoc that are strictly closer than d and carry a
			// mapLocationOLD count, and ml itself is left out.
			if (Vector2.Distance(n.transform.position, ml.transform.position) < d && n.GetComponent<mapLocationOLD>() != null && n.GetComponent<mapLocationOLD>() != ml)
			{
				fuck.Add(n.GetComponent<mapLocationOLD>());
			}
		}
		return fuck.ToArray();
	}
	
	void Update ()
	{
		ml = null;
		Vector2 mPos = Camera.main.ScreenToWorldPoint(FInput.mousePosition);
		// A zero-length cast acts as a point test of the mouse position against locationMask.
		RaycastHit2D rc = Physics2D.Raycast(mPos, Vector2.zero, 1f, locationMask);
		if (rc.collider != null && rc.collider.GetComponent<mapLocationOLD>() != null) {
			ml = rc.collider.GetComponent<mapLocationOLD>();
		}
		if (ml != null)
		{
			selector.position = new Vector3(ml.transform.position.x, ml.transform.position.y, -90);
			tagText.text = ml.locationName.ToUpper();
			d -= unit.dt() * 80f;
			if (d < 0f)
            {
				d = 0f;
            }
			target = new Vector3(ml.transform.position.x, ml.transform.position.y + 30f, -90);
			// The tag's x offset is d squared: hovering drains d by 80 per second down to 0, and
			// leaving raises it to at most 20, so the tag slides between 0 and 400.
			locationTag.transform.localPosition = new Vector3(d * d, -28f, 10);
		}
		else
		{
			selector.position = new Vector3(1000, 0, -90);
			d += unit.dt() * 80f;
			if (d > 20f)
				d = 20f;
			locationTag.transform.localPosition = new Vector3(d * d, -28f, 10);
		}
	}
	
	void LateUpdate () {
		if (FInput.GetMouseButtonDown(0) && ml != null)
		{
			avatar.GoToLoc(ml);
			soundPlayer.PlaySound(0);
		}
	}
	
	public static Vector2 GetMapOrigin()
	{
		return inst.origin;
	}
	
	public static Vector2 GetMapBounds()
	{
		return inst.bounds;
	}
	
	public static mapAvatar GetMapAvatar()
	{
		return inst.avatar;
	}
}
