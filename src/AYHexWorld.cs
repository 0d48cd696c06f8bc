/*
 * Builds a hex board of Block objects, each given a CellSelection component, and serves as the
 * board's lookup and highlight layer for other game code. Initialize must run first: it fills the
 * grid, the per-cell occupancy map and four fixed position lists chosen by enumeration index.
 * Callers then mark occupancy with SetContent, ask for free cells in range with SelectNeighbors or
 * for A* paths with GeneratePath, or poll SelectCell for clicks. These methods paint cells, and
 * UnSelect clears every colour. Clicked cells are broadcast to registered observers as
 * GridCellNotifications carrying the hex point.
 */
using UnityEngine;
using System.Collections;
using Gamelogic.Grids;
using System.Collections.Generic;
using PrisaFen;

public class AYHexWorld : GLMonoBehaviour, IGame, IManager 
{	
	protected bool isPaused; 
    public Block blockPrefab;
    public GameObject gridRoot;
	
	
	FlatHexGrid<Block> grid;
    IMap3D<FlatHexPoint> map;

    /// <summary>
    /// Each observer is both key and value, so registering the same one twice makes Hashtable.Add
    /// throw, and notification order is not defined.
    /// </summary>
    Hashtable observerContainer = new Hashtable();
    /// <summary>
    /// Fully transparent, used as the "no highlight" colour.
    /// </summary>
    Color emptyColor = new Color(0, 0, 0, 0);

    List<CellSelection> cellSelections = new List<CellSelection>();
    /// <summary>
    /// Occupancy per cell: -1 means free, and any other value is the id given to SetContent.
    /// SelectNeighbors treats only -1 as free.
    /// </summary>
    Dictionary<CellSelection, int> mapContents = new Dictionary<CellSelection, int>();

    List<CellSelection> rightPositions = new List<CellSelection>();
    List<CellSelection> leftPositions = new List<CellSelection>();
    List<CellSelection> rightShotPositions = new List<CellSelection>();
    List<CellSelection> leftShotPositions = new List<CellSelection>();

    public virtual void Notify(object obj)
    {
        
    }
	
	#region IManager Implementation
    /// <summary>
    /// Until this runs, grid is null and the position lists are empty, so every other board query
    /// depends on it.
    /// </summary>
    public virtual void Initialize()
	{
        BuildGrid();
	}
	
	// Use this for initialization
	protected virtual IEnumerator Start ()
    {
        yield return 1;
    }

    #endregion IManager Implementation 
	
	#region IGame Implementation
	public virtual void Pause()
	{
		isPaused = true;
	}
	
	public virtual void UnPause()
	{
        isPaused = false;
	}
	#endregion IGame Implementation
	
	// Update is called once per frame
	protected virtual void Update () {
		
	}

    #region IUIObservee Implementation
    public void Register(ObserverNotification observer)
    {
        observerContainer.Add(observer, observer);
    }

    public void UnRegister(ObserverNotification observer)
    {
        observerContainer.Remove(observer);
    }

    /// <summary>
    /// Iterates the live key collection, so an observer that registers or unregisters inside Call
    /// makes the loop throw.
    /// </summary>
    protected void NotifyObservers(INotificationParam param)
    {

        foreach (ObserverNotification o in observerContainer.Keys)
            o.Call(param);
    }
    #endregion IUIObservee Implementation

    public List<CellSelection> RightShotPositions
    {
        get { return rightShotPositions; }
    }

    public List<CellSelection> LeftShotPositions
    {
        get { return leftShotPositions; }
    }

    public List<CellSelection> LeftPositions
    {
        get { return leftPositions; }
    }
    public List<CellSelection> RightPositions
    {
        get { return rightPositions; }
    }

    public FlatHexGrid<Block> Grid
    {
        get { return grid; }
    }

    void BuildGrid()
    {

        // ii below counts cells in this grid's enumeration order.
        grid = FlatHexGrid<Block>.FatRectangle(9, 6);


        // Maps each hex point to a position on the XZ plane for the given cell size, which is used
        // as the block's local position under gridRoot.
        map = new FlatHexMap(new Vector2(64.8f, 46.575f)).To3DXZ();

        int ii = 0;
        foreach (FlatHexPoint p in grid)
        {
            Block block = Instantiate(blockPrefab);
            block.transform.parent = gridRoot.transform;
            block.transform.rotation = Quaternion.Euler(new Vector3(90, 90, 90));
            block.transform.localPosition = map[p];
            block.name += ii.ToString();

            CellSelection cellSelection = block.gameObject.AddComponent<CellSelection>();
            cellSelection.OnSelect += OnCellSlected;
            cellSelections.Add(cellSelection);


            float z = 1f;
            block.SetColor(emptyColor);
            block.transform.localScale = new Vector3(200f, 200f, -z);
		  
            grid[p] = block;

            // These fixed index sets depend on the enumeration order of this exact grid shape, so
            // changing FatRectangle's arguments moves or drops them.
            if (ii == 14 || ii == 30 || ii == 32 || ii == 47 || ii == 49)
                rightPositions.Add(cellSelection);

            if (ii == 8 || ii == 10 || ii == 25 || ii == 27 || ii == 43)
                leftPositions.Add(cellSelection);


            if (ii == 29 || ii == 38 || ii == 46 || ii == 52)
                rightShotPositions.Add(cellSelection);

            if (ii == 5 || ii == 11 || ii == 19 || ii == 28)
                leftShotPositions.Add(cellSelection);

            cellSelection.Point = p;
            // Every cell starts free. Add also means the same CellSelection can never be listed
            // twice.
            mapContents.Add(cellSelection,-1);
            ii++;

        }
    }

    void OnCellSlected(CellSelection cellSelection)
    {
        FlatHexPoint p = GetObjectPoint(cellSelection.gameObject);

        GridCellNotifications notification = new GridCellNotifications();
        notification.point = p;
        NotifyObservers(notification);
    }

    /// <summary>
    /// Linear scan comparing GameObjects. It returns FlatHexPoint.Zero when go is not a cell, which
    /// cannot be told apart from the real cell at Zero.
    /// </summary>
    public FlatHexPoint GetObjectPoint(GameObject go)
    {
        FlatHexPoint pp = FlatHexPoint.Zero;
        int ii = 0;
        foreach (FlatHexPoint p in grid)
        {
            if (grid[p].gameObject == go)
            {
                pp = p;
                Debug.Log(ii + "**********************");
                break;
            }
            ii++;
        } 
        return pp;
    }

    public void SetContent(CellSelection cellSelection, int id)
    { 
        mapContents[cellSelection] = id;
    }

    /// <summary>
    /// Frees every cell again but leaves colours and each CellSelection's Player untouched.
    /// </summary>
    public void ResetAllContent()
    {     
        for (int i = 0; i < cellSelections.Count; i++)
        {
            mapContents[cellSelections[i]] = -1;
        }
    }

    /// <summary>
    /// A* runs over the whole grid without consulting mapContents. Each path cell is painted blue
    /// and returned in path order, and it stays blue until UnSelect.
    /// </summary>
    public List<Block> GeneratePath(FlatHexPoint start, FlatHexPoint  goal)
    {
        List<Block> pathBlocks = new List<Block>();

        PointList<FlatHexPoint> path = Algorithms.AStar(grid, start, goal).ToPointList();
        Debug.Log("path : " + path.Count);

        for (int i = 0; i < path.Count; i++)
        {
            if (!grid.Contains(path[i]))
                continue;

            Block cell = grid[path[i]].gameObject.GetComponent<Block>();

            if (cell != null)
            {
                cell.SetColor(Color.blue);
                pathBlocks.Add(cell);
            }
        }

        return pathBlocks;
    }

    /// <summary>
    /// Returns FlatHexPoint.Zero both for a null go and for one without a Block. Otherwise it
    /// paints the cell blue first.
    /// </summary>
    public FlatHexPoint Select(GameObject go)
    {
        if (go == null) 
            return FlatHexPoint.Zero;

        Block cell = go.GetComponent<Block>();
        if (cell != null)
            cell.SetColor(Color.blue);
        else
            return FlatHexPoint.Zero; 

        FlatHexPoint p = GetObjectPoint(go);
     
        return p;
    }


    /// <summary>
    /// Returns the free cells within distance+1 steps and paints them red: distance 0 gives up to
    /// six adjacent cells. ballCell is the last neighbour in list order whose Player equals
    /// ballPlayer. It is tested before the occupancy check, so it may be an occupied cell, and it
    /// stays null if no neighbour matches.
    /// </summary>
    public List<CellSelection> SelectNeighbors(GameObject go, int distance, Player ballPlayer, out CellSelection ballCell)
    {
        Block cell = go.GetComponent<Block>();
        FlatHexPoint p =GetObjectPoint(go);

        List<CellSelection> freeBlocks = new List<CellSelection>();
        ballCell = null;

        PointList<FlatHexPoint> aNeighbors = GetAllNeighbors(p,distance).ToPointList();
        for (int i=0;i<aNeighbors.Count;i++)
        {
            if (!grid.Contains(aNeighbors[i]))
                continue; 

            Block newcell = grid[aNeighbors[i]].gameObject.GetComponent<Block>();
            CellSelection neiCellSelection = newcell.GetComponent<CellSelection>();

            if (neiCellSelection.Player == ballPlayer)
                ballCell = neiCellSelection;

            if (mapContents[neiCellSelection] != -1)
                continue;
 
            // From distance 1 on, the origin appears among its neighbours' neighbours, so it is
            // excluded here.
            if (newcell != null && newcell != cell)
            {
                freeBlocks.Add(newcell.GetComponent<CellSelection>());
                newcell.SetColor(Color.red);
            } 
        }
 
        return freeBlocks;
    }
	
	/// <summary>
	/// Resets every cell to transparent, clearing red, blue and yellow highlights alike.
	/// </summary>
	public void UnSelect()
	{ 
        foreach (FlatHexPoint p in grid)
        {
            Block cell = grid[p].gameObject.GetComponent<Block>();
            if (cell != null)
                cell.SetColor(emptyColor); 
        }
	}


    /// <summary>
    /// ThisBlock is only assigned in CellSelection.Start, so this needs that Start to have run.
    /// </summary>
    public void HighLightCells(List<CellSelection> cells, Color color)
    {
        foreach (CellSelection cell in cells)
        {
            cell.ThisBlock.SetColor(color);
        }
    }

    /// <summary>
    /// Meant to be polled each frame. Only on the frame the left button goes down does it raycast
    /// from the main camera, up to 1000 units and against layer 8 only. Observers are notified
    /// before the yellow paint, so their recolouring of that cell is overwritten. Returns null on
    /// no click or no hit.
    /// </summary>
    public CellSelection SelectCell() 
    {
        CellSelection cellSelection = null;
        if (Input.GetMouseButtonDown(0))
        {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            int layerMask = 1 << 8;
            if (Physics.Raycast(ray, out hit, 1000, layerMask))
            {
                cellSelection = hit.collider.GetComponent<CellSelection>();
                if (cellSelection != null)
                {
                    Block cell = cellSelection.ThisBlock;
                    FlatHexPoint p = GetObjectPoint(cellSelection.gameObject);

                    GridCellNotifications notification = new GridCellNotifications();
                    notification.point = p;
                    NotifyObservers(notification);

                    cell.SetColor(Color.yellow);
                }
            } 
        }
        return cellSelection; 
    }

    /// <summary>
    /// Level 0 returns the direct neighbours, and each level above adds the neighbours of every
    /// neighbour at level-1 that are not already listed. For an interior cell at level 1 that gives
    /// 6, then the outer ring of 12 plus the centre itself, 19 points.
    /// </summary>
    private PointList<FlatHexPoint> GetAllNeighbors(FlatHexPoint point, int level)
    {
        PointList<FlatHexPoint> points = grid.GetAllNeighbors(point).ToPointList();
        if (level>0)
        { 
            PointList<FlatHexPoint> pts = new PointList<FlatHexPoint>();

            for (int i = 0; i <points.Count; i++)
            {
                PointList<FlatHexPoint> mpoints = GetAllNeighbors(points[i],level-1);
                for (int j=0;j<mpoints.Count;j++)
                {
                    pts.Add(mpoints[j]);
                }
            }


            for(int i=0;i<pts.Count;i++)
            {
                if (points.Contains(pts[i]))
                    continue;

                points.Add(pts[i]);
            }
        } 

        return points; 
    }
}
