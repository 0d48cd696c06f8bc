// Stand-in for Unity's player loop and its static services (Time, Input, Screen, Application,
// Debug, coroutines): a plain replacement that the console host drives frame by frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>The frame loop. The host builds a scene, then calls Step once per frame.</summary>
	public static class Engine
	{
		public const float FrameTime = 0.02f;
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static List<Coroutine> coroutines = new List<Coroutine>();
		static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		static string pendingLevel;

		/// <summary>Builds the named scene's objects; set by the host.</summary>
		public static Action<string> SceneBuilder;
		/// <summary>True while a scene is being built: Awake waits until the build is done.</summary>
		static bool loading;

		public static IEnumerable<GameObject> Objects { get { return objects; } }

		public static void LoadScene(string level)
		{
			objects.Clear();
			behaviours.Clear();
			coroutines.Clear();
			Application.loadedLevelName = level;
			loading = true;
			SceneBuilder(level);
			loading = false;
			foreach (var b in behaviours.ToList())
				Awake(b);
		}

		/// <summary>Takes an object and its children out of the scene, as a prefab asset.</summary>
		public static void MakePrefab(GameObject go)
		{
			go.isAsset = true;
			objects.Remove(go);
			behaviours.RemoveAll(b => b.gameObject == go);
			foreach (Transform child in go.transform.children)
				MakePrefab(child.gameObject);
		}

		internal static void Register(GameObject go)
		{
			objects.Add(go);
			foreach (Component c in go.components)
				Added(c);
			foreach (Transform child in go.transform.children)
				Register(child.gameObject);
		}

		internal static void Added(Component c)
		{
			var b = c as MonoBehaviour;
			if (b == null || c.gameObject.isAsset || behaviours.Contains(b))
				return;
			behaviours.Add(b);
			if (!loading)
				Awake(b);
		}

		static void Awake(MonoBehaviour b)
		{
			if (b.awoken)
				return;
			b.awoken = true;
			Call(b, "Awake");
		}

		/// <summary>
		/// Runs one frame: physics, Start, the host's input (such as a button click), Update,
		/// coroutines, then a pending level load.
		/// </summary>
		public static void Step(Action input = null)
		{
			Time.deltaTime = FrameTime * Time.timeScale;
			Time.time += Time.deltaTime;
			Time.frameCount++;
			if (Time.deltaTime > 0)
				Physics.Step(Time.deltaTime);
			var list = behaviours.Where(b => b.isActiveAndEnabled).ToList();
			foreach (var b in list.Where(b => !b.started))
			{
				b.started = true;
				Call(b, "Start");
			}
			if (input != null)
				input();
			foreach (var b in list)
				if (b.isActiveAndEnabled)
					Call(b, "Update");
			foreach (var c in coroutines.ToList())
				if (coroutines.Contains(c) && c.frame < Time.frameCount && Time.time >= c.resumeAt - 1e-4f)
					Resume(c);
			if (pendingLevel != null)
			{
				string level = pendingLevel;
				pendingLevel = null;
				LoadScene(level);
			}
		}

		internal static void LoadLevel(string level) { pendingLevel = level; }

		/// <summary>Calls a message method by name (any visibility); an IEnumerator result runs as a coroutine.</summary>
		internal static object Call(MonoBehaviour b, string name, object arg = null)
		{
			MethodInfo m = Find(b.GetType(), name);
			if (m == null)
				return null;
			try
			{
				object r = m.Invoke(b, m.GetParameters().Length == 0 ? null : new[] { arg });
				if (r is IEnumerator)
					StartCoroutine(b, (IEnumerator)r);
				return r;
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
				return null;
			}
		}

		static MethodInfo Find(Type type, string name)
		{
			string key = type.FullName + "." + name;
			MethodInfo m;
			if (!methods.TryGetValue(key, out m))
			{
				for (Type t = type; m == null && t != typeof(MonoBehaviour); t = t.BaseType)
					m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
				methods[key] = m;
			}
			return m;
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			var c = new Coroutine { owner = owner, routine = routine };
			coroutines.Add(c);
			Resume(c);
			return c;
		}

		internal static void StopCoroutines(MonoBehaviour owner)
		{
			coroutines.RemoveAll(c => c.owner == owner);
		}

		static void Resume(Coroutine c)
		{
			bool more;
			try
			{
				more = c.routine.MoveNext();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
				more = false;
			}
			if (!more)
			{
				coroutines.Remove(c);
				return;
			}
			c.frame = Time.frameCount;
			var wait = c.routine.Current as WaitForSeconds;
			c.resumeAt = wait == null ? 0 : Time.time + wait.seconds;
		}
	}

	public class Coroutine
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal int frame;
		internal float resumeAt;
	}

	public class WaitForSeconds
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public static class Time
	{
		public static float time;
		public static float deltaTime;
		public static float timeScale = 1;
		public static int frameCount;
	}

	public enum KeyCode
	{
		None, Space, Return, Escape,
		A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
	}

	/// <summary>Mouse and keys as the host sets them for the coming frame.</summary>
	public static class Input
	{
		public static Vector3 mousePosition;
		internal static bool[] down = new bool[3], held = new bool[3], up = new bool[3];
		internal static HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

		public static bool GetMouseButtonDown(int button) { return down[button]; }
		public static bool GetMouseButton(int button) { return held[button]; }
		public static bool GetMouseButtonUp(int button) { return up[button]; }
		public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }

		/// <summary>Sets the left button for the next frame: pressed this frame, held, released.</summary>
		public static void SetMouse(Vector3 position, bool isDown, bool isHeld, bool isUp)
		{
			mousePosition = position;
			down[0] = isDown;
			held[0] = isHeld;
			up[0] = isUp;
		}

		public static void SetKey(KeyCode key, bool isDown)
		{
			if (isDown)
				keysDown.Add(key);
			else
				keysDown.Remove(key);
		}
	}

	public static class Screen
	{
		public static int width = 800;
		public static int height = 600;
	}

	public static class Application
	{
		public static string loadedLevelName;
		public static void LoadLevel(string name) { Engine.LoadLevel(name); }
		public static void OpenURL(string url) { Console.WriteLine("OpenURL " + url); }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogWarning(object message) { Console.WriteLine(message); }
		public static void LogError(object message) { Console.WriteLine(message); }
		public static void LogException(Exception e) { Console.WriteLine("Exception: " + e); }
		public static void DrawLine(Vector3 start, Vector3 end) { }
	}
}
