/*
 * Slides a pair of eyelid children between their open layout positions and fixed closed positions,
 * either instantly or through coroutines that move both lids each frame. Awake records the open
 * positions and adds the instance to a shared static list when add_to_all_lids is set. It also
 * marks the instance as the main lids when its root carries fgm.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class KnowledgeEyelids : MonoBehaviour {
	
	public float delay;
	public bool add_to_all_lids;
	public float rotationRange = 10;
	public float speed_multiplier = 1;

	private GameObject upLid;
	private GameObject downLid;

	private Vector3 upHome;
	private Vector3 downHome;

	private Vector3 upClose;
	private Vector3 downClose;

	private float blinkSpeed = 16;

	public static List<KnowledgeEyelids> allLids;
	public static KnowledgeEyelids main_system_lids;


	void Awake() {
		if (transform.root.GetComponent<fgm>() != null) {
			main_system_lids = this;
		}
		if (add_to_all_lids) {
			if (allLids == null) {
				allLids = new List<KnowledgeEyelids>();
			}
			else {
				// Destroyed objects compare equal to null in Unity, so dead entries are pruned
				// before adding; stepping x back keeps the next entry from being skipped.
				for (int x = 0; x < allLids.Count; x++) {
					if (allLids[x] == null) {
						allLids.RemoveAt(x);
						x--;
					}
				}
			}
			allLids.Add(this);
		}
		DoAwake();
	}

	private void DoAwake() {
		upLid = transform.Find("Upper Eyelid").gameObject;
		downLid = transform.Find("Lower Eyelid").gameObject;
		upHome = upLid.transform.localPosition;
		downHome = downLid.transform.localPosition;
		// Speed scales with the upper lid's open height and speed_multiplier. With upHome.y of 5
		// and a multiplier of 1, the lids move 80 units per second.
		blinkSpeed *= upHome.y;
		blinkSpeed *= speed_multiplier;
		upClose = new Vector3(0, -5, upHome.z);
		downClose = new Vector3(0, 5, downHome.z);
	}

	public void OpenInstant() {
		// Finds the lids itself when called before Awake has run.
		if (upLid == null) {
			upLid = transform.Find("Upper Eyelid").gameObject;
			downLid = transform.Find("Lower Eyelid").gameObject;
		}
		upLid.transform.localPosition = upHome;
		downLid.transform.localPosition = downHome;
	}

	public void CloseInstant() {
		upLid.transform.localPosition = upClose;
		downLid.transform.localPosition = downClose;
	}

	public IEnumerator Close() {
		yield return new WaitForSeconds(delay);

		// Distances start large so the loop runs at least once; it stops only when both lids are
		// within 0.1 of their targets.
		float ud = 500;
		float dd = 500;

		while (ud > 0.1f || dd > 0.1f) {
			yield return 1;
			upLid.transform.localPosition = Vector3.MoveTowards(upLid.transform.localPosition, upClose, Time.deltaTime * blinkSpeed);
			downLid.transform.localPosition = Vector3.MoveTowards(downLid.transform.localPosition, downClose, Time.deltaTime * blinkSpeed);
			ud = Vector3.Distance(upLid.transform.localPosition, upClose);
			dd = Vector3.Distance(downLid.transform.localPosition, downClose);
		}
		// Each completed close leaves the whole eye tilted by a random angle within plus or minus
		// rotationRange.
		transform.eulerAngles = new Vector3(0, 0, Random.Range(-rotationRange, rotationRange));
	}


	public IEnumerator Open() {
		
		yield return new WaitForSeconds(delay);

		float ud = 500;
		float dd = 500;

		while (ud > 0.1f || dd > 0.1f) {
			yield return 1;
			upLid.transform.localPosition = Vector3.MoveTowards(upLid.transform.localPosition, upHome, Time.deltaTime * blinkSpeed);
			downLid.transform.localPosition = Vector3.MoveTowards(downLid.transform.localPosition, downHome, Time.deltaTime * blinkSpeed);
			ud = Vector3.Distance(upLid.transform.localPosition, upHome);
			dd = Vector3.Distance(downLid.transform.localPosition, downHome);
		}
		
	}



}
