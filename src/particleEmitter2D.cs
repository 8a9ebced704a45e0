/*
 * Declares an empty MonoBehaviour that has no fields and no behaviour.
 */
using UnityEngine;

public class particleEmitter2D : MonoBehaviour {
}
