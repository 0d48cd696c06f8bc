// Stand-in for the Gamelogic hex-grid package: a plain replacement written from its callers in src/.
using System;
using UnityEngine;

namespace Gamelogic.Grids
{
	/// <summary>
	/// Gives the world position of a grid point.
	/// </summary>
	public interface IMap3D<TPoint>
	{
		Vector3 this[TPoint point] { get; }
	}

	/// <summary>
	/// Lays a 2D map on the XZ plane: (x, y) becomes (x, 0, y).
	/// </summary>
	internal class Map3DXZ<TPoint> : IMap3D<TPoint>
	{
		private readonly Func<TPoint, Vector2> map2D;

		public Map3DXZ(Func<TPoint, Vector2> map2D)
		{
			this.map2D = map2D;
		}

		public Vector3 this[TPoint point]
		{
			get
			{
				Vector2 v = map2D(point);
				return new Vector3(v.x, 0, v.y);
			}
		}
	}
}
