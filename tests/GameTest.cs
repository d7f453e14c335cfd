using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts the game afresh: empty scene and saved settings, a new GameManager, a fixed seed.</summary>
public abstract class GameTest
{
	protected readonly InputDriver input = new InputDriver();

	protected GameTest() { Fresh(); }

	/// <summary>As a new start of the program would find it.</summary>
	protected static void Fresh()
	{
		Host.Clear();
		Host.Echo = null;
		Scenes.Use();
		Random.seed = 1;
		typeof(GameManager).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
	}

	protected static GameManager Game { get { return GameManager.GetInstance; } }

	protected static T Find<T>(string name) where T : Component { return GameObject.Find(name).GetComponent<T>(); }

	protected static void Hit(Component target, float power) { target.SendMessage("OnDamage", power); }

	/// <summary>Loads the scene and runs its first frame.</summary>
	protected void Play(string scene)
	{
		Host.Load(scene);
		input.Frame();
	}

	/// <summary>Loads a level with its spawner off, so only what the test places is on the field.</summary>
	protected void Quiet(string level)
	{
		Host.Load(level);
		GameObject.Find("Spawner").SetActive(false);
		input.Frame();
	}

	protected static T Place<T>(Component prefab, float x, float y) where T : Component
	{
		return ((Transform)Object.Instantiate(prefab.transform, new Vector3(x, y, 0), Quaternion.identity)).GetComponent<T>();
	}

	protected bool WaitFor(System.Func<bool> condition, float seconds)
	{
		for (float t = 0; t < seconds; t += Host.FrameTime)
		{
			if (condition()) return true;
			input.Frame();
		}
		return condition();
	}

	/// <summary>The turret finds nothing in range, so the field is the enemy's alone.</summary>
	protected static void TurretOff() { Game.myPlayerTransform.Find("Tower2(Clone)").GetComponent<Towers>().range = 0; }

	/// <summary>A single finger at a screen point, for presses and drags that Tap does not make.</summary>
	protected static Touch Finger(TouchPhase phase, Vector2 at, float dx = 0)
	{
		return InputDriver.Finger(0, phase, at, new Vector2(dx, 0));
	}

	protected static Vector3 Up(Transform t) { return t.TransformDirection(new Vector3(0, 1, 0)); }

	protected static string Printed(string name)
	{
		return Host.Log.FindLast(l => l.StartsWith(name + ": "));
	}
}
