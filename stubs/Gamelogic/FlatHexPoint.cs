// Stand-in for the Gamelogic hex-grid package: a plain replacement written from its callers in src/.
namespace Gamelogic.Grids
{
	/// <summary>
	/// A cell of a flat-topped hex grid in axial coordinates; equal when X and Y are.
	/// </summary>
	public readonly record struct FlatHexPoint(int X, int Y)
	{
		public static readonly FlatHexPoint Zero = new FlatHexPoint(0, 0);
	}
}
