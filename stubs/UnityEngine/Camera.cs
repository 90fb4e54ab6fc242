// Stand-in for UnityEngine.Camera: a perspective projection from the camera's transform and fieldOfView.
namespace UnityEngine
{
	public enum RenderingPath { UsePlayerSettings, VertexLit, Forward, DeferredLighting }

	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public RenderingPath renderingPath = RenderingPath.Forward;

		// The enabled camera tagged MainCamera.
		public static Camera main
		{
			get
			{
				foreach (GameObject go in GameObject.FindGameObjectsWithTag("MainCamera"))
				{
					Camera c = go.GetComponent<Camera>();
					if (c != null && c.enabled) return c;
				}
				return null;
			}
		}

		/// <summary>
		/// This is always the whole screen's ratio, and private. Unity's aspect is public, settable
		/// and follows the camera's viewport rect.
		/// </summary>
		float aspect { get { return (float)Screen.width / Screen.height; } }
		float tanHalf { get { return Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); } }

		public Ray ViewportPointToRay(Vector3 v)
		{
			Vector3 local = new Vector3((v.x * 2f - 1f) * tanHalf * aspect, (v.y * 2f - 1f) * tanHalf, 1f);
			return new Ray(transform.position, transform.rotation * local);
		}
		public Ray ScreenPointToRay(Vector3 p) { return ViewportPointToRay(ScreenToViewportPoint(p)); }

		public Vector3 ScreenToViewportPoint(Vector3 p) { return new Vector3(p.x / Screen.width, p.y / Screen.height, p.z); }
		public Vector3 ViewportToScreenPoint(Vector3 v) { return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z); }

		public Vector3 WorldToViewportPoint(Vector3 w)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (w - transform.position);
			if (Mathf.Abs(local.z) < 1e-6f) local.z = 1e-6f;
			return new Vector3((local.x / local.z / (tanHalf * aspect) + 1f) * 0.5f, (local.y / local.z / tanHalf + 1f) * 0.5f, local.z);
		}
		public Vector3 WorldToScreenPoint(Vector3 w) { return ViewportToScreenPoint(WorldToViewportPoint(w)); }

		// The point at distance z in front of the camera under that screen point.
		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			Vector3 v = ScreenToViewportPoint(p);
			// There is no orthographic mode here: the projection is always perspective.
			Vector3 local = new Vector3((v.x * 2f - 1f) * tanHalf * aspect * p.z, (v.y * 2f - 1f) * tanHalf * p.z, p.z);
			return transform.position + transform.rotation * local;
		}
	}
}
