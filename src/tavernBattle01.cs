/*
 * Plays one-off reaction scenes in a tavern fight. After a short delay it takes the first follower
 * unit and the spawned enemy, then checks each frame until the enemy's health reaches zero. During
 * PLAN it activates the ally-hit scene the first time that unit is damaged, and otherwise the
 * enemy-hit scene. canTriggerScene allows at most one scene per PLAN phase.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class tavernBattle01 : MonoBehaviour {

    public SpawnsUnit enemySpawn;
	unit enemy;
	unit hommel;

	public GameObject hommelHitScene;
	public GameObject enemyHitScene;
	public cutsceneActionReader initialScene;

	void Start () {
		StartCoroutine(Routine());
	}

	IEnumerator Routine() {
		yield return new WaitForSeconds(0.5f);
		
		yield return 1;

		hommel = spawnAllies.followersUnits[0];
		enemy = enemySpawn.Spawned();

		bool hommelHit = false;
		bool enemyHit = false;
		bool canTriggerScene = true;

		hommelHitScene.GetComponent<cutsceneActionReader>().paramObjects[0] = hommel.gameObject;
		
		while (true) {
			yield return 1;
			if (enemy.health <= 0) {
				yield break;
			}
			if (manager.GetCurrentState() != (int)phase.PLAN) {
				canTriggerScene = true;
				continue;
			}
			else {
				if (canTriggerScene == false) {
					continue;
				}

				if (hommelHit == false && hommel.health < hommel.totalHealth) {
					hommelHitScene.SetActive(true);
					hommelHit = true;
					canTriggerScene = false;
				}
				else if (enemyHit == false && enemy.health < enemy.totalHealth) {
					enemyHitScene.SetActive(true);
					enemyHit = true;
					canTriggerScene = false;
				}
			}
		}
	}
}
