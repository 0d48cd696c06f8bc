/*
 * Drives a tutorial match on a hex board as a chain of coroutines, one per State value: NextState
 * starts the private method named after the current state, and each such coroutine polls until
 * code assigns a new state, then calls NextState to pass control on. The first two states type
 * messages and advance when NexState raises iState. In play, the current team picks a player and
 * then a cell, and the cell decides between a move, a pass and a dice challenge for the ball; a
 * HUD ball button starts a shot. HUD dice notifications fill the per-team roll lists that the
 * challenge and shot states read.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using PrisaFen;
using System;
public class Tutorial : Game
{
	/// <summary>
	/// When false, TEAM1's selection and action states pause 3 s before polling, and the challenge
	/// and shot states only write a log line for the second roll.
	/// </summary>
	public static bool versus = false;
	/// <summary>
	/// Initialize compares each texture's name with squadLocal and squadVisitor; a slot with no
	/// matching texture keeps the texture it already has.
	/// </summary>
	[SerializeField]
	private Texture[] squadTextures;
	
	[SerializeField]
	private UITexture uiLocal;
	[SerializeField]
	private UITexture uiVisitor;
	/// <summary>
	/// Static, like squadVisitor below, so the value persists across scene loads; Initialize reads
	/// both to pick the UI textures by name.
	/// </summary>
	public static string squadLocal = "America";
	public static string squadVisitor = "Atlante";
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
	[SerializeField]
	private Dice aiDice;
	
	/// <summary>
	/// Decides whose players can be picked, which side's shot cells count, which HUD counter slot
	/// is used and whose roll must be higher; Initialize sets it to TEAM2 again.
	/// </summary>
	private int currentTeam = MenuManager.TEAM2;
	/// <summary>
	/// Initialize adds exactly two entries here and in teamDiceValues, indexed by MenuManager.TEAM1
	/// and TEAM2, so those constants must each be 0 or 1 or the list indexers throw; a dice value
	/// of -1 means no roll recorded.
	/// </summary>
	private List<bool> teamFinishRolling = new List<bool>();
	private List<int> teamDiceValues = new List<int>();
	/// <summary>
	/// Goals per team, sized by MAX_TEAMS; SingleShotGame ends the game when either entry reaches
	/// 3.
	/// </summary>
	private int[] scores = new int[MenuManager.MAX_TEAMS];
	public void LoadMenuLevel ()
	{
		Application.LoadLevel("Menu");
	}
	
	public delegate void VoidFunction();
	
	List<VoidFunction> playGame = new List<VoidFunction>();
	List<VoidFunction> playerSelected = new List<VoidFunction>();
	List<VoidFunction> playerAction = new List<VoidFunction>();
	List<VoidFunction> playerDoAction = new List<VoidFunction>();
	List<VoidFunction> versusGame = new List<VoidFunction>();
	/// <summary>
	/// One handler per team, both SingleWinVersusGame, called as winVersusGame[currentTeam] each
	/// frame in WinVersusGame.
	/// </summary>
	List<VoidFunction> winVersusGame = new List<VoidFunction>();
	List<VoidFunction> shotGame = new List<VoidFunction>();
	List<VoidFunction> shotGameResult = new List<VoidFunction>();
	
	/// <summary>
	/// Actions used this turn; ShotsRemaining shows 3 minus this, so 2 shows 1 left. Moves, passes
	/// and challenges won or lost each add one.
	/// </summary>
	int playerActionCount = 0;
	bool hudBallSelected = false;
	/// <summary>
	/// Counts passes; the pass hint in PlayerSelected is typed only while this is 0.
	/// </summary>
	int showPassMessage = 0;
	
	/// <summary>
	/// Each manager gets its observer registered before its own Initialize call. Players are
	/// created on the right positions, then the left, and each creation calls OnInstantiatePlayer
	/// so the board cell records the player id.
	/// </summary>
	protected override void Initialize()
	{
		ObserverNotification on = new ObserverNotification();
		on.observer = this;
		on.notification += PlayersNotifictaion;
		
		playerManager.Register(on);
		playerManager.Initialize();
		
		ObserverNotification onGrid = new ObserverNotification();
		onGrid.observer = this;
		onGrid.notification += GridNotifictaion;
		aYHexWorld.Register(onGrid);
		aYHexWorld.Initialize();
		
		ObserverNotification onHud = new ObserverNotification();
		onHud.observer = this;
		onHud.notification += HudNotifictaion;
		hudManager.Register(onHud);
		hudManager.Initialize();
		
		
		
		playerManager.OnSelectPlayer += HandleOnSelectPlayer;
		playerManager.CreatePlayers(aYHexWorld.RightPositions, OnInstantiatePlayer);
		playerManager.CreatePlayers(aYHexWorld.LeftPositions, OnInstantiatePlayer);
		playerManager.RegisterOnDestination(OnDestinationPlayer);
		currentTeam = MenuManager.TEAM2;
		
		//test
		playerManager.SetBallTo(5);
		
		// One flag and one value per team, written by HudNotifictaion and cleared before each
		// challenge or shot.
		teamFinishRolling.Add(false);
		teamFinishRolling.Add(false);

		teamDiceValues.Add(-1);
		teamDiceValues.Add(-1);

		winVersusGame.Add(SingleWinVersusGame);
		winVersusGame.Add(SingleWinVersusGame);
		
		scores[MenuManager.TEAM1] = 0;
		scores[MenuManager.TEAM2] = 0;
		
		// With currentTeam TEAM2 and no actions used, this calls SetShots(0, 3).
		ShotsRemaining();
		// Later matches overwrite earlier ones, so with two textures of the same name the last one
		// is used.
		for(int i=0; i < squadTextures.Length; ++i)	
		{
			if(squadTextures[i].name == squadLocal)
			{
				uiLocal.mainTexture = squadTextures[i];
			}
			if(squadTextures[i].name == squadVisitor)
			{
				uiVisitor.mainTexture = squadTextures[i];
			}
		}
		// Both banners start hidden; SingleShotGame shows the goal banner and SingleShotGameResult
		// hides both.
		goalMessage.SetActive(false);
		missMessage.SetActive(false);
	}
	
	/// <summary>
	/// Used at creation and at reset: writes the player's id into its cell. PlayerMove and
	/// PlayerWinVersus keep cells current by writing -1 to the cell left and the id to the cell
	/// entered.
	/// </summary>
	private void OnInstantiatePlayer(Player pl, CellSelection cell)
	{
		aYHexWorld.SetContent(cell, pl.PlayerId);
	}
	
	private void HandleOnSelectPlayer (int playerId)
	{
	}
	private void PlayersNotifictaion (INotificationParam param)
	{
	}
	/// <summary>
	/// Gates the polling helpers: SinglePlayerSelected and SinglePlayerAction act only on MOVE,
	/// SingleWinVersusGame only on VERSUS, and NONE blocks them while a delayed move or challenge
	/// is pending. HUD buttons can overwrite it at any time.
	/// </summary>
	EPlayerAction currentAction = EPlayerAction.MOVE;
	/// <summary>
	/// The param is tested against three notification types in turn, each handled by its own block;
	/// other types are ignored, and unknown button names leave currentAction unchanged.
	/// </summary>
	private void HudNotifictaion (INotificationParam param)
	{
		var notif = param as HudNotifications;
		if(notif != null)
		{
			var button = notif.button;
			if(button.name == "ButtonDown")
			{
				currentAction = EPlayerAction.MOVE;
			}
			else if(button.name == "ButtonTop")
			{
				currentAction = EPlayerAction.VERSUS;
			}
			else if(button.name == "ButtonRight")
			{
				currentAction = EPlayerAction.PASS;
			}
			else if(button.name == "ButtonLeft")
			{
				currentAction = EPlayerAction.SHOT;
			}
		}
		var notifBoardButton = param as HudBoardButtonNotifications;
		if(notifBoardButton != null)
		{
			var button = notifBoardButton.button;
			// A ball button starts a shot from whatever state is running: that state's loop fails
			// its check and its NextState call starts ShotGame. The rolls are cleared first so
			// ShotGame waits for a new TEAM2 roll.
			if(button.name == "BallButtonBottom" || button.name == "BallButtonTop")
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
		var notifDice = param as HudDiceNotifications;
		if(notifDice != null)
		{
			// Stored under the team the notification names; the challenge and shot states wait
			// only on TEAM2's flag and then read both values.
			teamFinishRolling[notifDice.team] = true;
			teamDiceValues[notifDice.team] = notifDice.value;
		}
	}

	private void GridNotifictaion (INotificationParam param)
	{
	}
	
	private void OnDestinationPlayer(Player p)
	{
		aYHexWorld.UnSelect();
	}
	
	/// <summary>
	/// Shows the moves left in the current team's slot and 0 in the other: TEAM1 with 1 action used
	/// gives SetShots(2, 0). A team matching neither constant updates nothing.
	/// </summary>
	private void ShotsRemaining()
	{
		var value = 3 - playerActionCount;
		if(currentTeam == MenuManager.TEAM1)
		{
			hudManager.SetShots(value,0);
		}
		if(currentTeam == MenuManager.TEAM2)
		{
			hudManager.SetShots(0,value);
		}
	}
	
	/// <summary>
	/// Declaration order sets the numbers the intro compares with iState: InitGame is 0, BeginGame
	/// 1, PlayGame 2.
	/// </summary>
	public enum State
	{
		InitGame,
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

	enum EPlayerAction
	{
		NONE = 0,
		MOVE = 1,
		PASS = 2,
		SHOT = 3,
		VERSUS = 4
	};
	
	/// <summary>
	/// Runs Initialize, then NextState, which starts InitGame since state begins there; the state
	/// chain keeps running in its own coroutines after this one ends.
	/// </summary>
	protected override IEnumerator Start ()
	{
		Initialize();
		NextState();
		yield return 1;
	}
	
	/// <summary>
	/// Changed directly to switch phases; the running state coroutine notices on its next loop
	/// check and hands over through NextState.
	/// </summary>
	public State state = State.InitGame;
	/// <summary>
	/// The intro coroutines wait while this equals (int)state, then move to the state numbered by
	/// this value.
	/// </summary>
	private int iState = 0;
	/// <summary>
	/// Left empty; all per-frame work runs in the state coroutines.
	/// </summary>
	protected override void Update ()
	{
	}


	/// <summary>
	/// Only advances iState, releasing a waiting intro coroutine. Each call adds one: two calls
	/// while InitGame waits set iState to 2, so state jumps to PlayGame and BeginGame is skipped.
	/// </summary>
	public void NexState()
	{
		++iState;
	}
	
	public UILabel tutoLabel;
	public UIButton nextButton;
	public UISprite moveArrow;

	/// <summary>
	/// Types the message at 0.25 s per character, so the 7 characters take 1.75 s, then shows the
	/// next button and waits frame by frame for NexState.
	/// </summary>
	IEnumerator InitGame()
	{
		Debug.Log("Init: Enter");
		tutoLabel.text = "Welcome";
		moveArrow.gameObject.SetActive(false);
		nextButton.gameObject.SetActive(false);
		int cursor = 0;
		string message = "Welcome";
		tutoLabel.text = string.Empty;
		while(cursor < message.Length)
		{
			tutoLabel.text += message[cursor++];
			yield return new WaitForSeconds(0.25f);
		}
		
		nextButton.gameObject.SetActive(true);
		while(iState == (int)state)
			yield return 0;
		
		state = (State) iState;
		Debug.Log("Init: Exit");
		NextState();
	}
	
	/// <summary>
	/// Two typed messages split by a wait for NexState: the first stays 3 s before the button
	/// appears; the second is typed without a button, then the state moves straight on.
	/// </summary>
	IEnumerator BeginGame()
	{
		Debug.Log("Begin: Enter");
		nextButton.gameObject.SetActive(false);
		moveArrow.gameObject.SetActive(true);
		int cursor = 0;
		string message = "each player has 3 moves by turn";
		tutoLabel.text = string.Empty;
		while(cursor < message.Length)
		{
			tutoLabel.text += message[cursor++];
			yield return new WaitForSeconds(0.25f);
		}
		
		yield return new WaitForSeconds(3.0f);
		nextButton.gameObject.SetActive(true);
		while(iState == (int)state)
			yield return 0;
		
		moveArrow.gameObject.SetActive(false);
		nextButton.gameObject.SetActive(false);
		cursor = 0;
		message = "Select red player and try to move it forward !!";
		tutoLabel.text = string.Empty;
		while(cursor < message.Length)
		{
			tutoLabel.text += message[cursor++];
			yield return new WaitForSeconds(0.25f);
		}
		
		state = (State) iState;
		Debug.Log("Begin: Exit");
		NextState();
	}
	/// <summary>
	/// Player picked this turn, or null; the selection, action, challenge and shot-result helpers
	/// dereference it, so those states rely on SinglePlayGame having set it.
	/// </summary>
	private Player currentSelectedPlayer;
	private Gamelogic.Grids.FlatHexPoint currentPlayerPoint;
	/// <summary>
	/// Polled each frame and does nothing while SelectPlayer gives null. On a pick it finds the
	/// block under the player with a downward ray on layer 8 (mask 1 &lt;&lt; 8 = 256), selects it
	/// on the board and moves to PlayerSelected with MOVE as the action.
	/// </summary>
	private void SinglePlayGame()
	{
		var player = playerManager.SelectPlayer(currentTeam);
		if(player != null)
		{
			currentSelectedPlayer = player;
			int layerMask = 1 << 8;
			var blockSelected = playerManager.RayCastObject(player.PlayerId, -Vector3.up, layerMask);
			currentPlayerPoint = aYHexWorld.Select(blockSelected);
			currentSelectedPlayer.ballCell = null;
			currentAction = EPlayerAction.MOVE;
			state = State.PlayerSelected;
			hudBallSelected = false;
			// The shot button appears only for the ball carrier on its side's shot cells, left for
			// TEAM1 and right for TEAM2; any other player hides all shot buttons, and a carrier
			// off those cells leaves them as they are.
			if(playerManager.PlayerHasBall == currentSelectedPlayer)
			{
				//Activate shot
				if(currentTeam == MenuManager.TEAM1 && aYHexWorld.LeftShotPositions.Contains( currentSelectedPlayer.PlayerCell))
				{
					hudManager.ActiveShotButton(currentTeam);
				}
				if(currentTeam == MenuManager.TEAM2 && aYHexWorld.RightShotPositions.Contains( currentSelectedPlayer.PlayerCell))
				{
					hudManager.ActiveShotButton(currentTeam);
				}
			}
			else
				hudManager.DesactivateAllShotButton();
		}
	}
	
	/// <summary>
	/// Clears the selection and shot buttons on entry, so a player picked in the previous state is
	/// dropped.
	/// </summary>
	IEnumerator PlayGame()
	{
		Debug.Log("Play: Enter");
		currentSelectedPlayer = null;
		hudManager.DesactivateAllShotButton();
		// Only a count of exactly 1 is zeroed and shown as 3 left; any other count is kept.
		if(playerActionCount == 1)
		{
			playerActionCount = 0;
			ShotsRemaining();
		}
		
		int cursor = 0;
		string message = "Press the ball to shot";
		tutoLabel.text = string.Empty;
		yield return new WaitForSeconds(0.5f);
		// SinglePlayGame changes state as soon as a player is picked, but the loop ends only at
		// its next check, after any hint typing: for a TEAM2 player on a right shot cell the
		// 22-character hint delays PlayerSelected by 5.5 s. cursor is not reset, so the hint is
		// typed once per entry.
		while(state == State.PlayGame)
		{
		
			SinglePlayGame();
			if(currentSelectedPlayer != null && currentTeam == MenuManager.TEAM2 && aYHexWorld.RightShotPositions.Contains( currentSelectedPlayer.PlayerCell))
			{
				while(cursor < message.Length)
				{
					tutoLabel.text += message[cursor++];
					yield return new WaitForSeconds(0.25f);
				}
			}
			
			yield return 0;
		}
		Debug.Log("Play: Exit");
		NextState();
	}
	
	/// <summary>
	/// With MOVE as the action, targets are the neighbors of the block under the player, and
	/// SelectNeighbors also reports the neighbor cell holding the ball carrier as ballCell. For the
	/// carrier, teammates' cells become pass targets, highlighted magenta. Other actions leave the
	/// state as it is, so PlayerSelected keeps polling.
	/// </summary>
	private void SinglePlayerSelected()
	{
		if(currentAction == EPlayerAction.MOVE)
		{
			//select neighbors cells and highlight
			CellSelection cellWithBallSelection = null;
			int layerMask = 1 << 8;
			var blockSelected = playerManager.RayCastObject(currentSelectedPlayer.PlayerId, -Vector3.up, layerMask);
			currentSelectedPlayer.cellSelections = aYHexWorld.SelectNeighbors(blockSelected, 0, playerManager.PlayerHasBall, out cellWithBallSelection);
			currentSelectedPlayer.ballCell = cellWithBallSelection;
			
			if(currentSelectedPlayer == playerManager.PlayerHasBall)
			{
				currentSelectedPlayer.teamCellSelections = playerManager.GetTeamCells(currentTeam, currentSelectedPlayer.PlayerTeamId);
				aYHexWorld.HighLightCells(currentSelectedPlayer.teamCellSelections, Color.magenta);
			}
			
			state = State.PlayerAction;
		}
	}
	
	/// <summary>
	/// As in PlayGame, the exit waits for the hint typing after state has already become
	/// PlayerAction: a carrier off the right shot cells, before any pass, gets the 36-character
	/// pass hint, 9 s at 0.25 s each.
	/// </summary>
	IEnumerator PlayerSelected()
	{
		Debug.Log("PlayerSelected: Enter");
		if(!versus && currentTeam == MenuManager.TEAM1)
		{
			yield return new WaitForSeconds(3.0f);	
		}
		
		int cursor = 0;
		string message = "You can make a pass to other players";
		if(currentSelectedPlayer == playerManager.PlayerHasBall && !aYHexWorld.RightShotPositions.Contains( currentSelectedPlayer.PlayerCell))
		{
			tutoLabel.text = string.Empty;
		}
		while(state == State.PlayerSelected)
		{
			
			SinglePlayerSelected();
			if(showPassMessage == 0 && currentSelectedPlayer == playerManager.PlayerHasBall && !aYHexWorld.RightShotPositions.Contains( currentSelectedPlayer.PlayerCell))
			{
				while(cursor < message.Length)
				{
					tutoLabel.text += message[cursor++];
					yield return new WaitForSeconds(0.25f);
				}
			}
			yield return 0;
		}
		Debug.Log("PlayerSelected: Exit");
		NextState();
	}
	
	/// <summary>
	/// Runs as its own coroutine while PlayerAction keeps polling; NONE makes SinglePlayerAction
	/// ignore clicks until the delay ends. Afterwards one action is counted and the state returns
	/// to PlayGame.
	/// </summary>
	IEnumerator PlayerMove(CellSelection cell, float time)
	{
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
	/// After the delay, the rolls are cleared so SingleVersusGame waits for a new TEAM2 roll
	/// instead of reading an old one.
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
	/// Clicks are checked in a fixed order: the carrier's cell first, so a neighboring carrier
	/// starts a challenge even if its cell is also a move target; then move targets; then
	/// teammates' cells for a pass. Challenges and moves start after a 2 s arrow.
	/// </summary>
	private void SinglePlayerAction()
	{
		if(currentAction == EPlayerAction.MOVE)
		{
			//find the cell
			CellSelection cellSelected = aYHexWorld.SelectCell();
			// Compared with the selected player to tell a pass to another teammate, or a switch of
			// selection, from a click on the same player.
			var pl = playerManager.SelectPlayer(currentTeam);
			//validate if can move to the cell
			if(cellSelected != null)
			{
				var originLocPoint = currentSelectedPlayer.PlayerCell.transform.position;
				var desLocPoint = cellSelected.transform.position;
				
				if(cellSelected == currentSelectedPlayer.ballCell)
				{
					//Presionar boton versus
					hudManager.ActivateArrow(originLocPoint, desLocPoint, 2.0f, Color.red);
					StartCoroutine(PlayerVersusEnter(2.0f));
				}
				else if(currentSelectedPlayer.cellSelections != null && currentSelectedPlayer.cellSelections.Contains(cellSelected))
				{
					hudManager.ActivateArrow(originLocPoint, desLocPoint, 2.0f);
					
					StartCoroutine(PlayerMove(cellSelected, 2.0f));
				}
				else if(currentSelectedPlayer.teamCellSelections != null && currentSelectedPlayer.teamCellSelections.Contains(cellSelected))
				{
					//Press this player to change ball
					//change player to set ball
					if(currentSelectedPlayer != pl)
					{
						aYHexWorld.UnSelect();
						playerActionCount++;
						ShotsRemaining();
						
						playerManager.SetBallTo(pl.PlayerId);
						showPassMessage++;
					}
					currentSelectedPlayer.cellSelections = null;
					currentSelectedPlayer.teamCellSelections = null;
					state = State.PlayGame;
				}
				else
				{
					// Otherwise a SelectPlayer result other than the selected player cancels back
					// to PlayGame, which clears currentSelectedPlayer on entry; the same player
					// keeps the selection.
					if(currentSelectedPlayer != pl)
					{
						aYHexWorld.UnSelect();
						currentAction = EPlayerAction.NONE;
						currentSelectedPlayer.cellSelections = null;
						currentSelectedPlayer.teamCellSelections = null;
						currentSelectedPlayer = pl;
						state = State.PlayGame;
					}
				}
			}
		}
	}
	
	/// <summary>
	/// The delayed move or challenge coroutines started by SinglePlayerAction change state, which
	/// ends this loop.
	/// </summary>
	IEnumerator PlayerAction()
	{
		Debug.Log("PlayerAction: Enter");
		if(!versus && currentTeam == MenuManager.TEAM1)
		{
			yield return new WaitForSeconds(3.0f);	
		}
		
		while(state == State.PlayerAction)
		{
			SinglePlayerAction();
			yield return 0;
			
		}
		Debug.Log("PlayerAction: Exit");
		NextState();
	}
	
	private void SinglePlayerDoAction()
	{
		//nothing
	}
	
	#region VERSUS
	private	void VersusPlayerDoAction()
	{
	}
	
	/// <summary>
	/// Checks state only every 3 s, so a change is noticed up to 3 s late.
	/// </summary>
	IEnumerator PlayerDoAction()
	{
		Debug.Log("PlayerDoAction: Enter");
		while(state == State.PlayerDoAction)
		{
			yield return new WaitForSeconds(3.0f);
		}
		Debug.Log("PlayerDoAction: Exit");
		NextState();
	}
	
	
	/// <summary>
	/// Waits on TEAM2's roll flag for either side's challenge, so TEAM1's value may still be -1.
	/// Only a strictly higher roll for the current team wins: on TEAM2's turn 4 against an unrolled
	/// -1 wins, while a tie loses.
	/// </summary>
	private void SingleVersusGame()
	{
		if(teamFinishRolling[MenuManager.TEAM2])
		{
		var diceTeam1 = teamDiceValues[MenuManager.TEAM1];
		var diceTeam2 = teamDiceValues[MenuManager.TEAM2];
		
		hudManager.DesactivateRolling();
		//check for 2 dices
		if(currentTeam == MenuManager.TEAM1)
		{
			if(diceTeam1 > diceTeam2)//win the other player with the ball
			{
				Debug.Log("Team 0 wins");
				currentAction = EPlayerAction.VERSUS;
				CellSelection cellWithBallSelection = null;
				Player pl = currentSelectedPlayer.ballCell.Player; //debe de ser el otro player
				pl = playerManager.PlayerHasBall; //debe de ser el otro player
				// The winner's targets become the neighbors of the carrier's block; the winner's
				// own cell is uncolored and removed from them.
				int layerMask = 1 << 8;
				var blockSelected = playerManager.RayCastObject(pl.PlayerId, -Vector3.up, layerMask);
				currentSelectedPlayer.cellSelections = aYHexWorld.SelectNeighbors(blockSelected, 0, playerManager.PlayerHasBall, out cellWithBallSelection);
				currentSelectedPlayer.PlayerCell.ThisBlock.SetColor(Color.clear);
				currentSelectedPlayer.cellSelections.Remove(currentSelectedPlayer.PlayerCell);
				
				
				state = State.WinVersusGame;
			}
			else
			{
				//no pasa nada, el player acabo su accion
				currentAction = EPlayerAction.NONE;
				// A lost challenge still uses one action and drops the selection.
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
			if(diceTeam2 > diceTeam1)//win the other player with the ball
			{
				Debug.Log("Team 1 wins");
				currentAction = EPlayerAction.VERSUS;
				CellSelection cellWithBallSelection = null;
				Player pl = currentSelectedPlayer.ballCell.Player; //debe de ser el otro player
				pl = playerManager.PlayerHasBall; //debe de ser el otro player
				int layerMask = 1 << 8;
				var blockSelected = playerManager.RayCastObject(pl.PlayerId, -Vector3.up, layerMask);
				currentSelectedPlayer.cellSelections = aYHexWorld.SelectNeighbors(blockSelected, 0, playerManager.PlayerHasBall, out cellWithBallSelection);
				currentSelectedPlayer.PlayerCell.ThisBlock.SetColor(Color.clear);
				currentSelectedPlayer.cellSelections.Remove(currentSelectedPlayer.PlayerCell);
				
				state = State.WinVersusGame;
			}
			else
			{
				//no pasa nada, el player acabo su accion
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
	/// The 3 s pause keeps the versus banner up before rolling starts.
	/// </summary>
	IEnumerator VersusGame()
	{
		Debug.Log("VersusGame: Enter");
		yield return new WaitForSeconds(3.0f);
		hudManager.HideVersus();
		hudManager.ActivateRolling();
		if(!versus)
		{
			Debug.Log("Roll AI Dice");
		}
		
		while(state == State.VersusGame)
		{
			SingleVersusGame();
			yield return 0;
			
		}
		Debug.Log("VersusGame: Exit");
		NextState();
	}
	
	/// <summary>
	/// After the delay the winner moves to the cell, takes the ball and one action is counted. With
	/// the winner's own cell and 0 s, the cell is emptied and then set back to the same id.
	/// </summary>
	IEnumerator PlayerWinVersus(CellSelection cell, float time)
	{
		currentAction = EPlayerAction.NONE;
		yield return new WaitForSeconds(time);
		aYHexWorld.SetContent(currentSelectedPlayer.PlayerCell, -1);
		var block = cell.ThisBlock;
		// The click on the carrier, a teammate here, made it the player manager's current player,
		// so the winner moves itself.
		currentSelectedPlayer.Move(block);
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
	/// A click outside the target list, or no click, waits for the next frame. StartCoroutine runs
	/// PlayerWinVersus up to its first yield at once, so currentAction is already NONE on return
	/// and later frames cannot start a second move.
	/// </summary>
	private void SingleWinVersusGame()
	{
		if(currentAction == EPlayerAction.VERSUS)
		{
			//find the cell
			CellSelection cellSelected = aYHexWorld.SelectCell();
			//validate if can move to the cell
			if(currentSelectedPlayer.cellSelections != null && currentSelectedPlayer.cellSelections.Contains(cellSelected))
			{
				var originLocPoint = currentSelectedPlayer.PlayerCell.transform.position;
				var desLocPoint = cellSelected.transform.position;
				
				hudManager.ActivateArrow(originLocPoint, desLocPoint, 3.0f);
			
				StartCoroutine(PlayerWinVersus(cellSelected, 3.0f));
			}
		}
	}
	
	IEnumerator WinVersusGame()
	{
		Debug.Log("WinVersusGame: Enter");
		while(state == State.WinVersusGame)
		{
			// With no free cell beside the carrier, the winner takes the ball where it stands.
			if(currentAction == EPlayerAction.VERSUS && currentSelectedPlayer.cellSelections.Count == 0)
				StartCoroutine(PlayerWinVersus(currentSelectedPlayer.PlayerCell, 0));
			// After the fallback above starts, currentAction is already NONE, so this call does
			// nothing in that frame.
			winVersusGame[currentTeam]();
			yield return 0;
		}
		Debug.Log("WinVersusGame: Exit");
		NextState();
	}
	#endregion
	/// <summary>
	/// Waits for TEAM2's roll; a roll during TEAM2's turn always counts a goal for TEAM2, and
	/// reaching 3 ends the game.
	/// </summary>
	private void SingleShotGame()
	{
		if(teamFinishRolling[MenuManager.TEAM2])
		{
		hudManager.DesactivateRolling();
		
		// On TEAM1's turn the roll adds no score and the goal banner stays hidden.
		if(currentTeam == MenuManager.TEAM2)
		{
			scores[MenuManager.TEAM2]++;
			hudManager.SetScores(scores[MenuManager.TEAM1], scores[MenuManager.TEAM2]);
			goalMessage.SetActive(true);
		}

		

		// Either score reaching 3 ends the game: a team on 2 that scores here goes to EndGame;
		// otherwise ShotGameResult resets the board.
		if(scores[MenuManager.TEAM1] == 3 || scores[MenuManager.TEAM2] == 3)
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
	/// HudNotifictaion's ball buttons set this state after clearing the rolls; shot buttons are
	/// hidden once rolling starts.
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
			Debug.Log("Roll AI Dice");	
		}
		
		while(state == State.ShotGame)
		{
			SingleShotGame();
			yield return 0;
		}
		Debug.Log("Shot: Exit");
		NextState();
	}
	
	/// <summary>
	/// Ends the turn: the selection is cleared, the action count set to the full 3, and the ball
	/// given to id 5 on TEAM1's turn or id 0 on TEAM2's. Board contents are wiped before players
	/// return to their start cells, so OnInstantiatePlayer writes their ids into empty cells.
	/// </summary>
	private void SingleShotGameResult()
	{
		currentAction = EPlayerAction.NONE;
		currentSelectedPlayer.cellSelections = null;
		currentSelectedPlayer.teamCellSelections = null;
		currentSelectedPlayer = null;
		playerActionCount = 3;
		state = State.PlayGame;
		goalMessage.SetActive(false);
		missMessage.SetActive(false);
		
		if(currentTeam == MenuManager.TEAM1)
			playerManager.SetBallTo(5);
		else if(currentTeam == MenuManager.TEAM2)
			playerManager.SetBallTo(0);
		aYHexWorld.ResetAllContent();
		playerManager.ResetToInitialPosition(OnInstantiatePlayer );
	}
	
	/// <summary>
	/// Waits 5 s and asks for the Menu scene, and only then runs the reset loop, which leaves for
	/// PlayGame after one pass.
	/// </summary>
	IEnumerator ShotGameResult()
	{
		Debug.Log("ShotGameResult: Enter");
		yield return new WaitForSeconds(5.0f);
		Application.LoadLevel("Menu");
		while(state == State.ShotGameResult)
		{
			SingleShotGameResult();
			yield return 0;
		}
		Debug.Log("ShotGameResult: Exit");
		NextState();
	}
	
	/// <summary>
	/// Holds until other code changes state.
	/// </summary>
	IEnumerator PauseGame()
	{
		Debug.Log("Pause: Enter");
		 while(state == State.PauseGame)
		{
			yield return 0;
		}
		Debug.Log("Pause: Exit");
		NextState();
	}
	
	/// <summary>
	/// ShowEndGame receives TEAM2's score before TEAM1's, with the local then visitor textures; the
	/// loop then waits for a state change.
	/// </summary>
	IEnumerator EndGame()
	{
		Debug.Log("End: Enter");
		hudManager.ShowEndGame(scores[MenuManager.TEAM2],scores[MenuManager.TEAM1], uiLocal.mainTexture, uiVisitor.mainTexture);
		while(state == State.EndGame)
		{
			yield return 0;
		}
		Debug.Log("End: Exit");
		NextState();
	}
	
	/// <summary>
	/// Finds the coroutine by the state's name among non-public instance methods, so
	/// State.ShotGameResult starts ShotGameResult(). A state without such a method makes GetMethod
	/// return null and Invoke throw; overloads of that name make GetMethod throw.
	/// </summary>
	private void NextState()
	{
		var methodName = state.ToString();
		var method = GetType().GetMethod(methodName, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
		StartCoroutine((IEnumerator)method.Invoke(this, null));
		
	}
}
