/*
 * Creates and tracks the pitch's players in one flat list plus one list per team, and routes
 * selection, ball ownership and moves to them. CreatePlayers is called once per team, and each
 * call's team index becomes the TeamId of its players. Mouse, team-limited and AI selection all
 * set currentPlayerId and raise OnSelectPlayer, and CurrentPlayer and the Move methods act on that
 * player. FindNearstToBall and TeamHasBall read the ball holder, so SetBallTo should run first.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using PrisaFen;

public class PlayerManager : ModuleManager {

	[SerializeField]
	Player prefabPlayer;

	[SerializeField]
	GameObject ball;

	[SerializeField]
	List<Color> teamColors;

	public Player PlayerHasBall {
		get { return playerHasBall; }
	}

	public int CurrentPlayerId {
		get { return currentPlayerId; }
		set { currentPlayerId = value; }
	}

	public Player CurrentPlayer {
		get { return Players[currentPlayerId]; }
	}

	/// <summary>
	/// Players is indexed by PlayerId and Teams[TeamId] by PlayerTeamId, and both refer to the same
	/// Player objects.
	/// </summary>
	List<Player> Players = new List<Player>();
	List<List<Player>> Teams = new List<List<Player>>();

	Player playerHasBall;
	int currentPlayerId;

	public event System.Action<int> OnSelectPlayer;

	public override void Initialize(){ }

	protected override IEnumerator Start() { yield return 1; }
	public override void Pause() { isPaused = true; }
	public override void UnPause() { isPaused = false; }
	
	// Update is called once per frame
	protected override void Update () {
		
	}

	/// <summary>
	/// Only players that already exist are subscribed, so call this after every CreatePlayers call.
	/// </summary>
	public void RegisterOnDestination(System.Action<Player> onDestination)
	{
		for (int i = 0; i < Players.Count; ++i)
		{
			Players[i].OnDestination += onDestination;
		}
	}

	public void CreatePlayers(List<CellSelection> cellPositions, System.Action<Player, CellSelection> OnInstantiatePlayer)
	{
		// The new team's id is the number of teams so far, so the first call makes team 0 and the
		// second team 1.
		int teamId = Teams.Count;
		Teams.Add(new List<Player>());
		foreach (CellSelection cell in cellPositions) 
		{
			Player player = Instantiate(prefabPlayer);
			player.transform.parent = this.transform;
			player.transform.position = cell.transform.position;
			// PlayerId is read before the Add, so it equals the player's index in Players; with
			// five players in team 0, team 1's players get ids 5 to 9 and PlayerTeamIds 0 to 4.
			player.PlayerId = Players.Count;
			Players.Add(player);
			player.PlayerTeamId = Teams[teamId].Count;
			player.TeamId = teamId;
			player.PlayerCell = cell;
			player.InitialCell = cell;
			cell.Player = player;
			Teams[teamId].Add(player);
			// Only the team matching MenuManager.TEAM1 is blue, and every other team is red.
			if (teamId == MenuManager.TEAM1)
				player.SetTeamColor (Color.blue);
			else
				player.SetTeamColor (Color.red);
			player.Initialize();

			if (OnInstantiatePlayer != null)
				OnInstantiatePlayer(player, cell);
		}
	}

	/// <summary>
	/// The callback gets each player's InitialCell, not its current cell, after ReInit.
	/// </summary>
	public void ResetToInitialPosition(System.Action<Player, CellSelection> OnInstantiatePlayer)
	{
		for (int i = 0; i < Players.Count; i++)
		{
			Player player = Players [i];
			player.ReInit ();
		
			if (OnInstantiatePlayer != null)
				OnInstantiatePlayer(player, player.InitialCell);
		}
	}

	#region Player Selection Observer

	public GameObject RayCastObject(int playerId, Vector3 direction, int layerMask)
	{
		return Players [playerId].RayCastObject(direction, layerMask);
	}

    public GameObject RayCastObject(int playerTeamId, int teamId, Vector3 direction, int layerMask)
    {
        return Teams[teamId][playerTeamId].RayCastObject(direction, layerMask);
    }

    public Player SelectPlayer()
	{
		Player _player = null;
		
		if (Input.GetMouseButtonDown(0))
		{
			Ray ray = Camera.main.ScreenPointToRay( Input.mousePosition );
			RaycastHit hit;
			// Only colliders on layer 9 are hit, and the Player component is looked up on the
			// collider's parent transform.
			int layerMask = 1 << 9; 
            
			if (Physics.Raycast(ray, out hit, 1000, layerMask))
			{
				_player = hit.collider.transform.parent.GetComponent<Player>();
				
				if (_player != null)
				{
                    this.currentPlayerId = Players.IndexOf(_player);
                    if (OnSelectPlayer != null)
						OnSelectPlayer(this.currentPlayerId);
						
				}
			}
		}
		
		return _player;
	}

    public Player SelectPlayer(int teamId)
    {
        Player _player = null;

        if (Input.GetMouseButtonDown(0))
        {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            int layerMask = 1 << 9;

            if (Physics.Raycast(ray, out hit, 1000, layerMask))
            {
                _player = hit.collider.transform.parent.GetComponent<Player>();

                // A hit on another team's player returns null and leaves currentPlayerId
                // unchanged.
                if (_player != null && Teams[teamId].Contains(_player))
                {
                    this.currentPlayerId = Players.IndexOf(_player);
                    if (OnSelectPlayer != null)
                        OnSelectPlayer(this.currentPlayerId);

                }
                else
                    _player = null;
            }
        }

        return _player;
    }

    public void SelectAIPlayer(Player player)
    {
        this.currentPlayerId = Players.IndexOf(player);
		if (OnSelectPlayer != null)
			OnSelectPlayer(this.currentPlayerId);
    }

	#endregion

	#region Utility, game logic
	
	public List<CellSelection> GetTeamCells(int teamId, int playerTeamId)
	{
		List<CellSelection> cells = new List<CellSelection> ();
		for (int i = 0; i < Teams[teamId].Count; i++)
		{
			// The cell of the player at playerTeamId is left out, so a team of three with
			// playerTeamId 1 yields the cells of players 0 and 2.
			if (i != playerTeamId)
				cells.Add (Teams [teamId] [i].PlayerCell);
		}
		return cells;
	}

	public bool TeamHasBall(int teamId)
	{
		// With no ball holder set, this is false for any team.
		return Teams [teamId].Contains (playerHasBall);
	}

	public Player FindNearstToBall(int teamId)
	{
		Player nearstPlayer = null;
		float minDistance = System.Single.PositiveInfinity;

		// Distances are measured from the ball holder's position, so the holder, if in this team,
		// is found at distance zero.
		Vector3 ballPosition = this.playerHasBall.transform.position;
		for (int i = 0; i < Teams[teamId].Count; i++)
		{
			Player player = Teams [teamId] [i];
			float distance = (ballPosition - player.transform.position).magnitude;
			// The strict comparison keeps the earlier player on a tie, and an empty team returns
			// null.
			if (distance < minDistance)
			{
				nearstPlayer = player;
				minDistance = distance;
			}
		}
		return nearstPlayer;
	}

	public void SetBallTo(int playerId)
	{
		this.playerHasBall = Players [playerId];
		this.playerHasBall.SetBall (this.ball);
	}
	#endregion
    #region Move Actions
	/// <summary>
	/// Both Move overloads act on the player at currentPlayerId, so a selection must happen first.
	/// </summary>
	public void Move(Block blk)
	{
		Players [this.currentPlayerId].Move(blk);
	}

	public void Move(List<Block> blks)
	{
		Players [this.currentPlayerId].Move(blks);
	}
    #endregion
}
