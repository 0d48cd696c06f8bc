/*
 * Checks the grid world examples, the keeper scene, the UI root and parts of the soccer board.
 * World runs a program on a half-red height map and pairs each block with the map column under it,
 * which lets the tests check each block's height and colour. The soccer tests call PlayerManager,
 * AYHexWorld and HudManager directly, then advance time through the host, to check path walking
 * and the pie menu. Static settings such as the height map and the screen height are restored so
 * that later tests are not affected.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Gamelogic.Grids;
using UnityEngine;
using Xunit;

public class WorldTests
{
	/// <summary>A height map whose red channel is full on its left half and empty on its right.</summary>
	static Texture2D HalfMap()
	{
		var map = new Texture2D(256, 256);
		for (int x = 0; x < 256; x++)
			for (int y = 0; y < 256; y++)
				map.SetPixel(x, y, new Color(x < 128 ? 1 : 0, 0, 0));
		return map;
	}

	/// <summary>Starts a grid world on the half map; returns each block with its map pixel column.</summary>
	static List<KeyValuePair<Block, int>> World(string program, float columnWidth, float pixelsPerColumn)
	{
		Scenes.heightMap = HalfMap();
		new Play(program).Do("wait 0.1");
		// The map is static, so it is cleared once the world is built to keep it out of later
		// programs.
		Scenes.heightMap = null;
		return Engine.Objects.Select(g => g.GetComponent<Block>()).Where(b => b != null)
			.Select(b => new KeyValuePair<Block, int>(b, Mathf.FloorToInt(Mathf.RoundToInt(b.transform.position.x / columnWidth) * pixelsPerColumn))).ToList();
	}

	[Fact]
	public void HexWorldRaisesAndColoursItsBlocksFromTheHeightMap()
	{
		var blocks = World("hexworld", 0.75f * 0.8f * 0.34f, 3);
		Assert.Equal(2525, blocks.Count);
		foreach (var b in blocks)
		{
			// Full red raises a block to 2; empty red leaves a height of 0.01. The height shows as
			// a negated z scale, and the colour is a blend between the two example colours.
			float height = b.Value < 128 ? 2 : 0.01f;
			Assert.Equal(-height, b.Key.transform.localScale.z, 3);
			Assert.Equal(ExampleUtils.Blend(height, ExampleUtils.colors[0], ExampleUtils.colors[1]), b.Key.renderer.material.color);
		}
	}

	[Fact]
	public void RectWorldRaisesAndColoursItsBlocksFromTheHeightMap()
	{
		var blocks = World("rectworld", 0.8f * 0.3f, 4);
		Assert.Equal(2500, blocks.Count);
		foreach (var b in blocks)
		{
			float height = b.Value < 128 ? 2.5f : 0.01f;
			Assert.Equal(new Vector3(0.25f, 0.25f, -height), b.Key.transform.localScale);
			Assert.Equal(ExampleUtils.Blend(height, ExampleUtils.colors[0], ExampleUtils.colors[1]), b.Key.renderer.material.color);
		}
		Play.Find("GridRoot").SetActive(false);
		// Deactivating the root hides every block, so all blocks sit under it.
		Assert.DoesNotContain(blocks, b => b.Key.gameObject.activeInHierarchy);
	}

	[Fact]
	public void KeeperClicksStepTheRegion()
	{
		var play = new Play("keeper");
		var shown = new List<string>();
		for (int i = 0; i < 7; i++)
			shown.Add(play.Do("click 400 300\nscreen"));
		// Each click steps the region down by one, starting from 1; after -4 the region wraps to
		// 0.
		Assert.Equal(new[] { 1, 0, -1, -2, -3, -4, 0 }.Select(r => "screen:\n  Keeper: animator Region " + r + "\n"), shown);
	}

	[Fact]
	public void UIRootTakesTheScreenHeight()
	{
		Screen.height = 700;
		try
		{
			new Play("soccer");
			Assert.Equal(700, Play.One<UIRoot>().manualHeight);
		}
		finally
		{
			// The screen height is static, so it is put back to 600 even when the assertion fails.
			Screen.height = 600;
		}
	}

	static Play Game()
	{
		var play = new Play("soccer");
		play.Do("press ShowVersusSquadMenu\npress Match\nwait 4");
		return play;
	}

	[Fact]
	public void PathMoveWalksThePlayerCellByCellAndTheGameClearsThePath()
	{
		var play = Game();
		var world = Play.One<AYHexWorld>();
		var manager = Play.One<PlayerManager>();
		// The current player is set directly to 6, which stands on cell 10, so Move walks that
		// player.
		manager.CurrentPlayerId = 6;
		Vector3 start = manager.CurrentPlayer.transform.position;
		FlatHexPoint from = world.GetObjectPoint(Play.Find("Block(Clone)10")), to = world.GetObjectPoint(Play.Find("Block(Clone)34"));
		// The path includes both ends and has four cells, each coloured blue.
		List<Block> path = world.GeneratePath(from, to);
		Assert.Equal(new[] { "Block(Clone)10", "Block(Clone)34" }, new[] { path.First().name, path.Last().name });
		Assert.Equal(4, path.Count);
		Assert.True(path.All(b => b.renderer.material.color == Color.blue));
		manager.Move(path);
		var reached = new List<Block> { path[0] };
		// 500 ticks of 0.02 seconds give ten seconds of play. Each path cell that the player's
		// position matches is recorded once, unless it repeats the last one, so the list shows the
		// order of the visits.
		for (int i = 0; i < 500; i++)
		{
			play.host.Wait(0.02f);
			Block at = path.FirstOrDefault(b => b.transform.position == manager.CurrentPlayer.transform.position);
			if (at != null && at != reached.Last())
				reached.Add(at);
		}
		Assert.Equal(path, reached);
		Assert.True(path.All(b => b.renderer.material.color == Color.clear));
	}

	[Fact]
	public void PieMenuShowsOverTheBoardAndItsButtonsSetTheAction()
	{
		var play = Game();
		var hud = Play.One<HudManager>();
		var game = Play.One<SoccerGame>();
		Vector3 cell = Play.Find("Block(Clone)20").transform.position;
		hud.ShowPieMenu(cell);
		Vector3 screen = Camera.main.WorldToScreenPoint(cell);
		// The menu's place is the cell projected to the screen by the main camera, then back into
		// the world through the HUD camera at depth 0.
		Vector3 expected = Play.Find("HudCamera").GetComponent<Camera>().ScreenToWorldPoint(new Vector3(screen.x, screen.y, 0));
		Assert.Equal(expected, Play.Find("PieMenu").transform.position);
		// The action is a private field, read by reflection after each button press.
		FieldInfo action = typeof(SoccerGame).GetField("currentAction", BindingFlags.Instance | BindingFlags.NonPublic);
		var actions = new List<string>();
		foreach (string button in new[] { "ButtonTop", "ButtonRight", "ButtonLeft", "ButtonDown" })
		{
			play.Do("press " + button);
			actions.Add(action.GetValue(game).ToString());
		}
		Assert.Equal(new List<string> { "VERSUS", "PASS", "SHOT", "MOVE" }, actions);
	}
}
