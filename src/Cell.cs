using UnityEngine;

/// <summary>
/// A grid square as Pathfinder's A* search sees it: G is the cost of the way from the start
/// through parent, H the estimate left to the goal, F their sum.
/// </summary>
public class Cell
{
	public Grid baseGrid;
	public Cell parent;
	public Coord2 position;
	public int x;
	public int y;
	public bool open = true;
	public bool goalPoint;

	float g;
	int h;

	/// <summary>
	/// penalty is the cost of the step from parent to this cell; heuristic the estimate from here
	/// to the goal.
	/// </summary>
	public Cell(Grid grid, Cell prnt, float penalty, int heuristic)
	{
		baseGrid = grid;
		parent = prnt;
		position = grid.position;
		x = grid.x;
		y = grid.y;
		g = penalty;
		if (prnt != null)
		{
			g += prnt.G();
		}
		h = heuristic;
	}

	public float G()
	{
		return g;
	}

	public int H()
	{
		return h;
	}

	public float F()
	{
		return g + h;
	}
}
