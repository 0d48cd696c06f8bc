// The flick kick program's scenes: "Menu" and "Game", built in code with placeholder art.
// Game geometry: the ball sits at (0, 0.5, 0) and is kicked toward negative z; the goal line is at
// z = -40, the mouth 14 wide and 5 high, with the keeper just in front of it.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public static partial class Scenes
{
	static void FlickMenu()
	{
		var root = UIRoot("UI Root");
		var menu = Add<Menu>(Make("Menu", root));
		var music = Add<AudioSource>(Make("Music", root));
		music.volume = 0.6f;
		var click = Add<AudioSource>(Make("ClickSound", root));
		Set(menu, "audioSources", new List<AudioSource> { music, click });
		var sound = Button("OnOffSound", root, menu).gameObject;
		Set(menu, "banSprite", Sprite("SoundBan", sound, "Ban", false));
		var help = Make("HelpRoot", root, false);
		Label("HowToPlayText", help, "Swipe the ball toward the goal");
		Set(menu, "helpRoot", help);
		Button("CloseHowToPlay", help, menu);
		foreach (var name in new[] { "HowToPlay", "LoadDoubleKickMode", "LoadTimeAttackMode", "LoadKickAttackMode" })
			Button(name, root, menu);
	}

	/// <summary>A box collider of the given world centre and size.</summary>
	static BoxCollider Box(string name, string tag, bool trigger, Vector3 center, Vector3 size)
	{
		var go = Make(name);
		go.tag = tag;
		go.transform.position = center;
		var box = Add<BoxCollider>(go);
		box.size = size;
		box.isTrigger = trigger;
		return box;
	}

	static GameObject Sound(string name, float volume)
	{
		var go = Make(name);
		Add<AudioSource>(go).volume = volume;
		return go;
	}

	static void FlickGameScene()
	{
		MainCamera(new Vector3(0, 3, 10), new Vector3(0, 180, 0), 10);
		var gameObject = Make("FlickGame");
		var game = Add<FlickGame>(gameObject);
		var screen = Add<ScreenManager>(gameObject);
		Add<BallInput>(gameObject);
		Add<KickAttack>(gameObject);
		Add<TimeAttack>(gameObject);

		var ball = Make("Ball");
		ball.transform.position = new Vector3(0, 0.5f, 0);
		var ballScript = Add<Ball>(ball);
		ball.rigidbody.mass = 2;
		ball.rigidbody.isKinematic = true;
		Add<SphereCollider>(ball).radius = 0.5f;
		Add<Renderer>(ball);

		Box("Field", "Field", false, new Vector3(0, -0.5f, -100), new Vector3(400, 1, 400));
		Box("GoalMouth", "Goal", true, new Vector3(0, 2.5f, -44), new Vector3(14, 5, 6));
		Box("LeftPost", "Untagged", false, new Vector3(-7.25f, 2.75f, -40.25f), new Vector3(0.5f, 5.5f, 0.5f));
		Box("RightPost", "Untagged", false, new Vector3(7.25f, 2.75f, -40.25f), new Vector3(0.5f, 5.5f, 0.5f));
		Box("Crossbar", "Untagged", false, new Vector3(0, 5.25f, -40.25f), new Vector3(15, 0.5f, 0.5f));
		Box("OutLeft", "Out", true, new Vector3(-33.75f, 10, -45), new Vector3(52.5f, 20, 10));
		Box("OutRight", "Out", true, new Vector3(33.75f, 10, -45), new Vector3(52.5f, 20, 10));
		Box("OutBehind", "Out", true, new Vector3(0, 15, -60), new Vector3(120, 30, 20));

		var keeper = Make("Keeper");
		keeper.transform.position = new Vector3(0, 0, -39);
		keeper.transform.localScale = new Vector3(0.4f, 0.4f, 0.4f);
		var keeperScript = Add<KeeperLegacy>(keeper);
		Add<Renderer>(keeper).material.color = Color.yellow;
		var animation = Add<Animation>(keeper);
		var names = (string[])typeof(KeeperLegacy).GetField("animationNames", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(keeperScript);
		foreach (string name in names)
			animation.AddClip(new AnimationClip { name = name }, name);
		var tween = Add<TweenPosition>(keeper);
		tween.from = tween.to = keeper.transform.position;
		tween.enabled = false;
		var spine = Make("Spine", keeper);
		spine.transform.localPosition = new Vector3(0, 1.875f, 0);
		// A low, wide box (top at y = 1.5): a straight shot flies over it, a low one is saved.
		var keeperCollider = Box("KeeperCollider", "Untagged", false, spine.transform.position, new Vector3(2, 1.5f, 0.5f));
		Set(keeperScript, "keeperCollider", keeperCollider.transform);
		Set(keeperScript, "spine", spine.transform);

		var root = UIRoot("UI Root");
		var jauge = Sprite("LevelJauge", root, "Jauge");
		var crowd = Sound("CrowdSound", 0.5f);
		var whouuu = Sound("WhouuuSound", 1);
		var missMessage = Add<ParticleSystem>(Make("MissMessage"));
		var goalMessage = Add<ParticleSystem>(Make("GoalMessage"));
		Set(game, "audioSources", new List<AudioSource> { crowd.audio, whouuu.audio });
		Set(game, "ball", ballScript);
		Set(game, "keeper", keeperScript);
		Set(game, "levelJauge", Add<LevelJauge>(jauge.gameObject));
		Set(game, "missMessage", missMessage);
		Set(game, "goalMessage", goalMessage);
		Set(game, "crowdSound", crowd);
		Set(game, "whouuuSound", whouuu);

		Set(screen, "scoreLabel", Label("Score", root));
		Set(screen, "keeperScoreLabel", Label("KeeperScore", root));
		var shots = Make("ShotsRoot", root);
		Set(screen, "shotsRoot", shots);
		Set(screen, "shotsLabel", Label("Shots", shots));
		var time = Make("TimeRoot", root);
		Set(screen, "timeRoot", time);
		Set(screen, "timeBar", Sprite("TimeBar", time, "TimeBar"));
		var warning = Make("WarningPanel", root, false);
		Label("WarningText", warning, "Leave the game?");
		Set(screen, "warningPanel", warning);

		var buttonUp = Button("ButtonUp", root).gameObject;
		var buttonSound = Button("ButtonSound", root).gameObject;
		var onOff = Add<ButtonOnOff>(buttonSound);
		Set(onOff, "banSprite", Sprite("SoundBan", buttonSound, "Ban", false).gameObject);
		Set(screen, "soundButton", onOff);
		Set(screen, "buttons", new List<MonoBehaviour>
		{
			Add<SliderUpButton>(buttonUp),
			Button("ButtonMenu", root),
			onOff,
			Button("ButtonX", warning),
			Button("ButtonOK", warning),
		});
		// NGUI's interface lies far from the pitch, so its button colliders never meet the ball.
		root.transform.localPosition = new Vector3(0, 1000, 0);
	}
}
