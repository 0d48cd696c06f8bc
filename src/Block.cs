using UnityEngine;

/// <summary>
/// One board piece of a grid world; its colour is its renderer's.
/// </summary>
public class Block : MonoBehaviour
{
	public void SetColor(Color color)
	{
		renderer.material.color = color;
	}
}
