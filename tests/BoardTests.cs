using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class BoardTests
{
	static List<int> Indices(List<CellSelection> cells)
	{
		return cells.Select(c => int.Parse(c.name.Substring("Block(Clone)".Length))).ToList();
	}

	[Fact]
	public void StartAndShotCellsFollowTheGridIndices()
	{
		var play = new Play("soccer");
		play.Do("press ShowVersusSquadMenu\npress Match\nwait 0.1");
		var world = Play.One<AYHexWorld>();
		Assert.Equal(54, world.Grid.Count());
		Assert.Equal(new List<int> { 14, 30, 32, 47, 49 }, Indices(world.RightPositions));
		Assert.Equal(new List<int> { 8, 10, 25, 27, 43 }, Indices(world.LeftPositions));
		Assert.Equal(new List<int> { 29, 38, 46, 52 }, Indices(world.RightShotPositions));
		Assert.Equal(new List<int> { 5, 11, 19, 28 }, Indices(world.LeftShotPositions));
	}

	[Fact]
	public void SelectNeighborsOffersOnlyEmptyCellsAndFindsTheCarrier()
	{
		var play = new Play("soccer");
		play.Do("press ShowVersusSquadMenu\npress Match\nwait 0.1");
		var world = Play.One<AYHexWorld>();
		var manager = Play.One<PlayerManager>();
		// Player 9 stands on cell 43 beside cell 38; put the carrier (player 5) on 38 as well.
		var cells = world.Grid.Select(p => world.Grid[p].GetComponent<CellSelection>()).ToList();
		manager.SetBallTo(5);
		manager.CurrentPlayerId = 5;
		world.SetContent(manager.PlayerHasBall.PlayerCell, -1);
		manager.Move(cells[38].ThisBlock);
		world.SetContent(cells[38], 5);
		CellSelection ballCell;
		var free = world.SelectNeighbors(cells[43].gameObject, 0, manager.PlayerHasBall, out ballCell);
		Assert.Same(cells[38], ballCell);
		Assert.DoesNotContain(cells[38], free);
		Assert.DoesNotContain(cells[43], free);
		// 49 holds a blue player and 38 the carrier.
		Assert.Equal(new List<int> { 37, 42, 44, 50 }, Indices(free).OrderBy(i => i).ToList());
	}
}
