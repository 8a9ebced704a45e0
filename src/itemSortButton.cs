using UnityEngine;

/// <summary>
/// An inventory filter tab of the party menu, which reads its collider and colours its parts.
/// </summary>
public class itemSortButton : MonoBehaviour {
	public Collider2D col;
	public SpriteRenderer fore;
	public SpriteRenderer sprite;
}
