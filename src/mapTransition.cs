/*
 * The map is split into named zones, each with a trigger, a tint and music. Each frame Update
 * finds the zone holding the avatar and switches music. LateUpdate eases the overlay toward that
 * zone's tint and shows the zone name when the zone changes.
 */
using UnityEngine;

public class mapTransition : MonoBehaviour {

	[System.Serializable]
	public class zone {
		public string name;
		public Collider2D trigger;
		public Color color;
		public musicPlayer music;
	}


	public zone[] zones;

	public SpriteRenderer overlay;

	int prevZone = -1;

	Color toColor;
	public int currentZone = -1;
	public locationFade title;

	public static mapTransition inst;

	/// <summary>
	/// Returns an empty string until the avatar has been inside some zone.
	/// </summary>
	public static string CurrentArea () {
		if (inst.currentZone < 0) {
			return string.Empty;
		} else {
			return inst.zones [inst.currentZone].name;
		}
	}

	void GetCurrentZone () {
		bool BO = false;
		int zoneNumber = currentZone;
		for (int i = 0; i < zones.Length; i ++) {
			// If several triggers contain the avatar, the highest index wins. If none do,
			// currentZone keeps its old value while every zone's music is told to fade.
			if (zones [i].trigger.OverlapPoint (worldMapAvatar.inst.transform.position)) {
				currentZone = i;
				BO = true;
			} else {
				zones [i].music.mustFade = true;
			}
		}

		// On a change, the old zone's music fades and the new zone's restarts after a 1.5 s delay.
		if (currentZone != zoneNumber) {
			if (zoneNumber != -1) {
				zones [zoneNumber].music.mustFade = true;
			}
			zones [currentZone].music.Stop ();
			zones [currentZone].music.mustFade = false;
			zones [currentZone].music.PlayDelay (1.5f);
		}


		if (currentZone != -1) {
			toColor = zones [currentZone].color;
		}
	}

	void Awake () {
	

	}

	bool firstUpdate = true;

	void Start () {
		inst = this;
		for (int i = 0; i < zones.Length; i ++) {
			zones [i].music.mustFade = true;
		}
	}

	// Update is called once per frame
	void Update () {
		// The first frame only stops all music, so zone detection starts on the second frame.
		if (firstUpdate) {
			for (int i = 0 ; i < zones.Length ; i ++) {
				zones [i].music.Stop ();
			}
			firstUpdate = false;
			return;
		}
		GetCurrentZone ();
	}

	worldMapNode prevAvatarLocation;
	void LateUpdate () {
		if (overlay.color != toColor) {
			// Moves about deltaTime of the remaining gap each frame, so the tint eases toward
			// toColor rather than reaching it in fixed time.
			overlay.color = Color.Lerp (overlay.color, toColor, Time.deltaTime * 1f);
		}

		if (prevZone != currentZone) {
			title.Reset ();
			title.SetText ( zones[currentZone].name );
			prevZone = currentZone;
		}

	}

}
