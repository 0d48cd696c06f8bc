/*
 * Plays the tutorial level from the menu through its hints and then acts as the learner with
 * clicks and roll presses. It checks that hint text is typed out, that duels move or hand over the
 * ball, that invalid ball-button presses start no shot, and that a goal returns to the menu. Start
 * and the MovePass strings give shared command prefixes, and they depend on the tutorial's fixed
 * waits. The scene lookups come from SoccerTests.
 */
using UnityEngine;
using Xunit;

public class TutorialTests
{
	/// <summary>From the menu through the hints to the point where the learner plays.</summary>
	static Play Start()
	{
		var play = new Play("soccer");
		// The waits follow the hint timing: the Next button appears only after a hint has finished
		// typing.
		play.Do("press ShowHelp\nwait 3\npress NextButton\nwait 22\npress NextButton\nwait 14");
		return play;
	}

	/// <summary>
	/// Player 6 moves from 10 to 9, the carrier (player 5 on 8) passes to it after the pass hint,
	/// then player 5 challenges it, rolls and wins, and moves to 16 beside it.
	/// </summary>
	const string MovePassChallenge = "click Block(Clone)10\nclick Block(Clone)9\nwait 3\nclick Block(Clone)8\nwait 10\nclick Block(Clone)9\nwait 1\n"
		+ "click Block(Clone)8\nwait 1\nclick Block(Clone)9\n";
	/// <summary>
	/// The learner presses only RollButton1. It then clicks cell 16, beside the beaten player on 9,
	/// and the winner moves there.
	/// </summary>
	const string MovePassDuel = MovePassChallenge + "wait 6\npress RollButton1\nwait 4\nclick Block(Clone)16\nwait 4";

	[Fact]
	public void TutorialTypesItsHintsAndGuidesTheLearnerToAGoalThenTheMenu()
	{
		var play = new Play("soccer");
		play.Do("press ShowHelp\nwait 1");
		string welcome = Play.Find("TutoLabel").GetComponent<UILabel>().text;
		// One second in, the label holds only a short prefix of "Welcome", so the hint is typed
		// one letter at a time.
		Assert.True(welcome.Length > 1 && welcome.Length < 7 && "Welcome".StartsWith(welcome));
		Assert.False(SoccerTests.Shown("NextButton"));
		play.Do("wait 2\npress NextButton\nwait 22\npress NextButton\nwait 10");
		Assert.Contains("TutoLabel: \"Select red player and try", play.Do("screen"));
		play.Do("wait 4");
		play.Do(MovePassDuel);
		Assert.Contains("Team 1 wins", play.Output);
		// The learner passes to player 7 on 25, walks it to the shot cell 46 and shoots.
		play.Do("click Block(Clone)16\nwait 10\nclick Block(Clone)25\nwait 1\n" + SoccerTests.Walk(25, 33, 41, 40, 39, 46)
			+ "\nclick Block(Clone)46\nwait 1\npress BallButtonTop\nwait 10\npress RollButton1\nwait 4");
		// After the goal, the score marker on the learner's side is shown and the other side's is
		// not.
		Assert.True(SoccerTests.Shown("GoalMessage") && SoccerTests.Shown("ScoreB0") && !SoccerTests.Shown("ScoreA0"));
		play.Do("wait 5.5");
		Assert.Equal("Menu", Application.loadedLevelName);
	}

	[Fact]
	public void WonDuelMovesTheLearnerBesideTheFormerCarrierWithTheBall()
	{
		var play = Start();
		play.Do(MovePassDuel);
		Assert.Equal(5, SoccerTests.PlayerOn(16).PlayerId);
		Assert.Equal(6, SoccerTests.PlayerOn(9).PlayerId);
		Assert.Same(SoccerTests.PlayerOn(16), SoccerTests.Carrier);
	}

	[Fact]
	public void ClickDuringTheChallengeStartsNothingAndTheDuelIsDecided()
	{
		var play = Start();
		// A click on cell 15 half a second into the challenge must not move player 5 off cell 8.
		play.Do(MovePassChallenge + "wait 0.5\nclick Block(Clone)15\nwait 6\npress RollButton1\nwait 4");
		Assert.Contains("Team 1 wins", play.Output);
		Assert.Equal(5, SoccerTests.PlayerOn(8).PlayerId);
		Assert.Equal(6, SoccerTests.PlayerOn(9).PlayerId);
	}

	[Fact]
	public void BallButtonIsRefusedOnceTheCarrierWalksOffItsShotCellOrPasses()
	{
		var play = Start();
		// The carrier walks toward cell 52 and is then sent on to 53, and the ball button is
		// pressed while it is moving. It walks back, passes to 27, and the ball button is pressed
		// again. Neither press may start a shot.
		play.Do("click Block(Clone)8\nwait 10\nclick Block(Clone)43\nwait 1\n" + SoccerTests.Walk(43, 50, 55, 54, 53, 52)
			+ "\nclick Block(Clone)52\nwait 6\nclick Block(Clone)53\nwait 0.5\npress BallButtonTop\nwait 3\n" + SoccerTests.Walk(53, 52)
			+ "\nclick Block(Clone)52\nwait 6\nclick Block(Clone)27\nwait 1\npress BallButtonTop\nwait 3");
		Assert.DoesNotContain("Shot: Enter", play.Output);
		Assert.Same(SoccerTests.PlayerOn(27), SoccerTests.Carrier);
	}

	[Fact]
	public void WonDuelBesideABoxedInCarrierTakesTheBallWhereTheWinnerStands()
	{
		var play = Start();
		play.Do("click Block(Clone)8\nwait 10\nclick Block(Clone)10\nwait 1\n" + SoccerTests.Walk(10, 4, 0) + "\n" + SoccerTests.Walk(8, 3)
			+ "\n" + SoccerTests.Walk(27, 18, 10, 4, 1) + "\n" + SoccerTests.Walk(25, 16, 9, 4)
			+ "\nclick Block(Clone)3\nwait 1\nclick Block(Clone)0\nwait 6\npress RollButton1\nwait 4");
		Assert.Contains("Team 1 wins", play.Output);
		Assert.Same(SoccerTests.PlayerOn(3), SoccerTests.Carrier);
	}
}
