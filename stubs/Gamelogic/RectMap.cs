// Stand-in for the Gamelogic hex-grid package: a plain replacement written from its callers in src/.
using UnityEngine;

namespace Gamelogic.Grids
{
	/// <summary>
	/// Maps rectangular grid points to the 2D centres of their cells.
	/// </summary>
	public class RectMap
	{
		private readonly Vector2 cellDimensions;

		public RectMap(Vector2 cellDimensions)
		{
			this.cellDimensions = cellDimensions;
		}

		public Vector2 this[RectPoint point]
		{
			get { return new Vector2(point.X * cellDimensions.x, point.Y * cellDimensions.y); }
		}

		public IMap3D<RectPoint> To3DXZ()
		{
			return new Map3DXZ<RectPoint>(point => this[point]);
		}
	}
}
