/*
 * Holds one static pause flag shared by every script.
 */
using UnityEngine;

public class actionPauser : MonoBehaviour {
	public static bool paused;
}
