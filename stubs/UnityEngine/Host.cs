// The stand-in's own driver, not Unity API: the host loads scenes, steps frames, sets touches and screen size, and clears everything.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Host
	{
		public const float FrameTime = 1f / 30f;

		/// <summary>Builds the named scene's objects; set by the host program.</summary>
		public static Action<string> SceneBuilder;
		/// <summary>Where printed lines go besides Log (the example sets Console.WriteLine).</summary>
		public static Action<string> Echo;
		public static readonly List<string> Log = new List<string>();
		public static readonly List<string> Played = new List<string>();
		public static readonly List<string> Errors = new List<string>();
		public static bool QuitRequested { get; private set; }
		public static float GameTime { get { return Engine.time; } }

		static string _pending;
		static bool _inFrame;

		/// <summary>Keeps saved settings in this file: reads what an earlier run saved; PlayerPrefs.Save writes it.</summary>
		public static void SaveFile(string path) { PlayerPrefs.Open(path); }

		public static void Say(string line)
		{
			Log.Add(line);
			if (Echo != null) Echo(line);
		}

		internal static void Error(string text)
		{
			Errors.Add(text);
			Console.Error.WriteLine("Exception in " + text);
		}

		internal static void Quit()
		{
			QuitRequested = true;
			Say("Quit");
		}

		internal static void RequestLoad(string name)
		{
			if (_inFrame) _pending = name; else Load(name);
		}

		/// <summary>Clears the scene, builds the named one, then wakes its active objects (every Awake before any Start).</summary>
		public static void Load(string name)
		{
			foreach (GameObject g in Engine.objects)
			{
				g.destroyed = true;
				foreach (Component c in g.components) c.destroyed = true;
			}
			ClearScene();
			Application._loaded = name;
			Say("[scene " + name + "]");
			Engine.building = true;
			try { SceneBuilder(name); }
			finally { Engine.building = false; }
			foreach (MonoBehaviour mb in Engine.behaviours.ToArray())
				if (Engine.Runs(mb) && !mb.awoken) Engine.Enable(mb);
		}

		static void ClearScene()
		{
			Engine.objects.Clear();
			Engine.behaviours.Clear();
			Engine.coroutines.Clear();
			Engine.doomed.Clear();
			Physics.Clear();
			iTween.Clear();
		}

		/// <summary>Makes root and its children an asset: kept out of the scene, copied into it by Instantiate.</summary>
		public static T Prefab<T>(T root) where T : Component
		{
			foreach (GameObject g in root.gameObject.Subtree())
			{
				g.asset = true;
				Engine.objects.Remove(g);
			}
			return root;
		}

		/// <summary>One frame: Start, FixedUpdate and physics, Update, coroutines, iTween, LateUpdate, destroys, then a pending scene load.</summary>
		public static void Step()
		{
			_inFrame = true;
			Engine.frame++;
			Time._deltaTime = FrameTime * Time.timeScale;
			Time._realtime += FrameTime;
			Engine.time += Time.deltaTime;
			foreach (MonoBehaviour mb in Engine.behaviours.ToArray())
				if (Engine.Runs(mb) && mb.awoken && !mb.started)
				{
					mb.started = true;
					Engine.Call(mb, "Start");
				}
			if (Time.deltaTime > 0)
			{
				Each("FixedUpdate");
				Physics.Step(Time.deltaTime);
			}
			Each("Update");
			Engine.RunCoroutines();
			iTween.Step(Time.deltaTime);
			Each("LateUpdate");
			Engine.DestroyDue();
			_inFrame = false;
			if (_pending != null)
			{
				string name = _pending;
				_pending = null;
				Load(name);
			}
		}

		static void Each(string message)
		{
			foreach (MonoBehaviour mb in Engine.behaviours.ToArray())
				if (mb.started && Engine.Runs(mb)) Engine.Call(mb, message);
		}

		/// <summary>The project's layer collision setting: colliders on these two layers never touch.</summary>
		public static void IgnoreCollision(int layer1, int layer2)
		{
			Physics.ignored.Add(layer1 * 32 + layer2);
			Physics.ignored.Add(layer2 * 32 + layer1);
		}

		public static void SetTouches(params Touch[] touches) { Input._touches = touches; }

		public static void SetScreen(int width, int height)
		{
			Screen._width = width;
			Screen._height = height;
		}

		/// <summary>Where a world point shows on the screen, through Camera.main.</summary>
		public static Vector2 ToScreen(Vector3 world) { return Camera.main.WorldToScreen(world); }

		/// <summary>The scene's active objects of that name, in creation order.</summary>
		public static List<GameObject> FindAll(string name)
		{
			List<GameObject> found = new List<GameObject>();
			foreach (GameObject g in Engine.objects)
				if (g.name == name && g.live && g.activeInHierarchy) found.Add(g);
			return found;
		}

		/// <summary>Everything back to a fresh start: scene, time, touches, saved settings, records.</summary>
		public static void Clear()
		{
			ClearScene();
			Engine.time = 0;
			Engine.frame = 0;
			Time.timeScale = 1;
			Time._deltaTime = 0;
			Input._touches = new Touch[0];
			PlayerPrefs.DeleteAll();
			PlayerPrefs.file = null;
			Log.Clear();
			Played.Clear();
			Errors.Clear();
			QuitRequested = false;
			_pending = null;
		}
	}
}
