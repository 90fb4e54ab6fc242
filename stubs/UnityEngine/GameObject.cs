// Stand-in for UnityEngine.GameObject: components, hierarchy activity, tags, layers, Find, messages.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool selfActive = true;
		internal bool prefab;
		internal bool dontDestroy;
		/// <summary>
		/// Any string is accepted here, while Unity throws when a tag not defined in the tag
		/// manager is set.
		/// </summary>
		public string tag = "Untagged";
		/// <summary>
		/// Any int is kept, while Unity accepts only layers 0 to 31.
		/// </summary>
		public int layer;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name, params Type[] types)
		{
			this.name = name;
			PlayerLoop.Register(this);
			AddComponent(typeof(Transform));
			foreach (Type t in types) AddComponent(t);
		}

		public GameObject gameObject { get { return this; } }
		public Transform transform { get { return (Transform)components[0]; } }

		// A prefab is a template outside the scene: no callbacks, not found; its copies are (host and tests mark them).
		public bool isPrefab
		{
			get { return transform.root.gameObject.prefab; }
			set { prefab = value; }
		}

		public bool activeSelf { get { return selfActive; } }
		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
					if (!t.gameObject.selfActive) return false;
				return !destroyed && !isPrefab;
			}
		}
		public bool active { get { return activeInHierarchy; } set { SetActive(value); } }

		public void SetActive(bool value)
		{
			if (selfActive == value) return;
			List<GameObject> tree = new List<GameObject>();
			Collect(tree);
			bool[] before = tree.ConvertAll(g => g.activeInHierarchy).ToArray();
			selfActive = value;
			for (int i = 0; i < tree.Count; i++)
			{
				bool now = tree[i].activeInHierarchy;
				if (now == before[i]) continue;
				foreach (Component c in tree[i].components.ToArray())
				{
					if (now) PlayerLoop.Activate(c);
					else PlayerLoop.Deactivate(c, true);
				}
			}
		}

		internal void Collect(List<GameObject> into)
		{
			into.Add(this);
			foreach (Transform c in transform.children) c.gameObject.Collect(into);
		}


		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type t)
		{
			Component c = (Component)Activator.CreateInstance(t, true);
			Cloner.Defaults(c);
			c.go = this;
			components.Add(c);
			PlayerLoop.Added(c);
			return c;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(Type t)
		{
			foreach (Component c in components)
				if (t.IsInstanceOfType(c) && !c.destroyed) return c;
			return null;
		}
		public T[] GetComponents<T>()
		{
			List<T> l = new List<T>();
			foreach (Component c in components)
				if (c is T && !c.destroyed) l.Add((T)(object)c);
			return l.ToArray();
		}
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<GameObject> tree = new List<GameObject>();
			Collect(tree);
			List<T> l = new List<T>();
			foreach (GameObject g in tree)
				if (includeInactive || g.activeInHierarchy || g.isPrefab)
					l.AddRange(g.GetComponents<T>());
			return l.ToArray();
		}
		public T GetComponentInParent<T>()
		{
			for (Transform t = transform; t != null; t = t.parent)
			{
				T c = t.gameObject.GetComponent<T>();
				if (c != null) return c;
			}
			return default(T);
		}

		public static GameObject Find(string name)
		{
			foreach (GameObject go in PlayerLoop.SceneObjects())
				if (go.activeInHierarchy && go.MatchesPath(name)) return go;
			return null;
		}

		bool MatchesPath(string path)
		{
			if (path.StartsWith("/")) return transform.parent == null && MatchesPath(path.Substring(1));
			int slash = path.LastIndexOf('/');
			if (slash < 0) return name == path;
			return name == path.Substring(slash + 1) && transform.parent != null
				&& transform.parent.gameObject.MatchesPath(path.Substring(0, slash));
		}

		/// <summary>
		/// A tag that no object uses gives an empty array here, while Unity throws for a tag that
		/// is not defined.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			List<GameObject> l = new List<GameObject>();
			foreach (GameObject go in PlayerLoop.SceneObjects())
				if (go.activeInHierarchy && go.tag == tag) l.Add(go);
			return l.ToArray();
		}

		public void SendMessage(string method) { SendMessage(method, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string method, object value, SendMessageOptions options)
		{
			bool received = false;
			foreach (Component c in components.ToArray())
				if (c is MonoBehaviour && activeInHierarchy)
					received |= PlayerLoop.Call(c, method, value, value != null);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + method + " has no receiver!");
		}

		// Poses the object as the clip at that time: the stand-in's clips have no curves, so nothing moves.
		public void SampleAnimation(AnimationClip clip, float time) { }

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Light light { get { return GetComponent<Light>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public NetworkView networkView { get { return GetComponent<NetworkView>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
	}
}
