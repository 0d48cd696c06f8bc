using UnityEngine;
using Gamelogic.Grids;

/// <summary>
/// A class representing a world with rectangular tiles.
/// </summary>
public class RectWorld : GLMonoBehaviour
{
	public Block blockPrefab;
	public GameObject gridRoot;
	
	public Texture2D heightMap;
	
	private RectGrid<Block> grid;
	
	IMap3D<RectPoint> map;
	
	public void Start()
	{
		BuildGrid();
	}

	private void BuildGrid()
	{
		// 50 by 50 square tiles, each one a separate instantiated block.
		grid = RectGrid<Block>.Rectangle(50, 50);
		map = new RectMap(new Vector2(0.8f, 0.69f) * 0.3f).To3DXZ();
		// Maps each grid point to heightmap pixel coordinates, scaled by 4 by 3 per cell.
		var pixelMap = new RectMap(new Vector2(80, 60) * 0.05f);
	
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
			var height = heightMap.GetPixel(x, y).r * 4 - 1.5f;

			if(height <= 0) 
				height = 0.01f; 

			//color only the top as mountains get tall
			newBlock.SetColor(ExampleUtils.Blend(height, ExampleUtils.colors[0], ExampleUtils.colors[1]));

			//we scale the z-axis to get the height.
			newBlock.transform.localScale = new Vector3(.25f,.25f, -height);
			
			grid[p] = newBlock;
		}
	}
}
