/*
 * Holds a 2D array of Grid cells spaced res apart from origin and answers world-position lookups
 * for pathing. Awake registers the instance in the static inst, forces 8x8 cells and, when
 * autoStart is set, builds the map either all open or by testing each cell against colliders.
 * Lookups round a position to the nearest cell index and return null off the grid. The NonBlock
 * variants look for an open cell near a blocked one. Other scripts reach the grid through inst, so
 * it must have run Awake first.
 */
using UnityEngine;

public class Gridmap : MonoBehaviour {
	
	public Grid[,] map;
	public Vector2 origin;
	public Vector2 res = new Vector2(16, 16);
	int width;
	int height;
	public bool scanWithPoints;
	public bool autoStart;
	public bool drawGrid;
	public bool createFromScan;

	public LayerMask scanMask;
	public LayerMask openerMask;
	public Vector2 scanOrigin;
	public float scanWidth;
	public float scanHeight;

	public int open;
	public int closed;

	public static Gridmap inst;
	Vector2 testBound = new Vector2(8, 8);

	/// <summary>
	/// True only once an instance exists and has built its map.
	/// </summary>
	public static bool Created () {
		if(inst == null)
			return false;

		return inst.map != null;
	} 

	public static void StaticCreateFromColliderTest () {
		inst.CreateFromColliderTest(inst.scanOrigin, inst.scanWidth, inst.scanHeight, inst.scanMask);
	}
	public void DoScan () {
		if(createFromScan)
			CreateFromColliderTest(scanOrigin, scanWidth, scanHeight, scanMask);
		else {
			CreateEmpty(scanOrigin, (int)(scanWidth/res.x), (int)(scanHeight/res.y));
		}	
	}

	void Awake () {
		// Overrides any Inspector value before scanning, so every map built from here uses 8-unit
		// cells and an 11-unit overlap box.
		res = new Vector2(8,8);
		testBound = new Vector2(11f, 11f);
		inst = this;
		if(autoStart)
			DoScan();
		
		// Outlines the grid bounds in cyan for 10000 seconds; width and height are still zero here
		// unless autoStart built the map.
		Debug.DrawLine(origin, origin + new Vector2(1, 0)*res.x*width, Color.cyan, 10000);
		Debug.DrawLine(origin + new Vector2(1, 0)*res.x*width + new Vector2(0, 1)*res.y*height, origin + new Vector2(1, 0)*res.x*width, Color.cyan, 10000);
		Debug.DrawLine(origin + new Vector2(1, 0)*res.x*width + new Vector2(0, 1)*res.y*height, origin + new Vector2(0, 1)*res.y*height, Color.cyan, 10000);
		Debug.DrawLine(origin, origin + new Vector2(0, 1)*res.y*height, Color.cyan, 10000);
	}

	public void AutoCreateEmpty () {
		CreateEmpty(scanOrigin, (int)(scanWidth/res.x), (int)(scanHeight/res.y));
	}
	public void AutoCreateColliderTest () {
		CreateFromColliderTest(scanOrigin, scanWidth, scanHeight, scanMask);
	}
	public void CreateEmpty (Vector2 Origin, int w, int h) {
		width = w;
		height = h;
		origin = Origin;
		map = new Grid [width, height];
		for(int x = 0; x < width; x ++) {
			for(int y = 0; y < height; y ++) {
				map[x, y] = new Grid(new Coord2(x,y), false, origin + new Vector2(x*res.x, y*res.y));
			}
		}
	}

	public void CreateFromColliderTest (Vector2 Origin, float w, float h, LayerMask obstMask) {
		// Rounds to the nearest cell count, unlike the truncating cast in CreateEmpty: a 108-wide
		// scan at res 8 gives 14 columns here and 13 there.
		width = Mathf.RoundToInt(w/res.x);
		height = Mathf.RoundToInt(h/res.y);
		origin = Origin;
		map = new Grid [width, height];
		for(int x = 0; x < width; x ++) {
			for(int y = 0; y < height; y ++) {
				Vector2 newOrigin = origin + new Vector2(x*res.x, y*res.y);
				bool block;
				bool noD = false;
				if(scanWithPoints) {
					// A zero-length raycast tests only the single point at the cell centre.
					block = Physics2D.Raycast(newOrigin, Vector2.one, 0, obstMask).collider != null;
				}
				else {
					block = Physics2D.OverlapArea(newOrigin-testBound/2, newOrigin+testBound/2, obstMask) != null;
					// An opener collider overrides any blocking hit, marks the cell as no-diagonal
					// and moves its centre to the opener's position.
					Collider2D col2 = Physics2D.OverlapArea(newOrigin-testBound/2, newOrigin+testBound/2, openerMask);
					if(col2 != null) {
						block = false;
						noD = true;
						newOrigin = col2.transform.position;
					}
				}
				if(block)
					closed++;
				else 
					open++;
				map[x, y] = new Grid(new Coord2(x,y), block, newOrigin);
				map[x, y].noDiagonal = noD;
			}
		}
		// A testPath component on the same object, if present, builds its path once the map is
		// filled.
		if(GetComponent<testPath>() != null) {
			GetComponent<testPath>().MakePath();
		}
		if(drawGrid)
			DebugGrid();
	}

	public Coord2 ClosestCoord (Vector2 v) {
		v -= origin;
		// Cell centres sit at origin plus index times res, so rounding picks the nearest centre:
		// with res 8, an offset of (13, 3) gives cell (2, 0).
		int x = Mathf.RoundToInt(v.x/res.x);
		int y = Mathf.RoundToInt(v.y/res.y);
		if(x >= 0 && x < width && y >= 0 && y < height) {
			return new Coord2(x, y);
		}
		return null;
	}

	public Grid ClosestGrid (Vector2 v) {
		v -= origin;
		int x = Mathf.RoundToInt(v.x/res.x);
		int y = Mathf.RoundToInt(v.y/res.y);
		if(x >= 0 && x < width && y >= 0 && y < height) {
			return map[x, y];
		}
		return null;
	} 

	/// <summary>
	/// Searches square rings of radius j around the nearest cell, top and bottom rows first and
	/// then the side columns, recursing with j+1. It returns null after radius 5, or at once when v
	/// lies off the grid.
	/// </summary>
	public Grid ClosestGridNonBlock (Vector2 v, int j = 0) {
		if((ClosestGrid(v) == null) || j == 6)
			return null;
		if(!ClosestGrid(v).blocked) {
			return ClosestGrid(v);
		}

		Grid initial = ClosestGrid(v);
		Grid temp = null;
		for(int i = initial.x - j; i <= initial.x + j; i ++) {
			temp = GetGrid(i, initial.y-j);
			if(temp != null) {
				if(!temp.blocked) {
					return temp;
				}
			}
			temp = GetGrid(i, initial.y+j);
			if(temp != null) {
				if(!temp.blocked) {
					return temp;
				}
			}
		}
		for(int i = initial.y - j; i <= initial.y + j; i ++) {
			temp = GetGrid(initial.x-j, i);
			if(temp != null) {
				if(!temp.blocked) {
					return temp;
				}
			}
			temp = GetGrid(initial.x+j, i);
			if(temp != null) {
				if(!temp.blocked) {
					return temp;
				}
			}
		}
		return ClosestGridNonBlock(v, j+1);
	}
	
	public Grid ClosestGridNonBlockOld (Vector2 v) {
		if((ClosestGrid(v) == null))
			return null;
		if(!ClosestGrid(v).blocked) {
			return ClosestGrid(v);
		}

		// Pushes v one cell diagonal (about 11.3 units at res 8) away from the blocked cell's
		// centre before trying again.
		v += (v-ClosestGrid(v).center).normalized*res.magnitude;
		Debug.Log((v-ClosestGrid(v).center).normalized*res.magnitude);
		if((ClosestGrid(v) == null))
			return null;
		if(!ClosestGrid(v).blocked) {
			return ClosestGrid(v);
		}
		return ClosestGridNonBlock(v, 0);
		
	}

	/// <summary>
	/// Scans the whole map for the open cell with the smallest Manhattan distance; on ties the
	/// first found in x-major order wins.
	/// </summary>
	public Grid ClosestGridNonBlockStepTwo (Vector2 v) {
		v -= origin;
		int x = Mathf.RoundToInt(v.x/res.x);
		int y = Mathf.RoundToInt(v.y/res.y);
		if(x >= 0 && x < width && y >= 0 && y < height) {
			if(!map[x,y].blocked) {
				return map[x,y];
			}
			else {
				int minDist = 1000000;
				Coord2 closest = new Coord2 (0,0);
				for(int i = 0; i < width; i ++) {
					for(int j = 0; j < height; j ++) {
						if(!map[i,j].blocked) {
							if(Mathf.Abs(x-i) + Mathf.Abs(y-j) < minDist) {
								minDist = (Mathf.Abs(x-i) + Mathf.Abs(y-j));
								closest.x=i;
								closest.y=j;
							}
						}
					}
				}
				return GetGridFromCoord(closest);
			}
		}
		Debug.Log("here");
		return null;
	} 

	
	public Grid GetGrid (int x, int y) {
		if(x >= 0 && y >= 0 && x < width && y < height) {
			return map[x, y];
		}
		return null;
	}

	public Grid GetGridFromCoord (Coord2 cor) {
		int x = cor.x;
		int y = cor.y;
		if(x >= 0 && y >= 0 && x < width && y < height) {
			return map[x, y];
		}
		return null;
	}

	public int Width () {
		return width;
	}
	public int Height () {
		return height;
	}

	public Vector2 CoordToVector (Coord2 c) {
		return origin + new Vector2 (c.x*res.x, c.y*res.y);
	}

	public static Gridmap GetGridMap () {
		return inst;
	}
	
	/// <summary>
	/// Draws each cell's diagonal from lower-left to upper-right corner, red when blocked and green
	/// when open.
	/// </summary>
	public void DebugGrid () {
		for(int x = 0; x < width; x ++) {
			for(int y = 0; y < height; y ++) {
				Grid grid = map[x, y];
				Vector2 gridCoord = CoordToVector(grid.position);
				Color color = Color.green;
				if(grid.blocked) {
					color = Color.red;
				}
				Vector2 stPoint = gridCoord - new Vector2(res.x/2, res.y/2);
				Vector2 finPoint = gridCoord + new Vector2(res.x/2, res.y/2);
				Debug.DrawLine(stPoint, finPoint, color, 10000);
			}
		}
	}
}
