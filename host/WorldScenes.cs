// The single-scene programs: the two height-map grid worlds and the keeper test.
using UnityEngine;

public static partial class Scenes
{
	static GameObject WorldBlock()
	{
		var block = Make("Block");
		Add<Block>(block);
		Add<Renderer>(block);
		return Prefab(block);
	}

	static void HexWorldScene()
	{
		MainCamera(new Vector3(7, 20, 6), new Vector3(90, 0, 0), 8);
		var world = Add<HexWorld>(Make("HexWorld"));
		world.blockPrefab = WorldBlock().GetComponent<Block>();
		world.gridRoot = Make("GridRoot");
		world.heightMap = heightMap ?? BlankMap();
	}

	static void RectWorldScene()
	{
		MainCamera(new Vector3(7, 20, 5), new Vector3(90, 0, 0), 8);
		var world = Add<RectWorld>(Make("RectWorld"));
		world.blockPrefab = WorldBlock().GetComponent<Block>();
		world.gridRoot = Make("GridRoot");
		world.heightMap = heightMap ?? BlankMap();
	}

	static void KeeperScene()
	{
		MainCamera(new Vector3(0, 1, -10), Vector3.zero, 5);
		var keeper = Make("Keeper");
		Add<Animator>(keeper);
		Add<Keeper>(keeper);
	}
}
