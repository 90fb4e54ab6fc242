// Stand-in for the InControl library's actions: a set of named actions, each bound to pad controls;
// Save() gives a string that Load() restores; ListenForBinding binds the next control pressed on the pad.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;

namespace InControl
{
	public class BindingSource
	{
		internal readonly InputControlType control;

		internal BindingSource(InputControlType control) { this.control = control; }

		// "RightBumper" reads "Right Bumper".
		public string Name
		{
			get { return System.Text.RegularExpressions.Regex.Replace(control.ToString(), "(?<=[a-z0-9])(?=[A-Z])", " "); }
		}
	}

	public class BindingListenOptions
	{
		public Action<PlayerAction, BindingSource> OnBindingAdded;
		public bool AllowDuplicateBindingsPerSet;
		public uint MaxAllowedBindings;
		public bool IncludeKeys = true;
	}

	public class PlayerAction
	{
		readonly List<BindingSource> bindings = new List<BindingSource>();
		internal readonly PlayerActionSet owner;
		public readonly string Name;

		internal PlayerAction(string name, PlayerActionSet owner)
		{
			Name = name;
			this.owner = owner;
		}

		public ReadOnlyCollection<BindingSource> Bindings { get { return bindings.AsReadOnly(); } }

		public void AddDefaultBinding(InputControlType control) { bindings.Add(new BindingSource(control)); }
		public void ListenForBinding() { owner.listening = this; }
		public void StopListeningForBinding() { if (owner.listening == this) owner.listening = null; }

		public bool WasPressed { get { return bindings.Exists(b => InputManager.ActiveDevice.GetControl(b.control).WasPressed); } }

		internal void Bind(InputControlType control)
		{
			BindingSource b = new BindingSource(control);
			uint max = owner.ListenOptions.MaxAllowedBindings;
			while (max > 0 && bindings.Count >= max) bindings.RemoveAt(0);
			bindings.Add(b);
			if (owner.ListenOptions.OnBindingAdded != null) owner.ListenOptions.OnBindingAdded(this, b);
		}

		internal void Clear() { bindings.Clear(); }
	}

	public abstract class PlayerActionSet
	{
		readonly List<PlayerAction> actions = new List<PlayerAction>();
		internal PlayerAction listening;
		public BindingListenOptions ListenOptions = new BindingListenOptions();

		protected PlayerActionSet() { InputManager.sets.Add(this); }

		protected PlayerAction CreatePlayerAction(string name)
		{
			PlayerAction a = new PlayerAction(name, this);
			actions.Add(a);
			return a;
		}

		public void Destroy() { InputManager.sets.Remove(this); }

		// "Fire=RightBumper;Melee=RightTrigger;..."
		public string Save()
		{
			List<string> parts = new List<string>();
			foreach (PlayerAction a in actions)
				foreach (BindingSource b in a.Bindings) parts.Add(a.Name + "=" + b.control);
			return string.Join(";", parts.ToArray());
		}

		public void Load(string data)
		{
			foreach (PlayerAction a in actions) a.Clear();
			foreach (string part in data.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
			{
				string[] kv = part.Split('=');
				PlayerAction a = actions.Find(x => x.Name == kv[0]);
				InputControlType t;
				if (a != null && kv.Length == 2 && Enum.TryParse(kv[1], out t)) a.AddDefaultBinding(t);
			}
		}

		internal void Heard(InputControlType control)
		{
			if (listening == null) return;
			// Listening isn't cleared after a bind and duplicates aren't checked, unlike
			// InControl, which stops listening once a binding is added and by default refuses one
			// already in the set.
			try { listening.Bind(control); }
			catch (Exception e) { Debug.LogException(e); }
		}
	}
}
