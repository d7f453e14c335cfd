// The host's building blocks: objects, colliders, bodies, sprites, texts and sounds as a Unity scene would hold them.
using UnityEngine;

public static class Kit
{
	public const int Buttons = 18, ScrollArea = 20, Walls = 13;
	/// <summary>
	/// These are the layers that Scenes' static constructor pairs in Host.IgnoreCollision, and that
	/// Prefabs and Abilities assign to shots, enemies, effects and the player.
	/// </summary>
	public const int PlayerLayer = 10, PlayerShots = 8, PlayerEffects = 9, EnemyShots = 11, Enemies = 12;

	/// <summary>
	/// The parent is set before localPosition, so x, y and z are relative to the parent; without a
	/// parent they are world coordinates.
	/// </summary>
	public static GameObject Obj(string name, GameObject parent = null, float x = 0, float y = 0, float z = 0)
	{
		GameObject g = new GameObject(name);
		if (parent != null) g.transform.parent = parent.transform;
		g.transform.localPosition = new Vector3(x, y, z);
		return g;
	}

	/// <summary>
	/// The depth defaults to 0.8, and the box is solid unless trigger is true.
	/// </summary>
	public static BoxCollider Box(GameObject g, float w, float h, float d = 0.8f, bool trigger = false)
	{
		BoxCollider box = g.AddComponent<BoxCollider>();
		box.size = new Vector3(w, h, d);
		box.isTrigger = trigger;
		return box;
	}

	/// <summary>A tappable HUD or menu button: layer 18 with a thin box.</summary>
	public static GameObject Button(string name, GameObject parent, float x, float y, float z, float w = 3, float h = 1.5f)
	{
		GameObject g = Obj(name, parent, x, y, z);
		g.layer = Buttons;
		Box(g, w, h, 0.2f);
		return g;
	}

	/// <summary>
	/// Only drag and gravity are set here; callers such as ShockBook and Prefabs.Thrown set the
	/// mass themselves.
	/// </summary>
	public static Rigidbody Body(GameObject g, float drag, bool gravity = false)
	{
		Rigidbody rb = g.AddComponent<Rigidbody>();
		rb.drag = drag;
		rb.useGravity = gravity;
		return rb;
	}

	/// <summary>
	/// The sprite name defaults to empty when none is given.
	/// </summary>
	public static tk2dSprite Sprite(string name, GameObject parent, string sprite = "")
	{
		tk2dSprite s = Obj(name, parent).AddComponent<tk2dSprite>();
		s.spriteName = sprite;
		return s;
	}

	public static tk2dSpriteAnimator Animator(string name, GameObject parent)
	{
		return Obj(name, parent).AddComponent<tk2dSpriteAnimator>();
	}

	public static tk2dTextMesh Text(string name, GameObject parent, float x = 0, float y = 0, float z = 0)
	{
		return Obj(name, parent, x, y, z).AddComponent<tk2dTextMesh>();
	}

	public static ParticleSystem Particles(string name, GameObject parent)
	{
		return Obj(name, parent).AddComponent<ParticleSystem>();
	}

	public static AudioClip Clip(string name) { return new AudioClip(name); }

	/// <summary>
	/// Both Prefab overloads hand over to Host.Prefab; the GameObject overload goes through the
	/// object's transform.
	/// </summary>
	public static T Prefab<T>(T root) where T : Component { return Host.Prefab(root); }

	public static GameObject Prefab(GameObject root) { return Host.Prefab(root.transform).gameObject; }
}
