using UnityEngine;

/// <summary>
/// A class tile laid out in the class upgrade screen.
/// </summary>
public class jobTile : MonoBehaviour {
}
