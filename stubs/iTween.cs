// Stand-in for iTween: MoveTo really moves the object over game time (world or local, once or ping-pong).
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween
{
	public enum LoopType { none, pingPong }

	class Tween
	{
		public GameObject target;
		public Vector3 from, to;
		public float time, elapsed;
		public bool local, pingPong;
	}

	static readonly List<Tween> _tweens = new List<Tween>();

	public static Hashtable Hash(params object[] args)
	{
		Hashtable h = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2) h[args[i]] = args[i + 1];
		return h;
	}

	public static void MoveTo(GameObject target, Vector3 position, float time)
	{
		MoveTo(target, Hash("position", position, "time", time));
	}

	/// <summary>A new move replaces the one the object is making.</summary>
	public static void MoveTo(GameObject target, Hashtable args)
	{
		bool local = args.ContainsKey("islocal") && (bool)args["islocal"];
		Tween t = new Tween
		{
			target = target,
			local = local,
			to = (Vector3)args["position"],
			from = local ? target.transform.localPosition : target.transform.position,
			time = args.ContainsKey("time") ? System.Convert.ToSingle(args["time"]) : 1f,
			pingPong = args.ContainsKey("looptype") && (LoopType)args["looptype"] == LoopType.pingPong
		};
		_tweens.RemoveAll(o => ReferenceEquals(o.target, target));
		_tweens.Add(t);
	}

	internal static void Step(float dt)
	{
		foreach (Tween t in _tweens.ToArray())
		{
			if (t.target == null) { _tweens.Remove(t); continue; }
			t.elapsed += dt;
			float k = t.time <= 0 ? 1 : Mathf.Clamp01(t.elapsed / t.time);
			// Moves linearly, unlike iTween, whose default ease is easeOutExpo; hash keys other
			// than position, time, islocal and looptype are ignored.
			Vector3 p = Vector3.Lerp(t.from, t.to, k);
			if (t.local) t.target.transform.localPosition = p; else t.target.transform.position = p;
			if (k < 1) continue;
			if (t.pingPong)
			{
				Vector3 s = t.from; t.from = t.to; t.to = s;
				t.elapsed = 0;
			}
			else _tweens.Remove(t);
		}
	}

	internal static void Clear() { _tweens.Clear(); }
}
