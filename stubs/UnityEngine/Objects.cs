// Stand-in for UnityEngine's object model: Object, GameObject, Component, Transform, MonoBehaviour, coroutines and messages.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public class Object
	{
		string _name = "";
		internal bool destroyed, dying;

		public virtual string name { get { return _name; } set { _name = value; } }

		public static Object Instantiate(Object original) { return Engine.Clone(original, false, Vector3.zero, Quaternion.identity); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Engine.Clone(original, true, position, rotation); }
		public static void Destroy(Object obj) { Engine.Destroy(obj, 0); }
		public static void Destroy(Object obj, float t) { Engine.Destroy(obj, t); }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
		public static bool operator ==(Object x, Object y) { return IsNull(x) || IsNull(y) ? IsNull(x) && IsNull(y) : ReferenceEquals(x, y); }
		public static bool operator !=(Object x, Object y) { return !(x == y); }
		public static implicit operator bool(Object exists) { return !IsNull(exists); }
		public override bool Equals(object o) { return ReferenceEquals(this, o); }
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return name; }
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelf = true, asset;

		public GameObject(string name)
		{
			this.name = name;
			Attach(new Transform());
			Engine.objects.Add(this);
		}

		public string tag { get; set; } = "Untagged";
		public int layer { get; set; }
		public Transform transform { get { return (Transform)components[0]; } }
		internal bool live { get { return !destroyed && !asset; } }

		internal bool activeInHierarchy
		{
			get
			{
				for (Transform t = transform; !ReferenceEquals(t, null); t = t._parent)
					if (!t.go.activeSelf) return false;
				return true;
			}
		}

		internal void Attach(Component c)
		{
			c.go = this;
			components.Add(c);
			if (c is MonoBehaviour) Engine.behaviours.Add((MonoBehaviour)c);
		}

		public T AddComponent<T>() where T : Component
		{
			T c = (T)Activator.CreateInstance(typeof(T), true);
			Attach(c);
			if (!Engine.building && live && activeInHierarchy && c is MonoBehaviour) Engine.Enable((MonoBehaviour)(object)c);
			return c;
		}

		public T GetComponent<T>() where T : Component
		{
			foreach (Component c in components)
				if (c is T && !c.destroyed) return (T)c;
			return null;
		}

		internal IEnumerable<GameObject> Subtree()
		{
			yield return this;
			foreach (Transform child in transform.children.ToArray())
				foreach (GameObject g in child.go.Subtree()) yield return g;
		}

		public void SetActive(bool value)
		{
			if (activeSelf == value) return;
			var before = new HashSet<GameObject>();
			foreach (GameObject g in Subtree()) if (g.activeInHierarchy) before.Add(g);
			activeSelf = value;
			if (Engine.building || !live) return;
			foreach (GameObject g in Subtree())
			{
				bool now = g.activeInHierarchy;
				if (now == before.Contains(g)) continue;
				foreach (Component c in g.components.ToArray())
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (ReferenceEquals(mb, null)) continue;
					if (now) Engine.Enable(mb); else Engine.Call(mb, "OnDisable");
				}
			}
		}

		/// <summary>
		/// Only a whole name matches here; Unity's GameObject.Find also takes a path such as
		/// parent/child, which this stub treats as a plain name containing a slash.
		/// </summary>
		public static GameObject Find(string name)
		{
			foreach (GameObject g in Engine.objects)
				if (g.name == name && g.live && g.activeInHierarchy) return g;
			return null;
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			foreach (GameObject g in Engine.objects)
				if (g.tag == tag && g.live && g.activeInHierarchy) return g;
			return null;
		}
	}

	public class Component : Object
	{
		internal GameObject go;

		public override string name { get { return go.name; } set { go.name = value; } }
		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.transform; } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }

		public T GetComponent<T>() where T : Component { return go.GetComponent<T>(); }
		public bool CompareTag(string tag) { return go.tag == tag; }

		/// <summary>
		/// With no receiver the message is dropped silently; Unity's SendMessage requires a
		/// receiver by default and logs an error when no script has the method.
		/// </summary>
		public void SendMessage(string methodName, object value)
		{
			Engine.Send(go, methodName, value);
		}

		/// <summary>
		/// options is ignored, so RequireReceiver acts like DontRequireReceiver here, unlike Unity,
		/// which logs an error when nothing receives the message.
		/// </summary>
		public void SendMessageUpwards(string methodName, object value, SendMessageOptions options)
		{
			for (Transform t = transform; !ReferenceEquals(t, null); t = t._parent)
				Engine.Send(t.go, methodName, value);
		}
	}

	public class Behaviour : Component { }

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			Coroutine c = new Coroutine { owner = this, routine = routine };
			Engine.coroutines.Add(c);
			Engine.Advance(c);
			return c;
		}

		public Coroutine StartCoroutine(string methodName)
		{
			return StartCoroutine((IEnumerator)Engine.Method(GetType(), methodName).Invoke(this, null));
		}
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal int resumeFrame;
		internal float resumeTime;
		internal bool done;
	}

	public class Transform : Component
	{
		internal Vector3 lp = Vector3.zero, ls = Vector3.one;
		internal Quaternion lr = Quaternion.identity;
		internal Transform _parent;
		internal readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition { get { return lp; } set { lp = value; } }
		public Vector3 localScale { get { return ls; } set { ls = value; } }
		public Quaternion localRotation { get { return lr; } set { lr = value; } }

		public Vector3 position
		{
			get { return ReferenceEquals(_parent, null) ? lp : _parent.TransformPoint(lp); }
			set { lp = ReferenceEquals(_parent, null) ? value : _parent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return ReferenceEquals(_parent, null) ? lr : _parent.rotation * lr; }
			set { lr = ReferenceEquals(_parent, null) ? value : Quaternion.Inverse(_parent.rotation) * value; }
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		internal Vector3 lossyScale
		{
			get { return ReferenceEquals(_parent, null) ? ls : Vector3.Scale(_parent.lossyScale, ls); }
		}

		public Transform parent
		{
			get { return _parent; }
			set
			{
				Vector3 p = position, s = lossyScale;
				Quaternion r = rotation;
				if (!ReferenceEquals(_parent, null)) _parent.children.Remove(this);
				_parent = value;
				if (!ReferenceEquals(value, null))
				{
					value.children.Add(this);
					Vector3 ps = value.lossyScale;
					ls = new Vector3(Div(s.x, ps.x), Div(s.y, ps.y), Div(s.z, ps.z));
				}
				else ls = s;
				position = p;
				rotation = r;
			}
		}

		static float Div(float a, float b) { return b == 0 ? 0 : a / b; }

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 v = lp + lr * Vector3.Scale(ls, p);
			return ReferenceEquals(_parent, null) ? v : _parent.TransformPoint(v);
		}

		internal Vector3 InverseTransformPoint(Vector3 w)
		{
			Vector3 v = ReferenceEquals(_parent, null) ? w : _parent.InverseTransformPoint(w);
			v = Quaternion.Inverse(lr) * (v - lp);
			return new Vector3(Div(v.x, ls.x), Div(v.y, ls.y), Div(v.z, ls.z));
		}

		public Vector3 TransformDirection(Vector3 direction) { return rotation * direction; }
		public void Translate(Vector3 translation) { position = position + TransformDirection(translation); }
		public void Rotate(Vector3 eulerAngles) { lr = lr * Quaternion.Euler(eulerAngles); }
		public void Rotate(Vector3 axis, float angle) { lr = lr * Quaternion.AngleAxis(angle, axis); }

		/// <summary>
		/// Only direct children are searched, by exact name; Unity's Transform.Find also accepts a
		/// path such as a/b and walks down it.
		/// </summary>
		public Transform Find(string name)
		{
			foreach (Transform t in children)
				if (t.go.name == name && !t.destroyed) return t;
			return null;
		}
	}

	/// <summary>The scene: its objects, messages, clones, destroys and coroutines. The Host drives it.</summary>
	internal static class Engine
	{
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		internal static List<KeyValuePair<Object, float>> doomed = new List<KeyValuePair<Object, float>>();
		internal static bool building;
		internal static int frame;
		internal static float time;
		static readonly Dictionary<string, MethodInfo> _methods = new Dictionary<string, MethodInfo>();

		internal static MethodInfo Method(Type type, string name)
		{
			string key = type.FullName + ":" + name;
			MethodInfo m;
			if (_methods.TryGetValue(key, out m)) return m;
			for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (mi.Name == name && mi.GetParameters().Length <= 1) { m = mi; break; }
			_methods[key] = m;
			return m;
		}

		internal static void Call(MonoBehaviour mb, string name) { Call(mb, name, null); }

		internal static void Call(MonoBehaviour mb, string name, object arg)
		{
			MethodInfo m = Method(mb.GetType(), name);
			if (m == null) return;
			try
			{
				object result = m.Invoke(mb, m.GetParameters().Length == 0 ? null : new object[] { arg });
				if (result is IEnumerator) mb.StartCoroutine((IEnumerator)result);
			}
			catch (TargetInvocationException e)
			{
				Host.Error(mb.GetType().Name + "." + name + ": " + e.InnerException);
			}
		}

		internal static bool Runs(MonoBehaviour mb)
		{
			return !mb.destroyed && mb.go.live && mb.go.activeInHierarchy;
		}

		internal static void Send(GameObject g, string name, object arg)
		{
			if (!g.live) return;
			foreach (Component c in g.components.ToArray())
				if (c is MonoBehaviour && !c.destroyed) Call((MonoBehaviour)c, name, arg);
		}

		internal static void Enable(MonoBehaviour mb)
		{
			if (!mb.awoken)
			{
				mb.awoken = true;
				Call(mb, "Awake");
			}
			Call(mb, "OnEnable");
		}

		internal static void Advance(Coroutine c)
		{
			try
			{
				if (!c.routine.MoveNext()) { c.done = true; return; }
			}
			catch (Exception e)
			{
				c.done = true;
				Host.Error(c.owner.GetType().Name + " coroutine: " + e);
				return;
			}
			WaitForSeconds w = c.routine.Current as WaitForSeconds;
			c.resumeFrame = frame + 1;
			// Anything yielded except WaitForSeconds resumes on the next frame, so yielding a
			// Coroutine does not wait for it to finish; in Unity, yield return StartCoroutine(...)
			// waits until the inner routine ends.
			c.resumeTime = w == null ? 0 : time + w.seconds;
		}

		internal static void RunCoroutines()
		{
			foreach (Coroutine c in coroutines.ToArray())
			{
				if (c.done) continue;
				if (!Runs(c.owner)) c.done = true;
				else if (frame >= c.resumeFrame && time + 1e-4f >= c.resumeTime) Advance(c);
			}
			coroutines.RemoveAll(c => c.done);
		}

		internal static Object Clone(Object original, bool placed, Vector3 position, Quaternion rotation)
		{
			GameObject src = original as GameObject ?? ((Component)original).go;
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject dst = CloneTree(src, map);
			dst.name = src.name + "(Clone)";
			dst.transform.ls = src.transform.lossyScale;
			dst.transform.lp = placed ? position : src.transform.position;
			dst.transform.lr = placed ? rotation : src.transform.rotation;
			foreach (KeyValuePair<object, object> pair in map)
				if (pair.Key is Component && !(pair.Key is Transform)) CopyFields((Component)pair.Key, (Component)pair.Value, map);
			if (!building)
				foreach (GameObject g in dst.Subtree())
					if (g.activeInHierarchy)
						foreach (Component c in g.components.ToArray())
							if (c is MonoBehaviour) Enable((MonoBehaviour)c);
			return (Object)map[original];
		}

		static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
		{
			GameObject dst = new GameObject(src.name) { tag = src.tag, layer = src.layer };
			dst.activeSelf = src.activeSelf;
			map[src] = dst;
			map[src.transform] = dst.transform;
			dst.transform.lp = src.transform.lp;
			dst.transform.lr = src.transform.lr;
			dst.transform.ls = src.transform.ls;
			foreach (Component c in src.components)
			{
				if (c is Transform || c.destroyed) continue;
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				dst.Attach(n);
				map[c] = n;
			}
			foreach (Transform child in src.transform.children)
			{
				if (child.destroyed) continue;
				GameObject copy = CloneTree(child.go, map);
				copy.transform._parent = dst.transform;
				dst.transform.children.Add(copy.transform);
			}
			return dst;
		}

		static void CopyFields(Component src, Component dst, Dictionary<object, object> map)
		{
			for (Type t = src.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
			{
				bool engineType = t.Assembly == typeof(Object).Assembly;
				// For project scripts only public fields are copied, so private fields marked
				// SerializeField keep their defaults in the clone, unlike Unity. A public List<T>
				// field is also shared with the original, because only arrays are copied, whereas
				// Unity's serialization gives the clone its own list.
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (engineType || f.IsPublic) f.SetValue(dst, Remap(f.GetValue(src), map));
			}
		}

		static object Remap(object value, Dictionary<object, object> map)
		{
			object mapped;
			if (value is Object) return map.TryGetValue(value, out mapped) ? mapped : value;
			Array a = value as Array;
			if (a == null) return value;
			Array copy = (Array)a.Clone();
			if (a.Rank == 1 && !a.GetType().GetElementType().IsValueType)
				for (int i = 0; i < a.Length; i++) copy.SetValue(Remap(a.GetValue(i), map), i);
			return copy;
		}

		internal static void Destroy(Object obj, float t)
		{
			if (obj == null) return;
			GameObject g = obj as GameObject;
			if (g != null && g.asset) return;
			if (t <= 0)
			{
				if (g != null) foreach (GameObject d in g.Subtree()) d.dying = true;
				else obj.dying = true;
			}
			doomed.Add(new KeyValuePair<Object, float>(obj, time + t));
		}

		internal static void DestroyDue()
		{
			foreach (KeyValuePair<Object, float> d in doomed.ToArray())
			{
				if (d.Value > time + 1e-4f) continue;
				doomed.Remove(d);
				GameObject g = d.Key as GameObject;
				if (g != null) DestroyNow(g);
				else if (!d.Key.destroyed)
				{
					Component c = (Component)d.Key;
					if (c is MonoBehaviour && Runs((MonoBehaviour)c)) Call((MonoBehaviour)c, "OnDisable");
					c.destroyed = true;
					c.go.components.Remove(c);
				}
			}
		}

		/// <summary>
		/// Destroying here, for whole objects and, in DestroyDue, for single components, calls
		/// OnDisable but never OnDestroy; Unity also calls OnDestroy on each destroyed script.
		/// </summary>
		static void DestroyNow(GameObject g)
		{
			if (g.destroyed) return;
			List<GameObject> all = new List<GameObject>(g.Subtree());
			foreach (GameObject d in all)
				if (d.activeInHierarchy)
					foreach (Component c in d.components.ToArray())
						if (c is MonoBehaviour && !c.destroyed) Call((MonoBehaviour)c, "OnDisable");
			foreach (GameObject d in all)
			{
				d.destroyed = true;
				foreach (Component c in d.components) c.destroyed = true;
				objects.Remove(d);
			}
			if (!ReferenceEquals(g.transform._parent, null)) g.transform._parent.children.Remove(g.transform);
			behaviours.RemoveAll(b => b.destroyed);
		}
	}
}
