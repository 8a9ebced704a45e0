/*
 * Two card routines, each of which yields once and finishes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Preparations_TitleCards : MonoBehaviour {
	public IEnumerator LocationCardRtn () {
		yield return 1;
	}
	public IEnumerator BattleStartRtn () {
		yield return 1;
	}
}
