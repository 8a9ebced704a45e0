/*
 * Base for scripted actions: subclasses override Do, which starts on enable when doOnEnable is
 * set.
 */
using UnityEngine;
using System.Collections;

public class doRoutine : MonoBehaviour {
	public bool doOnEnable;
	void OnEnable () {
		if(doOnEnable)
			StartCoroutine(Do());
	}
	public virtual IEnumerator Do () {
		yield return 1;
	}
}
