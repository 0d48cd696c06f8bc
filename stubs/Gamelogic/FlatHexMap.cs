// Stand-in for the Gamelogic hex-grid package: a plain replacement written from its callers in src/.
using UnityEngine;

namespace Gamelogic.Grids
{
	/// <summary>
	/// Maps flat-topped hex points to the 2D centres of their cells.
	/// </summary>
	public class FlatHexMap
	{
		private readonly Vector2 cellDimensions;

		public FlatHexMap(Vector2 cellDimensions)
		{
			this.cellDimensions = cellDimensions;
		}

		public Vector2 this[FlatHexPoint point]
		{
			get
			{
				return new Vector2(
					point.X * 0.75f * cellDimensions.x,
					(point.Y + point.X / 2f) * cellDimensions.y);
			}
		}

		public IMap3D<FlatHexPoint> To3DXZ()
		{
			return new Map3DXZ<FlatHexPoint>(point => this[point]);
		}
	}
}
