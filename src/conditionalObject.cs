/*
 * Turns its own object on or off according to saveCondition.CheckConditions, checking again at
 * Start and on each enable.
 */
using UnityEngine;

public class conditionalObject : MonoBehaviour {

	public saveCondition[] conditions;
	public bool onlyMustMeetOne = false;

	void Start () {
		gameObject.SetActive(saveCondition.CheckConditions(conditions, onlyMustMeetOne));
	}

	private void OnEnable() {
		gameObject.SetActive(saveCondition.CheckConditions(conditions, onlyMustMeetOne));
	}
}
