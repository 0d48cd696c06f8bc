using UnityEngine;
using Gamelogic.Grids;

/// <summary>
/// A class representing a world with hexagonal tiles.
/// </summary>
public class HexWorld:GLMonoBehaviour
{
	public Block blockPrefab;
	public GameObject gridRoot;
	
	public Texture2D heightMap;
	
	private FlatHexGrid<Block> grid;
	
	IMap3D<FlatHexPoint> map;
	
	public void Start()
	{
		BuildGrid();
	}

	private void BuildGrid()
	{
		// 50 by 50 hex tiles, each one a separate instantiated block.
		grid = FlatHexGrid<Block>.FatRectangle(50, 50);
		
		map = new FlatHexMap(new Vector2(0.8f, 0.69f) * 0.34f).To3DXZ();
		// Maps each grid point to heightmap pixel coordinates; points beyond the texture's size
		// read from GetPixel's wrap or clamp mode.
		var pixelMap = new FlatHexMap(new Vector2(80, 60) * 0.05f);
	
		foreach (var p in grid)
		{
			var newBlock = Instantiate(blockPrefab);
			newBlock.transform.parent = gridRoot.transform;
			newBlock.transform.rotation = Quaternion.Euler(new Vector3(90f, 90f, 90f));
			newBlock.transform.localPosition = map[p];
			
			//get the heightmap coordinates
			var x = Mathf.FloorToInt(pixelMap[p].x);
			var y = Mathf.FloorToInt(pixelMap[p].y);

			//get the height from the heightmap
			var height = heightMap.GetPixel(x, y).r * 4 - 2;

			// Keeps a minimum thickness so flat tiles still show and the colour blend gets a
			// positive height.
			if(height <= 0) 
				height = 0.01f; 

			//color only the top as mountains get tall
			newBlock.SetColor(ExampleUtils.Blend(height, ExampleUtils.colors[0], ExampleUtils.colors[1]));

			//we scale the z-axis to get the height.
			newBlock.transform.localScale = new Vector3(1,1, -height);
			
			grid[p] = newBlock;
		}
	}
}
