// Stand-in for UnityEngine.Coroutine and the yield instructions, stepped by the stand-in's player loop.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		readonly MonoBehaviour owner;
		internal readonly string name;
		internal bool done;
		internal bool atEndOfFrame;
		int resumeFrame;
		float resumeTime;
		Coroutine waitFor;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine, string name)
		{
			this.owner = owner;
			this.name = name;
			stack.Push(routine);
		}


		internal void Stop()
		{
			done = true;
			owner.coroutines.Remove(this);
		}

		internal bool Ready
		{
			get
			{
				return !done && !atEndOfFrame && Time.frameCount >= resumeFrame && Time.time >= resumeTime
					&& (waitFor == null || waitFor.done);
			}
		}

		// Runs the routine to its next yield and records what it waits for.
		internal void Step()
		{
			atEndOfFrame = false;
			waitFor = null;
			while (!done)
			{
				IEnumerator top = stack.Peek();
				bool moved;
				try { moved = top.MoveNext(); }
				catch (Exception e)
				{
					Debug.LogException(e);
					Stop();
					return;
				}
				if (done) return;
				if (!moved)
				{
					stack.Pop();
					if (stack.Count == 0) { Stop(); return; }
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator) { stack.Push((IEnumerator)y); continue; }
				if (y is Coroutine && ((Coroutine)y).done) continue;
				resumeFrame = Time.frameCount + 1;
				resumeTime = 0f;
				// Besides WaitForSeconds, WaitForEndOfFrame and a Coroutine, any yielded value,
				// null included, resumes next frame. Unity also waits on other objects, such as an
				// AsyncOperation, until they finish.
				if (y is WaitForSeconds) resumeTime = Time.time + ((WaitForSeconds)y).seconds;
				else if (y is WaitForEndOfFrame) { atEndOfFrame = true; resumeFrame = Time.frameCount; }
				else if (y is Coroutine) waitFor = (Coroutine)y;
				return;
			}
		}
	}
}
