/*
 * Drives the soccer program through Play's text commands and checks the menus, squad choice,
 * moves, passes, duels, shots and the computer opponent by finding scene objects by name. Most
 * tests start from Match, which opens a squad menu, starts the match and waits out its opening.
 * Walk, Duel and Shot build command strings that spend exact numbers of actions, so each turn
 * change lands where a test expects it. Cells are named "Block(Clone)" plus an index, and
 * TutorialTests also uses the static lookups here. Dice results are fixed by seeding the engine
 * with DiceSeed just before the roll buttons are pressed.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class SoccerTests
{
	/// <summary>
	/// versus picks the two-human squad menu; otherwise team 0 is played by the computer.
	/// </summary>
	static Play Match(bool versus)
	{
		var play = new Play("soccer");
		play.Do((versus ? "press ShowVersusSquadMenu" : "press ShowSingleSquadMenu") + "\npress Match\nwait 4");
		return play;
	}

	internal static Color CellColor(int i) { return Play.Find("Block(Clone)" + i).renderer.material.color; }
	/// <summary>
	/// Null when no player stands on the cell, which the tests use to check that a cell was left.
	/// </summary>
	internal static Player PlayerOn(int i) { return Play.Find("Block(Clone)" + i).GetComponent<CellSelection>().Player; }
	internal static Player Carrier { get { return Play.One<PlayerManager>().PlayerHasBall; } }
	internal static bool Shown(string name) { return Play.Find(name) != null; }

	/// <summary>Moves a player from cell to cell along the given cells, one action a step.</summary>
	internal static string Walk(params int[] cells)
	{
		// The index from Select counts the skipped sequence, so cells[i] is the cell before to.
		// For example, Walk(10, 11, 10) gives two steps, 10 to 11 and then 11 to 10, each a pair
		// of clicks and a three-second wait.
		return string.Join("\n", cells.Skip(1).Select((to, i) => "click Block(Clone)" + cells[i] + "\nclick Block(Clone)" + to + "\nwait 3"));
	}

	/// <summary>Team 1 spends its four actions moving player 6 between cells 10 and 11.</summary>
	static readonly string FourMoves = Walk(10, 11, 10, 11, 10);

	[Fact]
	public void MenuStartsTheAdServiceThenShowsInterstitialsAndSwitchesPanels()
	{
		// The flag is static and stays set across tests, so it is reset here to make this Play
		// start the ad service again.
		typeof(MainMenu).GetField("isChartboostStarted", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, false);
		var play = new Play("soccer");
		Assert.Contains("Chartboost: init", play.Output);
		string help = play.Do("press ShowHelpS2\npress ShowHelpS3\nscreen");
		Assert.True(help.Contains("HelpS3: sprite HelpS3") && !help.Contains("HelpS2: sprite"));
		play.Do("press ShowSingleSquadMenu");
		Assert.True(Shown("SquadPanel") && !Shown("MainPanel") && !Shown("HelpPanel"));
		Assert.False(SoccerGame.versus);
		play.Do("press ShowMainMenu\npress ShowVersusSquadMenu");
		Assert.True(SoccerGame.versus);
		// The flag is now set, so a second menu load shows an interstitial instead of starting the
		// service; each new Play has its own writer, so only that load's output is searched.
		Assert.Contains("Chartboost: showInterstitial default", new Play("soccer").Output);
	}

	[Fact]
	public void SquadChoiceWrapsAndReachesTheGame()
	{
		var play = new Play("soccer");
		// Five forward steps on the local squad and one backward step on the visitor squad must
		// wrap around the ends of the squad lists to give the names checked below.
		play.Do("press ShowVersusSquadMenu\npress NextLocalSquad\npress NextLocalSquad\npress NextLocalSquad\npress NextLocalSquad\npress NextLocalSquad\npress PreviousVisitorSquad");
		Assert.Equal("Atlante", Play.Find("LocalSquad").GetComponent<UITexture>().mainTexture.name);
		Assert.Equal("Pumas", Play.Find("VisitorSquad").GetComponent<UITexture>().mainTexture.name);
		// The short wait lets the level load finish.
		play.Do("press Match\nwait 0.1");
		Assert.Equal("Game", Application.loadedLevelName);
		Assert.Contains("LocalSquad: texture Atlante", play.Do("screen"));
		Assert.Equal("Pumas", Play.Find("VisitorSquad").GetComponent<UITexture>().mainTexture.name);
	}

	[Fact]
	public void HelpLoadsTheTutorialRateOpensTheStoreAndMoreGamesAsksTheAdService()
	{
		var play = new Play("soccer");
		Assert.Contains("OpenURL https://play.google.com/store/apps/details?id=com.example.hexsoccer", play.Do("press Rate"));
		Assert.Contains("Chartboost: showMoreApps", play.Do("press ShowMoreGames"));
		play.Do("press ShowHelp\nwait 0.1");
		Assert.Equal("Tutorial", Application.loadedLevelName);
	}

	[Fact]
	public void MatchStartsWithBothTeamsOnTheirCellsAndTheBallAtPlayerFive()
	{
		var play = new Play("soccer");
		play.Do("press ShowVersusSquadMenu\npress Match\nwait 1");
		Assert.True(Shown("BeginGame"));
		// Blue markers belong to team 0 and red ones to team 1; cell 31 is later shown holding
		// team 0 after a walk from 30.
		foreach (int i in new[] { 14, 30, 32, 47, 49 })
			Assert.Equal(Color.blue, PlayerOn(i).transform.Find("TQuad").renderer.material.color);
		foreach (int i in new[] { 8, 10, 25, 27, 43 })
			Assert.Equal(Color.red, PlayerOn(i).transform.Find("TQuad").renderer.material.color);
		Assert.Equal(5, Carrier.PlayerId);
		// The ball hangs two levels below its carrier, so its grandparent is the carrier.
		Assert.Same(Carrier.transform, Play.Find("Ball").transform.parent.parent);
		// Team 1 moves first, and its four ShotB markers count the actions it has left; using one
		// action hides ShotB3.
		Assert.True(Enumerable.Range(0, 4).All(i => Shown("ShotB" + i) && !Shown("ShotA" + i)));
		play.Do("wait 2.1");
		Assert.False(Shown("BeginGame"));
	}

	[Fact]
	public void ClickedPlayerMovesToAFreeNeighbourForOneAction()
	{
		var play = Match(true);
		play.Do("click Block(Clone)10");
		Assert.Equal(Color.blue, CellColor(10));
		// The selected cell turns blue and each of its neighbours turns red as a move target.
		Assert.True(new[] { 4, 5, 9, 11, 17, 18 }.All(i => CellColor(i) == Color.red));
		play.Do("click Block(Clone)11\nwait 1");
		Assert.True(Shown("Arrow"));
		Assert.Equal(6, PlayerOn(10).PlayerId);
		// The step takes about two seconds in all; the arrow is still up after the first second.
		play.Do("wait 1.1");
		Assert.Null(PlayerOn(10));
		Assert.Equal(6, PlayerOn(11).PlayerId);
		Assert.Equal(Color.clear, CellColor(11));
		Assert.False(Shown("ShotB3"));
	}

	[Fact]
	public void AfterFourActionsTheOtherTeamPlaysByClicks()
	{
		var play = Match(true);
		play.Do(FourMoves);
		Assert.True(Shown("ShotA3") && !Shown("ShotB0"));
		play.Do("click Block(Clone)10");
		// In team 0's turn, a click on a team 1 player highlights nothing.
		Assert.Equal(Color.clear, CellColor(10));
		play.Do("click Block(Clone)30\nclick Block(Clone)31\nwait 3");
		Assert.Equal(0, PlayerOn(31).TeamId);
	}

	[Fact]
	public void CarrierPassesToAMagentaTeammate()
	{
		var play = Match(true);
		play.Do("click Block(Clone)8");
		// A click on the carrier marks its teammates magenta as pass targets.
		Assert.True(new[] { 10, 25, 27, 43 }.All(i => CellColor(i) == Color.magenta));
		play.Do("click Block(Clone)43");
		Assert.Equal(9, Carrier.PlayerId);
		Assert.Same(Carrier.transform, Play.Find("Ball").transform.parent.parent);
		Assert.False(Shown("ShotB3"));
	}

	/// <summary>Team 0's player 0 steps from cell 14 to 15 and challenges the carrier on cell 8, then plays the given commands; team 0 rolls first.</summary>
	static Play Duel(System.Func<int, int, bool> dice, string duringChallenge = "")
	{
		var play = Match(true);
		// After FourMoves it is team 0's turn: one step of player 0, then the challenge, then 5.5
		// seconds for the challenge to reach the dice.
		play.Do(FourMoves + "\n" + Walk(14, 15) + "\nclick Block(Clone)15\nclick Block(Clone)8\n" + duringChallenge + "wait 5.5");
		// Seeding comes after the waits so that the roll buttons draw the first two values. The
		// first value is team 0's roll and the second is team 1's, matching the presses of
		// RollButton0 and RollButton1.
		DiceSeed.Next(dice);
		play.Do("press RollButton0\npress RollButton1\nwait 4");
		return play;
	}

	[Fact]
	public void HigherRollWinsTheDuelAndTheWinnerTakesTheBallBesideTheCarrier()
	{
		var play = Duel((team0, team1) => team0 > team1);
		Assert.Contains("Team 0 wins", play.Output);
		// The winner steps onto cell 9 beside the former carrier on 8 and takes the ball there.
		play.Do("click Block(Clone)9\nwait 4");
		Assert.Equal(0, PlayerOn(9).PlayerId);
		Assert.Equal(0, Carrier.PlayerId);
	}

	[Fact]
	public void ClickDuringTheChallengeStartsNothingAndTheDuelIsDecided()
	{
		var play = Duel((team0, team1) => team0 > team1, "wait 1\nclick Block(Clone)16\n");
		Assert.Equal(0, PlayerOn(15).PlayerId);
		Assert.Contains("Team 0 wins", play.Output);
	}

	[Fact]
	public void TiedDuelKeepsTheBallAndCostsAnAction()
	{
		var play = Duel((team0, team1) => team0 == team1);
		Assert.DoesNotContain("wins", play.Output);
		Assert.Equal(5, Carrier.PlayerId);
		// Team 0 used one action on the walk and one on the challenge, so ShotA0 and ShotA1 are
		// shown, and the tie takes no further action.
		Assert.True(Shown("ShotA1") && !Shown("ShotA2"));
	}

	/// <summary>Pass to player 7 on cell 25 and walk it to the shot cell 46 over two turns (team 0 moves player 1 between them).</summary>
	static readonly string ToShotCell = "click Block(Clone)8\nclick Block(Clone)25\nwait 1\n" + Walk(25, 33, 41, 40) + "\n" + Walk(30, 31, 30, 31, 30) + "\n" + Walk(40, 39, 46);

	/// <summary>Walk the carrier to the shot cell 46 and shoot; team 0 rolls first.</summary>
	static Play Shot(System.Func<int, int, bool> dice)
	{
		var play = Match(true);
		play.Do(ToShotCell + "\nclick Block(Clone)46");
		// Only a carrier standing on the shot cell gets an enabled ball button and the blinking
		// marker.
		Assert.True(Play.Find("BallButtonTop").collider.enabled && Shown("Blink"));
		play.Do("press BallButtonTop\nwait 4");
		DiceSeed.Next(dice);
		play.Do("press RollButton0\npress RollButton1\nwait 4");
		return play;
	}

	[Fact]
	public void GoalEndsTheMatchWithTheEndPanelAndItsButtonGoesBackToTheMenu()
	{
		// Team 1 is the shooter. It scores when its roll is higher; the next test shows that a tie
		// or a lower roll is a miss.
		var play = Shot((team0, team1) => team1 > team0);
		Assert.True(Shown("GoalMessage") && Shown("EndGame"));
		Assert.Equal("1", Play.Find("LocalScore").GetComponent<UILabel>().text);
		Assert.Equal("0", Play.Find("VisitorScore").GetComponent<UILabel>().text);
		Assert.Equal("America", Play.Find("LocalTexture").GetComponent<UITexture>().mainTexture.name);
		Assert.Contains("Chartboost: showInterstitial default", play.Output);
		Assert.Contains("Chartboost: showInterstitial default", play.Do("press MenuButton\nwait 0.1"));
		Assert.Equal("Menu", Application.loadedLevelName);
	}

	[Fact]
	public void MissedShotResetsThePlayersAndGivesTheBallToTheOtherTeam()
	{
		var play = Shot((team0, team1) => team1 <= team0);
		Assert.True(Shown("MissMessage"));
		play.Do("wait 5.5");
		// After a miss, player 7 is back on its starting cell 25 and team 0 takes the ball with a
		// full set of actions.
		Assert.Equal(7, PlayerOn(25).PlayerId);
		Assert.Equal(0, Carrier.PlayerId);
		Assert.True(Shown("ShotA3") && !Shown("MissMessage"));
	}

	[Fact]
	public void CarrierMovedOffItsShotCellCannotShoot()
	{
		var play = Match(true);
		play.Do(ToShotCell + "\nclick Block(Clone)46\nclick Block(Clone)39\nwait 3");
		Assert.False(Play.Find("BallButtonTop").collider.enabled);
		Assert.DoesNotContain("Shot: Enter", play.Do("press BallButtonTop\nwait 4"));
	}

	[Fact]
	public void BallButtonPressedWhileTheCarrierWalksOffItsShotCellStartsNoShot()
	{
		var play = Match(true);
		// Only one second has passed, so the carrier is still walking when the button is pressed.
		play.Do(ToShotCell + "\nclick Block(Clone)46\nclick Block(Clone)39\nwait 1");
		Assert.DoesNotContain("Shot: Enter", play.Do("press BallButtonTop\nwait 4"));
	}

	[Fact]
	public void WonDuelBesideABoxedInCarrierGivesTheWinnerTheBallWhereItStands()
	{
		var play = Match(true);
		// The carrier steps into the corner cell 2; red players fill 3 and 8, and blue player 0 comes to 7.
		play.Do(Walk(8, 2) + "\n" + Walk(10, 9, 3) + "\n" + Walk(25, 16) + "\n" + Walk(14, 7) + "\n" + Walk(30, 31, 30, 31)
			+ "\n" + Walk(16, 8) + "\n" + Walk(43, 44, 43, 44) + "\nclick Block(Clone)7\nclick Block(Clone)2\nwait 5.5");
		DiceSeed.Next((team0, team1) => team0 > team1);
		play.Do("press RollButton0\npress RollButton1\nwait 4");
		Assert.Contains("Team 0 wins", play.Output);
		Assert.Equal(0, Carrier.PlayerId);
		// The winner gets the ball on cell 7, where it stands, rather than moving beside the
		// carrier.
		Assert.Equal(0, PlayerOn(7).PlayerId);
		Assert.True(Shown("ShotA2") && !Shown("ShotA3"));
	}

	[Fact]
	public void ComputerPlaysOnWhenItsPlayerHasVisitedAllItsFreeCells()
	{
		var play = Match(false);
		Player player0 = PlayerOn(14);
		// Marks all six cells around cell 14 as visited, yet the computer must still move player 0
		// off it.
		foreach (int i in new[] { 6, 7, 13, 15, 22, 23 })
			player0.AddVisitedCell(Play.Find("Block(Clone)" + i).GetComponent<CellSelection>());
		play.Do(FourMoves + "\nwait 20");
		Assert.Null(PlayerOn(14));
	}

	[Fact]
	public void ComputerTeamDuelsTakesTheBallAndShoots()
	{
		var play = Match(false);
		play.Do(FourMoves);
		// Only RollButton1 is pressed, because the computer rolls on its own; its roll is drawn
		// first.
		DiceSeed.Next((computer, human) => computer > human);
		play.Do("wait 20\npress RollButton1\nwait 4");
		Assert.Contains("Team 0 wins", play.Output);
		play.Do("wait 10");
		Assert.Equal(0, Carrier.TeamId);
		// Team 1 spends its turns away from the computer's path, once its turn has begun.
		for (int i = 0; i < 60 && !play.Output.Contains("Shot: Enter"); i++)
			play.Do(Shown("ShotB3") ? "wait 1\n" + Walk(43, 44, 43, 44, 43) : "wait 1");
		Assert.Contains("Shot: Enter", play.Output);
	}
}
