// Stand-in for the Gamelogic hex-grid package: a plain replacement written from its callers in src/.
using System;

namespace Gamelogic.Grids
{
	/// <summary>
	/// A cell of a flat-topped hex grid in axial coordinates.
	/// </summary>
	public struct FlatHexPoint : IEquatable<FlatHexPoint>
	{
		public static readonly FlatHexPoint Zero = new FlatHexPoint(0, 0);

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

		public FlatHexPoint(int x, int y)
		{
			this.x = x;
			this.y = y;
		}

		public bool Equals(FlatHexPoint other)
		{
			return x == other.x && y == other.y;
		}

		public override bool Equals(object obj)
		{
			return obj is FlatHexPoint && Equals((FlatHexPoint) obj);
		}

		public override int GetHashCode()
		{
			return (x * 397) ^ y;
		}

		public override string ToString()
		{
			return "(" + x + ", " + y + ")";
		}

		public static bool operator ==(FlatHexPoint a, FlatHexPoint b)
		{
			return a.Equals(b);
		}

		public static bool operator !=(FlatHexPoint a, FlatHexPoint b)
		{
			return !a.Equals(b);
		}
	}
}
