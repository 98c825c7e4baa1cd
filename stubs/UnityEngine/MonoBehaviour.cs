// Stand-in for Unity's MonoBehaviour and coroutines: the life-cycle messages are found by name and sent by
// UnityHost; StartCoroutine runs an IEnumerator up to its first yield, UnityHost resumes it each frame
// (after WaitForSeconds, once that much game time has passed).
using System.Collections;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool m_started;

		public bool useGUILayout;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			Coroutine co = new Coroutine(this, routine);
			UnityHost.s_coroutines.Add(co);
			UnityHost.step(co);
			return co;
		}

		public void StopAllCoroutines()
		{
			foreach (Coroutine co in UnityHost.s_coroutines)
				if (co.m_owner == this)
					co.m_done = true;
		}

		internal override Component cloneComponent()
		{
			MonoBehaviour c = (MonoBehaviour)base.cloneComponent();
			c.m_started = false;
			return c;
		}
	}

	public sealed class Coroutine
	{
		internal MonoBehaviour m_owner;
		internal IEnumerator m_routine;
		internal bool m_done;
		internal int m_frame;			// the frame of the last yield: the routine resumes in a later frame
		internal float m_resumeTime;	// WaitForSeconds: resume once game time reaches this

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			m_owner = owner;
			m_routine = routine;
		}
	}

	public sealed class WaitForSeconds
	{
		internal float m_seconds;

		public WaitForSeconds(float seconds) { m_seconds = seconds; }
	}
}
