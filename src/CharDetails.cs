/*
 * Stores one inspector-editable eye position vector, defaulting to 12 by -10.
 */
using UnityEngine;

public class CharDetails : MonoBehaviour
{
    public Vector2 eyePosition = new Vector2(12, -10);
}
