// The player's fingers: taps, drags and the stick, turned into touches on the stand-in's screen, one 1/30 s frame at a time.
using System.Collections.Generic;
using UnityEngine;

public class InputDriver
{
	const int TapFinger = 0, StickFinger = 1;
	Touch? _stick;
	Vector2 _stickOrigin;

	/// <summary>One frame with the given tap touch (if any) and the held stick.</summary>
	public void Frame(Touch? tap = null)
	{
		List<Touch> touches = new List<Touch>();
		if (tap.HasValue) touches.Add(tap.Value);
		if (_stick.HasValue) touches.Add(_stick.Value);
		Host.SetTouches(touches.ToArray());
		Host.Step();
		if (_stick.HasValue)
		{
			Touch held = _stick.Value;
			if (held.phase == TouchPhase.Ended) _stick = null;
			else
			{
				held.phase = TouchPhase.Stationary;
				held.deltaPosition = new Vector2(0, 0);
				_stick = held;
			}
		}
		Host.SetTouches();
	}

	public static Touch Finger(int id, TouchPhase phase, Vector2 at, Vector2 delta)
	{
		return new Touch { fingerId = id, phase = phase, position = at, deltaPosition = delta, deltaTime = Host.FrameTime };
	}

	/// <summary>A finger down and up, one frame apart, over the n-th active object of that name.</summary>
	public bool Tap(string name, int n = 1)
	{
		List<GameObject> found = Host.FindAll(name);
		if (n < 1 || n > found.Count || Camera.main == null) return false;
		Vector2 at = Host.ToScreen(found[n - 1].transform.position);
		Frame(Finger(TapFinger, TouchPhase.Began, at, new Vector2(0, 0)));
		Frame(Finger(TapFinger, TouchPhase.Ended, at, new Vector2(0, 0)));
		return true;
	}

	/// <summary>A finger down at the screen centre, moved dx pixels over five frames, then up.</summary>
	public void Drag(float dx)
	{
		Vector2 at = new Vector2(Screen.width * 0.5f, Screen.height * 0.5f);
		Frame(Finger(TapFinger, TouchPhase.Began, at, new Vector2(0, 0)));
		for (int i = 0; i < 5; i++)
		{
			at.x += dx / 5;
			Frame(Finger(TapFinger, TouchPhase.Moved, at, new Vector2(dx / 5, 0)));
		}
		Frame(Finger(TapFinger, TouchPhase.Ended, at, new Vector2(0, 0)));
	}

	/// <summary>Holds a finger on the stick so that it reads (x, y); (0, 0) lets go.</summary>
	public void Stick(float x, float y)
	{
		if (x == 0 && y == 0)
		{
			if (!_stick.HasValue) return;
			Touch up = _stick.Value;
			up.phase = TouchPhase.Ended;
			_stick = up;
			Frame();
			return;
		}
		GameObject js = GameObject.Find("MyJoyStick");
		float radius = js != null ? js.GetComponent<JoyStick>().radius : 80;
		if (!_stick.HasValue)
		{
			_stickOrigin = new Vector2(Screen.width * 0.2f, Screen.height * 0.3f);
			_stick = Finger(StickFinger, TouchPhase.Began, _stickOrigin, new Vector2(0, 0));
			Frame();
		}
		Vector2 at = new Vector2(_stickOrigin.x + x * radius, _stickOrigin.y + y * radius);
		Touch moved = _stick.Value;
		_stick = Finger(StickFinger, TouchPhase.Moved, at, new Vector2(at.x - moved.position.x, at.y - moved.position.y));
		Frame();
	}

	public void Wait(float seconds)
	{
		for (float t = 0; t < seconds - 1e-4f; t += Host.FrameTime) Frame();
	}

	/// <summary>Scene, game time, wave, score, player life, enemies alive.</summary>
	public static string Status()
	{
		GameManager gm = GameManager.GetInstance;
		string life = gm.myPlayerScript != null ? gm.myPlayerScript.life.ToString("0.#") : "-";
		return "status: scene " + Application.loadedLevelName + ", time " + Host.GameTime.ToString("0.0") + ", wave " + gm.wave
			+ ", score " + gm.currentScore + ", life " + life + ", enemies " + gm.liveEnemy;
	}
}
