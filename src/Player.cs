using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System;
using Random = UnityEngine.Random;


/// <summary>
/// Manage the player instances.
/// </summary>
public class Player : MonoBehaviour
{
	[SerializeField]
	private GameObject playerMesh;

	[SerializeField]
	private Transform ballHolder;

	[SerializeField]
	private GameObject tQuad;

	
	/// <summary>
	/// List of cells.
	/// </summary>
	public List<CellSelection> cellSelections;
	public List<CellSelection> teamCellSelections;
	public CellSelection ballCell;

	/// <summary>
	/// The state of the Player instance.
	/// </summary>
	public enum State
	{
		InitGame = 0,
		BeginGame = 1,
		PlayGame = 2,
		MoveGame = 3,
		PauseGame = 4,
		EndGame = 5,
	}
	

	/// <summary>
	/// The speed of the movement tweening.
	/// </summary>
	protected float speed;

	/// <summary>
	/// Boolean value for pause and unpause.
	/// </summary>
	protected bool isPaused;

	/// <summary>
	/// Player instance id.
	/// </summary>
	protected int playerId;

	protected int playerTeamId;

	protected int teamId;

	/// <summary>
	/// The current cell.
	/// </summary>
	protected CellSelection playerCell;

	/// <summary>
	/// The initial cell.
	/// </summary>
	protected CellSelection initialCell;
	
	/// <summary>
	/// TweenPosition component for tweening.
	/// </summary>
	private TweenPosition tweenPosition;
	
	/// <summary>
	/// A list of Block instances.
	/// </summary>
	private List<Block> blocks;
	/// <summary>
	/// Cells are appended in order and may repeat; ReInit clears them.
	/// </summary>
	private List<CellSelection> visitedCells = new List<CellSelection>();

	/// <summary>
	/// Tracking the position of a Block instance in the list.
	/// </summary>
	private int currentBlock;
	
	/// <summary>
	/// Prevent <code>NextBlock</code> function from re-calling.
	/// </summary>
	private bool isBlockReached;

	private Vector3 dir = Vector3.zero;
	
	/// <summary>
	/// The current state of the Player instance.
	/// </summary>
	public State state;
	
	/// <summary>
	/// Occurs when transform is in destination (where the movement is stopped).
	/// </summary>
	public event Action<Player> OnDestination;

	public List<CellSelection> VisitedCells
	{
		get{
			return visitedCells;
		}
	}

	public CellSelection InitialCell
	{
		get
		{
			return this.initialCell;
		}
		
		set
		{
			this.initialCell = value;
		}
    }

	public CellSelection PlayerCell
	{
		get
		{
			return this.playerCell;
		}
		
		set
		{
			this.playerCell = value;
		}
	}
	
	public int PlayerId
	{
		get
		{
			return this.playerId;
		}
		
		set
		{
			this.playerId = value;
		}
	}

	public int PlayerTeamId
	{
		get
		{
			return this.playerTeamId;
		}
		
		set
		{
			this.playerTeamId = value;
		}
	}
	
	public int TeamId
	{
		get
		{
			return this.teamId;
		}
		
		set
		{
			this.teamId = value;
		}
	}
	
	public virtual void Initialize()
	{
		this.tweenPosition = GetComponent<TweenPosition>();
		// Starts the state chain from the current state, which is InitGame unless set earlier.
		this.NextState();
	}

	public void SetTeamColor(Color color)
	{
		tQuad.renderer.material.color = color;
	}
	
	public void Move(Block blk)
	{
		CellSelection c = blk.GetComponent<CellSelection>();
		
		// The old cell is released before the new one is claimed, so a player never holds two
		// cells; playerCell must already be set.
		this.playerCell.Player = null;
		this.playerCell = c;
		this.playerCell.Player = this;
		transform.position = blk.transform.position;
		
		if(OnDestination != null)
			OnDestination(this);
	}
	
	public void Move(List<Block> blks)
	{
		this.blocks = blks;
		this.currentBlock = 0;
		
		this.state = State.MoveGame;
		this.isBlockReached = false;
		
		this.tweenPosition.enabled = true;
		
		this.tweenPosition.from = this.blocks[this.currentBlock].transform.position;
		// Needs at least two blocks: the tween runs from blocks[0] to blocks[1], so blocks[0]
		// should be the block already occupied.
		this.tweenPosition.to = this.blocks[this.currentBlock + 1].transform.position;
    	
		this.tweenPosition.ResetToBeginning();
    	this.tweenPosition.PlayForward();
	}
	
	/// <summary>
	/// Tell this instance that a new Block instance is reached or occupied.
	/// </summary>
	public void BlockReached()
	{
		this.isBlockReached = true;

		Debug.Log (Time.time);
	}
	
	protected virtual IEnumerator Start()
	{
		yield return 1;
	}
	
	public virtual void Pause()
	{
		this.isPaused = true;
	}
	
	public virtual void UnPause()
	{
		this.isPaused = false;
	}

	protected virtual void Update() 
	{
		if (dir != Vector3.zero) {
			Debug.DrawLine (transform.position - dir*10.0f, transform.position + dir * 100.0f);
		}
	}

	public GameObject RayCastObject(Vector3 direction, int layerMask)
	{
		// The ray starts ten units behind the player so colliders touching or overlapping the
		// player are still hit; the 1010 length covers that offset plus a thousand units ahead.
		Ray ray = new Ray(transform.position - direction * 10.0f, direction);
		Debug.Log("Call : RayCastObject");
		// Stored only so Update can draw the last ray in the scene view.
		dir = direction;
		RaycastHit hit;
		if(Physics.Raycast(ray, out hit, 1010.0f, layerMask))
		{
			Debug.Log(hit.collider.name);
			return hit.collider.gameObject;
		}
		return null;
	}

	public void SetBall(GameObject ball)
	{
		ball.transform.parent = ballHolder;
		// The ball takes the ballHolder's position and follows it as a child.
		ball.transform.localPosition = Vector3.zero;
	}

	public void ReInit()
	{
		state = State.BeginGame;
		this.tweenPosition.enabled = false;
		// Unlike Move, this fires no OnDestination and drops any path in progress by forcing
		// BeginGame and stopping the tween.
		this.playerCell.Player = null;
		this.playerCell = this.initialCell;
		this.playerCell.Player = this;
		transform.position = this.initialCell.transform.position;
		ClearAllVisitedCell ();
	}

	public void AddVisitedCell(CellSelection cell)
	{
		visitedCells.Add (cell);
	}

	public void ClearAllVisitedCell()
	{
		visitedCells.Clear ();
	}

	private IEnumerator InitGame()
	{
		Debug.Log("Player#Init: Enter");
		
		while(this.state == State.InitGame)
		{
			// Switches state on the first pass, so InitGame and BeginGame each last one frame
			// before PlayGame.
			this.state = State.BeginGame;
			yield return 0;
		}
		
		Debug.Log("Player#Init: Exit");
		this.NextState();
	}
	
	private IEnumerator BeginGame()
	{
		Debug.Log("Player#Begin: Enter");
		
		while(this.state == State.BeginGame)
		{
			this.state = State.PlayGame;
			yield return 0;
		}
		
		Debug.Log("Player#Begin: Exit");
		this.NextState();
	}
	
	private IEnumerator PlayGame()
	{
		Debug.Log("Player#Play: Enter");
		
		while(this.state == State.PlayGame)
		{
			// PlayGame only polls every three seconds, so a switch to MoveGame can take up to
			// three seconds to start its coroutine, while the tween starts at once in Move.
			yield return new WaitForSeconds(3);
		}
		
		Debug.Log("Player#Play: Exit");
		this.NextState();
	}
	
	private IEnumerator MoveGame()
	{
		Debug.Log("Player#Move: Enter");
		
		while(this.state == State.MoveGame)
		{
			yield return 1;
			
			// BlockReached only sets the flag; the step advances here on the next frame, so two
			// calls within one frame count as one step.
			if(this.isBlockReached)
			{
				this.isBlockReached = false;
				
				this.currentBlock++;
				
				print("currentBlock " + this.currentBlock);
				
				// For a path of 4 blocks, segments 0→1, 1→2 and 2→3 are tweened; currentBlock
				// reaching 3 ends the move.
				if(this.currentBlock < this.blocks.Count - 1)
				{
					this.tweenPosition.from = this.blocks[this.currentBlock].transform.position;
					this.tweenPosition.to = this.blocks[this.currentBlock + 1].transform.position;
			    	
					this.tweenPosition.ResetToBeginning();
					this.tweenPosition.PlayForward();
				}
				else
				{
					this.tweenPosition.enabled = false;
					
					// Leaving MoveGame ends the loop, but the next state starts only after the
					// three second wait below.
					this.state = State.PlayGame;
					
					if(this.OnDestination != null)
						this.OnDestination(this);
				}
			}
		}

		yield return new WaitForSeconds(3);

		Debug.Log("Player#Move: Exit");
		this.NextState();
	}
	
	private IEnumerator PauseGame()
	{
		Debug.Log("Player#Pause: Enter");
		
		while(this.state == State.PauseGame)
		{
			yield return 0;
		}
		
		Debug.Log("Player#Pause: Exit");
		this.NextState();
	}
	
	private IEnumerator EndGame()
	{
		Debug.Log("Player#End: Enter");
		
		while(this.state == State.EndGame)
		{
			yield return 0;
		}
		
		Debug.Log("Player#End: Exit");
		this.NextState();
	}
	
	/// <summary>
	/// This method runs the function by name from the current state.
	/// </summary>
	private void NextState()
	{
		string methodName = this.state.ToString();
		// Each State name must match a private instance coroutine method in this class or a
		// subclass; a missing method gives null info and Invoke throws.
		MethodInfo info = GetType().GetMethod(methodName, BindingFlags.NonPublic | BindingFlags.Instance);
		
		// Each state coroutine calls NextState on exit, so exactly one state coroutine runs at a
		// time and the chain never ends on its own.
		StartCoroutine((IEnumerator)info.Invoke(this, null));
	}

}
