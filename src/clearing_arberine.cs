/*
 * Scripted encounter. Each frame Update looks up the spawned enemy and makes its AI passive. In
 * the planning phase, the first team-0 unit to stand inside this object's collider makes it spawn
 * an Arberine ally below the arb placeholder, fire an arrow at that enemy, and hide the
 * placeholder. When the next StartState arrives, it shows the dialogue object and destroys itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class clearing_arberine : MonoBehaviour {
	public GameObject arb;
	public GameObject dialogue;
	public enemySpawner enemyToKill;
	private unit attackThis;

	public SpriteRenderer leafOverlay;
	public tempCameraMove camMove;

	/// <summary>
	/// Expects attackThis to be set already, because the arrow's direction is taken from it.
	/// </summary>
	void Fire(unit arb){
		GameObject Missile = (GameObject) Instantiate(Resources.Load("arrow"));
		// Makes the unit named "LOGAN" stop acting unless it is in the middle of a power.
		unit u = GameObject.Find("LOGAN").GetComponent<unit>();
		if(u.usingPower == null){u.StopActing();}
		// The arrow heads from the shooter toward the target at arrowVelocity, 600 units per
		// second.
		Missile.GetComponent<arrow>().velocity = (attackThis.transform.position - arb.transform.position).normalized * arrowVelocity;
		Missile.GetComponent<arrow>().truePos = arb.transform.position;
		Missile.GetComponent<arrow>().team = 0;
		Missile.GetComponent<arrow>().damage = damage;
		Missile.GetComponent<arrow>().parent = arb;

		soundPlayer.PlaySound(22);
		soundPlayer.PlaySound(23);

		Missile.GetComponent<arrow>().OverrideStart();
	}

	float arrowVelocity = 600;
	float arrowTimer = 5;
	int damage = 5;

	bool fired;
	bool go;
	unit u;

	public static unit spawnedArberine;

	/// <summary>
	/// Fades the leaf overlay by 4 alpha per second, so it goes from fully visible to gone in 0.25
	/// s, resetting its colour to white as it fades.
	/// </summary>
	public IEnumerator FadeLeaves(){
		while(leafOverlay.color.a > 0){
			leafOverlay.color = new Color(1, 1, 1, leafOverlay.color.a - Time.deltaTime * 4);
			yield return true;
		}
		yield break;
	}

	void Update(){
		// The enemy may not be spawned yet, so the lookup repeats every frame until it finds one.
		if(attackThis == null){
			attackThis = enemyToKill.spawned;
			if(attackThis != null){attackThis.GetComponent<baseAI>().passive = true;}
		}

		if(manager.GetCurrentState() == (int)combatState.StartPlanningState){
			// go makes the trigger fire once; break stops the scan at the first unit found.
			if(!go){
				for(int i = 0; i < manager.allUnits.Length; i++){
					if(manager.allUnits[i] != null && manager.allUnits[i].team == 0){
						if(GetComponent<Collider2D>().OverlapPoint(manager.allUnits[i].truePos)){
							go = true;
							u = manager.allUnits[i];
							fired = true;
							unit arb2 = spawnAllies.SpawnAlly(flamChar.Arberine, (Vector2) arb.transform.position + new Vector2(0, -30), 1);
							arb2.initialHeight = 30;
							arb2.initialStatusKnockUp = 54;
							arb2.initialStatusVelocity = new Vector2(124, 164);
							arb2.facingUp = true;
							Fire(arb2);
							// Stored statically so that other code can reach the ally that was
							// spawned.
							spawnedArberine = arb2;
							soundPlayer.PlaySound(19);

							arb.gameObject.SetActive(false);
							break;
						}
					}
				}
			}
		}else if(manager.GetCurrentState() == (int)combatState.StartState){
			if(fired){
				dialogue.SetActive(true);
				Destroy(gameObject);
			}
		}
	}
}
