// Stand-in for UnityEngine's animation: Animator and the legacy Animation keep what plays and their parameters (nothing moves); AnimationCurve is linear between its keys.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

	public class AnimationClip : Object
	{
		public float length = 1f;
	}

	public class AnimationState
	{
		public AnimationClip clip;
		public float time;
		public float speed = 1f;
		public WrapMode wrapMode = WrapMode.Default;
		internal bool playing;

		public float length { get { return clip != null ? clip.length : 1f; } }
	}

	// The legacy component: Play changes what plays; a state that doesn't loop stops at its length.
	public class Animation : Behaviour
	{
		public AnimationClip clip;
		readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();

		/// <summary>
		/// An unknown name makes a new state here, where Unity's indexer gives null.
		/// </summary>
		public AnimationState this[string name]
		{
			get
			{
				AnimationState s;
				if (!states.TryGetValue(name, out s))
				{
					s = new AnimationState();
					if (clip != null && clip.name == name) s.clip = clip;
					states[name] = s;
				}
				return s;
			}
		}

		public bool isPlaying
		{
			get
			{
				foreach (AnimationState s in states.Values)
					if (s.playing) return true;
				return false;
			}
		}
		public bool IsPlaying(string name)
		{
			AnimationState s;
			return states.TryGetValue(name, out s) && s.playing;
		}

		// Plays the default clip.
		public bool Play() { return clip != null && Play(clip.name); }
		/// <summary>
		/// Returns true even for a name with no clip; Unity's returns false when no such animation
		/// exists.
		/// </summary>
		public bool Play(string name)
		{
			foreach (AnimationState o in states.Values) o.playing = false;
			AnimationState s = this[name];
			s.time = 0f;
			s.playing = true;
			return true;
		}

		internal override void Tick()
		{
			foreach (AnimationState s in states.Values)
			{
				if (!s.playing) continue;
				s.time += Time.deltaTime * s.speed;
				if (s.time >= s.length && s.wrapMode != WrapMode.Loop && s.wrapMode != WrapMode.PingPong && s.wrapMode != WrapMode.ClampForever)
				{
					s.time = 0f;
					s.playing = false;
				}
			}
		}
	}

	public struct AnimatorStateInfo
	{
		internal string state;
		public bool IsName(string name) { return state == name; }
	}

	// The Mecanim component: its parameters and the state played on each layer read back.
	public class Animator : Behaviour
	{
		readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
		readonly Dictionary<int, string> playing = new Dictionary<int, string>();


		T Get<T>(string name)
		{
			object v;
			return parameters.TryGetValue(name, out v) && v is T ? (T)v : default(T);
		}

		public void SetBool(string name, bool value) { parameters[name] = value; }
		public bool GetBool(string name) { return Get<bool>(name); }
		public void SetFloat(string name, float value) { parameters[name] = value; }
		public float GetFloat(string name) { return Get<float>(name); }

		/// <summary>
		/// Ignored here; in Unity the weight blends the layer.
		/// </summary>
		public void SetLayerWeight(int layer, float weight) { }

		// Layer -1 means the base layer here.
		public void Play(string stateName) { Play(stateName, -1, float.NegativeInfinity); }
		public void Play(string stateName, int layer) { Play(stateName, layer, float.NegativeInfinity); }
		public void Play(string stateName, int layer, float normalizedTime) { playing[Math.Max(layer, 0)] = stateName; }

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer)
		{
			AnimatorStateInfo info = new AnimatorStateInfo();
			playing.TryGetValue(layer, out info.state);
			return info;
		}
	}

	public struct Keyframe
	{
		public float time, value;

		public Keyframe(float time, float value) { this.time = time; this.value = value; }
	}

	[Serializable]
	public class AnimationCurve
	{
		public Keyframe[] keys;

		public AnimationCurve(params Keyframe[] keys) { this.keys = keys ?? new Keyframe[0]; }

		// Linear between the keys, held flat before the first and after the last.
		public float Evaluate(float t)
		{
			if (keys == null || keys.Length == 0) return 0f;
			if (t <= keys[0].time) return keys[0].value;
			for (int i = 1; i < keys.Length; i++)
				if (t <= keys[i].time)
				{
					Keyframe a = keys[i - 1], b = keys[i];
					float span = b.time - a.time;
					return span <= 0f ? b.value : a.value + (b.value - a.value) * (t - a.time) / span;
				}
			return keys[keys.Length - 1].value;
		}
	}
}
