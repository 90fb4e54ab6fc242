// Stand-in for UnityEngine's physics, plain: colliders are world axis-aligned boxes; raycasts find the nearest;
// rigidbodies move by their velocity and gravity and rest on the static boxes they fall onto; boxes that start to
// overlap get OnTriggerEnter or OnCollisionEnter.
using System;
using System.Collections.Generic;

namespace UnityEngine
{

	[Flags]
	public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }

	public struct RaycastHit
	{
		public Vector3 point, normal;
		public float distance;
		public Collider collider;
		public Transform transform { get { return collider != null ? collider.transform : null; } }
	}

	// The argument of OnCollisionEnter: the other collider.
	public class Collision
	{
		public Collider collider { get; internal set; }
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;

		internal override bool isEnabled { get { return enabled; } }
		public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }

		// The box in the object's own space, before its position and scale.
		internal virtual Bounds local { get { return new Bounds(Vector3.zero, Vector3.one); } }

		public Bounds bounds
		{
			get
			{
				Bounds b = local;
				Vector3 s = transform.lossyScale;
				Vector3 size = Vector3.Scale(b.size, new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z)));
				return new Bounds(transform.TransformPoint(b.center), size);
			}
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;
		internal override Bounds local { get { return new Bounds(center, size); } }
	}

	public class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
		internal override Bounds local { get { return new Bounds(center, Vector3.one * (radius * 2f)); } }
	}

	public class CapsuleCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
		public float height = 2f;
		// The axis of the capsule: 0 x, 1 y, 2 z.
		public int direction = 1;

		internal override Bounds local
		{
			get
			{
				Vector3 size = Vector3.one * (radius * 2f);
				size[direction] = Mathf.Max(height, radius * 2f);
				return new Bounds(center, size);
			}
		}
	}

	// A mesh collider is the box of its object's scale, as Renderer.bounds is.
	public class MeshCollider : Collider { }

	// A collider moved by Move: it stops on the solid boxes below it and against those it runs into.
	public class CharacterController : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
		public float height = 2f;

		public bool isGrounded { get; private set; }
		public Vector3 velocity { get; private set; }

		internal override Bounds local { get { return new Bounds(center, new Vector3(radius * 2f, Mathf.Max(height, radius * 2f), radius * 2f)); } }

		public CollisionFlags Move(Vector3 motion)
		{
			Vector3 start = transform.position;
			CollisionFlags flags = CollisionFlags.None;
			Vector3 side = new Vector3(motion.x, 0f, motion.z);
			bool stuck = Physics.Solid(this, bounds) != null;
			transform.position = start + side;
			// Any overlap undoes the whole sideways move here, while Unity's controller slides
			// along walls and climbs ledges up to its stepOffset.
			if (side != Vector3.zero && !stuck && Physics.Solid(this, bounds) != null)
			{
				transform.position = start;
				flags |= CollisionFlags.Sides;
			}
			Vector3 before = transform.position;
			float bottom = bounds.min.y;
			transform.position = before + new Vector3(0f, motion.y, 0f);
			Collider hit = Physics.Solid(this, bounds);
			if (hit != null && motion.y <= 0f && hit.bounds.max.y <= bottom + 0.01f)
			{
				transform.position += new Vector3(0f, hit.bounds.max.y - bounds.min.y, 0f);
				flags |= CollisionFlags.Below;
			}
			else if (hit != null && motion.y > 0f && !stuck)
			{
				transform.position = before;
				flags |= CollisionFlags.Above;
			}
			else if (hit == null && motion.y <= 0f)
			{
				Bounds probe = bounds;
				probe.center -= new Vector3(0f, 0.02f, 0f);
				if (Physics.Solid(this, probe) != null) flags |= CollisionFlags.Below;
			}
			isGrounded = (flags & CollisionFlags.Below) != 0;
			velocity = Time.deltaTime > 0f ? (transform.position - start) / Time.deltaTime : Vector3.zero;
			return flags;
		}
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public Vector3 angularVelocity;
		public bool isKinematic;
		public bool useGravity = true;
		public float mass = 1f;

		public void AddTorque(Vector3 torque)
		{
			if (isKinematic) return;
			angularVelocity = Vector3.ClampMagnitude(angularVelocity + torque / mass * Time.deltaTime, 7f);
		}
		public void AddForceAtPosition(Vector3 force, Vector3 position)
		{
			if (!isKinematic) velocity += force / mass * Time.deltaTime;
			AddTorque(Vector3.Cross(position - transform.position, force));
		}

		// One frame of motion: gravity, then velocity and spin; it comes to rest on the static solid boxes (no
		// rigidbody, no controller) that it falls onto.
		internal void Move()
		{
			if (isKinematic) return;
			float dt = Time.deltaTime;
			if (useGravity) velocity += Physics.gravity * dt;
			Collider own = GetComponent<Collider>();
			float bottom = own != null ? own.bounds.min.y : 0f;
			transform.position += velocity * dt;
			Collider ground = own != null && own.enabled && !own.isTrigger && velocity.y < 0f ? Physics.Solid(own, own.bounds) : null;
			if (ground != null && !(ground is CharacterController) && ground.attachedRigidbody == null && ground.bounds.max.y <= bottom + 0.01f)
			{
				transform.position += new Vector3(0f, ground.bounds.max.y - own.bounds.min.y, 0f);
				velocity = Vector3.zero;
				angularVelocity = Vector3.zero;
			}
			if (angularVelocity != Vector3.zero)
				transform.rotation = Quaternion.AngleAxis(angularVelocity.magnitude * dt * Mathf.Rad2Deg, angularVelocity) * transform.rotation;
		}
	}

	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);
		// The pairs that overlap, with whether each was a trigger: one that turns into a trigger (or back) meets again
		// what it overlaps, as Unity re-creates its shape.
		static HashSet<(Collider, bool, Collider, bool)> touching = new HashSet<(Collider, bool, Collider, bool)>();

		internal static IEnumerable<Collider> Colliders()
		{
			foreach (GameObject go in PlayerLoop.SceneObjects())
				if (go.activeInHierarchy)
					foreach (Component c in go.components)
						if (c is Collider && ((Collider)c).enabled && !c.destroyed) yield return (Collider)c;
		}

		public static bool Raycast(Ray ray, out RaycastHit hit) { return Raycast(ray, out hit, Mathf.Infinity, -1); }
		public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance, int layerMask)
		{
			hit = new RaycastHit();
			hit.distance = Mathf.Infinity;
			foreach (Collider c in Colliders())
			{
				float d;
				if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
				if (!c.bounds.IntersectRay(ray, out d) || d > maxDistance || d >= hit.distance) continue;
				hit.distance = d;
				hit.collider = c;
				hit.point = ray.GetPoint(d);
				// The normal is the reversed ray direction in this stub, not the hit face's normal
				// as in Unity.
				hit.normal = -ray.direction;
			}
			return hit.collider != null;
		}

		// A solid (not trigger) collider outside self's hierarchy whose box overlaps this box (touching is not overlapping); or null.
		internal static Collider Solid(Collider self, Bounds box)
		{
			foreach (Collider c in Colliders())
			{
				if (c.isTrigger || c.transform.IsChildOf(self.transform)) continue;
				Bounds b = c.bounds;
				Vector3 a0 = box.min, a1 = box.max, b0 = b.min, b1 = b.max;
				if (a0.x < b1.x && a1.x > b0.x && a0.y < b1.y && a1.y > b0.y && a0.z < b1.z && a1.z > b0.z) return c;
			}
			return null;
		}

		// Once a frame before Update: rigidbodies move, then pairs of boxes that start to overlap get their message.
		internal static void Step(List<Component> live)
		{
			foreach (Component c in live)
				if (c is Rigidbody && !c.destroyed && c.go.activeInHierarchy) ((Rigidbody)c).Move();
			List<Collider> colliders = new List<Collider>();
			foreach (Component c in live)
				if (c is Collider && !c.destroyed && c.isEnabled && c.go.activeInHierarchy) colliders.Add((Collider)c);
			Bounds[] boxes = colliders.ConvertAll(c => c.bounds).ToArray();
			HashSet<(Collider, bool, Collider, bool)> now = new HashSet<(Collider, bool, Collider, bool)>();
			List<KeyValuePair<Collider, Collider>> entered = new List<KeyValuePair<Collider, Collider>>();
			for (int i = 0; i < colliders.Count; i++)
				for (int j = i + 1; j < colliders.Count; j++)
				{
					Collider a = colliders[i], b = colliders[j];
					if (a.gameObject == b.gameObject || !boxes[i].Intersects(boxes[j])) continue;
					Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
					if (ra != null && ra == rb) continue;
					KeyValuePair<Collider, Collider> pair = new KeyValuePair<Collider, Collider>(a, b);
					now.Add((a, a.isTrigger, b, b.isTrigger));
					if (!touching.Contains((a, a.isTrigger, b, b.isTrigger))) entered.Add(pair);
				}
			touching = now;
			// Only Enter messages are sent here; Unity also sends Stay and Exit messages.
			foreach (KeyValuePair<Collider, Collider> pair in entered)
			{
				Collider a = pair.Key, b = pair.Value;
				if (a.destroyed || b.destroyed) continue;
				Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
				// Trigger messages go out here even when neither side has a rigidbody, which Unity
				// requires on one side.
				if (a.isTrigger || b.isTrigger)
				{
					Send(a, "OnTriggerEnter", b);
					Send(b, "OnTriggerEnter", a);
				}
				else if (ra != null || rb != null)
				{
					Collision ca = new Collision(), cb = new Collision();
					ca.collider = b;
					cb.collider = a;
					Send(a, "OnCollisionEnter", ca);
					Send(b, "OnCollisionEnter", cb);
				}
			}
		}

		// To the MonoBehaviours of the collider's object, and of its rigidbody's object if that is another one.
		static void Send(Collider to, string method, object arg)
		{
			if (to.destroyed) return;
			Rigidbody r = to.attachedRigidbody;
			Message(to.gameObject, method, arg);
			if (r != null && r.gameObject != to.gameObject) Message(r.gameObject, method, arg);
		}

		static void Message(GameObject go, string method, object arg)
		{
			foreach (Component c in go.components.ToArray())
				if (c is MonoBehaviour && c.awoken && go.activeInHierarchy) PlayerLoop.Call(c, method, arg, true);
		}

		internal static void Reset()
		{
			touching.Clear();
			gravity = new Vector3(0f, -9.81f, 0f);
		}
	}
}
