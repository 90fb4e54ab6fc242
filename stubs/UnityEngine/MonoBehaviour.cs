// Stand-in for UnityEngine.MonoBehaviour: coroutines and Invoke, run by the stand-in's player loop.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal readonly List<Invocation> invokes = new List<Invocation>();



		public Coroutine StartCoroutine(IEnumerator routine) { return StartCoroutine(routine, null); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value)
		{
			object r = PlayerLoop.Invoke(this, methodName, value, value != null);
			// A name that matches no method gives null here with no log; Unity logs that the
			// coroutine couldn't be started.
			return r is IEnumerator ? StartCoroutine((IEnumerator)r, methodName) : null;
		}

		Coroutine StartCoroutine(IEnumerator routine, string methodName)
		{
			if (!go.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine(this, routine, methodName);
			coroutines.Add(c);
			c.Step();
			return c;
		}

		public void StopCoroutine(string methodName)
		{
			foreach (Coroutine c in coroutines.ToArray())
				if (c.name == methodName) c.Stop();
		}
		public void StopAllCoroutines()
		{
			foreach (Coroutine c in coroutines.ToArray()) c.Stop();
		}

		public void Invoke(string methodName, float time) { invokes.Add(new Invocation(methodName, Time.time + time, -1f)); }
		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			invokes.Add(new Invocation(methodName, Time.time + time, repeatRate));
		}
		public void CancelInvoke() { invokes.Clear(); }
		public void CancelInvoke(string methodName) { invokes.RemoveAll(i => i.method == methodName); }
		public bool IsInvoking(string methodName) { return invokes.Exists(i => i.method == methodName); }

		internal void RunInvokes()
		{
			foreach (Invocation i in invokes.ToArray())
			{
				if (destroyed) return;
				if (Time.time < i.due || !invokes.Contains(i)) continue;
				if (i.rate < 0f) invokes.Remove(i);
				else i.due += Math.Max(i.rate, 0.0001f);
				// A name that matches no method is skipped here with no log; Unity logs that the
				// method couldn't be called.
				PlayerLoop.Call(this, i.method, null, false);
			}
		}

		internal sealed class Invocation
		{
			public readonly string method;
			public float due;
			public readonly float rate;

			public Invocation(string method, float due, float rate) { this.method = method; this.due = due; this.rate = rate; }
		}
	}
}
