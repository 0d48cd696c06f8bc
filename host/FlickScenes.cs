// The flick kick program's scenes: "Menu" and "Game".
using UnityEngine;

public static partial class Scenes
{
	static void FlickMenu()
	{
	}

	static void FlickGameScene()
	{
	}
}
