// Stand-in for the iTween plug-in: tweens as components that run frame by frame over the stand-in's time.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour
{
	/// <summary>
	/// Only these ease names exist here, so Enum.Parse in Launch throws for any other iTween ease
	/// name, such as easeInQuad.
	/// </summary>
	public enum EaseType { easeInCubic, easeInOutSine, easeOutExpo, linear, easeOutBounce, easeOutBack, easeInOutElastic }
	public enum LoopType { none, loop, pingPong }

	Hashtable args;
	string type, method;
	float time, delay, elapsed;
	EaseType ease;
	LoopType loop;
	bool running, done, reverse, quiet;
	Vector3 a, b, last;
	Vector3[] path;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable h = new Hashtable();
		// A trailing unpaired item is dropped, and a repeated key keeps its last value; iTween
		// logs an error and returns null for an odd count.
		for (int i = 0; i + 1 < args.Length; i += 2) h[args[i]] = args[i + 1];
		return h;
	}

	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, "move", "to"); }
	public static void MoveBy(GameObject target, Hashtable args) { Launch(target, args, "move", "by"); }
	public static void RotateTo(GameObject target, Hashtable args) { Launch(target, args, "rotate", "to"); }
	public static void RotateBy(GameObject target, Hashtable args) { Launch(target, args, "rotate", "by"); }
	public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, args, "scale", "to"); }
	public static void ScaleBy(GameObject target, Hashtable args) { Launch(target, args, "scale", "by"); }
	public static void ValueTo(GameObject target, Hashtable args) { Launch(target, args, "value", "to"); }

	// Sets the given scale at once, then scales back to the current one.
	public static void ScaleFrom(GameObject target, Hashtable args)
	{
		Hashtable h = (Hashtable)args.Clone();
		h.Remove("x"); h.Remove("y"); h.Remove("z");
		h["scale"] = target.transform.localScale;
		target.transform.localScale = Axes(args, args.Contains("scale") ? (Vector3)args["scale"] : target.transform.localScale);
		Launch(target, h, "scale", "to");
	}

	// Fades the alpha of the renderer's material colour, on the children too unless "includechildren" is false.
	public static void FadeTo(GameObject target, Hashtable args)
	{
		foreach (GameObject g in Faded(target, args)) Launch(g, args, "color", "to").quiet = g != target;
	}

	// Sets the given alpha at once, then fades back to the current one.
	public static void FadeFrom(GameObject target, Hashtable args)
	{
		foreach (GameObject g in Faded(target, args))
		{
			Hashtable h = (Hashtable)args.Clone();
			h.Remove("a");
			h["alpha"] = Alpha(g);
			SetAlpha(g, F(args.Contains("alpha") ? args["alpha"] : args["a"]));
			Launch(g, h, "color", "to").quiet = g != target;
		}
	}

	public static void Stop(GameObject target)
	{
		foreach (iTween t in target.GetComponents<iTween>()) t.Dispose();
	}

	static iTween Launch(GameObject target, Hashtable args, string type, string method)
	{
		iTween t = target.AddComponent<iTween>();
		t.args = args;
		t.type = type;
		t.method = method;
		// A "speed" key is ignored here, where iTween would derive the duration from it.
		t.time = args.Contains("time") ? F(args["time"]) : 1f;
		t.delay = args.Contains("delay") ? F(args["delay"]) : 0f;
		object e = args["easetype"], l = args["looptype"];
		t.ease = e is string ? (EaseType)Enum.Parse(typeof(EaseType), (string)e, true) : e != null ? (EaseType)e : type == "color" ? EaseType.linear : EaseType.easeOutExpo;
		t.loop = l is string ? (LoopType)Enum.Parse(typeof(LoopType), (string)l, true) : l != null ? (LoopType)l : LoopType.none;
		return t;
	}

	void Update()
	{
		if (done) return;
		if (!running)
		{
			if ((delay -= Time.deltaTime) > 0f) return;
			Begin();
			if (done) return;
		}
		elapsed += Time.deltaTime;
		float p = time > 0f ? Mathf.Clamp01(elapsed / time) : 1f;
		Apply(Ease(ease, reverse ? 1f - p : p));
		if (p < 1f) return;
		if (loop == LoopType.none) Dispose();
		else
		{
			elapsed = 0f;
			if (loop == LoopType.pingPong) reverse = !reverse;
		}
		Send("oncomplete", args["oncompleteparams"]);
	}

	// Once the delay is over: replaces a running tween of the same kind (or yields to an identical one), reads the start values.
	void Begin()
	{
		running = true;
		foreach (iTween t in GetComponents<iTween>())
			if (t != this && t.running && !t.done && t.type == type && t.method == method && type != "value")
			{
				if (Same(t.args, args)) { Dispose(); return; }
				t.Dispose();
			}
		Transform tr = transform;
		switch (type + method)
		{
		case "moveto":
			// The "islocal" key is ignored, so the move is always in world space, where iTween
			// would use localPosition.
			a = tr.position;
			if (args.Contains("path")) path = Path(a, (Vector3[])args["path"]);
			else b = Axes(args, args.Contains("position") ? (Vector3)args["position"] : a);
			break;
		case "moveby":
		case "rotateby":
			b = Axes(args, args.Contains("amount") ? (Vector3)args["amount"] : Vector3.zero) * (type == "rotate" ? 360f : 1f);
			break;
		case "rotateto":
			a = tr.eulerAngles;
			b = Axes(args, args.Contains("rotation") ? (Vector3)args["rotation"] : a);
			b = a + new Vector3(Mathf.DeltaAngle(a.x, b.x), Mathf.DeltaAngle(a.y, b.y), Mathf.DeltaAngle(a.z, b.z));
			break;
		case "scaleto":
			a = tr.localScale;
			b = Axes(args, args.Contains("scale") ? (Vector3)args["scale"] : a);
			break;
		case "scaleby":
			a = tr.localScale;
			b = Vector3.Scale(a, Axes(args, args.Contains("amount") ? (Vector3)args["amount"] : Vector3.one));
			break;
		case "colorto":
			a.x = Alpha(gameObject);
			b.x = F(args.Contains("alpha") ? args["alpha"] : args["a"]);
			break;
		case "valueto":
			// Only numbers work here: a Vector3, Color or Rect from or to value, which iTween can
			// tween, makes Convert.ToSingle throw.
			a.x = F(args["from"]);
			b.x = F(args["to"]);
			break;
		}
	}

	void Apply(float e)
	{
		Transform tr = transform;
		Vector3 v = a + (b - a) * e;
		switch (type + method)
		{
		case "moveto":
			if (path == null) { tr.position = v; break; }
			tr.position = PathPoint(e);
			if (args.Contains("orienttopath") && (bool)args["orienttopath"]) tr.LookAt(PathPoint(Math.Min(1f, e + 0.05f)));
			break;
		case "moveby":
			tr.Translate(v - last, "world".Equals(args["space"]) ? Space.World : Space.Self);
			last = v;
			break;
		case "rotateby":
			tr.Rotate(v - last, "world".Equals(args["space"]) ? Space.World : Space.Self);
			last = v;
			break;
		case "rotateto": tr.eulerAngles = v; break;
		case "scaleto":
		case "scaleby": tr.localScale = v; break;
		case "colorto": SetAlpha(gameObject, v.x); break;
		case "valueto": Send("onupdate", v.x); break;
		}
	}

	// Sends a callback named by the "oncomplete"/"onupdate" key to its "...target" object (default: the tweened one).
	void Send(string key, object value)
	{
		string m = args[key] as string;
		if (m == null || quiet) return;
		GameObject to = args[key + "target"] as GameObject ?? gameObject;
		to.SendMessage(m, value, SendMessageOptions.DontRequireReceiver);
	}

	void Dispose()
	{
		done = true;
		running = false;
		Destroy(this);
	}

	static bool Same(Hashtable x, Hashtable y)
	{
		if (x.Count != y.Count) return false;
		foreach (DictionaryEntry d in x)
			if (!y.Contains(d.Key) || !Equals(d.Value, y[d.Key])) return false;
		return true;
	}

	static float F(object o) { return Convert.ToSingle(o); }

	static Vector3 Axes(Hashtable args, Vector3 v)
	{
		if (args.Contains("x")) v.x = F(args["x"]);
		if (args.Contains("y")) v.y = F(args["y"]);
		if (args.Contains("z")) v.z = F(args["z"]);
		return v;
	}

	// The path's nodes (from the current position if it isn't the first), with a control point at each end.
	static Vector3[] Path(Vector3 from, Vector3[] nodes)
	{
		List<Vector3> l = new List<Vector3>(nodes);
		if (l[0] != from) l.Insert(0, from);
		l.Insert(0, l[0] + (l[0] - l[1]));
		l.Add(l[l.Count - 1] + (l[l.Count - 1] - l[l.Count - 2]));
		return l.ToArray();
	}

	// A Catmull-Rom curve through the nodes, as iTween draws it.
	Vector3 PathPoint(float t)
	{
		int n = path.Length - 3;
		int i = Math.Max(0, Math.Min((int)Math.Floor(t * n), n - 1));
		float u = t * n - i;
		Vector3 p0 = path[i], p1 = path[i + 1], p2 = path[i + 2], p3 = path[i + 3];
		return 0.5f * ((-p0 + 3f * p1 - 3f * p2 + p3) * (u * u * u) + (2f * p0 - 5f * p1 + 4f * p2 - p3) * (u * u) + (-p0 + p2) * u + 2f * p1);
	}

	static List<GameObject> Faded(GameObject target, Hashtable args)
	{
		List<GameObject> l = new List<GameObject>();
		if (args.Contains("includechildren") && !(bool)args["includechildren"]) l.Add(target);
		else foreach (Transform t in target.GetComponentsInChildren<Transform>(true)) l.Add(t.gameObject);
		return l;
	}

	static Material Mat(GameObject g) { return g.renderer ? g.renderer.material : null; }

	static float Alpha(GameObject g)
	{
		Material m = Mat(g);
		return m != null ? m.color.a : 1f;
	}

	static void SetAlpha(GameObject g, float alpha)
	{
		Material m = Mat(g);
		if (m == null) return;
		Color c = m.color;
		c.a = alpha;
		m.color = c;
	}

	static float Ease(EaseType e, float t)
	{
		if (t <= 0f || t >= 1f) return t <= 0f ? 0f : 1f;
		switch (e)
		{
		case EaseType.easeInCubic: return t * t * t;
		case EaseType.easeInOutSine: return -0.5f * (Mathf.Cos(Mathf.PI * t) - 1f);
		case EaseType.easeOutExpo: return 1f - Mathf.Pow(2f, -10f * t);
		case EaseType.easeOutBack: t -= 1f; return t * t * (2.70158f * t + 1.70158f) + 1f;
		case EaseType.easeOutBounce:
			if (t < 1f / 2.75f) return 7.5625f * t * t;
			if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
			if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
			t -= 2.625f / 2.75f;
			return 7.5625f * t * t + 0.984375f;
		case EaseType.easeInOutElastic:
			float v = 2f * t - 1f, s = 0.5f * Mathf.Sin((v - 0.075f) * 2f * Mathf.PI / 0.3f);
			return v < 0f ? -Mathf.Pow(2f, 10f * v) * s : Mathf.Pow(2f, -10f * v) * s + 1f;
		default: return t;
		}
	}
}
