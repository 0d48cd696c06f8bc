// Stand-in for the Gamelogic hex-grid package: a plain replacement written from its callers in src/.
namespace Gamelogic.Grids
{
	/// <summary>
	/// A cell of a rectangular grid; equal when X and Y are.
	/// </summary>
	public readonly record struct RectPoint(int X, int Y);
}
