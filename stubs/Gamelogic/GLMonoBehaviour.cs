// Stand-in for the Gamelogic hex-grid package: a plain replacement written from its callers in src/.
using UnityEngine;

namespace Gamelogic.Grids
{
	/// <summary>
	/// Base class of the grid worlds. Adds nothing to MonoBehaviour.
	/// </summary>
	public class GLMonoBehaviour : MonoBehaviour
	{
	}
}
