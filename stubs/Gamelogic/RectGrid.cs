// Stand-in for the Gamelogic hex-grid package: a plain replacement written from its callers in src/.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Gamelogic.Grids
{
	/// <summary>
	/// A width by height board of squares holding one value per cell.
	/// Enumerates column by column, y ascending within a column.
	/// </summary>
	public class RectGrid<T> : IEnumerable<RectPoint>
	{
		private readonly int width;
		private readonly int height;
		private readonly T[] cells;

		private RectGrid(int width, int height)
		{
			this.width = width;
			this.height = height;
			cells = new T[width * height];
		}

		public static RectGrid<T> Rectangle(int width, int height)
		{
			return new RectGrid<T>(width, height);
		}

		public T this[RectPoint point]
		{
			get { return cells[IndexOf(point)]; }
			set { cells[IndexOf(point)] = value; }
		}

		public bool Contains(RectPoint point)
		{
			return point.X >= 0 && point.X < width && point.Y >= 0 && point.Y < height;
		}

		public IEnumerator<RectPoint> GetEnumerator()
		{
			for (int x = 0; x < width; x++)
			{
				for (int y = 0; y < height; y++)
					yield return new RectPoint(x, y);
			}
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		private int IndexOf(RectPoint point)
		{
			if (!Contains(point))
				throw new ArgumentOutOfRangeException("point", "Point " + point + " is not in the grid.");

			return point.X * height + point.Y;
		}
	}
}
