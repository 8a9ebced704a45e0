using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A multiplayer map: a prefab under Resources/NetGamesMaps/ with its origin at the map's center
/// and NetGamesMap_Spawn points in it. Configure says which units a team brings; Spawn puts them
/// on that team's spawn points.
/// </summary>
public class NetGamesMap : MonoBehaviour {
	public static NetGamesMap inst;

	int configured_team;
	List<man> to_spawn = new List<man>();
	bool dormant;

	void Awake() {
		inst = this;
	}

	public static NetGamesMap SpawnMap(string mapname) {
		GameObject g = Instantiate(Resources.Load<GameObject>("NetGamesMaps/" + mapname));
		return g.GetComponent<NetGamesMap>();
	}

	public Vector3 Center() {
		return transform.position;
	}

	public List<GameObject> EnemySpawnPoints() {
		List<GameObject> points = new List<GameObject>();
		foreach (NetGamesMap_Spawn s in GetComponentsInChildren<NetGamesMap_Spawn>()) {
			if (s.enemy)
				points.Add(s.gameObject);
		}
		return points;
	}

	/// <summary>
	/// A dormant map spawns nothing: the units come from the match's states instead.
	/// </summary>
	public void Configure(int team, List<man> units, bool dormant = false) {
		configured_team = team;
		to_spawn = new List<man>(units);
		this.dormant = dormant;
	}

	/// <summary>
	/// Spawns the configured units, one a frame, on the configured team's spawn points in turn
	/// (12 units apart when a point gets more than one), as members of team, commanded by the
	/// local player's cid, facing the way their point faces. Their IDs are the cid's own, so they
	/// differ from the other players' units when the states are merged.
	/// </summary>
	public IEnumerator Spawn(int team) {
		if (dormant)
			yield break;

		List<NetGamesMap_Spawn> points = new List<NetGamesMap_Spawn>();
		foreach (NetGamesMap_Spawn s in GetComponentsInChildren<NetGamesMap_Spawn>()) {
			if (!s.enemy && s.team == configured_team)
				points.Add(s);
		}

		for (int i = 0; i < to_spawn.Count; i++) {
			Transform point = points[i % points.Count].transform;

			UnitToSpawn uts = new UnitToSpawn(to_spawn[i]);
			uts.position = (SerializedVector3)(point.position + new Vector3(12f * (i / points.Count), 0f, 0f));
			uts.team = team;
			uts.cid = player.CID();
			uts.facingLeft = point.up.x < 0;
			uts.facingUp = point.up.y > 0;
			uts.Spawn().override_gsi_id = "cid" + uts.cid + "_" + i.ToString("000");

			yield return 1;
		}
		to_spawn.Clear();
	}
}
