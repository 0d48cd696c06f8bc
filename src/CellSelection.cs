/*
 * Component added to each board Block that holds its hex point and the Player on it; Start caches
 * the Block and takes a sequential id.
 */
using Gamelogic.Grids;
using UnityEngine;
using System;

public class CellSelection : MonoBehaviour
{

    /// <summary>
    /// Shared by all instances and never reset here, so ids keep rising.
    /// </summary>
    static int st_g_cellId = 0;
    public event Action<CellSelection> OnSelect;
    public int cellId;
    Block thisBlock;

    FlatHexPoint point;
    Player player;

    public Player Player
    {
        get { return player;}
        set { player = value; }
    }

    public FlatHexPoint Point
    {
        get { return point; }
        set { point = value; }
    }

	public Block ThisBlock
	{
		get{
			return thisBlock; 
		}
	}

    // Use this for initialization
    void Start() 
    {
        thisBlock = GetComponent<Block>();
        cellId=st_g_cellId++;
    }

    // Update is called once per frame
    void Update()
    {

    } 
}
