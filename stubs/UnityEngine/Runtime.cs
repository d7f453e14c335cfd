// Stand-in for UnityEngine's runtime services: time, touch input, screen, camera, scenes, saved settings, log, sound, animation, particles and rendering.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Time
	{
		internal static float _deltaTime, _realtime;
		static float _timeScale = 1;
		public static float deltaTime { get { return _deltaTime; } }
		public static float timeScale { get { return _timeScale; } set { _timeScale = value; } }
		/// <summary>
		/// Fixed at a third of a second with no setter, unlike Unity, where maximumDeltaTime can be
		/// set.
		/// </summary>
		public static float maximumDeltaTime { get { return 1f / 3f; } }
		public static float realtimeSinceStartup { get { return _realtime; } }
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public float deltaTime { get; set; }
		public TouchPhase phase { get; set; }
	}

	public static class Input
	{
		internal static Touch[] _touches = new Touch[0];
		public static Touch[] touches { get { return (Touch[])_touches.Clone(); } }
		public static int touchCount { get { return _touches.Length; } }
		public static Touch GetTouch(int index) { return _touches[index]; }
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed at 960 by 640 here, unlike Unity, which reports the real window or device size.
		/// </summary>
		internal static int _width = 960, _height = 640;
		public static int width { get { return _width; } }
		public static int height { get { return _height; } }
	}

	public class Camera : Behaviour
	{
		/// <summary>Half the view height in world units.</summary>
		public float orthographicSize = 10;

		public static Camera main
		{
			get
			{
				foreach (GameObject g in Engine.objects)
					if (g.tag == "MainCamera" && g.live && g.activeInHierarchy && g.GetComponent<Camera>() != null) return g.GetComponent<Camera>();
				return null;
			}
		}

		/// <summary>Orthographic: the ray starts at the camera's depth under the screen point and looks along +z.</summary>
		public Ray ScreenPointToRay(Vector3 position)
		{
			float h = 2 * orthographicSize, w = h * Screen.width / Screen.height;
			Vector3 c = transform.position;
			return new Ray(new Vector3(c.x + (position.x / Screen.width - 0.5f) * w, c.y + (position.y / Screen.height - 0.5f) * h, c.z), new Vector3(0, 0, 1));
		}

		internal Vector2 WorldToScreen(Vector3 p)
		{
			float h = 2 * orthographicSize, w = h * Screen.width / Screen.height;
			Vector3 c = transform.position;
			return new Vector2(((p.x - c.x) / w + 0.5f) * Screen.width, ((p.y - c.y) / h + 0.5f) * Screen.height);
		}
	}

	public static class Application
	{
		internal static string _loaded = "";
		public static string loadedLevelName { get { return _loaded; } }
		public static void LoadLevel(string name) { Host.RequestLoad(name); }
		public static void Quit() { Host.Quit(); }
	}

	public static class PlayerPrefs
	{
		internal static readonly Dictionary<string, int> ints = new Dictionary<string, int>();
		public static bool HasKey(string key) { return ints.ContainsKey(key); }
		public static int GetInt(string key) { int v; return ints.TryGetValue(key, out v) ? v : 0; }
		public static void SetInt(string key, int value) { ints[key] = value; }
		/// <summary>Writes the values to the host's file, one key=value a line; with no file they stay in memory.</summary>
		public static void Save()
		{
			if (file == null) return;
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, int> pair in ints) lines.Add(pair.Key + "=" + pair.Value);
			File.WriteAllLines(file, lines);
		}
		internal static string file;
		internal static void Open(string path)
		{
			file = path;
			if (!File.Exists(path)) return;
			foreach (string line in File.ReadAllLines(path))
			{
				string[] pair = line.Split('=');
				ints[pair[0]] = int.Parse(pair[1]);
			}
		}
		/// <summary>
		/// Clears only the in-memory values, and the file keeps its old lines until the next Save,
		/// unlike Unity, which removes the keys from its stored preferences.
		/// </summary>
		public static void DeleteAll() { ints.Clear(); }
	}

	public static class Debug
	{
		public static void Log(object message) { Host.Say(message == null ? "Null" : message.ToString()); }
	}

	/// <summary>Editor drawing: nothing to do outside the editor.</summary>
	public static class Gizmos
	{
		public static Color color { get; set; }
		public static void DrawIcon(Vector3 center, string name) { }
		public static void DrawLine(Vector3 from, Vector3 to) { }
	}

	public class AudioClip : Object
	{
		public AudioClip(string name) { this.name = name; }
	}

	/// <summary>No device: records each clip it is asked to play in Host.Played.</summary>
	public class AudioSource : Behaviour
	{
		public void PlayOneShot(AudioClip clip) { Host.Played.Add(ReferenceEquals(clip, null) ? "(none)" : clip.name); }
	}

	/// <summary>No renderer: records whether the animation was asked to play.</summary>
	public class Animation : Behaviour
	{
		public bool isPlaying;
		public int plays;
		public bool Play() { isPlaying = true; plays++; return true; }
		public void Stop() { isPlaying = false; }
	}

	public class ParticleSystem : Component
	{
		public bool isStopped;
		public float emissionRate { get; set; }
		public float startLifetime { get; set; }
		public float startSpeed { get; set; }
		public void Stop() { isStopped = true; }
	}

	public class Renderer : Component
	{
		public bool enabled { get; set; } = true;
	}

	public class TextAsset : Object
	{
		readonly string _text;
		public TextAsset(string text) { _text = text; }
		public string text { get { return _text; } }
	}
}
