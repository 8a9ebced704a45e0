/*
 * Finds walkable routes across a Gridmap with a best-first search in the style of A*, either in
 * one call or as a coroutine that spreads the work over frames. Both entry points reset the shared
 * canvas and seed it with start and goal cells. They then repeatedly expand the open cell of
 * lowest F through AddSurroundingCells and AddCell. Finally they walk parent links back from the
 * goal, or from the closest cell reached, and reverse them into world points. The canvas, the
 * written list and the start and end cells are instance state rebuilt by Reset, so only one search
 * may use them at a time.
 */
using UnityEngine;
using System.Collections;

public class Pathfinder : MonoBehaviour {

	public Gridmap currentGrid;

	/// <summary>
	/// Search cells indexed by grid x and y; null means the square has not been reached in the
	/// current search.
	/// </summary>
	public Cell[,] canvas;

	/// <summary>
	/// Coordinates of every cell placed on the canvas, in order, with numCells as the used length;
	/// the search scans this list instead of the whole canvas.
	/// </summary>
	private Coord2[] written;
	private int numCells;

	private Cell start;
	private Cell end;

	/// <summary>
	/// Set in Awake; GetStaticPath2D needs it assigned first.
	/// </summary>
	public static Pathfinder inst;
	public path2D currentJob;

	/// <summary>
	/// Upper bound on search iterations, each expanding one cell; dropped to 50 when the goal's
	/// grid is blocked.
	/// </summary>
	public int allowedErrors = 1000;

	void Awake() {
		inst = this;
	}
		

	public void Reset() {
		currentJob = null;
		canvas = new Cell[currentGrid.Width(),currentGrid.Height()];
		written = new Coord2[currentGrid.Width() * currentGrid.Height()];
		numCells = 0;
		start = null;
		end = null;
	}
		
	public static path2D GetStaticPath2D(Vector2 Start, Vector2 End) {
		return inst.GetPath2D(Start, End);
	}
	public path2D GetPath2D(Vector2 Start, Vector2 End) {
		path2D pth = new path2D();

		pth.points = GetVectorArray(Start, End);

		// GetVectorArray returns null when either endpoint has no nearby walkable grid, and that
		// null is passed straight to the caller.
		if (pth.points == null) {
			return null;
		}

		pth.numPoints = pth.points.Length;

		pth.end = pth.points [pth.points.Length - 1];

		DrawPathDebug (pth);

		return pth;
	}

	public void DrawPathDebug(path2D p) {
		for (int i = 0; i < p.points.Length - 1; i++) {
			Debug.DrawLine (p.points[i], p.points[i + 1], Color.red, 5.0f);
		}
	}

	/// <summary>
	/// Returns world points from just after the start square to the goal, or toward the cell of
	/// smallest H when the goal was not reached within the try limit.
	/// </summary>
	public Vector2[] GetVectorArray(Vector2 Start, Vector2 End) {
		
		Reset ();

		Grid a = currentGrid.ClosestGridNonBlock (Start);
		Grid b = currentGrid.ClosestGridNonBlock (End);
		if (a == null || b == null) {
			if (a == null && b == null) {
				Debug.Log ("double problem");
			}
			return null;
		}

		if (a.blocked || b.blocked) {
			Debug.Log ("a or b blocked");
		}
		if (a == null) {
			Debug.Log ("a is null");
		}
		if (b == null) {
			Debug.Log ("b is null");
		}

		// The start cell begins with zero step cost and the distance to b as its estimate.
		start = new Cell (a, null, 0, Coord2.BiDistance (a.position, b.position));

		canvas [a.x,a.y] = start;
		written [0] = canvas [a.x, a.y].position;
		numCells = 1;

		end = new Cell (b,null,0,0);
		end.goalPoint = true;
		// The goal sits on the canvas but not in written; it is recorded only when AddCell reaches
		// it from a neighbour, and that is what ends the search.
		canvas [b.position.x, b.position.y] = end;

		int numTries = allowedErrors;
		if (end.baseGrid.blocked) {
			numTries = 50;
		}
		bool foundGoal = false;
		bool searching = true;
		Cell current = null;

		int itr = 0;
		while (searching && itr < numTries) {
			// Linear scan for the open cell of lowest F; the first goal cell met stops the search
			// even if cheaper open cells follow it.
			for (int i = 0; i < numCells; i++) {
				Cell c = CellAt (written [i]);
				if (c.open) {
					if (current == null || current.F () > c.F ()) {
						current = c;
					}
				}
				if (c.goalPoint) {
					foundGoal = true;
					current = null;
					break;
				}
			}
			if (current != null) {
				AddSurroundingCells (current);
				current.open = false;
				current = null;
			} else {
				searching = false;
			}
			itr++;
		}

		if (itr >= 10000) {
			Debug.Log ("SHIT");
		}

		Vector2[] backwards = new Vector2[numCells];
		int backI = 0;
		Cell cursor = new Cell(currentGrid.GetGrid(0,0),null,0,0);
		if (foundGoal) {
			cursor = end;
		} else {
			// Fallback target: the recorded cell of smallest H, with earlier cells winning ties,
			// so an unreachable goal still yields a partial route toward it.
			int minH = -1;
			for (int i = 0; i < numCells; i++) {
				Cell q = CellAt (written [i]);
				if (minH == -1 || minH > q.H ()) {
					cursor = q;
					minH = cursor.H ();
				}
			}
		}

		// Follows parent links back and stops on reaching start, so a route start->A->goal gives
		// backwards [goal, A] and forwards [A, goal].
		while (true) {
			
			if(backI < 0 || backI >= backwards.Length)
				Debug.Log (backI);
			
			
			backwards[backI] = currentGrid.CoordToVector(cursor.position);
			backI += 1;
			cursor = cursor.parent;
			if (cursor == null || cursor == start) {
				break;
			}
		}

		Vector2[] forwards = new Vector2[backI];
		for (int i = 0; i < backI; i++) {
			forwards [i] = backwards [backI - 1 - i];
		}
		return forwards;

	}


	/// <summary>
	/// Returns true when (x,y) is a walkable square, whether or not its cell changed;
	/// AddSurroundingCells uses that result to decide diagonals.
	/// </summary>
	private bool AddCell(int x, int y, Cell prnt, bool diag) {
		Grid g = currentGrid.GetGrid (x, y);
		if (diag && g.noDiagonal) {
			return false;
		}
		Cell c = null;
		if (g != null && !g.blocked) {
			if (prnt == null) {
				c = new Cell(g,prnt,0,Coord2.BiDistance(g.position,end.position));
			} else {
				float penalty = 1;
				if (diag) {
					// A diagonal step costs 1.4 against 1 for a straight one, close to the square
					// root of two.
					penalty = 1.4f;
				}
				c = new Cell(g,prnt,penalty,Coord2.BiDistance(g.position,end.position));
			}
			// A square is written when it is new, or when it is still open and is either the goal
			// or now reachable at lower G.
			if (canvas [x, y] == null || ((canvas [x, y].G () > c.G () || canvas [x, y].goalPoint) && canvas [x, y].open)) {
				if (canvas [x, y] == null) {
					written [numCells] = new Coord2 (x, y);
					numCells++;
					canvas [x, y] = c;
				} else if (canvas [x, y].goalPoint) {
					written [numCells] = new Coord2 (x, y);
					numCells++;
					canvas [x, y].parent = prnt;
				} else {
					canvas [x, y] = c;
				}

			}
			return true;
		}
		return false;
	}

	private void AddSurroundingCells(Cell cll) {
		
		bool r = AddCell (cll.x + 1, cll.y, cll, false);
		bool u = AddCell (cll.x, cll.y + 1, cll, false);
		bool l = AddCell (cll.x - 1, cll.y, cll, false);
		bool d = AddCell (cll.x, cll.y - 1, cll, false);

		// A diagonal is tried only when both straight neighbours beside it are walkable, so routes
		// do not cut a blocked corner.
		if (!cll.baseGrid.noDiagonal) {
			if (r && u) {
				AddCell (cll.x + 1, cll.y + 1, cll, true);
			}
			if (u && l) {
				AddCell (cll.x - 1, cll.y + 1, cll, true);
			}
			if (l && d) {
				AddCell (cll.x - 1, cll.y - 1, cll, true);
			}
			if (d && r) {
				AddCell (cll.x + 1, cll.y - 1, cll, true);
			}
		}

	}

	private Cell CellAt(Coord2 c) {
		if (c.x >= 0 && c.y >= 0 && c.x < currentGrid.Width () && c.y < currentGrid.Height ()) {
			return canvas [c.x, c.y];
		}
		return null;
	}

	/// <summary>
	/// Coroutine version: the result arrives in currentJob rather than as a return value, with
	/// isNull set when an endpoint has no walkable grid. roam scatters each point within that
	/// radius of its square's centre, and seed makes the scatter repeat for the same value.
	/// </summary>
	public IEnumerator GetPathAsync(Vector2 Start, Vector2 End,float roam = 0,int seed = 0) {

		Reset ();

		Grid a = currentGrid.ClosestGridNonBlock (Start);
		Grid b = currentGrid.ClosestGridNonBlock (End);
		if (a == null || b == null) {
			if (a == null) {
				Debug.Log ("problem");
			}
			if (b == null) {
				Debug.Log ("double problem");
			}
			path2D N = new path2D ();
			N.isNull = true;
			currentJob = N;
			yield return false;
			yield break;
		}

		if (a.blocked || b.blocked) {
			Debug.Log ("a or b blocked");
		}
		if (a == null) {
			Debug.Log ("a is null");
		}
		if (b == null) {
			Debug.Log ("b is null");
		}

		start = new Cell (a, null, 0, Coord2.BiDistance (a.position, b.position));

		canvas [a.x,a.y] = start;
		written [0] = canvas [a.x, a.y].position;
		numCells = 1;

		end = new Cell (b,null,0,0);
		end.goalPoint = true;
		canvas [b.position.x, b.position.y] = end;

		int numTries = allowedErrors;
		if (end.baseGrid.blocked) {
			numTries = 50;
		}
		bool foundGoal = false;
		bool searching = true;
		Cell current = null;

		int itr = 0;
		while (searching && itr < numTries) {
			for (int i = 0; i < numCells; i++) {
				Cell c = CellAt (written [i]);
				if (c.open) {
					// Equal F is broken toward the smaller H, preferring cells nearer the goal.
					if (current == null || current.F () > c.F () || (current.F() == c.F() && current.H() > c.H())) {
						current = c;
					}
				}
				if (c.goalPoint) {
					foundGoal = true;
					current = null;
					break;
				}
			}
			if (current != null) {
				AddSurroundingCells (current);
				current.open = false;
				current = null;
			} else {
				searching = false;
			}
			itr++;
			// Yields to the next frame every 30 iterations so a long search is split across
			// frames.
			if (itr % 30 == 0) {
				yield return null;
			}
		}

		if (itr >= 10000) {
			Debug.Log ("SHIT");
		}

		Vector2[] backwards = new Vector2[numCells];
		int backI = 0;
		Cell cursor = new Cell(currentGrid.GetGrid(0,0),null,0,0);
		if (foundGoal) {
			cursor = end;
		} else {
			int minH = -1;
			for (int i = 0; i < numCells; i++) {
				Cell q = CellAt (written [i]);
				if (minH == -1 || minH > q.H ()) {
					cursor = q;
					minH = cursor.H ();
				}
			}
		}

		Random.InitState (seed);
		while (true) {

			if(backI < 0 || backI >= backwards.Length)
				Debug.Log (backI);
			
			// Squares marked noDiagonal get their exact centre, with no scatter.
			if (roam == 0 || cursor.baseGrid.noDiagonal)
				backwards [backI] = cursor.baseGrid.center;
			else
				backwards [backI] = cursor.baseGrid.center + Random.insideUnitCircle * roam;
			
			backI += 1;
			cursor = cursor.parent;
			if (cursor == null || cursor == start) {
				break;
			}
		}

		Vector2[] forwards = new Vector2[backI];
		for (int i = 0; i < backI; i++) {
			forwards [i] = backwards [backI - 1 - i];
		}

		path2D pp = new path2D();
		pp.points = forwards;

		if (pp.points == null) {
			pp.isNull = true;
			currentJob = pp;
			yield return false;
			yield break;
		}

		pp.numPoints = pp.points.Length;

		pp.end = pp.points [pp.points.Length - 1];

		// currentJob holds the finished path only once the coroutine has run to the end; Reset
		// clears it when a search starts.
		currentJob = pp;

	}
}
