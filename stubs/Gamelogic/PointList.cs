// Stand-in for the Gamelogic hex-grid package: a plain replacement written from its callers in src/.
using System.Collections.Generic;

namespace Gamelogic.Grids
{
	/// <summary>
	/// An ordered list of grid points.
	/// </summary>
	public class PointList<TPoint> : List<TPoint>
	{
		public PointList()
		{
		}

		public PointList(IEnumerable<TPoint> points) : base(points)
		{
		}
	}

	public static class PointListExtensions
	{
		public static PointList<TPoint> ToPointList<TPoint>(this IEnumerable<TPoint> points)
		{
			return new PointList<TPoint>(points);
		}
	}
}
