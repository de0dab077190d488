/*
 * Runs a grid A* path search for a unit and hands the resulting cell list to its IMoveable. AStar
 * records start and goal, swapping the goal for an attack position when the unit has a live
 * target, then restarts the AStarEn coroutine. AStarEn expands cells in eight directions with unit
 * step cost and a Chebyshev heuristic, spreads long searches over frames, then trims the path and
 * calls SetPath. SetMoveable must be called first, because both methods cast the moveable to
 * IActionObject.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Search record for one cell: cost is steps from the start, hevristic is the Chebyshev distance to
/// the goal, funk is their sum, and prev is the cell it was reached from.
/// </summary>
public struct Vertex {
	public int cost;
	public int hevristic;
	public int funk;

	public Point current;
	public Point prev;

	public Vertex (int cost, int hevristic, int funk, Point current, Point prev) {
		this.cost = cost;
		this.hevristic = hevristic;
		this.funk = funk;

		this.current 	= current;
		this.prev 		= prev;
	}
	public override string ToString ()
	{
		return string.Format ("[Vertex] prev: {0}", prev);
	}
}

public class BaseAImono : MonoBehaviour {
	public bool isWorm = false, isSoldier = false;
	private IMoveable moveable;
	private IActionObject target;
	private Vector2 start, end;
	private string pathDbg;
	void Start () {
		// The flags are exclusive; if both are set, IsPassableAt uses the worm rule.
		if (isWorm && isSoldier) { // Невозможно
			Debug.LogError ("Impassible: isWorm = isSoldier = true");
		}
	}
	public void SetMoveable(IMoveable moveable) {
		this.moveable = moveable;
	}
	/// <summary>
	/// For a building target, any cell holding an object with the same tag counts, so a multi-cell
	/// building matches at each of its cells; other targets match only their exact position.
	/// </summary>
	public bool IsTargetAt(int i, int j) {

		if (target != null && World.world.IsActionObjectExists(target)) {
			if (target.GetBuilding() != null) {

				int id = World.world.GetObjectIDOnMap (i, j);
				IActionObject actionObject = World.world.GetActionObject (id);

				return target.GetTag () == actionObject.GetTag ();
			}
			return target.GetPosition () == new Point(i, j);
		} else {
			return false;
		}
	}
	public bool IsPassableAt (int i, int j) {

		if (isWorm)
			return World.world.IsPassableForWormAt (i, j);
		if (isSoldier)
			return World.world.IsPassableForSoldierAt (i, j);
        return World.world.IsPassableAt (i, j);
	}
    /// <summary>
    /// Sorts the whole open list by funk ascending; AStarEn relies on this to remove the best
    /// vertex with RemoveAt(0).
    /// </summary>
    private Vertex GetBestVertex(List<Vertex> list) {
		list.Sort (delegate(Vertex x, Vertex y) {
			if (x.funk > y.funk) return 1;
			if (x.funk < y.funk) return -1;
			return 0;
		});
		return list [0];
	}
	public IEnumerator AStarEn() {
		// World to grid: row = -y, column = x.
		int 	iStart = -(int)start.y;
		int 	jStart = +(int)start.x;

		int 	iEnd = -(int)end.y;
		int 	jEnd = +(int)end.x;

		// Once the start is 20 or more cells from the goal, the search pauses 0.4 s after every 22
		// expansions to keep long searches from stalling a frame.
		int bigDist = 20;
		// Four orthogonal moves followed by four diagonals, all of cost 1, which matches the
		// Chebyshev heuristic.
		int[] di = new int[] {-1, 1, 0, 0, -1, -1, 1, 1};
		int[] dj = new int[] {0, 0, 1, -1, -1, 1, 1, -1};
		
		int directionsCount = di.Length;

		target = (moveable as IActionObject).GetTarget ();

		List<Vertex> 			open 	= new List<Vertex> ();
		Dictionary<Point, Vertex> path 	= new Dictionary<Point, Vertex> ();

		Dictionary<Point, bool> closed = new Dictionary<Point, bool> ();

		Point endPoint = new Point (iEnd, jEnd);
		
		// The (-1, -1) predecessor is the sentinel that ends backtracking.
		Vertex strart = new Vertex (0, Mathf.Max (Mathf.Abs (iStart - iEnd), Mathf.Abs (jStart - jEnd)) , 0, new Point (iStart, jStart),  new Point(-1, -1));
		strart.funk = strart.cost + strart.hevristic;
		open.Add (strart);

		pathDbg = string.Empty;
		int count = 0;
		float time = Time.realtimeSinceStartup;

		WaitForSeconds wfs = new WaitForSeconds (0.4f);

		while (open.Count > 0) {

			if (strart.hevristic >= bigDist) {
				if (++count >= 22) {
					yield return wfs;
					count = 0;
				}
			}

			Vertex 		best 		= GetBestVertex (open);

			if (best.current == endPoint) {
				path.Add (best.current, best);
				break;
			}

			// Marks every queued cell as closed before expanding, so a cell enters open at most
			// once and path.Add never sees a duplicate key.
			for (int q = 0; q < open.Count; q++) {
				if (! closed.ContainsKey (open[q].current)) {
					closed.Add (open[q].current, true);	
				}
			}

			path.Add (best.current, best);

			if (open.Count > 0)
				open.RemoveAt (0);

			for (int i = 0; i < directionsCount; i++) {

				int tmp_i = best.current.row 	+ di[i];
				int tmp_j = best.current.column + dj[i];
			
				if (tmp_i >= 0 && tmp_i <= World.world.Height - 1 && tmp_j >= 0 && tmp_j <= World.world.Width - 1 && ! closed.ContainsKey(new Point(tmp_i, tmp_j))) {
					
					// The goal cell is accepted even when impassable, for example when a building
					// occupies it.
					if (IsPassableAt (tmp_i, tmp_j) || new Point(tmp_i, tmp_j) == endPoint ) {
						
						Vertex ver = new Vertex (best.cost + 1, Mathf.Max (Mathf.Abs (tmp_i - iEnd), Mathf.Abs (tmp_j - jEnd)), 0, new Point (tmp_i, tmp_j), best.current);
						ver.funk = ver.cost + ver.hevristic;
						open.Add (ver);
					}
				}
			}
		}
		
		List<Point> pathPoints = new List<Point>();
		// Если мы не нашли никакого пути, вызываем колбэк
		if (! path.ContainsKey (endPoint)) {
			
			Debug.Log ((moveable as IActionObject).GetTag () + " from: " + (moveable as IActionObject).GetPosition () + " !! endPoint not found !! " + endPoint);
			path.Clear ();
			moveable.SetPath (pathPoints);
			
			yield break;
		}

		// Backtracks from the goal, so pathPoints is goal-first and ends with the start cell.
		Point it = endPoint;

		while (it != new Point(-1, -1)) {
			try {
				Vertex ver = path[it];
				pathPoints.Add (it);
				it = ver.prev;
			} catch {
				Debug.LogError ("Unknown key: " + it);
			}
		}

		// Drops an impassable goal that is not the target, so the unit stops beside it.
		if (!IsPassableAt (iEnd, jEnd) && !IsTargetAt (iEnd, jEnd) && pathPoints.Count > 0) {
			pathPoints.RemoveAt (0);
		}

		// Targeting an ally cancels the attack and also drops the goal cell.
		if (target != null && IsTargetAt (iEnd, jEnd)) {// Если нажали на нас же
            if (World.world.IsAlly((moveable as IActionObject).GetTag(), target.GetTag()))
            {
                target = null;
                if ((moveable as IActionObject).GetFireable() != null) {
                    (moveable as IActionObject).GetFireable().SetAggressor(null);
                }
                if (pathPoints.Count > 0)
                {
                    pathPoints.RemoveAt(0);
                }
            }
		}
		// Removes the start cell, the unit's current position. Example: start (0,0), goal (0,2) on
		// open ground backtracks to [(0,2),(0,1),(0,0)], and after this step and Reverse the unit
		// gets [(0,1),(0,2)].
		if (pathPoints.Count > 0) {
			pathPoints.RemoveAt (pathPoints.Count - 1);
		}
		pathPoints.Reverse ();
		moveable.SetPath (pathPoints);
		pathDbg = "Path OK: " + (Time.realtimeSinceStartup - time) + " sec";
        
    }
    /// <summary>
    /// With a live target, the goal becomes the nearest attack position, and the object at that
    /// cell becomes the aggressor when the moveable is IFireable. Both branches stop the running
    /// search first, so only the latest request calls SetPath.
    /// </summary>
    public void AStar (Vector2 start, Vector2 end) {

		target = (moveable as IActionObject).GetTarget ();
		if (World.world.IsActionObjectExists (target)) {// IF IS ACTION OBJECT
			
			Vector2 attackPosition	 = BuildingRegistrator.GetNearestAttackPosition ((moveable as IActionObject).GetPosition (), 
                        target);

			// attackPosition is in world space, so row = -y and column = x.
			int id 			= World.world.GetObjectIDOnMap ((int)(-attackPosition.y), (int)attackPosition.x);
			IActionObject actionObject = World.world.GetActionObject (id);
			if (moveable is IFireable) {
				(moveable as IFireable).SetAggressor (actionObject);
			}

			this.start = start;
			this.end = attackPosition;
			StopCoroutine	("AStarEn");
			StartCoroutine 	("AStarEn");

		} else {

			this.start = start;
			this.end = end;
			StopCoroutine	("AStarEn");
			StartCoroutine 	("AStarEn");
		}
	}
	void onGUI() {
		GUILayout.Label (pathDbg);
	}
	void onDrawGizmos() {
	}
	void Update () {
		// Backspace clears the path timing text.
		if (Input.GetKeyDown (KeyCode.Backspace)) {
			pathDbg = string.Empty;
		}
	}
}
