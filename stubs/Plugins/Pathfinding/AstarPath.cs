// Stands in for the A* Pathfinding plug-in's (2.x grid version) AstarPath: the scene's pathfinder,
// AstarPath.active, over one grid of walkable cells (grids[0]; a default Grid when none is set).
// SetNodes marks the cells under a box unwalkable or walkable again, and the search is a real A*
// over the 8 neighbours of a cell (diagonal steps cost sqrt 2 and don't cut a blocked corner).
// A path starts from the start's cell even if that is blocked; when the end's cell is blocked it
// ends at the nearest walkable cell instead. Paths are the cells' centres at the start's height,
// the start's cell left out and the last point the end itself when its cell was free.
using System.Collections.Generic;
using UnityEngine;
using AstarClasses;

public class AstarPath : MonoBehaviour
{
	public static AstarPath active;

	public Grid[] grids;

	void Awake()
	{
		active = this;
		if (grids == null || grids.Length == 0)
			grids = new Grid[] { new Grid() };
	}

	/// <summary>Marks every cell the box's x/z footprint touches. forceUpdate changes nothing here: no
	/// connections are cached, each search reads the flags as they are.</summary>
	public void SetNodes(bool walkable, Bounds bounds, bool forceUpdate)
	{
		Grid grid = grids[0];
		Int3 lo = grid.Cell(bounds.min), hi = grid.Cell(bounds.max);
		for (int x = System.Math.Max(lo.x, 0); x <= System.Math.Min(hi.x, grid.width - 1); x++)
			for (int z = System.Math.Max(lo.z, 0); z <= System.Math.Min(hi.z, grid.depth - 1); z++)
				grid.Nodes[x, z].walkable = walkable;
	}

	/// <summary>The cell holding pos, clamped to the grid's edge.</summary>
	public static Int3 ToLocal(Vector3 pos)
	{
		Grid grid = active.grids[0];
		Int3 c = grid.Cell(pos);
		return new Int3(System.Math.Clamp(c.x, 0, grid.width - 1), 0, System.Math.Clamp(c.z, 0, grid.depth - 1));
	}

	public static Node GetNode(Int3 pos)
	{
		return active.grids[pos.y].Nodes[pos.x, pos.z];
	}

	public static bool IsPosNodeWalkable(Vector3 pos)
	{
		Grid grid = active.grids[0];
		Int3 c = grid.Cell(pos);
		return grid.Contains(c.x, c.z) && grid.Nodes[c.x, c.z].walkable;
	}

	/// <summary>The path from start to end, or null when there is none.</summary>
	public static Vector3[] CalculatePaths(Vector3 start, Vector3 end)
	{
		return active.FindPath(start, end);
	}

	/// <summary>Has the seeker search the path; it reaches the seeker's callback.</summary>
	public static void CalculatePaths(Seeker seeker, Vector3 start, Vector3 end)
	{
		seeker.StartPath(start, end);
	}

	static readonly int[] dx = { 1, -1, 0, 0, 1, 1, -1, -1 };
	static readonly int[] dz = { 0, 0, 1, -1, 1, -1, 1, -1 };

	Vector3[] FindPath(Vector3 start, Vector3 end)
	{
		Grid grid = grids[0];
		Node[,] nodes = grid.Nodes;
		int w = grid.width, n = w * grid.depth;
		Int3 s = ToLocal(start), e = ToLocal(end);
		bool exact = nodes[e.x, e.z].walkable;
		if (!exact)
		{
			float best = float.MaxValue;
			for (int x = 0; x < w; x++)
				for (int z = 0; z < grid.depth; z++)
				{
					float d = (grid.Center(x, z, end.y) - end).sqrMagnitude;
					if (nodes[x, z].walkable && d < best) { best = d; e = new Int3(x, 0, z); }
				}
			if (best == float.MaxValue) return null;
		}

		float[] cost = new float[n];
		int[] from = new int[n];
		bool[] closed = new bool[n];
		for (int i = 0; i < n; i++) cost[i] = float.MaxValue;
		int si = s.x + s.z * w, ei = e.x + e.z * w;
		PriorityQueue<int, float> open = new PriorityQueue<int, float>();
		cost[si] = 0;
		open.Enqueue(si, Heuristic(s.x, s.z, e));
		int cur;
		float unused;
		while (open.TryDequeue(out cur, out unused))
		{
			if (closed[cur]) continue;
			closed[cur] = true;
			if (cur == ei) break;
			int cx = cur % w, cz = cur / w;
			for (int k = 0; k < 8; k++)
			{
				int x = cx + dx[k], z = cz + dz[k];
				if (!grid.Contains(x, z) || !nodes[x, z].walkable) continue;
				if (k >= 4 && (!nodes[x, cz].walkable || !nodes[cx, z].walkable)) continue;
				int j = x + z * w;
				float c = cost[cur] + (k >= 4 ? 1.4142135f : 1f);
				if (c < cost[j])
				{
					cost[j] = c;
					from[j] = cur;
					open.Enqueue(j, c + Heuristic(x, z, e));
				}
			}
		}
		if (!closed[ei]) return null;

		List<Vector3> path = new List<Vector3>();
		for (int i = ei; i != si; i = from[i])
			path.Insert(0, grid.Center(i % w, i / w, start.y));
		if (path.Count == 0) path.Add(grid.Center(e.x, e.z, start.y));
		if (exact) path[path.Count - 1] = new Vector3(end.x, start.y, end.z);
		return path.ToArray();
	}

	static float Heuristic(int x, int z, Int3 e)
	{
		int ax = System.Math.Abs(x - e.x), az = System.Math.Abs(z - e.z);
		return ax + az + (1.4142135f - 2f) * System.Math.Min(ax, az);
	}
}
