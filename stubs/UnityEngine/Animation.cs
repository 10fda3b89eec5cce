// Stand-in for UnityEngine.Animation, AnimationState and TrackedReference: a component holding
// named animation states (a clip nobody added exists on demand, 1 s long, as the art isn't here;
// numbered variants "name_N" exist only once played, so scripts counting them stop) that play,
// queue, stop and advance with time. No picture.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
	public enum AnimationBlendMode { Blend = 0, Additive = 1 }

	public partial class TrackedReference
	{
		public static implicit operator bool(TrackedReference exists) { return exists != null; }
	}

	public sealed partial class AnimationState : TrackedReference
	{
		public string name;
		public bool enabled;
		internal float time;
		public float length { get; internal set; } = 1;
		public float speed { get; set; } = 1;
		public float weight { get; set; }
		public int layer { get; set; }
		public WrapMode wrapMode { get; set; }
		public AnimationBlendMode blendMode { get; set; }
	}

	public sealed partial class Animation : Behaviour, System.Collections.IEnumerable
	{
		readonly List<AnimationState> states = new List<AnimationState>();
		public System.Collections.IEnumerator GetEnumerator() { return states.GetEnumerator(); }
		readonly Queue<string> queued = new Queue<string>();
		public WrapMode wrapMode { get; set; }

		public AnimationState this[string name] { get { return name == null ? null : State(name, !System.Text.RegularExpressions.Regex.IsMatch(name, "_[0-9]+$")); } }
		AnimationState State(string name, bool create)
		{
			AnimationState s = states.FirstOrDefault(a => a.name == name);
			if (s == null && create) states.Add(s = new AnimationState { name = name });
			return s;
		}

		public bool isPlaying { get { return states.Any(s => s.enabled); } }
		public bool IsPlaying(string name) { return this[name]?.enabled == true; }

		/// <summary>Plays the first clip (Unity's default clip).</summary>
		public bool Play() { return Play(states.Count > 0 ? states[0].name : ""); }
		public bool Play(string animation) { return Play(animation, PlayMode.StopSameLayer); }
		/// <summary>Stops the others (of its layer, or all); a state already playing goes on from where it is.</summary>
		public bool Play(string animation, PlayMode mode)
		{
			AnimationState s = State(animation, true);
			foreach (AnimationState o in states)
				if (o != s && (mode == PlayMode.StopAll || o.layer == s.layer)) StopState(o);
			s.enabled = true;
			s.weight = 1;
			return true;
		}
		/// <summary>Fading takes no time here: the same as Play.</summary>
		public void CrossFade(string animation) { Play(animation); }
		/// <summary>Plays once every playing state has stopped.</summary>
		public AnimationState PlayQueued(string animation)
		{
			if (isPlaying) queued.Enqueue(animation);
			else Play(animation);
			return State(animation, true);
		}
		public void Stop()
		{
			queued.Clear();
			foreach (AnimationState s in states) StopState(s);
		}
		static void StopState(AnimationState s) { s.enabled = false; s.time = 0; s.weight = 0; }

		void Advance(float dt)
		{
			foreach (AnimationState s in states.Where(a => a.enabled))
			{
				s.time += dt * s.speed;
				WrapMode mode = s.wrapMode == WrapMode.Default ? wrapMode : s.wrapMode;
				if ((mode == WrapMode.Default || mode == WrapMode.Once) && (s.time > s.length || s.time < 0)) StopState(s);
			}
			if (queued.Count > 0 && !isPlaying) Play(queued.Dequeue());
		}

		/// <summary>Once a frame, after Update: advances the states of every live, enabled Animation by Time.deltaTime.</summary>
		internal static void Step()
		{
			foreach (Animation a in FindObjectsOfType(typeof(Animation))) a.Advance(Time.deltaTime);
		}
	}
}
