/*
 * Holds a target icon, a palette icon and a 16 by 16 size; Awake does nothing.
 */
using UnityEngine;

public class PetitIconPainter : MonoBehaviour
{
	public PetitIcon target;
	public PetitIcon palette;

	int width = 16;
	int height = 16;

    void Awake() {
    }
}
