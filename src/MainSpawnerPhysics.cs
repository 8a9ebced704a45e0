/*
 * Holds height, knock-up and knock-back values set in the inspector; it has no behaviour.
 */
using UnityEngine;

public class MainSpawnerPhysics : MonoBehaviour
{
	public float height = 0;
	public float knockUp = 0;
	public Vector2 knockBack = Vector2.zero;
}
