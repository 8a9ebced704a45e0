using UnityEngine;

/// <summary>
/// A single cell of Gridmap; x and y copy position so they can be read without going through
/// Coord2.
/// </summary>
public class Grid {
	public Coord2 position; // the x, y coord of the square
	public int x;
	public int y;
	public bool blocked;
	public Vector2 center; // the actual middle of the square
	/// <summary>
	/// Set by opener colliders such as doors, whose cells count as open but must not be crossed
	/// diagonally.
	/// </summary>
	public bool noDiagonal; // don't allow pathing through / going in diagonal from me

	public Grid (Coord2 pos, bool Blocked, Vector2 Center) {
		position = pos;
		blocked = Blocked;
		x = position.x;
		y = position.y;
		center = Center;
	}
}
