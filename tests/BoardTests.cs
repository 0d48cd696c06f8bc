/*
 * Starts a soccer match from the versus squad menu and checks the hex board it builds: its cell
 * count, the two teams set up as mirror images, each side's shot cells on the far edge column, and
 * which neighbours of a cell are free.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class BoardTests
{
	static List<int> Indices(List<CellSelection> cells)
	{
		// Board cells are named Block(Clone) followed by a number, so a cell named Block(Clone)34
		// gives index 34. Any other name makes int.Parse throw.
		return cells.Select(c => int.Parse(c.name.Substring("Block(Clone)".Length))).ToList();
	}

	/// <summary>Each cell's column and its height on the board, in cell sizes.</summary>
	static List<Vector2> Places(List<CellSelection> cells)
	{
		// Height is the row plus half the column, so odd columns sit half a cell higher: Point (3,
		// 1) gives (3, 2.5). Sorting by column and then by height lets Assert.Equal ignore the
		// order of the cells.
		return cells.Select(c => new Vector2(c.Point.X, c.Point.Y + c.Point.X / 2f)).OrderBy(v => v.x).ThenBy(v => v.y).ToList();
	}

	static List<Vector2> Mirrored(List<Vector2> places)
	{
		// Reflects each place across column 4 and keeps its height, so column 1 becomes column 7
		// and the edge column 0 becomes 8.
		return places.Select(v => new Vector2(8 - v.x, v.y)).OrderBy(v => v.x).ThenBy(v => v.y).ToList();
	}

	[Fact]
	public void TeamsStartMirroredAndShootAtTheFarEdgeColumns()
	{
		var play = new Play("soccer");
		play.Do("press ShowVersusSquadMenu\npress Match\nwait 0.1");
		var world = Play.One<AYHexWorld>();
		Assert.Equal(58, world.Grid.Count());
		var team0 = new List<Vector2> { new Vector2(1, 1.5f), new Vector2(1, 3.5f), new Vector2(3, 0.5f), new Vector2(3, 2.5f), new Vector2(3, 4.5f) };
		Assert.Equal(team0, Places(world.RightPositions));
		Assert.Equal(Mirrored(team0), Places(world.LeftPositions));
		var middle = new[] { 1f, 2f, 3f, 4f };
		Assert.Equal(middle.Select(h => new Vector2(8, h)), Places(world.LeftShotPositions));
		Assert.Equal(middle.Select(h => new Vector2(0, h)), Places(world.RightShotPositions));
	}

	[Fact]
	public void SelectNeighborsOffersOnlyEmptyCellsAndFindsTheCarrier()
	{
		var play = new Play("soccer");
		play.Do("press ShowVersusSquadMenu\npress Match\nwait 0.1");
		var world = Play.One<AYHexWorld>();
		var manager = Play.One<PlayerManager>();
		// Player 7 stands on cell 25 beside cell 34; put the carrier (player 5) on 34.
		var cells = world.Grid.Select(p => world.Grid[p].GetComponent<CellSelection>()).ToList();
		manager.SetBallTo(5);
		manager.CurrentPlayerId = 5;
		world.SetContent(manager.PlayerHasBall.PlayerCell, -1);
		manager.Move(cells[34].ThisBlock);
		world.SetContent(cells[34], 5);
		CellSelection ballCell;
		var free = world.SelectNeighbors(cells[25].gameObject, 0, manager.PlayerHasBall, out ballCell);
		Assert.Same(cells[34], ballCell);
		Assert.DoesNotContain(cells[34], free);
		Assert.DoesNotContain(cells[25], free);
		Assert.Equal(new List<int> { 16, 17, 24, 26, 33 }, Indices(free).OrderBy(i => i).ToList());
	}
}
