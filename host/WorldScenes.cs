// The single-scene programs: the two height-map grid worlds and the keeper test.
using UnityEngine;

public static partial class Scenes
{
	/// <summary>HexWorld or RectWorld with a Block prefab, a grid root and the height map.</summary>
	static void GridWorld<T>(Vector3 cameraPosition) where T : MonoBehaviour
	{
		MainCamera(cameraPosition, new Vector3(90, 0, 0), 8);
		var world = Add<T>(Make(typeof(T).Name));
		var block = Make("Block");
		Add<Block>(block);
		Add<Renderer>(block);
		Set(world, "blockPrefab", Prefab(block).GetComponent<Block>());
		Set(world, "gridRoot", Make("GridRoot"));
		Set(world, "heightMap", heightMap ?? BlankMap());
	}

	static void HexWorldScene() { GridWorld<HexWorld>(new Vector3(7, 20, 6)); }

	static void RectWorldScene() { GridWorld<RectWorld>(new Vector3(7, 20, 5)); }

	static void KeeperScene()
	{
		MainCamera(new Vector3(0, 1, -10), Vector3.zero, 5);
		var keeper = Make("Keeper");
		Add<Animator>(keeper);
		Add<Keeper>(keeper);
	}
}
