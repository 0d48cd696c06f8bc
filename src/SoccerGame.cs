/*
 * Runs a turn-based, dice-driven soccer match on a hex grid as a state machine of coroutines.
 * NextState starts the private coroutine named after the current State value. That coroutine polls
 * a per-team handler every frame while state is unchanged, then calls NextState once it changes,
 * so one state coroutine runs at a time. Handlers, the helper coroutines PlayerMove,
 * PlayerVersusEnter and PlayerWinVersus, and HUD notifications only write state, currentAction and
 * the dice lists, and the polling coroutines read them. A team gets MaxMove actions before the
 * turn passes, a won duel takes the ball, and a won shot roll scores, with the first team to reach
 * scoreToWin ending the match.
 */
using System.Collections; 
using System.Collections.Generic;
using UnityEngine;

public class SoccerGame : PrisaFen.Game
{
	/// <summary>
	/// Chooses which handler set goes into slot 0 in InitGame. When false, the computer rolls
	/// aiDice in duels and shots, and TEAM1 turns get 3-second pauses.
	/// </summary>
	public static bool versus;
    /// <summary>
    /// Matched by name against squadTextures in Initialize. A name with no matching texture leaves
    /// the UITexture unchanged.
    /// </summary>
    public static string squadLocal = "America";
    public static string squadVisitor = "Atlante";

    [SerializeField]
    private Texture[] squadTextures;

    [SerializeField]
    private UITexture uiLocal;

    [SerializeField]
    private UITexture uiVisitor;

    [SerializeField]
    private PlayerManager playerManager;
	
	[SerializeField]
	private AYHexWorld aYHexWorld;

	[SerializeField]
	private HudManager hudManager;

	[SerializeField]
	private GameObject beginGame;

	[SerializeField]
	private GameObject goalMessage;

	[SerializeField]
	private GameObject missMessage;



	/// <summary>
	/// Rolled in VersusGame and ShotGame only when versus is false.
	/// </summary>
	[SerializeField]
	private Dice aiDice;

	/// <summary>
	/// Index of the team on turn, used for the handler lists, dice lists and HUD. PlayGame flips it
	/// with 1 - currentTeam, so it must stay 0 or 1 to index the two-entry lists.
	/// </summary>
	private int currentTeam = MenuManager.TEAM2;

	/// <summary>
	/// One flag and one value per team, given two entries each in Initialize. A dice notification
	/// sets them, and every duel or shot start resets them to false and -1. The Versus and Shot
	/// handlers wait until both flags are true.
	/// </summary>
	private List<bool> teamFinishRolling = new List<bool>();
	private List<int> teamDiceValues = new List<int>();
	/// <summary>
	/// Actions spent by the team on turn. Each move, pass, lost duel or won-duel move adds one, and
	/// PlayGame passes the turn when the count equals MaxMove.
	/// </summary>
	private int playerActionCount = 0;
    /// <summary>
    /// Actions per turn. Example: with 4, ShotsRemaining shows 4, 3, 2, 1, 0 as the count rises. On
    /// the next PlayGame entry the count equals MaxMove, so it resets to 0 and the other team sees
    /// 4.
    /// </summary>
    public static int MaxMove = 4;

	private bool hudBallSelected = false;

	/// <summary>
	/// Goals per team, indexed like currentTeam. The shot handlers end the match once either entry
	/// equals scoreToWin, so with 1 the first goal wins.
	/// </summary>
	private int[] scores = new int[MenuManager.MAX_TEAMS] {0,0};
	private int scoreToWin = 1;

	public void LoadMenuLevel()
	{
		Application.LoadLevel("Menu");
	}

    /// <summary>
    /// Shows a Chartboost interstitial at the default location. EndGame calls it once the end
    /// screen is up.
    /// </summary>
    public void ShowAds()
    {
        Chartboost.CBBinding.showInterstitial("default");
        Debug.Log("Show Adsssss");
    }

    public void ShowMoreGames()
    {
        Chartboost.CBBinding.showMoreApps();
        Debug.Log("Show Adsssss");
    }

	/// <summary>
	/// Gives each manager an observer whose callback is one of the Notifictaion methods, then
	/// initialises it. Players are then created on both sides, with each start cell tagged by
	/// OnInstantiatePlayer, and the ball, dice lists, scores and shot counter are set up. The dice
	/// lists must reach two entries here because HudNotifictaion and the duel and shot handlers
	/// index them by team.
	/// </summary>
	protected override void Initialize()
	{
		// Initialize observer: Players
		var playersObserver = new PrisaFen.ObserverNotification();
		playersObserver.observer = this;
		playersObserver.notification += PlayersNotifictaion;
		playerManager.Register(playersObserver);
		playerManager.Initialize();

		// Initialize observer: Grid
		var gridObserver = new PrisaFen.ObserverNotification();
		gridObserver.observer = this;
		gridObserver.notification += GridNotifictaion;
		aYHexWorld.Register(gridObserver);
		aYHexWorld.Initialize();

		// Initialize observer: HUD
		var hudObserver = new PrisaFen.ObserverNotification();
		hudObserver.observer = this;
		hudObserver.notification += HudNotifictaion;
		hudManager.Register(hudObserver);
		hudManager.Initialize();


		playerManager.OnSelectPlayer += HandleOnSelectPlayer;

		// Each created player's id is written into its start cell. PlayerMove later writes -1 into
		// a cell it leaves, so the grid holds who stands where.
		playerManager.CreatePlayers(aYHexWorld.RightPositions, OnInstantiatePlayer);
		playerManager.CreatePlayers(aYHexWorld.LeftPositions, OnInstantiatePlayer);
		playerManager.RegisterOnDestination(OnDestinationPlayer);

		currentTeam = MenuManager.TEAM2;

		// The ball starts with player id 5. VersusShotGame and the shot-result handlers give it to
		// the same id after a TEAM1 shot.
		playerManager.SetBallTo(5);

		// One entry per team, as the team-indexed reads require. -1 stands for no roll yet.
		teamFinishRolling.Add(false);
		teamFinishRolling.Add(false);
		teamDiceValues.Add(-1);
		teamDiceValues.Add(-1);

		scores[MenuManager.TEAM1] = 0;
		scores[MenuManager.TEAM2] = 0;

		// currentTeam is TEAM2 here, so the HUD shows MaxMove for TEAM2 and 0 for TEAM1.
		ShotsRemaining();

        // Each texture is checked against both names, so a texture whose name matches both feeds
        // both sides. A name with no match leaves that UITexture as it was.
        for (var i = 0; i < squadTextures.Length; i++)
        {
            if (squadTextures[i].name == squadLocal)
            {
                uiLocal.mainTexture = squadTextures[i];
            }

            if (squadTextures[i].name == squadVisitor)
            {
                uiVisitor.mainTexture = squadTextures[i];
            }
        }

		goalMessage.SetActive(false);
		missMessage.SetActive(false);
	}

	/// <summary>
	/// Writes the player's id into the cell it was placed on. Used at creation and again by
	/// ResetToInitialPosition after a shot.
	/// </summary>
	private void OnInstantiatePlayer(Player pl, CellSelection cell)
	{
		aYHexWorld.SetContent(cell, pl.PlayerId);
	}

    private void HandleOnSelectPlayer(int playerId)
    { 
    }

    private void PlayersNotifictaion(PrisaFen.INotificationParam param)
	{
    }
    
	/// <summary>
	/// Sorts HUD notifications with as-casts; a cast that gives null skips its branch. Direction
	/// buttons set currentAction, ball buttons start a shot, and dice results fill the per-team
	/// lists.
	/// </summary>
	private void HudNotifictaion(PrisaFen.INotificationParam param)
	{
		var t = param as HudNotifications;
		if (t != null)
		{
			var button = t.button;
			// Only MOVE drives the PlayerSelected and PlayerAction handlers. PASS, SHOT and VERSUS
			// leave them idle until MOVE is chosen again.
			if (button.name == "ButtonDown")
			{
				currentAction = EPlayerAction.MOVE;

			}

			if (button.name == "ButtonTop")
			{
				currentAction = EPlayerAction.VERSUS;
			}

			if (button.name == "ButtonRight")
			{
				currentAction = EPlayerAction.PASS;
			}

			if (button.name == "ButtonLeft")
			{
				currentAction = EPlayerAction.SHOT;
			}
		}


		var boardParam = param as HudBoardButtonNotifications;
		if (boardParam != null)
		{
			var button = boardParam.button;
			// Starts a shot by clearing both dice slots, so the shot handler waits for two fresh
			// rolls. The running state coroutine sees ShotGame on its next poll and calls
			// NextState.
			if (button.name == "BallButtonBottom" || button.name == "BallButtonTop")
			{
				hudBallSelected = true;
				
				teamFinishRolling[MenuManager.TEAM1] = false;
				teamFinishRolling[MenuManager.TEAM2] = false;
				teamDiceValues[MenuManager.TEAM1] = -1;
				teamDiceValues[MenuManager.TEAM2] = -1;

				state = State.ShotGame;
				hudManager.ShowVersus();

				aYHexWorld.UnSelect();
			}
		}
		
		var diceParam = param as HudDiceNotifications;
		if (diceParam != null)
		{
			// diceParam.team must be 0 or 1. Any other value goes outside the two-element lists.
			teamFinishRolling[diceParam.team] = true;
			teamDiceValues[diceParam.team] = diceParam.value;
		}
	}

	private void GridNotifictaion(PrisaFen.INotificationParam param)
	{
	}

    /// <summary>
    /// PlayerManager calls this when a moving player arrives; it clears the grid selection.
    /// </summary>
    private void OnDestinationPlayer(Player p)
    {
		aYHexWorld.UnSelect();
    }

	/// <summary>
	/// Shows the remaining actions for the team on turn and 0 for the other. Example: with MaxMove
	/// 4, playerActionCount 1 and TEAM1 on turn, it calls SetShots(3, 0).
	/// </summary>
	private void ShotsRemaining()
	{
		var n = MaxMove - playerActionCount;
		if(currentTeam == MenuManager.TEAM1)
			hudManager.SetShots(n, 0);

		if(currentTeam == MenuManager.TEAM2)
			hudManager.SetShots(0, n);
	}
	/// <summary>
	/// Initialize must run before NextState, so the managers, players and dice lists exist before
	/// InitGame fills the handler lists. The first coroutine is whatever state holds, which is
	/// InitGame (0) unless set otherwise.
	/// </summary>
	protected override IEnumerator Start()
	{
		Initialize();
		NextState();

		yield return 1;
	}

	protected override void Update()
	{

	}

    /// <summary>
    /// Gives every handler list exactly two entries. Slot 0 gets the Single set when versus is true
    /// and the Versus set when it is false, and slot 1 always gets the Single set. The body sets
    /// state to BeginGame, so the loop runs once, and the order of the Add calls decides which side
    /// each set drives.
    /// </summary>
    IEnumerator InitGame()
    {
        Debug.Log("Init: Enter");

        while (state == State.InitGame)
        {
			if(versus)
			{
				playGame.Add(SinglePlayGame);
				playerSelected.Add(SinglePlayerSelected);
				playerAction.Add(SinglePlayerAction);
				playerDoAction.Add(SinglePlayerDoAction);

				versusGame.Add(SingleVersusGame);

				winVersusGame.Add(SingleWinVersusGame);

				shotGame.Add(SingleShotGame);
				shotGameResult.Add(SingleShotGameResult);
			}
			else
			{
				playGame.Add(VersusPlayGame);
				playerSelected.Add(VersusPlayerSelected);
				playerAction.Add(VersusPlayerAction);
				playerDoAction.Add(VersusPlayerDoAction);

				versusGame.Add(VersusVersusGame);

				winVersusGame.Add(VersusWinVersusGame);

				shotGame.Add(VersusShotGame);
				shotGameResult.Add(VersusShotGameResult);
			}

			playGame.Add(SinglePlayGame);
			playerSelected.Add(SinglePlayerSelected);
			playerAction.Add(SinglePlayerAction);
			playerDoAction.Add(SinglePlayerDoAction);

			versusGame.Add(SingleVersusGame);

			winVersusGame.Add(SingleWinVersusGame);

			shotGame.Add(SingleShotGame);
			shotGameResult.Add(SingleShotGameResult);

            state = State.BeginGame;
            yield return 0;
        }

        Debug.Log("Init: Exit");
        NextState();
    }

    /// <summary>
    /// Keeps the beginGame object on screen for 3 seconds, then hides it and moves to PlayGame.
    /// </summary>
    IEnumerator BeginGame()
    {
        Debug.Log("Begin: Enter");

		yield return new WaitForSeconds(3.0f);
        while (state == State.BeginGame)
        {
			beginGame.SetActive(false);
            state = State.PlayGame;
            yield return 0;
        }

        Debug.Log("Begin: Exit");
        NextState();
    }

	/// <summary>
	/// Polled each frame in PlayGame, and does nothing until SelectPlayer returns a player. A pick
	/// highlights its cell, clears ballCell, sets MOVE and moves to PlayerSelected. The shot button
	/// turns on only when that player holds the ball on its team's shot cells: left for TEAM1,
	/// right for TEAM2.
	/// </summary>
	void SinglePlayGame()
	{
		var pl = playerManager.SelectPlayer(currentTeam);
		if (pl != null)
		{
			currentSelectedPlayer = pl;

			// Bit 8 only, so the downward ray hits only layer 8 objects and returns the grid
			// object under the player.
			var layerMask = 1 << 8;
			var obj = playerManager.RayCastObject(pl.PlayerId, -Vector3.up, layerMask);
			currentPlayerPoint = aYHexWorld.Select(obj);

			currentSelectedPlayer.ballCell = null;
			currentAction = EPlayerAction.MOVE;
			state = State.PlayerSelected;
			hudBallSelected = false;

			if(playerManager.PlayerHasBall == currentSelectedPlayer)
			{
				if(currentTeam == MenuManager.TEAM1 && 
					aYHexWorld.LeftShotPositions.Contains(currentSelectedPlayer.PlayerCell))
				{
					hudManager.ActiveShotButton(currentTeam);
				}

				if(currentTeam == MenuManager.TEAM2 && 
					aYHexWorld.RightShotPositions.Contains(currentSelectedPlayer.PlayerCell))
				{
					hudManager.ActiveShotButton(currentTeam);
				}
			}
			else
			{
				hudManager.DesactivateAllShotButton();
			}
		}
	}

	/// <summary>
	/// Computer counterpart of SinglePlayGame. It takes the carrier when its team holds the ball,
	/// otherwise the player FindNearstToBall returns, and marks it with SelectAIPlayer. A null pick
	/// keeps PlayGame and retries next frame, and the remaining steps match SinglePlayGame.
	/// </summary>
	void VersusPlayGame()
	{
		Player pl = null;

		var hasBall = playerManager.TeamHasBall(currentTeam);

		if(hasBall)
		{
			pl = playerManager.PlayerHasBall;
		}
		else
		{
			pl = playerManager.FindNearstToBall(currentTeam);
		}

		if (pl != null)
		{
			playerManager.SelectAIPlayer(pl);

			currentSelectedPlayer = pl;

			var layerMask = 1 << 8;
			var obj = playerManager.RayCastObject(pl.PlayerId, -Vector3.up, layerMask);
			currentPlayerPoint = aYHexWorld.Select(obj);

			currentSelectedPlayer.ballCell = null;
			currentAction = EPlayerAction.MOVE;
			state = State.PlayerSelected;
			hudBallSelected = false;

			if(playerManager.PlayerHasBall == currentSelectedPlayer)
			{
				if(currentTeam == MenuManager.TEAM1 && 
					aYHexWorld.LeftShotPositions.Contains(currentSelectedPlayer.PlayerCell))
				{
					hudManager.ActiveShotButton(currentTeam);
				}

				if(currentTeam == MenuManager.TEAM2 && 
					aYHexWorld.RightShotPositions.Contains(currentSelectedPlayer.PlayerCell))
				{
					hudManager.ActiveShotButton(currentTeam);
				}
			}
			else
			{
				hudManager.DesactivateAllShotButton();
			}
		}
	}

    /// <summary>
    /// Entered after every action. It clears the selection and, once playerActionCount has reached
    /// MaxMove, resets it, flips currentTeam and refreshes the HUD. After a half-second pause it
    /// polls the current team's playGame handler.
    /// </summary>
    IEnumerator PlayGame()
    {
        Debug.Log("Play: Enter");
        currentSelectedPlayer = null;
		hudManager.DesactivateAllShotButton();

		// Equality test. Counted actions add one each before returning here, and the shot-result
		// handlers set the count straight to MaxMove, so a shot always hands the turn over.
		if(playerActionCount == MaxMove)
		{
			playerActionCount = 0;
			currentTeam = 1 - currentTeam;

			ShotsRemaining();
		}

		yield return new WaitForSeconds(0.5f);

        while (state == State.PlayGame)
        {
			playGame[currentTeam]();
            yield return 0;
        }

        Debug.Log("Play: Exit");
        NextState();
    }

	/// <summary>
	/// With MOVE, collects the cells around the selected player. cellBall is the carrier's cell if
	/// SelectNeighbors reports one, and picking it in PlayerAction starts a duel. The carrier also
	/// gets its teammates' cells highlighted in magenta as pass targets. Any other action keeps the
	/// state, and the handler runs again next frame.
	/// </summary>
	void SinglePlayerSelected()
	{
		if (currentAction == EPlayerAction.MOVE)
		{
			CellSelection cellBall;
			var layerMask = 1 << 8;
			var obj = playerManager.RayCastObject(currentSelectedPlayer.PlayerId, -Vector3.up, layerMask);
			currentSelectedPlayer.cellSelections = aYHexWorld.SelectNeighbors(obj, 0, playerManager.PlayerHasBall, out cellBall);
			currentSelectedPlayer.ballCell = cellBall;
			if (currentSelectedPlayer == playerManager.PlayerHasBall)
			{
				currentSelectedPlayer.teamCellSelections = playerManager.GetTeamCells(currentTeam, currentSelectedPlayer.PlayerTeamId);
				aYHexWorld.HighLightCells(currentSelectedPlayer.teamCellSelections, Color.magenta);
			}
			state = State.PlayerAction;
		}
	}

	/// <summary>
	/// Same as SinglePlayerSelected, except that a carrier standing on a left shot cell goes
	/// straight to ShotGame. It makes the same resets as the HUD ball button, and the return skips
	/// PlayerAction.
	/// </summary>
	void VersusPlayerSelected()
	{
		if (currentAction == EPlayerAction.MOVE)
		{
			CellSelection cellBall;
			var layerMask = 1 << 8;
			var obj = playerManager.RayCastObject(currentSelectedPlayer.PlayerId, -Vector3.up, layerMask);
			currentSelectedPlayer.cellSelections = aYHexWorld.SelectNeighbors(obj, 0, playerManager.PlayerHasBall, out cellBall);
			currentSelectedPlayer.ballCell = cellBall;
			if(cellBall == null)
			{
				Debug.Log("ballCell == null");
			}
			if (currentSelectedPlayer == playerManager.PlayerHasBall)
			{
				currentSelectedPlayer.teamCellSelections = playerManager.GetTeamCells(currentTeam, currentSelectedPlayer.PlayerTeamId);
				aYHexWorld.HighLightCells(currentSelectedPlayer.teamCellSelections, Color.magenta);

				if(aYHexWorld.LeftShotPositions.Contains(currentSelectedPlayer.PlayerCell))
				{
					hudBallSelected = true;
					
					teamFinishRolling[MenuManager.TEAM1] = false;
					teamFinishRolling[MenuManager.TEAM2] = false;
					teamDiceValues[MenuManager.TEAM1] = -1;
					teamDiceValues[MenuManager.TEAM2] = -1;

					state = State.ShotGame;
					hudManager.ShowVersus();

					aYHexWorld.UnSelect();

					return;
				}
			}
			state = State.PlayerAction;
		}
	}

    /// <summary>
    /// When versus is false, a TEAM1 turn waits 3 seconds before the handler is polled; other turns
    /// start at once.
    /// </summary>
    IEnumerator PlayerSelected()
    {
        Debug.Log("PlayerSelected: Enter");
		
		if(versus == false && currentTeam == MenuManager.TEAM1)
		{	
			yield return new WaitForSeconds(3.0f);
		}

        while (state == State.PlayerSelected)
        {
			playerSelected[currentTeam]();
            yield return 0;
        }

        Debug.Log("PlayerSelected: Exit");
        NextState();
    }

	/// <summary>
	/// Moves the selected player to cell after time seconds, counts one action and returns to
	/// PlayGame. The old cell gets -1 before the move and the new cell gets the player's id,
	/// keeping occupancy in step.
	/// </summary>
	IEnumerator PlayerMove(CellSelection cell, float time)
	{
		// The PlayerAction handler keeps running each frame during the wait and acts only on MOVE.
		// Clearing it stops a second click from starting another move.
		currentAction = EPlayerAction.NONE;
		// The ball button goes off as the carrier leaves its shot cell.
		hudManager.DesactivateAllShotButton();

		yield return new WaitForSeconds(time);

		aYHexWorld.SetContent(currentSelectedPlayer.PlayerCell, -1);
		var block = cell.ThisBlock;
		playerManager.Move(block);
		aYHexWorld.SetContent(cell, currentSelectedPlayer.PlayerId);

		playerActionCount++;
		ShotsRemaining();

		aYHexWorld.UnSelect();

		currentSelectedPlayer.cellSelections = null;
		currentSelectedPlayer.teamCellSelections = null;
		state = State.PlayGame;
	}

	/// <summary>
	/// Starts a duel after time seconds. Both dice slots are reset so VersusGame waits for two
	/// fresh rolls, the banner shows, and the polling coroutine moves on to VersusGame.
	/// </summary>
	IEnumerator PlayerVersusEnter(float time)
	{
		// As in PlayerMove, no other action starts during the challenge's delay.
		currentAction = EPlayerAction.NONE;

		yield return new WaitForSeconds(time);

		teamFinishRolling[MenuManager.TEAM1] = false;
		teamFinishRolling[MenuManager.TEAM2] = false;
		teamDiceValues[MenuManager.TEAM1] = -1;
		teamDiceValues[MenuManager.TEAM2] = -1;

		state = State.VersusGame;
		hudManager.ShowVersus();

		aYHexWorld.UnSelect();
	}
	
	/// <summary>
	/// Handles the human's click while MOVE is set. SelectCell gives the clicked cell or null, and
	/// SelectPlayer gives any player picked this frame. The carrier's cell starts a duel, a
	/// neighbour cell moves the player, and a teammate cell passes. Otherwise, picking a different
	/// player drops the selection so PlayGame can choose again.
	/// </summary>
	void SinglePlayerAction()
	{
		if (currentAction == EPlayerAction.MOVE)
		{
			var cell = aYHexWorld.SelectCell();

			var plBall = playerManager.SelectPlayer(currentTeam);
			if (cell != null)
			{
				var originLocPoint = currentSelectedPlayer.PlayerCell.transform.position;
				// Checked first, so a cell that is also in cellSelections starts a duel rather
				// than a move. The arrow's 2 matches the 2-second delay.
				if (cell == currentSelectedPlayer.ballCell)
				{
					hudManager.ActivateArrow(originLocPoint, cell.transform.position, 2, Color.red);
					StartCoroutine(PlayerVersusEnter(2.0f));
				}
				else if ((currentSelectedPlayer.cellSelections != null) &&
						currentSelectedPlayer.cellSelections.Contains(cell))
				{
					hudManager.ActivateArrow(originLocPoint, cell.transform.position, 2);
					StartCoroutine(PlayerMove(cell, 2.0f));
				}
				else if ((currentSelectedPlayer.teamCellSelections != null) &&
						currentSelectedPlayer.teamCellSelections.Contains(cell))
				{
					// A pass needs a picked player other than the selected one; the ball goes to
					// plBall and costs one action. Either way the state returns to PlayGame.
					if (currentSelectedPlayer != plBall)
					{
						aYHexWorld.UnSelect();
						
						playerActionCount++;
						ShotsRemaining();

						playerManager.SetBallTo(plBall.PlayerId);
					}
					currentSelectedPlayer.cellSelections = null;
					currentSelectedPlayer.teamCellSelections = null;
					state = State.PlayGame;
				}
				else if (currentSelectedPlayer != plBall)
				{
					aYHexWorld.UnSelect();
					currentAction = EPlayerAction.NONE;
					currentSelectedPlayer.cellSelections = null;
					currentSelectedPlayer.teamCellSelections = null;
					currentSelectedPlayer = plBall;
					state = State.PlayGame;
				}
			}
		}
	}

	/// <summary>
	/// The computer's move. Its goal direction points from its cell to the second left shot cell,
	/// or to the carrier's cell when it lacks the ball. A reported carrier cell means a duel;
	/// otherwise it steps to the unvisited neighbour best aligned with that direction. With no such
	/// cell, a set teamCellSelections leads to a pass; otherwise it returns to PlayGame without
	/// spending an action.
	/// </summary>
	void VersusPlayerAction()
	{
		if (currentAction == EPlayerAction.MOVE)
		{
			CellSelection cell = null;
			var target = aYHexWorld.LeftShotPositions[1];
			var playerCell = currentSelectedPlayer.PlayerCell;
			var dir = (target.transform.position - playerCell.transform.position).normalized;
			// Both vectors are unit length, so dots run from -1 to 1. Starting at -1 with a strict
			// > means a cell pointing exactly away is never chosen. Example: a cell straight
			// toward the target scores 1, one at right angles scores 0.
			var bestDot = -1.0f;

			if (playerManager.PlayerHasBall != currentSelectedPlayer)
			{
				target = playerManager.PlayerHasBall.PlayerCell;
				dir = (target.transform.position - playerCell.transform.position).normalized;
			}

			if (currentSelectedPlayer.ballCell != null)
			{
				cell = currentSelectedPlayer.ballCell;
			}
			else
			{
				for(int i = 0; i < currentSelectedPlayer.cellSelections.Count; i++)
				{
					var c = currentSelectedPlayer.cellSelections[i];
					// Cells already visited are skipped so the computer does not bounce between
					// the same two cells. The list is cleared after it passes the ball, or when no
					// unvisited cell is left.
					if(currentSelectedPlayer.VisitedCells.Contains(c))
						continue;

					var CurD = (c.transform.position - playerCell.transform.position).normalized;
					var dot = Vector3.Dot(CurD, dir);
					if(dot > bestDot)
					{
						cell = c;
						bestDot = dot;
					}
				}
			}

			if (cell != null)
			{
				var originLocPoint = currentSelectedPlayer.PlayerCell.transform.position;
				if (cell == currentSelectedPlayer.ballCell)
				{
					hudManager.ActivateArrow(originLocPoint, cell.transform.position, 2, Color.red);
					StartCoroutine(PlayerVersusEnter(2.0f));
				}
				else if ((currentSelectedPlayer.cellSelections != null) &&
						currentSelectedPlayer.cellSelections.Contains(cell))
				{
					hudManager.ActivateArrow(originLocPoint, cell.transform.position, 2);
					StartCoroutine(PlayerMove(cell, 2.0f));
					currentSelectedPlayer.AddVisitedCell(cell);
				}
			} 
			else if ((currentSelectedPlayer.teamCellSelections != null))
			{
				// Picks the teammate cell closest to the second left shot cell, skipping the
				// carrier's own cell. A found receiver costs one action and resets the visited
				// list.
				Player receiver = null;
				var bestDistance = Mathf.Infinity;
				for(int i = 0; i < currentSelectedPlayer.teamCellSelections.Count; i++)
				{
					var c = currentSelectedPlayer.teamCellSelections[i];

					if(c == currentSelectedPlayer.PlayerCell)
						continue;

					var goalCell = aYHexWorld.LeftShotPositions[1];
					var distance = (goalCell.transform.position - c.transform.position).magnitude;
					if(distance < bestDistance)
					{
						receiver = c.Player;
						bestDistance = distance;
					}
				}
				
				if(null != receiver)
				{
					aYHexWorld.UnSelect();
					
					playerActionCount++;
					ShotsRemaining();

					playerManager.SetBallTo(receiver.PlayerId);

					currentSelectedPlayer.ClearAllVisitedCell();
				}

				currentSelectedPlayer.cellSelections = null;
				currentSelectedPlayer.teamCellSelections = null;
				state = State.PlayGame;

			}
			else
			{
				// With no move and no pass, the visited list is cleared so the next selection can
				// revisit cells, and no action is counted.
				currentSelectedPlayer.ClearAllVisitedCell();
				state = State.PlayGame;
			}
		}
	}

    /// <summary>
    /// Same TEAM1 pause as PlayerSelected when versus is false. It then polls the current team's
    /// playerAction handler until that handler or a helper coroutine changes state.
    /// </summary>
    IEnumerator PlayerAction()
    {
        Debug.Log("PlayerAction: Enter");

		if(versus == false && currentTeam == MenuManager.TEAM1)
		{	
			yield return new WaitForSeconds(3.0f);
		}

        while (state == State.PlayerAction)
        {
			playerAction[currentTeam]();
            yield return 0;
        }

        Debug.Log("PlayerAction: Exit");
        NextState();
    }

	void SinglePlayerDoAction()
	{

	}

	void VersusPlayerDoAction()
	{

	}

    /// <summary>
    /// Checks the state every 3 seconds and calls NextState once it changes.
    /// </summary>
    IEnumerator PlayerDoAction()
    {
        Debug.Log("PlayerDoAction: Enter");

        while (state == State.PlayerDoAction)
        {
            yield return new WaitForSeconds(3.0f);
        }

        Debug.Log("PlayerDoAction: Exit");
        NextState();
    }

	/// <summary>
	/// Resolves a duel once both dice flags are set. The team on turn wins only with a strictly
	/// higher value, so a tie goes to the other side: 5 against 3 wins, 4 against 4 loses. A win
	/// collects the cells around the ball carrier for WinVersusGame. A loss clears the selection,
	/// counts one action and returns to PlayGame.
	/// </summary>
	void SingleVersusGame()
	{
		if(teamFinishRolling[MenuManager.TEAM1] && teamFinishRolling[MenuManager.TEAM2])
		{
			hudManager.DesactivateRolling();
			
			if(currentTeam == MenuManager.TEAM1)
			{
				if(teamDiceValues[MenuManager.TEAM1] > teamDiceValues[MenuManager.TEAM2])
				{
					Debug.Log("Team 0 wins");
					currentAction = EPlayerAction.VERSUS;

					CellSelection cellBall;
					var pl = currentSelectedPlayer.ballCell.Player;
					pl = playerManager.PlayerHasBall;
					var layerMask = 1 << 8;
					var obj = playerManager.RayCastObject(pl.PlayerId, -Vector3.up, layerMask);
					currentSelectedPlayer.cellSelections = aYHexWorld.SelectNeighbors(obj, 0, playerManager.PlayerHasBall, out cellBall);
					// The winner's own cell can be among the carrier's neighbours, so it is
					// uncoloured and removed from the choices.
					currentSelectedPlayer.PlayerCell.ThisBlock.SetColor(Color.clear);
					currentSelectedPlayer.cellSelections.Remove(currentSelectedPlayer.PlayerCell);
					state = State.WinVersusGame;
				}
				else
				{
					currentAction = EPlayerAction.NONE;
					
					currentSelectedPlayer.cellSelections = null;
					currentSelectedPlayer.teamCellSelections = null;
					currentSelectedPlayer = null;
					
					playerActionCount++;
					ShotsRemaining();
					
					state = State.PlayGame;
				}
			}

			if(currentTeam == MenuManager.TEAM2)
			{
				if(teamDiceValues[MenuManager.TEAM2] > teamDiceValues[MenuManager.TEAM1])
				{
					Debug.Log("Team 1 wins");
					currentAction = EPlayerAction.VERSUS;

					CellSelection cellBall;
					var pl = currentSelectedPlayer.ballCell.Player;
					pl = playerManager.PlayerHasBall;
					var layerMask = 1 << 8;
					var obj = playerManager.RayCastObject(pl.PlayerId, -Vector3.up, layerMask);
					currentSelectedPlayer.cellSelections = aYHexWorld.SelectNeighbors(obj, 0, playerManager.PlayerHasBall, out cellBall);
					currentSelectedPlayer.PlayerCell.ThisBlock.SetColor(Color.clear);
					currentSelectedPlayer.cellSelections.Remove(currentSelectedPlayer.PlayerCell);
					state = State.WinVersusGame;
				}
				else
				{
					currentAction = EPlayerAction.NONE;
					
					currentSelectedPlayer.cellSelections = null;
					currentSelectedPlayer.teamCellSelections = null;
					currentSelectedPlayer = null;
					
					playerActionCount++;
					ShotsRemaining();
					
					state = State.PlayGame;
				}
			}
		}
	}

	/// <summary>
	/// Same rules and steps as SingleVersusGame, including the tie rule.
	/// </summary>
	void VersusVersusGame()
	{
		if(teamFinishRolling[MenuManager.TEAM1] && teamFinishRolling[MenuManager.TEAM2])
		{
			hudManager.DesactivateRolling();
			
			if(currentTeam == MenuManager.TEAM1)
			{
				if(teamDiceValues[MenuManager.TEAM1] > teamDiceValues[MenuManager.TEAM2])
				{
					Debug.Log("Team 0 wins");
					currentAction = EPlayerAction.VERSUS;

					CellSelection cellBall;
					var pl = currentSelectedPlayer.ballCell.Player;
					pl = playerManager.PlayerHasBall;
					var layerMask = 1 << 8;
					var obj = playerManager.RayCastObject(pl.PlayerId, -Vector3.up, layerMask);
					currentSelectedPlayer.cellSelections = aYHexWorld.SelectNeighbors(obj, 0, playerManager.PlayerHasBall, out cellBall);
					currentSelectedPlayer.PlayerCell.ThisBlock.SetColor(Color.clear);
					currentSelectedPlayer.cellSelections.Remove(currentSelectedPlayer.PlayerCell);
					state = State.WinVersusGame;
				}
				else
				{
					currentAction = EPlayerAction.NONE;
					
					currentSelectedPlayer.cellSelections = null;
					currentSelectedPlayer.teamCellSelections = null;
					currentSelectedPlayer = null;
					
					playerActionCount++;
					ShotsRemaining();
					
					state = State.PlayGame;
				}
			}

			if(currentTeam == MenuManager.TEAM2)
			{
				if(teamDiceValues[MenuManager.TEAM2] > teamDiceValues[MenuManager.TEAM1])
				{
					Debug.Log("Team 1 wins");
					currentAction = EPlayerAction.VERSUS;

					CellSelection cellBall;
					var pl = currentSelectedPlayer.ballCell.Player;
					pl = playerManager.PlayerHasBall;
					var layerMask = 1 << 8;
					var obj = playerManager.RayCastObject(pl.PlayerId, -Vector3.up, layerMask);
					currentSelectedPlayer.cellSelections = aYHexWorld.SelectNeighbors(obj, 0, playerManager.PlayerHasBall, out cellBall);
					currentSelectedPlayer.PlayerCell.ThisBlock.SetColor(Color.clear);
					currentSelectedPlayer.cellSelections.Remove(currentSelectedPlayer.PlayerCell);
					state = State.WinVersusGame;
				}
				else
				{
					currentAction = EPlayerAction.NONE;
					
					currentSelectedPlayer.cellSelections = null;
					currentSelectedPlayer.teamCellSelections = null;
					currentSelectedPlayer = null;
					
					playerActionCount++;
					ShotsRemaining();
					
					state = State.PlayGame;
				}
			}
		}
	}

	/// <summary>
	/// Leaves the banner up for 3 seconds, then turns on the dice. The computer's die rolls here
	/// only when versus is false. The handler reads teamFinishRolling, which HudNotifictaion fills,
	/// until it leaves the state.
	/// </summary>
	IEnumerator VersusGame()
	{
		Debug.Log("VersusGame: Enter");
		
		yield return new WaitForSeconds(3.0f);

		hudManager.HideVersus();
		hudManager.ActivateRolling();
		if(versus == false)
		{
			aiDice.Roll();
			Debug.Log("Roll AI Dice");
		}

		while (state == State.VersusGame)
		{
			versusGame[currentTeam]();
			yield return 0;
		}
		
		Debug.Log("VersusGame: Exit");
		NextState();
	}

	/// <summary>
	/// Moves the duel winner to cell after time seconds, gives it the ball and counts one action.
	/// The old cell is cleared before the new one is filled, so the player's id survives when cell
	/// is its own cell, as with the zero-delay call in WinVersusGame.
	/// </summary>
	IEnumerator PlayerWinVersus(CellSelection cell, float time)
	{
		currentAction = EPlayerAction.NONE;

		yield return new WaitForSeconds(time);

		aYHexWorld.SetContent(currentSelectedPlayer.PlayerCell, -1);
		var block = cell.ThisBlock;
		playerManager.Move(block);
		aYHexWorld.SetContent(cell, currentSelectedPlayer.PlayerId);

		playerActionCount++;
		ShotsRemaining();
		playerManager.SetBallTo(currentSelectedPlayer.PlayerId);

		aYHexWorld.UnSelect();

		currentSelectedPlayer.cellSelections = null;
		currentSelectedPlayer.teamCellSelections = null;
		state = State.PlayGame;
	}

	/// <summary>
	/// Waits for the human to click one of the cells collected after the duel; other clicks, or
	/// none, are ignored. The arrow's 3 matches the 3-second delay given to PlayerWinVersus.
	/// </summary>
	void SingleWinVersusGame()
	{
		if (currentAction == EPlayerAction.VERSUS)
		{
			var cell = aYHexWorld.SelectCell();
			if ((currentSelectedPlayer.cellSelections != null) &&
					currentSelectedPlayer.cellSelections.Contains(cell))
			 {
				var originLocPoint = currentSelectedPlayer.PlayerCell.transform.position;
				hudManager.ActivateArrow(originLocPoint, cell.transform.position, 3);
				StartCoroutine(PlayerWinVersus(cell, 3.0f));
			 }
		}
	}

	void VersusWinVersusGame()
	{
		if (currentAction == EPlayerAction.VERSUS)
		{
			// The computer picks a random neighbour after a won duel. A large range is folded down
			// with modulo; WinVersusGame has already handled an empty cellSelections.
			var idx = Random.Range(0, 512184) % currentSelectedPlayer.cellSelections.Count;
			var cell = currentSelectedPlayer.cellSelections[idx];
			if ((currentSelectedPlayer.cellSelections != null) &&
					currentSelectedPlayer.cellSelections.Contains(cell))
			 {
				var originLocPoint = currentSelectedPlayer.PlayerCell.transform.position;
				hudManager.ActivateArrow(originLocPoint, cell.transform.position, 3);
				StartCoroutine(PlayerWinVersus(cell, 3.0f));
			 }
		}
	}

    IEnumerator WinVersusGame()
    {
        Debug.Log("WinVersusGame: Enter");

        while (state == State.WinVersusGame)
        {
			// With no free cell beside the carrier, the winner takes the ball where it stands.
			if (currentAction == EPlayerAction.VERSUS && currentSelectedPlayer.cellSelections.Count == 0)
				StartCoroutine(PlayerWinVersus(currentSelectedPlayer.PlayerCell, 0));
			// PlayerWinVersus sets NONE before its first yield, so this handler then does nothing
			// and the zero-delay move starts only once.
			winVersusGame[currentTeam]();
            yield return 0;
        }

        Debug.Log("WinVersusGame: Exit");
        NextState();
    }

	/// <summary>
	/// Resolves a shot once both dice are in. The team on turn scores only with a strictly higher
	/// value, so ties miss. The goal or miss message stays up through ShotGameResult's 5-second
	/// wait. Reaching scoreToWin goes to EndGame, otherwise to ShotGameResult.
	/// </summary>
	void SingleShotGame()
	{
		if(teamFinishRolling[MenuManager.TEAM1] && teamFinishRolling[MenuManager.TEAM2])
		{
			hudManager.DesactivateRolling();
			if(currentTeam == MenuManager.TEAM1)
			{
				if(teamDiceValues[MenuManager.TEAM1] > teamDiceValues[MenuManager.TEAM2])
				{
					scores[MenuManager.TEAM1]++;
					hudManager.SetScores(scores[MenuManager.TEAM1], scores[MenuManager.TEAM2]);
					goalMessage.SetActive(true);
				}
				else
				{
					missMessage.SetActive(true);
				}
			}

			if(currentTeam == MenuManager.TEAM2)
			{
				if(teamDiceValues[MenuManager.TEAM2] > teamDiceValues[MenuManager.TEAM1])
				{
					Debug.Log("Team 1 goal");
					scores[MenuManager.TEAM2]++;
					hudManager.SetScores(scores[MenuManager.TEAM1], scores[MenuManager.TEAM2]);
					goalMessage.SetActive(true);
				}
				else
				{
					missMessage.SetActive(true);
				}
			}

			// Example: with scoreToWin 1, TEAM2's first goal makes its score 1, equal to
			// scoreToWin, so the match goes to EndGame.
			if(scores[MenuManager.TEAM1] == scoreToWin || scores[MenuManager.TEAM2] == scoreToWin)
			{
				state = State.EndGame;
			}
			else
			{
				state = State.ShotGameResult;
			}
		}
	}

	/// <summary>
	/// Same as SingleShotGame, but the ball first goes to player id 5 when TEAM1 shoots and to id 0
	/// when TEAM2 shoots, the ids the shot-result handlers also use.
	/// </summary>
	void VersusShotGame()
	{
		if(teamFinishRolling[MenuManager.TEAM1] && teamFinishRolling[MenuManager.TEAM2])
		{
			hudManager.DesactivateRolling();
			if(currentTeam == MenuManager.TEAM1)
			{
				playerManager.SetBallTo(5);
				if(teamDiceValues[MenuManager.TEAM1] > teamDiceValues[MenuManager.TEAM2])
				{
					scores[MenuManager.TEAM1]++;
					hudManager.SetScores(scores[MenuManager.TEAM1], scores[MenuManager.TEAM2]);
					goalMessage.SetActive(true);
				}
				else
				{
					missMessage.SetActive(true);
				}
			}

			if(currentTeam == MenuManager.TEAM2)
			{
				playerManager.SetBallTo(0);
				if(teamDiceValues[MenuManager.TEAM2] > teamDiceValues[MenuManager.TEAM1])
				{
					Debug.Log("Team 1 goal");
					scores[MenuManager.TEAM2]++;
					hudManager.SetScores(scores[MenuManager.TEAM1], scores[MenuManager.TEAM2]);
					goalMessage.SetActive(true);
				}
				else
				{
					missMessage.SetActive(true);
				}
			}

			if(scores[MenuManager.TEAM1] == scoreToWin || scores[MenuManager.TEAM2] == scoreToWin)
			{
				state = State.EndGame;
			}
			else
			{
				state = State.ShotGameResult;
			}
		}
	}

	/// <summary>
	/// Holds the banner for 3 seconds, then turns on the dice and turns off the shot buttons. The
	/// computer's die rolls here only when versus is false.
	/// </summary>
	IEnumerator ShotGame()
	{
		Debug.Log("Shot: Enter");

		yield return new WaitForSeconds(3.0f);
		hudManager.HideVersus();

		hudManager.ActivateRolling();
		hudManager.DesactivateAllShotButton();

		if(!versus)
		{
			aiDice.Roll();
			Debug.Log("Roll AI Dice");
		}

		while (state == State.ShotGame)
		{
			shotGame[currentTeam]();
			yield return 0;
		}
		
		Debug.Log("Shot: Exit");
		NextState();
	}

	/// <summary>
	/// Resets the board after a shot and expects currentSelectedPlayer to be set, since its fields
	/// are cleared first. Setting playerActionCount to MaxMove makes PlayGame pass the turn on
	/// entry. Grid contents are cleared before players return to their start cells, so
	/// OnInstantiatePlayer writes their ids onto an empty grid.
	/// </summary>
	void SingleShotGameResult()
	{
		currentAction = EPlayerAction.NONE;
		
		currentSelectedPlayer.cellSelections = null;
		currentSelectedPlayer.teamCellSelections = null;
		currentSelectedPlayer = null;
		
		playerActionCount = MaxMove;
		
		state = State.PlayGame;
		
		goalMessage.SetActive(false);
		missMessage.SetActive(false);

		if(currentTeam == MenuManager.TEAM1)
		{
			playerManager.SetBallTo(5);
		}
		else if(currentTeam == MenuManager.TEAM2)
		{
			playerManager.SetBallTo(0);
		}

		aYHexWorld.ResetAllContent();
		
		playerManager.ResetToInitialPosition(OnInstantiatePlayer);
	}

	/// <summary>
	/// Same reset, in the same order, as SingleShotGameResult.
	/// </summary>
	void VersusShotGameResult()
	{
		currentAction = EPlayerAction.NONE;
		
		currentSelectedPlayer.cellSelections = null;
		currentSelectedPlayer.teamCellSelections = null;
		currentSelectedPlayer = null;
		
		playerActionCount = MaxMove;
		
		state = State.PlayGame;
		
		goalMessage.SetActive(false);
		missMessage.SetActive(false);

		if(currentTeam == MenuManager.TEAM1)
		{
			playerManager.SetBallTo(5);
		}
		else if(currentTeam == MenuManager.TEAM2)
		{
			playerManager.SetBallTo(0);
		}
		
		aYHexWorld.ResetAllContent();
		
		playerManager.ResetToInitialPosition(OnInstantiatePlayer);
	}

	/// <summary>
	/// Keeps the goal or miss message up for 5 seconds, then runs the reset handler, which returns
	/// to PlayGame.
	/// </summary>
	IEnumerator ShotGameResult()
	{
		Debug.Log("ShotGameResult: Enter");
		
		yield return new WaitForSeconds(5.0f);

		while (state == State.ShotGameResult)
		{
			shotGameResult[currentTeam]();
			yield return 0;
		}
		
		Debug.Log("ShotGameResult: Exit");
		NextState();
	}

    /// <summary>
    /// Idles until the public state field is set to another value, then starts that state.
    /// </summary>
    IEnumerator PauseGame()
    {
        Debug.Log("Pause: Enter");

        while (state == State.PauseGame)
        {
            yield return 0;
        }

        Debug.Log("Pause: Exit");
        NextState();
    }

    /// <summary>
    /// Shows the end screen with TEAM2's score first and TEAM1's second, beside the local and
    /// visitor textures. It then shows an ad once and idles while state stays EndGame.
    /// </summary>
    IEnumerator EndGame()
    {
        Debug.Log("End: Enter");

		hudManager.ShowEndGame(scores[MenuManager.TEAM2], scores[MenuManager.TEAM1], uiLocal.mainTexture, uiVisitor.mainTexture);

        ShowAds();
        while (state == State.EndGame)
        {
            yield return 0;
        }

        Debug.Log("End: Exit");
        NextState();
    }

    /// <summary>
    /// Looks up the enum name as a non-public instance method and passes its IEnumerator result to
    /// StartCoroutine. Every State value needs a non-public method of the same name returning
    /// IEnumerator. A renamed method, a public method or a new value without a method leaves mi
    /// null, and the Invoke call throws.
    /// </summary>
    void NextState()
    {
        var n = state.ToString();
        System.Reflection.MethodInfo mi = GetType().GetMethod(n, System.Reflection.BindingFlags.NonPublic |
            System.Reflection.BindingFlags.Instance);

        StartCoroutine((IEnumerator)mi.Invoke(this, null));
    }


    /// <summary>
    /// The PlayerSelected and PlayerAction handlers act only on MOVE and the WinVersusGame handlers
    /// only on VERSUS. NONE blocks both while a helper coroutine waits.
    /// </summary>
    enum EPlayerAction
    {
        NONE,
        MOVE,
        PASS,
        SHOT,
        VERSUS,
    }

    /// <summary>
    /// Each name must match a coroutine method in this class, because NextState finds the method by
    /// name.
    /// </summary>
    public enum State
    {
        InitGame = 0,
        BeginGame,
        PlayGame,
        PlayerSelected,
        PlayerAction,
        PlayerDoAction,
		
		VersusGame,
		WinVersusGame,

		ShotGame,
		ShotGameResult,

        PauseGame,
        EndGame,
    }

    /// <summary>
    /// Written by handlers, helper coroutines and HudNotifictaion. The running state coroutine sees
    /// the change on its next poll and calls NextState.
    /// </summary>
    public State state;

	Gamelogic.Grids.FlatHexPoint currentPlayerPoint;
    /// <summary>
    /// Set by the PlayGame handlers and cleared on each PlayGame entry, so the handlers that follow
    /// expect it non-null.
    /// </summary>
    private Player currentSelectedPlayer;
    EPlayerAction currentAction;

    public delegate void VoidFunction();

    /// <summary>
    /// Per-state handler lists indexed by currentTeam; InitGame gives each exactly two entries.
    /// </summary>
    private List<VoidFunction> playGame = new List<VoidFunction>();
    private List<VoidFunction> playerSelected = new List<VoidFunction>();
    private List<VoidFunction> playerAction = new List<VoidFunction>();
    private List<VoidFunction> playerDoAction = new List<VoidFunction>();

    private List<VoidFunction> versusGame = new List<VoidFunction>();

    private List<VoidFunction> winVersusGame = new List<VoidFunction>();

    private List<VoidFunction> shotGame = new List<VoidFunction>();
    private List<VoidFunction> shotGameResult = new List<VoidFunction>();
}
