// Stand-in for UnityEngine's navigation, plain: the whole solid ground is walkable and flat (an agent stays at the
// height where it starts or is warped), a path is the straight line, an agent walks it at its speed.
namespace UnityEngine
{
	public enum NavMeshPathStatus { PathComplete = 0, PathPartial = 1, PathInvalid = 2 }

	public sealed class NavMeshPath
	{
		internal Vector3[] points = new Vector3[0];

		public Vector3[] corners { get { return (Vector3[])points.Clone(); } }
	}

	public struct NavMeshHit
	{
		public Vector3 position;
	}

	public static class NavMesh
	{
		// The mesh covers the solid ground: the nearest point is the one on the ground under (or over) the point
		// within maxDistance (the top of a solid box that isn't a character), else the point itself.
		public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
		{
			hit = new NavMeshHit();
			hit.position = sourcePosition;
			Ray down = new Ray(sourcePosition + Vector3.up * maxDistance, Vector3.down);
			float best = 2f * maxDistance;
			foreach (Collider c in Physics.Colliders())
			{
				float d;
				if (c.isTrigger || c is CharacterController || c.GetComponent<NavMeshAgent>() != null) continue;
				if (c.bounds.IntersectRay(down, out d) && d <= best)
				{
					best = d;
					hit.position = down.GetPoint(d);
				}
			}
			return true;
		}

		public static bool CalculatePath(Vector3 sourcePosition, Vector3 targetPosition, int areaMask, NavMeshPath path)
		{
			path.points = new Vector3[] { sourcePosition, targetPosition };
			return true;
		}
	}

	public class NavMeshAgent : Behaviour
	{
		public float speed = 3.5f;
		public float angularSpeed = 120f;
		public float stoppingDistance;
		public float radius = 0.5f;
		public float height = 2f;
		public float baseOffset;
		public bool updatePosition = true;
		public bool updateRotation = true;
		Vector3 target;
		bool moving, stopped;
		float? ground;

		public Vector3 velocity { get; private set; }
		public bool hasPath { get { return moving; } }
		public bool pathPending { get { return false; } }
		public NavMeshPathStatus pathStatus { get { return NavMeshPathStatus.PathComplete; } }
		public float remainingDistance { get { return moving ? Vector3.Distance(transform.position, target) : 0f; } }

		public Vector3 destination
		{
			get { return moving ? target : transform.position; }
			set { SetDestination(value); }
		}

		public Vector3 desiredVelocity
		{
			get { return moving && !stopped ? (target - transform.position).normalized * speed : Vector3.zero; }
		}

		public NavMeshPath path
		{
			get
			{
				NavMeshPath p = new NavMeshPath();
				if (moving) p.points = new Vector3[] { transform.position, target };
				return p;
			}
		}

		public bool SetDestination(Vector3 position)
		{
			target = position;
			moving = true;
			stopped = false;
			return true;
		}

		public bool SetPath(NavMeshPath p)
		{
			if (p.points.Length == 0) return false;
			return SetDestination(p.points[p.points.Length - 1]);
		}

		// Stops walking along the path; a new destination starts again.
		public void Stop() { Stop(false); }
		public void Stop(bool stopUpdates)
		{
			stopped = true;
			velocity = Vector3.zero;
		}

		public bool Warp(Vector3 position)
		{
			transform.position = position;
			ground = position.y;
			moving = false;
			velocity = Vector3.zero;
			return true;
		}

		// Each frame: a straight step toward the destination, stopping at stoppingDistance.
		internal override void Tick()
		{
			velocity = Vector3.zero;
			if (!updatePosition) return;
			if (ground == null) ground = transform.position.y;
			Vector3 from = transform.position;
			from.y = ground.Value;
			transform.position = from;
			if (!moving || stopped) return;
			Vector3 to = target - from;
			to.y = 0f;
			float left = to.magnitude - stoppingDistance;
			float step = speed * Time.deltaTime;
			if (left <= step)
			{
				if (left > 0f) transform.position = from + to.normalized * left;
				moving = false;
			}
			else transform.position = from + to.normalized * step;
			if (Time.deltaTime > 0f) velocity = (transform.position - from) / Time.deltaTime;
			if (updateRotation && to.sqrMagnitude > 1e-6f)
				transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(to), angularSpeed * Time.deltaTime);
		}
	}
}
