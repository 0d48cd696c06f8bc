// The hex soccer program's scenes: "Menu", "Game" and "Tutorial", built in code with placeholder art.
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
	static Texture[] SquadTextures()
	{
		return new[] { Placeholder("America"), Placeholder("Atlante"), Placeholder("Chivas"), Placeholder("Pumas") };
	}

	static void SoccerMenu()
	{
		MainCamera(new Vector3(0, 0, -10), Vector3.zero, 5);
		var root = UIRoot("UI Root");
		var menu = Add<MainMenu>(Make("MainMenu", root));
		Texture[] squads = SquadTextures();
		var main = Make("MainPanel", root);
		var squad = Make("SquadPanel", root, false);
		var help = Make("HelpPanel", root);
		var local = Add<UITexture>(Make("LocalSquad", squad));
		var visitor = Add<UITexture>(Make("VisitorSquad", squad));
		local.mainTexture = visitor.mainTexture = squads[0];
		Set(menu, "squadTextures", squads);
		Set(menu, "mainMenu", main);
		Set(menu, "squadMenu", squad);
		Set(menu, "helpMenu", help);
		Set(menu, "helpMenuS1", Sprite("HelpS1", help, "HelpS1").gameObject);
		Set(menu, "helpMenuS2", Sprite("HelpS2", help, "HelpS2", false).gameObject);
		Set(menu, "helpMenuS3", Sprite("HelpS3", help, "HelpS3", false).gameObject);
		Set(menu, "localSquadTexture", local);
		Set(menu, "visitorSquadTexture", visitor);
		foreach (var name in new[] { "ShowSingleSquadMenu", "ShowVersusSquadMenu", "ShowHelp", "Rate", "ShowMoreGames" })
			Button(name, main, menu);
		foreach (var name in new[] { "NextLocalSquad", "PreviousLocalSquad", "NextVisitorSquad", "PreviousVisitorSquad", "Match", "ShowMainMenu" })
			Button(name, squad, menu);
		foreach (var name in new[] { "ShowHelpS2", "ShowHelpS3", "ShowMainMenu" })
			Button(name, help, menu);
	}

	/// <summary>The pieces of the board and HUD that both SoccerGame and Tutorial are handed.</summary>
	class Board
	{
		public PlayerManager playerManager;
		public AYHexWorld world;
		public HudManager hud;
		public GameObject hudRoot, beginGame, goalMessage, missMessage, endGame;
		public Dice aiDice;
		public UITexture uiLocal, uiVisitor;
	}

	/// <summary>Flat-hex cells lie in the x-z plane; the main camera looks down on them.</summary>
	static Board BuildBoard()
	{
		var b = new Board();
		MainCamera(new Vector3(195, 500, 130), new Vector3(90, 0, 0), 180);

		var block = Make("Block");
		block.layer = 8;
		Add<Block>(block);
		Add<Renderer>(block);
		Add<BoxCollider>(block).size = new Vector3(0.2f, 0.2f, 0.02f);
		b.world = Add<AYHexWorld>(Make("HexWorld"));
		b.world.blockPrefab = Prefab(block).GetComponent<Block>();
		b.world.gridRoot = Make("GridRoot");

		var player = Make("Player");
		var playerScript = Add<Player>(player);
		var tween = Add<TweenPosition>(player);
		tween.duration = 0.5f;
		tween.enabled = false;
		tween.onFinished.Add(new EventDelegate(playerScript, "BlockReached"));
		var ballHolder = Make("BallHolder", player);
		ballHolder.transform.localPosition = new Vector3(15, 0, -15);
		var quad = Make("TQuad", player);
		Add<Renderer>(quad);
		var hit = Make("PlayerCollider", player);
		hit.layer = 9;
		hit.transform.localPosition = new Vector3(0, 20, 0);
		Add<SphereCollider>(hit).radius = 18;
		Set(playerScript, "playerMesh", Make("PlayerMesh", player));
		Set(playerScript, "ballHolder", ballHolder.transform);
		Set(playerScript, "tQuad", quad);
		Prefab(player);

		b.playerManager = Add<PlayerManager>(Make("PlayerManager"));
		var ball = Make("Ball");
		Add<Renderer>(ball);
		Set(b.playerManager, "prefabPlayer", playerScript);
		Set(b.playerManager, "ball", ball);
		Set(b.playerManager, "teamColors", new List<Color> { Color.blue, Color.red });

		b.hudRoot = UIRoot("HUD");
		b.hud = Add<HudManager>(b.hudRoot);
		var hudCamera = Add<Camera>(Make("HudCamera", b.hudRoot));
		hudCamera.orthographicSize = 1;
		var boardButtons = new List<BoardButton>();
		foreach (var name in new[] { "BallButtonBottom", "BallButtonTop" })
		{
			var button = Button(name, b.hudRoot).gameObject;
			var blink = Add<TweenColor>(Sprite("Blink", button, "BallBlink").gameObject);
			blink.style = UITweener.Style.PingPong;
			blink.to = Color.clear;
			var boardButton = Add<BoardButton>(button);
			Set(boardButton, "blinkBg", blink);
			boardButtons.Add(boardButton);
		}
		var pie = Make("PieMenu", b.hudRoot);
		foreach (var name in new[] { "ButtonDown", "ButtonTop", "ButtonRight", "ButtonLeft" })
		{
			var button = Button(name, pie).gameObject;
			Add<UISprite>(button).spriteName = name;
			Add<PieButton>(button);
		}
		var dices = new List<Dice>();
		var rollButtons = new List<UIButton>();
		var rollGfx = new List<TweenScale>();
		for (int i = 0; i < 2; i++)
		{
			var dice = Sprite("Dice" + i, b.hudRoot, "Dice1").gameObject;
			Add<TweenRotation>(dice);
			dices.Add(Add<Dice>(dice));
			var roll = Button("RollButton" + i, b.hudRoot, dices[i], "Roll");
			roll.collider.enabled = false;
			var gfx = Add<TweenScale>(roll.gameObject);
			gfx.style = UITweener.Style.PingPong;
			gfx.to = Vector3.one * 1.2f;
			gfx.enabled = false;
			rollButtons.Add(roll);
			rollGfx.Add(gfx);
		}
		b.aiDice = dices[0];
		var arrow = Make("Arrow", b.hudRoot, false);
		Sprite("ArrowSprite", arrow, "Arrow");
		b.endGame = Make("EndGame", b.hudRoot, false);
		var localScore = Label("LocalScore", b.endGame);
		var visitorScore = Label("VisitorScore", b.endGame);
		var localTexture = Add<UITexture>(Make("LocalTexture", b.endGame));
		var visitorTexture = Add<UITexture>(Make("VisitorTexture", b.endGame));
		b.uiLocal = Add<UITexture>(Make("LocalSquad", b.hudRoot));
		b.uiVisitor = Add<UITexture>(Make("VisitorSquad", b.hudRoot));

		Set(b.hud, "hudCamera", hudCamera);
		Set(b.hud, "boardButtons", boardButtons.ToArray());
		Set(b.hud, "pieMenu", pie);
		Set(b.hud, "versus", Sprite("Versus", b.hudRoot, "Versus", false).gameObject);
		Set(b.hud, "rollButtons", rollButtons);
		Set(b.hud, "rollGfxButtons", rollGfx);
		Set(b.hud, "Dices", dices);
		Set(b.hud, "scoreSpritesA", ScoreSprites("ScoreA", b.hudRoot, 3));
		Set(b.hud, "scoreSpritesB", ScoreSprites("ScoreB", b.hudRoot, 3));
		Set(b.hud, "shotSpritesA", ScoreSprites("ShotA", b.hudRoot, 4));
		Set(b.hud, "shotSpritesB", ScoreSprites("ShotB", b.hudRoot, 4));
		Set(b.hud, "arrow", arrow);
		Set(b.hud, "endGameParent", b.endGame);
		Set(b.hud, "localTexture", localTexture);
		Set(b.hud, "visitorTexture", visitorTexture);
		Set(b.hud, "localScore", localScore);
		Set(b.hud, "visitorScore", visitorScore);

		b.beginGame = Sprite("BeginGame", b.hudRoot, "Begin").gameObject;
		b.goalMessage = Sprite("GoalMessage", b.hudRoot, "Goal").gameObject;
		b.missMessage = Sprite("MissMessage", b.hudRoot, "Miss").gameObject;
		return b;
	}

	static UISprite[] ScoreSprites(string name, GameObject parent, int count)
	{
		var sprites = new UISprite[count];
		for (int i = 0; i < count; i++)
			sprites[i] = Sprite(name + i, parent, name);
		return sprites;
	}

	/// <summary>Hands the board to a game script (SoccerGame or Tutorial): both take the same fields.</summary>
	static void HandBoard(MonoBehaviour game, Board b)
	{
		Set(game, "squadTextures", SquadTextures());
		Set(game, "uiLocal", b.uiLocal);
		Set(game, "uiVisitor", b.uiVisitor);
		Set(game, "playerManager", b.playerManager);
		Set(game, "aYHexWorld", b.world);
		Set(game, "hudManager", b.hud);
		Set(game, "beginGame", b.beginGame);
		Set(game, "goalMessage", b.goalMessage);
		Set(game, "missMessage", b.missMessage);
		Set(game, "aiDice", b.aiDice);
	}

	static void SoccerGameScene()
	{
		Board b = BuildBoard();
		var game = Add<SoccerGame>(Make("SoccerGame"));
		HandBoard(game, b);
		Button("MenuButton", b.endGame, game, "LoadMenuLevel");
		Button("ShowAds", b.hudRoot, game);
		Button("ShowMoreGames", b.hudRoot, game);
	}

	static void TutorialScene()
	{
		Board b = BuildBoard();
		var tutorial = Add<Tutorial>(Make("Tutorial"));
		HandBoard(tutorial, b);
		b.beginGame.SetActive(false);
		Button("MenuButton", b.endGame, tutorial, "LoadMenuLevel");
		tutorial.tutoLabel = Label("TutoLabel", b.hudRoot);
		tutorial.nextButton = Button("NextButton", b.hudRoot, tutorial, "NexState");
		tutorial.moveArrow = Sprite("MoveArrow", b.hudRoot, "MoveArrow");
	}
}
