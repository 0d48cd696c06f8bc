// Stand-in for the Gamelogic hex-grid package: a plain replacement written from its callers in src/.
using UnityEngine;

namespace Gamelogic.Grids
{
	public static class ExampleUtils
	{
		/// <summary>
		/// Low-ground green, then high-ground snow white.
		/// </summary>
		public static Color[] colors =
		{
			new Color(0.25f, 0.55f, 0.2f, 1f),
			new Color(1f, 1f, 1f, 1f)
		};

		/// <summary>
		/// a at t = 0, b at t = 1; t is clamped to 0..1.
		/// </summary>
		public static Color Blend(float t, Color a, Color b)
		{
			return Color.Lerp(a, b, Mathf.Clamp01(t));
		}
	}
}
