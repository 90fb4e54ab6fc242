// Scene "trav": the camera flythrough of MenuAutoTrav (key L in the older menu): its paths (start and end points,
// durations) and the black plane in front of the camera that fades between them. Nothing else is drawn here, so
// the host prints what the screen shows of it: where the camera is each second, its cuts, and the fades.
using System.Globalization;
using UnityEngine;

static class TravScene
{
	public static void Build()
	{
		GameObject cam = new GameObject("Main Camera", typeof(Camera));
		cam.tag = "MainCamera";
		GameObject plane = Placeholders.Part("BlackPlane", cam.transform);
		plane.transform.localPosition = Vector3.forward;
		plane.SetActive(false);

		MenuAutoTrav trav = new GameObject("Trav").AddComponent<MenuAutoTrav>();
		trav.blackPlane = plane;
		trav.paths = new[] {
			Path(1, new Vector3(-20, 15, -20), new Vector3(20, 15, -20), 6),
			Path(2, new Vector3(20, 25, 20), new Vector3(-20, 25, 20), 5),
		};
		cam.AddComponent<TravView>().blackPlane = plane;
	}

	static TravPath Path(int n, Vector3 start, Vector3 end, int duration)
	{
		TravPath p = new TravPath();
		p.start = new GameObject("Path" + n + "Start").transform;
		p.start.position = start;
		p.end = new GameObject("Path" + n + "End").transform;
		p.end.position = end;
		p.duration = duration;
		return p;
	}
}

// The host's view of the flythrough: the camera each second and at its cuts, the black plane's fades.
class TravView : MonoBehaviour
{
	public GameObject blackPlane;
	Vector3 last;
	float lastAlpha, nextSecond;
	string fade = "clear";

	void LateUpdate()
	{
		Vector3 p = transform.position;
		if (Time.time >= nextSecond || (p - last).magnitude > 2f)
		{
			Debug.Log((Time.time >= nextSecond ? "camera " : "camera cut to ") + Show(p));
			if (Time.time >= nextSecond) nextSecond = Mathf.Floor(Time.time) + 1f;
		}
		last = p;

		float a = blackPlane.activeInHierarchy ? blackPlane.renderer.material.color.a : 0f;
		string now = !blackPlane.activeInHierarchy ? "clear" : a >= 0.999f ? "black" : a > lastAlpha ? "fading to black" : a < lastAlpha ? "fading from black" : fade;
		if (now != fade) Debug.Log("screen " + now);
		fade = now;
		lastAlpha = a;
	}

	static string Show(Vector3 v) { return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1})", v.x, v.y, v.z); }
}
