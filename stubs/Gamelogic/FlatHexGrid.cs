// Stand-in for the Gamelogic hex-grid package: a plain replacement written from its callers in src/.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Gamelogic.Grids
{
	/// <summary>
	/// A rectangle-shaped board of flat-topped hexes holding one value per cell.
	/// A fat rectangle: column x runs 0..width-1; in column x, y runs -ceil(x/2)..height-1-floor(x/2),
	/// so odd columns hold one cell more, at the bottom. Enumerates row by row: y ascending, then x.
	/// </summary>
	public class FlatHexGrid<T> : IEnumerable<FlatHexPoint>
	{
		private static readonly FlatHexPoint[] directions =
		{
			new FlatHexPoint(1, 0),
			new FlatHexPoint(1, -1),
			new FlatHexPoint(0, -1),
			new FlatHexPoint(-1, 0),
			new FlatHexPoint(-1, 1),
			new FlatHexPoint(0, 1)
		};

		private readonly int width;
		private readonly int height;
		private readonly T[] cells;

		private FlatHexGrid(int width, int height)
		{
			this.width = width;
			this.height = height;
			cells = new T[width * (height + 1)];
		}

		/// <summary>
		/// A board of width columns with height cells in even columns and height + 1 in odd ones.
		/// </summary>
		public static FlatHexGrid<T> FatRectangle(int width, int height)
		{
			return new FlatHexGrid<T>(width, height);
		}

		public T this[FlatHexPoint point]
		{
			get { return cells[IndexOf(point)]; }
			set { cells[IndexOf(point)] = value; }
		}

		public bool Contains(FlatHexPoint point)
		{
			if (point.X < 0 || point.X >= width)
				return false;

			int row = point.Y + (point.X + 1) / 2;
			return row >= 0 && row < height + point.X % 2;
		}

		/// <summary>
		/// The six neighbours of point, whether they lie inside the grid or not.
		/// </summary>
		public IEnumerable<FlatHexPoint> GetAllNeighbors(FlatHexPoint point)
		{
			foreach (FlatHexPoint d in directions)
				yield return new FlatHexPoint(point.X + d.X, point.Y + d.Y);
		}

		public IEnumerator<FlatHexPoint> GetEnumerator()
		{
			for (int y = -(width / 2); y < height; y++)
			{
				for (int x = 0; x < width; x++)
				{
					if (Contains(new FlatHexPoint(x, y)))
						yield return new FlatHexPoint(x, y);
				}
			}
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		private int IndexOf(FlatHexPoint point)
		{
			if (!Contains(point))
				throw new ArgumentOutOfRangeException("point", "Point " + point + " is not in the grid.");

			return point.X * (height + 1) + point.Y + (point.X + 1) / 2;
		}
	}
}
