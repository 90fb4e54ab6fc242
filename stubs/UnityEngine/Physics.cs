// Stand-in for UnityEngine's physics, plain: colliders are world axis-aligned boxes; raycasts find the nearest.
using System.Collections.Generic;

namespace UnityEngine
{
	public struct RaycastHit
	{
		public Vector3 point, normal;
		public float distance;
		public Collider collider;
		public Transform transform { get { return collider != null ? collider.transform : null; } }
		public Rigidbody rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }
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

	public static class Physics
	{
		static IEnumerable<Collider> Colliders()
		{
			foreach (GameObject go in PlayerLoop.SceneObjects())
				if (go.activeInHierarchy)
					foreach (Component c in go.components)
						if (c is Collider && ((Collider)c).enabled && !c.destroyed) yield return (Collider)c;
		}

		public static bool Raycast(Ray ray, out RaycastHit hit) { return Raycast(ray, out hit, Mathf.Infinity, -1); }
		public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance) { return Raycast(ray, out hit, maxDistance, -1); }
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
				hit.normal = -ray.direction;
			}
			return hit.collider != null;
		}

		internal static void Step(List<Component> live) { }
	}
}
