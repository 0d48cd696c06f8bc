// Stand-in for Unity's rendering, sound and animation components (Camera, Renderer, Material,
// Texture, AudioSource, ParticleSystem, Animation, Animator): plain replacements that keep the
// state the scripts set, so the host can print it. Nothing is drawn or played.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>An orthographic camera looking along its forward axis.</summary>
	public class Camera : Behaviour
	{
		public float orthographicSize = 5;
		public bool orthographic = true;

		/// <summary>The first active camera tagged MainCamera.</summary>
		public static Camera main
		{
			// Unity skips disabled cameras, but this stub checks only that the object is active,
			// so a Camera whose enabled is false can still be returned here.
			get { return Engine.objects.Where(g => g.tag == "MainCamera" && g.activeInHierarchy).Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null); }
		}

		float UnitsPerPixel { get { return 2 * orthographicSize / Screen.height; } }

		/// <summary>
		/// These methods always use orthographic math and ignore the orthographic flag, while Unity
		/// projects through a perspective frustum when that flag is false.
		/// </summary>
		public Vector3 ScreenToWorldPoint(Vector3 s)
		{
			float u = UnitsPerPixel;
			return transform.position + transform.right * ((s.x - Screen.width / 2f) * u) + transform.up * ((s.y - Screen.height / 2f) * u) + transform.forward * s.z;
		}

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			float u = UnitsPerPixel;
			return new Vector3(l.x / u + Screen.width / 2f, l.y / u + Screen.height / 2f, l.z);
		}

		public Ray ScreenPointToRay(Vector3 s)
		{
			return new Ray(ScreenToWorldPoint(new Vector3(s.x, s.y, 0)), transform.forward);
		}
	}

	public class Material
	{
		public Color color = Color.white;
		public Material() { }
		public Material(Material source) { color = source.color; }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material material = new Material();
	}

	public class Texture : Object
	{
		public int width, height;
	}

	public enum TextureWrapMode { Repeat, Clamp }

	public class Texture2D : Texture
	{
		Color[] pixels;
		public TextureWrapMode wrapMode = TextureWrapMode.Repeat;

		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
			pixels = new Color[width * height];
		}

		int Wrap(int v, int n) { return wrapMode == TextureWrapMode.Clamp ? Mathf.Max(0, Mathf.Min(v, n - 1)) : ((v % n) + n) % n; }

		public Color GetPixel(int x, int y) { return pixels[Wrap(y, height) * width + Wrap(x, width)]; }
		public void SetPixel(int x, int y, Color c) { pixels[Wrap(y, height) * width + Wrap(x, width)] = c; }
	}

	public class AudioSource : Behaviour
	{
		public float volume = 1;
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}

	/// <summary>Plays for its duration in game time.</summary>
	public class ParticleSystem : Component
	{
		public float duration = 1;
		float endTime = -1;
		public bool isPlaying { get { return Time.time < endTime; } }
		public void Play() { endTime = Time.time + duration; }
		public void Stop() { endTime = -1; }
	}

	public class AnimationClip : Object
	{
		public float length = 1;
	}

	public class AnimationState
	{
		public string name;
		public float length;
	}

	/// <summary>Legacy animation: named clips; Play starts one, which plays for its length.</summary>
	public class Animation : Behaviour
	{
		List<AnimationState> states = new List<AnimationState>();
		float endTime = -1;
		public string playing { get; private set; }

		public void AddClip(AnimationClip clip, string newName)
		{
			states.Add(new AnimationState { name = newName, length = clip.length });
		}

		public AnimationState this[string name] { get { return states.FirstOrDefault(s => s.name == name); } }

		public bool isPlaying { get { return Time.time < endTime; } }

		public bool Play(string name)
		{
			AnimationState s = this[name];
			if (s == null)
				return false;
			playing = name;
			endTime = Time.time + s.length;
			return true;
		}
	}

	public class Animator : Behaviour
	{
		public readonly Dictionary<string, int> integers = new Dictionary<string, int>();
		public void SetInteger(string name, int value) { integers[name] = value; }
		public int GetInteger(string name) { int v; integers.TryGetValue(name, out v); return v; }
	}
}
