// Stand-in for UnityEngine's physics: axis-aligned box colliders, rigidbodies, raycasts, sphere checks and contact messages.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ForceMode { Force, VelocityChange }

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }

		internal virtual void Bounds(out Vector3 min, out Vector3 max) { min = max = transform.position; }

		internal Vector3 ClosestPoint(Vector3 position)
		{
			Vector3 min, max;
			Bounds(out min, out max);
			return new Vector3(Mathf.Clamp(position.x, min.x, max.x), Mathf.Clamp(position.y, min.y, max.y), Mathf.Clamp(position.z, min.z, max.z));
		}

		internal Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; !ReferenceEquals(t, null); t = t._parent)
				{
					Rigidbody rb = t.go.GetComponent<Rigidbody>();
					if (rb != null) return rb;
				}
				return null;
			}
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;

		internal override void Bounds(out Vector3 min, out Vector3 max)
		{
			Vector3 c = transform.TransformPoint(center);
			Vector3 s = Vector3.Scale(size, transform.lossyScale);
			Vector3 half = new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)) * 0.5f;
			min = c - half;
			max = c + half;
		}
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity { get; set; }
		public float mass { get; set; } = 1;
		public float drag { get; set; }
		public bool useGravity { get; set; } = true;
		internal Vector3 force;

		public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }

		public void AddForce(Vector3 force, ForceMode mode)
		{
			if (mode == ForceMode.VelocityChange) velocity = velocity + force;
			else this.force = this.force + force;
		}

		/// <summary>
		/// The position is ignored in this stub, so no torque results, unlike Unity, which also
		/// applies torque when the position is off the centre of mass.
		/// </summary>
		public void AddForceAtPosition(Vector3 force, Vector3 position) { AddForce(force); }

		public Vector3 ClosestPointOnBounds(Vector3 position)
		{
			Collider c = GetComponent<Collider>();
			return c == null ? transform.position : c.ClosestPoint(position);
		}
	}

	public struct ContactPoint
	{
		internal Vector3 _point;
		public Vector3 point { get { return _point; } }
	}

	public class Collision
	{
		internal Collider _collider;
		internal Rigidbody _rigidbody;
		internal ContactPoint[] _contacts;
		public Rigidbody rigidbody { get { return _rigidbody; } }
		public Transform transform { get { return _rigidbody != null ? _rigidbody.transform : _collider.transform; } }
		public ContactPoint[] contacts { get { return _contacts; } }
	}

	public struct RaycastHit
	{
		internal Transform _transform;
		internal Vector3 _point;
		internal float _distance;
		public Transform transform { get { return _transform; } }
		public Vector3 point { get { return _point; } }
		public float distance { get { return _distance; } }
	}

	public static class Physics
	{
		internal static readonly Vector3 gravity = new Vector3(0, -9.81f, 0);
		internal static readonly HashSet<int> ignored = new HashSet<int>();
		static Dictionary<long, bool> _touching = new Dictionary<long, bool>();
		static readonly Dictionary<object, int> _ids = new Dictionary<object, int>(ReferenceEqualityComparer.Instance);

		internal static List<Collider> Colliders()
		{
			List<Collider> list = new List<Collider>();
			foreach (GameObject g in Engine.objects)
				if (g.live && g.activeInHierarchy)
					foreach (Component c in g.components)
						if (c is Collider && ((Collider)c).enabled && !c.destroyed) list.Add((Collider)c);
			return list;
		}

		public static bool Raycast(Ray ray, float distance, int layerMask)
		{
			RaycastHit hit;
			return Raycast(ray, out hit, distance, layerMask);
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
		{
			return Raycast(ray.origin, ray.direction, out hitInfo, distance, layerMask);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask)
		{
			hitInfo = new RaycastHit();
			direction.Normalize();
			float best = float.MaxValue;
			foreach (Collider c in Colliders())
			{
				if ((layerMask & (1 << c.go.layer)) == 0) continue;
				Vector3 min, max;
				c.Bounds(out min, out max);
				float near = 0, far = distance;
				// A ray that starts inside a box hits it at distance 0 here, unlike Unity, whose
				// raycasts do not detect a collider that contains the origin.
				if (!Slab(origin.x, direction.x, min.x, max.x, ref near, ref far) || !Slab(origin.y, direction.y, min.y, max.y, ref near, ref far)
					|| !Slab(origin.z, direction.z, min.z, max.z, ref near, ref far)) continue;
				if (near < best)
				{
					best = near;
					hitInfo._transform = c.transform;
					hitInfo._distance = near;
					hitInfo._point = origin + direction * near;
				}
			}
			return best != float.MaxValue;
		}

		static bool Slab(float o, float d, float min, float max, ref float near, ref float far)
		{
			if (Math.Abs(d) < 1e-9f) return o >= min && o <= max;
			float t1 = (min - o) / d, t2 = (max - o) / d;
			if (t1 > t2) { float s = t1; t1 = t2; t2 = s; }
			near = Math.Max(near, t1);
			far = Math.Min(far, t2);
			return near <= far;
		}

		public static bool CheckSphere(Vector3 position, float radius) { return OverlapSphere(position, radius).Length > 0; }

		public static Collider[] OverlapSphere(Vector3 position, float radius)
		{
			List<Collider> hits = new List<Collider>();
			foreach (Collider c in Colliders())
				if ((c.ClosestPoint(position) - position).sqrMagnitude <= radius * radius) hits.Add(c);
			return hits.ToArray();
		}

		static int Id(object o)
		{
			int id;
			if (!_ids.TryGetValue(o, out id)) _ids[o] = id = _ids.Count + 1;
			return id;
		}

		/// <summary>Moves the rigidbodies, then sends trigger and collision messages for the overlapping pairs.</summary>
		internal static void Step(float dt)
		{
			foreach (GameObject g in Engine.objects.ToArray())
			{
				if (!g.live || !g.activeInHierarchy) continue;
				Rigidbody rb = g.GetComponent<Rigidbody>();
				if (rb == null) continue;
				Vector3 v = rb.velocity + rb.force * (dt / rb.mass);
				if (rb.useGravity) v = v + gravity * dt;
				rb.velocity = v * Mathf.Clamp01(1 - rb.drag * dt);
				rb.force = Vector3.zero;
				g.transform.position = g.transform.position + rb.velocity * dt;
			}
			List<Collider> all = Colliders();
			all.RemoveAll(c => c.go.dying);
			var touching = new Dictionary<long, bool>();
			for (int i = 0; i < all.Count; i++)
			{
				Collider a = all[i];
				Vector3 amin, amax;
				a.Bounds(out amin, out amax);
				Rigidbody ra = a.attachedRigidbody;
				for (int j = i + 1; j < all.Count; j++)
				{
					Collider b = all[j];
					Rigidbody rbb = b.attachedRigidbody;
					if ((ra == null && rbb == null) || (ra != null && ReferenceEquals(ra, rbb))) continue;
					if (ignored.Contains(a.go.layer * 32 + b.go.layer)) continue;
					Vector3 bmin, bmax;
					b.Bounds(out bmin, out bmax);
					if (amax.x < bmin.x || bmax.x < amin.x || amax.y < bmin.y || bmax.y < amin.y || amax.z < bmin.z || bmax.z < amin.z) continue;
					long key = (long)Id(a) << 32 | (uint)Id(b);
					touching[key] = true;
					bool stay = _touching.ContainsKey(key);
					Vector3 point = (new Vector3(Math.Max(amin.x, bmin.x), Math.Max(amin.y, bmin.y), Math.Max(amin.z, bmin.z))
						+ new Vector3(Math.Min(amax.x, bmax.x), Math.Min(amax.y, bmax.y), Math.Min(amax.z, bmax.z))) * 0.5f;
					bool trigger = a.isTrigger || b.isTrigger;
					// Bodies pass through each other here, since Step only moves them and sends
					// messages, and no Exit message is sent when a pair parts, unlike Unity, which
					// pushes solid colliders of moving rigidbodies apart and sends OnTriggerExit
					// and OnCollisionExit.
					Contact(a, ra, b, rbb, trigger, stay, point);
					Contact(b, rbb, a, ra, trigger, stay, point);
				}
			}
			_touching = touching;
		}

		static void Contact(Collider self, Rigidbody selfBody, Collider other, Rigidbody otherBody, bool trigger, bool stay, Vector3 point)
		{
			string kind = trigger ? "OnTrigger" : "OnCollision";
			object arg = other;
			if (!trigger)
				arg = new Collision { _collider = other, _rigidbody = otherBody, _contacts = new[] { new ContactPoint { _point = point } } };
			// Enter on the first frame of the contact, Stay on that frame and every later one.
			foreach (string message in stay ? new[] { kind + "Stay" } : new[] { kind + "Enter", kind + "Stay" })
			{
				Engine.Send(self.go, message, arg);
				if (selfBody != null && !ReferenceEquals(selfBody.go, self.go)) Engine.Send(selfBody.go, message, arg);
			}
		}

		internal static void Clear() { _touching.Clear(); _ids.Clear(); }
	}
}
