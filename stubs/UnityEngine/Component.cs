// Stand-in for UnityEngine.Component and Behaviour: the parts of a GameObject, the Unity 4 shortcuts.
using System;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject go;
		internal bool awoken, started;

		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.transform; } }
		public override string name { get { return go.name; } set { go.name = value; } }
		public string tag { get { return go.tag; } set { go.tag = value; } }
		// Unity 4's obsolete shortcut for its GameObject's active state.
		public bool active { get { return go.active; } set { go.active = value; } }

		public T GetComponent<T>() { return go.GetComponent<T>(); }
		public T[] GetComponents<T>() { return go.GetComponents<T>(); }
		public T[] GetComponentsInChildren<T>() { return go.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return go.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInParent<T>() { return go.GetComponentInParent<T>(); }


		public Renderer renderer { get { return go.renderer; } }
		public AudioSource audio { get { return go.audio; } }
		public Light light { get { return go.light; } }
		public Camera camera { get { return go.camera; } }
		public NetworkView networkView { get { return go.networkView; } }
		public Animation animation { get { return go.animation; } }
		public Collider collider { get { return go.collider; } }
		public Rigidbody rigidbody { get { return go.rigidbody; } }

		// The engine's own work for this part, once a frame while its object is active (movement, playback).
		internal virtual void Tick() { }
		internal virtual bool isEnabled { get { return true; } }
	}

	public class Behaviour : Component
	{
		bool on = true;

		public bool enabled
		{
			get { return on; }
			set
			{
				if (on == value) return;
				on = value;
				if (go != null && go.activeInHierarchy)
				{
					if (value) PlayerLoop.Activate(this);
					else PlayerLoop.Deactivate(this, false);
				}
			}
		}
		internal override bool isEnabled { get { return on; } }
	}
}
