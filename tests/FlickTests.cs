/*
 * Drives the flick scene with Play scripts of presses, swipes, clicks, key presses and waits, then
 * checks the text those scripts return, the screen dump and the live objects. Start turns the
 * sound on, opens a mode from the menu and waits half a second, so every shot test begins with the
 * ball ready. The tests cover sound and help in the menu, scoring and endings in the three modes,
 * pausing and resetting, and how the keeper chooses its catch clip.
 */
using UnityEngine;
using Xunit;

public class FlickTests
{
	// A 120-pixel swipe straight up scores over the keeper; a 300-pixel one as far right goes out.
	const string Goal = "swipe 400 100 400 220\nwait 3.5\n";
	const string Miss = "swipe 400 100 700 400\nwait 3.5\n";

	static Play Start(string mode)
	{
		// stSoundOn is static and other tests switch it off, so it is set again before each new
		// Play.
		FlickGame.stSoundOn = true;
		var play = new Play("flick");
		play.Do("press " + mode + "\nwait 0.5");
		return play;
	}

	static Vector3 BallAt() { return Play.Find("Ball").transform.position; }

	[Fact]
	public void MenuSoundIsSharedWithTheGameHelpOpensAndClosesAndModesLoad()
	{
		FlickGame.stSoundOn = true;
		var play = new Play("flick");
		string menu = play.Do("press OnOffSound\npress HowToPlay\nscreen");
		Assert.False(FlickGame.stSoundOn);
		Assert.Equal(0, NGUITools.soundVolume);
		Assert.Contains("SoundBan: sprite Ban", menu);
		Assert.Contains("HowToPlayText", menu);
		Assert.DoesNotContain("HowToPlayText", play.Do("press CloseHowToPlay\nscreen"));
		string game = play.Do("press LoadTimeAttackMode\nwait 0.1\nscreen");
		Assert.Equal("Game", Application.loadedLevelName);
		Assert.Contains("SoundBan: sprite Ban", game);
		Assert.Contains("TimeBar", game);
		Assert.DoesNotContain("LevelJauge", game);
		// The sound was switched off in the menu, so the crowd stays silent both while the ball is
		// in flight and after the goal.
		play.Do("swipe 400 100 400 220\nwait 2");
		Assert.Equal(0, Play.Find("CrowdSound").audio.volume);
		play.Do("wait 1.5");
		Assert.Equal(0, Play.Find("CrowdSound").audio.volume);
		play.Do("press ButtonMenu\npress ButtonOK\nwait 0.1");
		Assert.Contains("SoundBan: sprite Ban", play.Do("screen"));
		Assert.Equal(0, Play.Find("Music").audio.volume);

		game = Start("LoadKickAttackMode").Do("screen");
		Assert.Contains("Shots: \"3\"", game);
		Assert.DoesNotContain("LevelJauge", game);
		game = Start("LoadDoubleKickMode").Do("screen");
		Assert.Contains("Shots: \"3\"", game);
		Assert.Contains("LevelJauge", game);
	}

	[Fact]
	public void TimeAttackScoresAfterThreeSecondsAndEndsAfterSixty()
	{
		var play = Start("LoadTimeAttackMode");
		string shot = play.Do("swipe 400 100 400 220\nwait 2\nscreen");
		Assert.Contains("Ball: Goal", shot);
		// After 2 seconds the ball already reports Goal but the score still reads 0. The point is
		// counted only after the remaining 1.5 seconds.
		Assert.Contains(" Score: \"0\"", shot);
		Assert.Contains(" Score: \"1\"", play.Do("wait 1.5\nscreen"));
		shot = play.Do("swipe 400 100 700 400\nwait 0.5");
		Assert.Equal("long_right_catch 1", Play.One<KeeperLegacy>().animation.playing);
		shot += play.Do("wait 3\nscreen");
		Assert.Contains("Ball: Out", shot);
		Assert.Contains("KeeperScore: \"1\"", shot);
		Assert.Contains("TimeBar: sprite TimeBar filled 0.9", shot);
		// ButtonUp toggles the pause, so the 10 seconds waited while paused leave the time bar at
		// 0.9, and the second press resumes the game.
		play.Do("press ButtonUp\nwait 10");
		Assert.Contains("TimeBar: sprite TimeBar filled 0.9", play.Do("press ButtonUp\nscreen"));
		Assert.DoesNotContain("End: Enter", play.Do("wait 57"));
		Assert.Contains("End: Enter", play.Do("wait 2"));
		Assert.Equal("Menu", Application.loadedLevelName);
	}

	[Fact]
	public void ALongSteepSwipeMakesTheKeeperCatchHighAndClearsTheBar()
	{
		var play = Start("LoadTimeAttackMode");
		string shot = play.Do("swipe 400 100 400 400\nwait 0.2");
		Assert.Equal("high_catch 1", Play.One<KeeperLegacy>().animation.playing);
		shot += play.Do("wait 3.3\nscreen");
		Assert.Contains("Ball: Out", shot);
		Assert.DoesNotContain("Ball hits", shot);
		Assert.Contains("KeeperScore: \"1\"", shot);
	}

	[Fact]
	public void APostReboundIsNoGoal()
	{
		// This has the same 120-pixel rise as Goal but is 24 pixels to the right, so the ball
		// strikes the right post and the keeper gets the point.
		string shot = Start("LoadTimeAttackMode").Do("swipe 400 100 424 220\nwait 3.5\nscreen");
		Assert.Contains("Ball hits RightPost", shot);
		Assert.Contains("KeeperScore: \"1\"", shot);
	}

	[Fact]
	public void KickAttackGivesAShotForAGoalTakesOneForAMissAndEndsAtNone()
	{
		var play = Start("LoadKickAttackMode");
		// From 3 shots, a goal adds one to make 4 and three misses take three to leave 1. The
		// fourth miss reaches zero and loads the Menu scene.
		Assert.Contains("Shots: \"4\"", play.Do(Goal + "screen"));
		Assert.Contains("Shots: \"1\"", play.Do(Miss + Miss + Miss + "screen"));
		Assert.Equal("Game", Application.loadedLevelName);
		play.Do(Miss);
		Assert.Equal("Menu", Application.loadedLevelName);
	}

	[Fact]
	public void KickAttackShotsStopAtFive()
	{
		var play = Start("LoadKickAttackMode");
		// Setting shots to 5 directly puts the count at the cap, so a goal leaves it at 5 rather
		// than raising it to 6.
		Play.One<KickAttack>().shots = 5;
		string screen = play.Do(Goal + "screen");
		Assert.Contains(" Score: \"1\"", screen);
		Assert.Contains("Shots: \"5\"", screen);
	}

	[Fact]
	public void DoubleKickTapLiftsByTheGaugeAndASwipeInTheAirShoots()
	{
		var play = Start("LoadDoubleKickMode");
		string tap = play.Do("click 400 300");
		float level = Play.One<LevelJauge>().GetLevel();
		Assert.InRange(level, 0.3f, 0.7f);
		// The tap's upward force is 350 plus 650 times the gauge level, so a level of 0.5 gives
		// (0, 675, 0).
		Assert.Contains("Ball shot: " + new Vector3(0, 350f + level * 650f, 0), tap);
		string shot = play.Do("wait 0.8\nswipe 400 100 400 240\nwait 3.5\nscreen");
		Assert.Contains("Ball shot: (0.0, 980.0, -4200.0)", shot);
		Assert.Contains("Ball: Goal", shot);
		Assert.Contains("Shots: \"4\"", shot);

		// Landing before any swipe starts the gauge again, and the next tap lifts the ball again.
		string landed = play.Do("click 400 300\nwait 2");
		Assert.Contains("Gauge: Begin", landed);
		// With a precision of 1, xUnit compares the height rounded to one decimal place, so the
		// ball must rest at about 0.5.
		Assert.Equal(0.5f, BallAt().y, 1);
		Assert.Contains("Tap", play.Do("click 400 300\nwait 0.2"));
		Assert.True(BallAt().y > 1);
	}

	[Fact]
	public void ASecondTapInTheAirDoesNotStopTheSwipeAfterIt()
	{
		var play = Start("LoadDoubleKickMode");
		// The second tap in the air must not cancel the shot, so the 140-pixel swipe after it
		// gives the same force as it does in the earlier test.
		Assert.Contains("Ball shot: (0.0, 980.0, -4200.0)", play.Do("click 400 300\nwait 0.2\nclick 400 300\nwait 0.2\nswipe 400 100 400 240"));
	}

	[Fact]
	public void GameButtonsPauseWarnToggleSoundAndKeyRResets()
	{
		var play = Start("LoadDoubleKickMode");
		play.Do("click 400 300\nwait 0.1");
		Assert.Contains("Pause", play.Do("press ButtonUp"));
		Vector3 paused = BallAt();
		Assert.DoesNotContain("Swipe", play.Do("swipe 400 100 400 400\nwait 0.5"));
		Assert.Equal(paused, BallAt());
		Assert.Contains("UnPause", play.Do("press ButtonUp\nwait 0.1"));
		Assert.NotEqual(paused, BallAt());
		play.Do("key R");
		Assert.Equal(new Vector3(0, 0.5f, 0), BallAt());

		Assert.Contains("SoundBan: sprite Ban", play.Do("press ButtonSound\nscreen"));
		Assert.False(FlickGame.stSoundOn);
		Assert.Contains("ButtonOK", play.Do("press ButtonMenu\nscreen"));
		// ButtonMenu opens the confirm box and sets Time.timeScale to 0, and ButtonX closes the
		// box and sets it back to 1.
		Assert.Equal(0, Time.timeScale);
		Assert.DoesNotContain("ButtonOK", play.Do("press ButtonX\nscreen"));
		Assert.Equal(1, Time.timeScale);
		play.Do("press ButtonMenu\npress ButtonOK");
		Assert.Equal("Menu", Application.loadedLevelName);
	}

	[Fact]
	public void ASwipeDuringTheWarningFliesAfterButtonX()
	{
		var play = Start("LoadTimeAttackMode");
		Assert.Contains("Ball: Goal", play.Do("press ButtonMenu\n" + Goal + "press ButtonX\nwait 3.5"));
	}

	[Fact]
	public void SwipeForceFollowsTheSwipeAndIsClampedOnlyWhenUpward()
	{
		var play = Start("LoadTimeAttackMode");
		// A swipe from y 400 down to y 100 points downward on the screen, and it gives no shot at
		// all.
		Assert.DoesNotContain("Ball shot", play.Do("swipe 400 400 400 100"));
		// 30 right and 20 up: (150, 3.3, -100) per pixel force, z clamped to -650, then times 6.
		Assert.Contains("Ball shot: (900.0, 20.0, -3900.0)", play.Do("swipe 400 300 430 320\nwait 3.5"));
		// 800 up: z -4000 clamped to -3500.
		Assert.Contains("Ball shot: (0.0, 32000.0, -21000.0)", play.Do("swipe 400 0 400 800"));
	}

	[Fact]
	public void KeeperPicksItsClipByTheShotOffsets()
	{
		var play = Start("LoadKickAttackMode");
		var keeper = Play.One<KeeperLegacy>();
		// With the second argument fixed at 0.02, the third one alone picks the clip: 0.05 gives
		// low, 0.2 gives central and 0.5 gives high.
		keeper.CatchBall(1, 0.02f, 0.05f);
		Assert.Equal("low_catch 1", keeper.animation.playing);
		keeper.CatchBall(1, 0.02f, 0.2f);
		Assert.Equal("central_catch 1", keeper.animation.playing);
		keeper.CatchBall(1, 0.02f, 0.5f);
		Assert.Equal("high_catch 1", keeper.animation.playing);
		// A side shot plays the right dive, mirrored for the left, and a high one moves the keeper.
		keeper.CatchBall(-1, 0.5f, 0.5f);
		Assert.Equal("long_right_catch 1", keeper.animation.playing);
		Assert.Equal(-0.4f, keeper.transform.localScale.x);
		play.Do("wait 1.2");
		Assert.Equal(new Vector3(-1, 1.5f, -39), keeper.transform.position);
		// After the dive, the keeper's collider sits exactly where the Spine object is.
		Assert.Equal(Play.Find("Spine").transform.position, Play.Find("KeeperCollider").transform.position);
	}
}
