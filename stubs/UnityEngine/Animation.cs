// Stand-in for Unity's legacy Animation: named states for the clips a prefab lists, each with a length; a
// playing state's time runs on game time scaled by its speed (UnityHost.Frame), and a state that does not
// loop stops at the end of its clip. CrossFade fades the others out over the fade length.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode { Default = 0, Once = 1, Loop = 2 }

	public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }

	public sealed class AnimationClip : Object
	{
		internal float m_length;
		internal WrapMode wrapMode;
	}

	public sealed class AnimationState
	{
		internal AnimationClip m_clip;
		internal bool m_enabled;
		internal float m_fadeOut = -1f;	// while fading out, the seconds left until the state stops

		public string name { get { return m_clip.name; } }
		public float length { get { return m_clip.m_length; } }
		public float speed = 1f;
		public float time;
		public WrapMode wrapMode;
	}

	public sealed class Animation : Behaviour, IEnumerable
	{
		internal List<AnimationState> m_states = new List<AnimationState>();
		List<string> m_queue = new List<string>();
		WrapMode m_wrapMode;
		internal bool m_playAutomatically;	// a prefab's default clip plays by itself, as in Unity

		public AnimationClip clip;
		public bool animatePhysics;

		public WrapMode wrapMode {
			get { return m_wrapMode; }
			set {
				m_wrapMode = value;
				foreach (AnimationState s in m_states)
					s.wrapMode = value;
			}
		}

		internal void addClip(AnimationClip c)
		{
			AnimationState s = new AnimationState();
			s.m_clip = c;
			s.wrapMode = c.wrapMode == WrapMode.Default ? m_wrapMode : c.wrapMode;
			m_states.Add(s);
		}

		public AnimationState this[string name] {
			get {
				foreach (AnimationState s in m_states)
					if (s.name == name)
						return s;
				return null;
			}
		}

		public bool isPlaying {
			get {
				foreach (AnimationState s in m_states)
					if (s.m_enabled)
						return true;
				return false;
			}
		}

		public bool IsPlaying(string name)
		{
			AnimationState s = this[name];
			return s != null && s.m_enabled;
		}

		void start(AnimationState s)
		{
			if (!s.m_enabled)
				s.time = 0f;
			s.m_enabled = true;
			s.m_fadeOut = -1f;
		}

		public bool Play(string animation)
		{
			AnimationState s = this[animation];
			if (s == null)
				return false;
			foreach (AnimationState o in m_states)
				if (o != s)
					o.m_enabled = false;
			start(s);
			return true;
		}

		public void CrossFade(string animation, float fadeLength)
		{
			AnimationState s = this[animation];
			if (s == null)
				return;
			foreach (AnimationState o in m_states)
				if (o != s && o.m_enabled && o.m_fadeOut < 0f)
					o.m_fadeOut = fadeLength;
			start(s);
		}

		public AnimationState CrossFadeQueued(string animation, float fadeLength, QueueMode queue)
		{
			if (queue == QueueMode.PlayNow || !isPlaying)
				CrossFade(animation, fadeLength);
			else
				m_queue.Add(animation);
			return this[animation];
		}

		public void Stop()
		{
			m_queue.Clear();
			foreach (AnimationState s in m_states) {
				s.m_enabled = false;
				s.time = 0f;
			}
		}

		public IEnumerator GetEnumerator() { return m_states.ToArray().GetEnumerator(); }

		internal void advance(float dt)
		{
			if (m_playAutomatically) {
				m_playAutomatically = false;
				Play(clip.name);
			}
			foreach (AnimationState s in m_states) {
				if (!s.m_enabled)
					continue;
				s.time += dt * s.speed;
				if (s.m_fadeOut >= 0f) {
					s.m_fadeOut -= dt;
					if (s.m_fadeOut <= 0f)
						s.m_enabled = false;
				}
				WrapMode w = s.wrapMode == WrapMode.Default ? m_wrapMode : s.wrapMode;
				if (s.time >= s.length && (w == WrapMode.Once || w == WrapMode.Default)) {
					s.m_enabled = false;
					s.time = 0f;
				}
			}
			if (m_queue.Count > 0 && !isPlaying) {
				string next = m_queue[0];
				m_queue.RemoveAt(0);
				CrossFade(next, 0f);
			}
		}

		internal override Component cloneComponent()
		{
			Animation c = (Animation)base.cloneComponent();
			c.m_states = new List<AnimationState>();
			c.m_queue = new List<string>();
			foreach (AnimationState s in m_states) {
				c.addClip(s.m_clip);
				c.m_states[c.m_states.Count - 1].speed = s.speed;
				c.m_states[c.m_states.Count - 1].wrapMode = s.wrapMode;
			}
			return c;
		}
	}

	// Stand-in for Unity's Animator: triggers are accepted; there is no state machine behind them.
	public sealed class Animator : Behaviour
	{
		public void SetTrigger(string name) { }
	}

	// Stand-in for Unity's ParticleSystem: the emission settings, kept; nothing is emitted.
	public sealed class ParticleSystem : Component
	{
		public int maxParticles;
		public float emissionRate;
	}
}
