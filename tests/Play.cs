using System;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>Starts a program through the host and plays it with the player's commands.</summary>
public class Play
{
	public readonly Host host;
	readonly StringWriter output = new StringWriter();

	public Play(string program, int seed = 0)
	{
		UnityEngine.Random.InitState(seed);
		Console.SetOut(output);
		host = new Host(program);
	}

	/// <summary>Runs the commands (one a line) and returns what they printed.</summary>
	public string Do(string commands)
	{
		int start = output.GetStringBuilder().Length;
		foreach (string line in commands.Split('\n'))
			host.Run(line);
		return output.ToString().Substring(start);
	}

	public string Output { get { return output.ToString(); } }

	public static GameObject Find(string name) { return GameObject.Find(name); }

	public static T One<T>() where T : Component
	{
		return Engine.Objects.Select(g => g.GetComponent<T>()).First(c => c != null);
	}
}

public static class DiceSeed
{
	/// <summary>Seeds the engine so that the next two dice rolls, in roll order, satisfy want.</summary>
	public static void Next(System.Func<int, int, bool> want)
	{
		for (int seed = 0; ; seed++)
		{
			UnityEngine.Random.InitState(seed);
			int first = UnityEngine.Random.Range(0, 5454658) % 6, second = UnityEngine.Random.Range(0, 5454658) % 6;
			if (want(first, second))
			{
				UnityEngine.Random.InitState(seed);
				return;
			}
		}
	}
}
