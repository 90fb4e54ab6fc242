// Stand-in for the Unity engine's player loop: scenes, the frame, the callbacks sent to MonoBehaviours.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class PlayerLoop
	{
		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly List<string> sceneOrder = new List<string>();
		static readonly List<KeyValuePair<Object, float>> doomed = new List<KeyValuePair<Object, float>>();
		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		// Components the game or a test adds whose Awake is deferred until they are all in place.
		static List<Component> pending;
		static readonly List<Action> endOfFrame = new List<Action>();
		static string nextScene;

		public static bool quit { get; internal set; }
		public static event Action<string> SceneLoaded;

		public static void RegisterScene(string name, Action builder)
		{
			if (!scenes.ContainsKey(name)) sceneOrder.Add(name);
			scenes[name] = builder;
		}
		internal static int SceneIndex(string name) { return sceneOrder.IndexOf(name); }

		internal static void Register(GameObject go) { objects.Add(go); }

		internal static IEnumerable<GameObject> SceneObjects()
		{
			foreach (GameObject go in objects.ToArray())
				if (!go.destroyed && !go.isPrefab) yield return go;
		}

		// Creates objects as a scene file would: their fields are set before Awake and OnEnable run.
		public static void Build(Action create)
		{
			bool outer = pending == null;
			if (outer) pending = new List<Component>();
			try { create(); }
			finally
			{
				if (outer)
				{
					List<Component> added = pending;
					pending = null;
					foreach (Component c in added)
						if (!c.destroyed && c.go.activeInHierarchy) Activate(c);
				}
			}
		}

		internal static void Added(Component c)
		{
			if (pending != null) pending.Add(c);
			else if (c.go.activeInHierarchy) Activate(c);
		}

		internal static void Activate(Component c)
		{
			if (pending != null && pending.Contains(c)) return;
			if (!c.awoken)
			{
				c.awoken = true;
				if (c is MonoBehaviour) Call(c, "Awake", null, false);
			}
			if (c.isEnabled && !c.destroyed && c.go.activeInHierarchy && c is MonoBehaviour) Call(c, "OnEnable", null, false);
		}

		internal static void Deactivate(Component c, bool objectOff)
		{
			if (!c.awoken) return;
			if (c.isEnabled && c is MonoBehaviour) Call(c, "OnDisable", null, false);
			if (objectOff && c is MonoBehaviour) ((MonoBehaviour)c).StopAllCoroutines();
		}

		static MethodInfo Find(Type t, string method, int argCount)
		{
			string key = t.FullName + "." + method + "/" + argCount;
			MethodInfo m;
			if (methods.TryGetValue(key, out m)) return m;
			for (Type k = t; k != null && k != typeof(MonoBehaviour) && m == null; k = k.BaseType)
				foreach (MethodInfo mi in k.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (mi.Name == method && mi.GetParameters().Length == argCount) { m = mi; break; }
			methods[key] = m;
			return m;
		}


		// Calls a method named by a string, whatever its visibility, as Unity does; logs what it throws.
		internal static object Invoke(Component c, string method, object arg, bool hasArg)
		{
			MethodInfo m = hasArg ? Find(c.GetType(), method, 1) ?? Find(c.GetType(), method, 0) : Find(c.GetType(), method, 0) ?? Find(c.GetType(), method, 1);
			if (m == null) return null;
			object[] args = m.GetParameters().Length == 0 ? null : new object[] { Convert(arg, m.GetParameters()[0].ParameterType) };
			try { return m.Invoke(c, args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
			return null;
		}

		static object Convert(object arg, Type t)
		{
			if (arg == null || t.IsInstanceOfType(arg)) return arg ?? (t.IsValueType ? Activator.CreateInstance(t) : null);
			if (t.IsEnum) return Enum.ToObject(t, arg);
			try { return System.Convert.ChangeType(arg, t); } catch (Exception) { return arg; }
		}

		internal static bool Call(Component c, string method, object arg, bool hasArg)
		{
			if (c.destroyed) return false;
			if (Find(c.GetType(), method, hasArg ? 1 : 0) == null && Find(c.GetType(), method, hasArg ? 0 : 1) == null) return false;
			object r = Invoke(c, method, arg, hasArg);
			if (r is IEnumerator && c is MonoBehaviour && !c.destroyed) ((MonoBehaviour)c).StartCoroutine((IEnumerator)r);
			return true;
		}

		static List<Component> Live()
		{
			List<Component> l = new List<Component>();
			foreach (GameObject go in SceneObjects())
				if (go.activeInHierarchy)
					foreach (Component c in go.components)
						if (!c.destroyed && c.awoken) l.Add(c);
			return l;
		}

		static void Each(List<Component> live, string method)
		{
			foreach (Component c in live)
				if (c is MonoBehaviour && c.isEnabled && c.started && !c.destroyed && c.go.activeInHierarchy)
				{
					if (method == "OnGUI") GUI.changed = false;
					Call(c, method, null, false);
				}
		}

		// One frame: Start, physics, Update, Invoke, coroutines, LateUpdate, OnGUI, end of frame, destroys, scene load.
		public static void Frame()
		{
			Time.Advance();
			List<Component> live = Live();
			foreach (Component c in live)
				if (c is MonoBehaviour && !c.started && c.isEnabled && !c.destroyed && c.go.activeInHierarchy)
				{
					c.started = true;
					Call(c, "Start", null, false);
				}
			live = Live();
			// FixedUpdate runs once each frame here, whatever the frame's length. Unity runs it
			// zero or more times a frame, one for each fixed timestep that has elapsed.
			Each(live, "FixedUpdate");
			Physics.Step(live);
			Each(live, "Update");
			foreach (Component c in live)
				if (!c.destroyed && c.isEnabled && c.go.activeInHierarchy) c.Tick();
			foreach (Component c in live)
				if (c is MonoBehaviour && !c.destroyed) ((MonoBehaviour)c).RunInvokes();
			RunCoroutines(live, false);
			Each(live, "LateUpdate");
			// OnGUI is called once a frame here, with no event. Unity calls it once for each GUI
			// event, so several times a frame, at least for layout and repaint.
			Each(live, "OnGUI");
			RunCoroutines(live, true);
			RunEndOfFrame();
			DestroyDue();
			Input.EndFrame();
			if (nextScene != null)
			{
				string s = nextScene;
				nextScene = null;
				LoadScene(s);
			}
		}

		static void RunCoroutines(List<Component> live, bool endOfFrame)
		{
			foreach (Component c in live)
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || mb.destroyed || !mb.go.activeInHierarchy) continue;
				foreach (Coroutine co in mb.coroutines.ToArray())
					if (endOfFrame ? co.atEndOfFrame && !co.done : co.Ready) co.Step();
			}
		}

		// Engine work queued for the end of this frame (network events).
		internal static void AtEndOfFrame(Action a) { endOfFrame.Add(a); }

		static void RunEndOfFrame()
		{
			Action[] due = endOfFrame.ToArray();
			endOfFrame.Clear();
			foreach (Action a in due) a();
		}

		internal static void RequestLoad(string name) { nextScene = name; }

		// Loads a scene at once: what isn't kept is destroyed, the scene's builder runs, OnLevelWasLoaded is sent.
		public static void LoadScene(string name)
		{
			foreach (GameObject go in objects.ToArray())
				if (!go.destroyed && !go.isPrefab && go.transform.parent == null && !go.dontDestroy) DestroyNow(go);
			foreach (GameObject go in objects.ToArray())
				if (go.isPrefab && !go.dontDestroy) DestroyNow(go);
			if (SceneLoaded != null) SceneLoaded(name);
			Action builder;
			// An unknown name is found only after the old scene's objects are destroyed and
			// SceneLoaded has been raised, so the world is left empty. Unity refuses such a load
			// with an error and keeps the current scene.
			if (!scenes.TryGetValue(name, out builder))
			{
				Debug.LogError("Level '" + name + "' couldn't be loaded: the host has no builder for this scene");
				return;
			}
			Build(builder);
			foreach (Component c in Live())
				if (c is MonoBehaviour && c.isEnabled) Call(c, "OnLevelWasLoaded", SceneIndex(name), true);
		}

		internal static void ScheduleDestroy(Object o, float t) { doomed.Add(new KeyValuePair<Object, float>(o, Time.time + t)); }

		static void DestroyDue()
		{
			foreach (KeyValuePair<Object, float> d in doomed.ToArray())
				if (d.Value <= Time.time)
				{
					doomed.Remove(d);
					DestroyNow(d.Key);
				}
		}

		internal static void DestroyNow(Object o)
		{
			if (o.destroyed) return;
			GameObject go = o as GameObject;
			if (go != null)
			{
				foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
				bool wasActive = go.activeInHierarchy;
				Component[] parts = go.components.ToArray();
				foreach (Component c in parts) Notify(c, wasActive);
				foreach (Component c in parts) Finish(c);
				go.destroyed = true;
				if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
				objects.Remove(go);
				return;
			}
			Component comp = (Component)o;
			if (comp is Transform) { DestroyNow(comp.go); return; }
			Remove(comp, comp.go.activeInHierarchy);
			comp.go.components.Remove(comp);
		}

		// OnDisable and OnDestroy: while an object's parts hear them, its other parts are still there.
		static void Notify(Component c, bool wasActive)
		{
			if (c.destroyed) return;
			if (wasActive) Deactivate(c, true);
			if (c.awoken && c is MonoBehaviour) Call(c, "OnDestroy", null, false);
		}

		static void Remove(Component c, bool wasActive)
		{
			if (c.destroyed) return;
			Notify(c, wasActive);
			Finish(c);
		}

		static void Finish(Component c)
		{
			c.destroyed = true;
			if (c is MonoBehaviour) { ((MonoBehaviour)c).StopAllCoroutines(); ((MonoBehaviour)c).CancelInvoke(); }
		}

		// Empties the world and the clock, and puts the screen and the sound back: each run starts from nothing.
		public static void Reset()
		{
			Screen.SetResolution(1280, 720, true);
			QualitySettings.SetQualityLevel(0);
			QualitySettings.vSyncCount = 0;
			AudioListener.volume = 1f;
			foreach (GameObject go in objects.ToArray()) DestroyNow(go);
			objects.Clear();
			doomed.Clear();
			endOfFrame.Clear();
			Network.Reset();
			Physics.Reset();
			nextScene = null;
			quit = false;
			Time.Reset();
			Random.seed = 1;
			Input.Reset();
		}
	}
}
