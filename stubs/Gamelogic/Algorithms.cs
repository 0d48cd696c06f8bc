// Stand-in for the Gamelogic hex-grid package: a plain replacement written from its callers in src/.
using System.Collections.Generic;
using UnityEngine;

namespace Gamelogic.Grids
{
	public static class Algorithms
	{
		/// <summary>
		/// A shortest path from start to goal, both included, stepping between neighbouring cells
		/// inside the grid. Every step costs 1. Empty when either end is outside the grid or the
		/// goal cannot be reached.
		/// </summary>
		public static IEnumerable<FlatHexPoint> AStar<TCell>(FlatHexGrid<TCell> grid, FlatHexPoint start, FlatHexPoint goal)
		{
			var path = new List<FlatHexPoint>();

			if (!grid.Contains(start) || !grid.Contains(goal))
				return path;

			var open = new PriorityQueue<FlatHexPoint, int>();
			var costSoFar = new Dictionary<FlatHexPoint, int>();
			var cameFrom = new Dictionary<FlatHexPoint, FlatHexPoint>();
			var closed = new HashSet<FlatHexPoint>();

			costSoFar[start] = 0;
			open.Enqueue(start, HexDistance(start, goal));

			while (open.Count > 0)
			{
				FlatHexPoint current = open.Dequeue();

				// A point can be queued more than once; only its first (cheapest) visit counts.
				if (!closed.Add(current))
					continue;

				if (current == goal)
				{
					path.Add(current);
					while (current != start)
					{
						current = cameFrom[current];
						path.Add(current);
					}
					path.Reverse();
					return path;
				}

				int nextCost = costSoFar[current] + 1;
				foreach (FlatHexPoint neighbor in grid.GetAllNeighbors(current))
				{
					if (!grid.Contains(neighbor) || closed.Contains(neighbor))
						continue;

					int oldCost;
					if (costSoFar.TryGetValue(neighbor, out oldCost) && oldCost <= nextCost)
						continue;

					costSoFar[neighbor] = nextCost;
					cameFrom[neighbor] = current;
					open.Enqueue(neighbor, nextCost + HexDistance(neighbor, goal));
				}
			}

			return path;
		}

		/// <summary>
		/// Number of steps between two points in axial coordinates on an open board.
		/// </summary>
		private static int HexDistance(FlatHexPoint a, FlatHexPoint b)
		{
			int dx = a.X - b.X;
			int dy = a.Y - b.Y;
			return (Mathf.Abs(dx) + Mathf.Abs(dy) + Mathf.Abs(dx + dy)) / 2;
		}
	}
}
