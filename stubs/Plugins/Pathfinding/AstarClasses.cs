// Stands in for the A* Pathfinding plug-in's (2.x grid version) data classes, namespace AstarClasses:
// a Grid of square cells over the level's ground, each cell a Node with a walkable flag, and Int3,
// a cell's index (x, z) with y the grid's index in AstarPath.grids.
using UnityEngine;

namespace AstarClasses
{
	public struct Int3
	{
		public int x, y, z;
		public Int3(int x, int y, int z) { this.x = x; this.y = y; this.z = z; }
	}

	public class Node
	{
		public bool walkable = true;
	}

	/// <summary>width x depth cells of nodeSize; cell (x, z) spans offset + [x, x+1) * nodeSize on x and
	/// likewise on z. Every cell starts walkable; AstarPath.SetNodes changes them.</summary>
	public class Grid
	{
		public Vector3 offset = new Vector3(-100, 0, -100);
		public float nodeSize = 1;
		public int width = 200;
		public int depth = 200;

		Node[,] nodes;

		/// <summary>The cells, made on first use so that fields set before then count.</summary>
		internal Node[,] Nodes
		{
			get
			{
				if (nodes == null)
				{
					nodes = new Node[width, depth];
					for (int x = 0; x < width; x++)
						for (int z = 0; z < depth; z++)
							nodes[x, z] = new Node();
				}
				return nodes;
			}
		}

		/// <summary>The cell holding p, not clamped (y is 0).</summary>
		internal Int3 Cell(Vector3 p)
		{
			return new Int3(Mathf.FloorToInt((p.x - offset.x) / nodeSize), 0, Mathf.FloorToInt((p.z - offset.z) / nodeSize));
		}

		internal Vector3 Center(int x, int z, float y)
		{
			return new Vector3(offset.x + (x + 0.5f) * nodeSize, y, offset.z + (z + 0.5f) * nodeSize);
		}

		internal bool Contains(int x, int z)
		{
			return x >= 0 && x < width && z >= 0 && z < depth;
		}
	}
}
