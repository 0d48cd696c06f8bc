// Stand-in for the Gamelogic hex-grid package: a plain replacement written from its callers in src/.
using System;

namespace Gamelogic.Grids
{
	/// <summary>
	/// A cell of a rectangular grid.
	/// </summary>
	public struct RectPoint : IEquatable<RectPoint>
	{
		private readonly int x;
		private readonly int y;

		public int X
		{
			get { return x; }
		}

		public int Y
		{
			get { return y; }
		}

		public RectPoint(int x, int y)
		{
			this.x = x;
			this.y = y;
		}

		public bool Equals(RectPoint other)
		{
			return x == other.x && y == other.y;
		}

		public override bool Equals(object obj)
		{
			return obj is RectPoint && Equals((RectPoint) obj);
		}

		public override int GetHashCode()
		{
			return (x * 397) ^ y;
		}

		public override string ToString()
		{
			return "(" + x + ", " + y + ")";
		}

		public static bool operator ==(RectPoint a, RectPoint b)
		{
			return a.Equals(b);
		}

		public static bool operator !=(RectPoint a, RectPoint b)
		{
			return !a.Equals(b);
		}
	}
}
