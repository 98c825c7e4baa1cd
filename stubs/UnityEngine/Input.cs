// Stand-in for Unity's Input: the touches and key presses the host feeds (UnityHost.TouchDown/TouchMove/
// TouchUp/KeyPress), turned into each frame's touch phases.
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Only what the host feeds becomes input: this stub never reports Canceled and, unlike Unity's
	/// Input, has no touchCount, GetTouch, GetKey or mouse state; KeyCode holds Escape alone.
	/// </summary>
	public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

	public enum KeyCode { Escape = 27 }

	/// <summary>
	/// Unlike Unity's Touch, this one has no deltaTime or tapCount.
	/// </summary>
	public struct Touch
	{
		internal int m_fingerId;
		internal Vector2 m_position, m_deltaPosition;
		internal TouchPhase m_phase;

		public int fingerId { get { return m_fingerId; } }
		public Vector2 position { get { return m_position; } }
		public Vector2 deltaPosition { get { return m_deltaPosition; } }
		public TouchPhase phase { get { return m_phase; } }
	}

	public static class Input
	{
		class Finger
		{
			public int id;
			public Vector2 position, reported;
			public bool began, up;
		}

		static List<Finger> s_fingers = new List<Finger>();
		static Touch[] s_touches = new Touch[0];
		static HashSet<KeyCode> s_keysDown = new HashSet<KeyCode>();
		internal static HashSet<KeyCode> s_pendingKeys = new HashSet<KeyCode>();

		public static Touch[] touches { get { return (Touch[])s_touches.Clone(); } }
		public static bool GetKeyDown(KeyCode key) { return s_keysDown.Contains(key); }

		internal static void reset()
		{
			s_fingers.Clear();
			s_touches = new Touch[0];
			s_keysDown.Clear();
			s_pendingKeys.Clear();
		}

		static Finger find(int id)
		{
			foreach (Finger f in s_fingers)
				if (f.id == id && !f.up)
					return f;
			return null;
		}

		internal static void touchDown(int id, Vector2 pos)
		{
			Finger f = new Finger();
			f.id = id;
			f.position = f.reported = pos;
			s_fingers.Add(f);
		}

		internal static void touchMove(int id, Vector2 pos)
		{
			Finger f = find(id);
			if (f != null)
				f.position = pos;
		}

		internal static void touchUp(int id)
		{
			Finger f = find(id);
			if (f != null)
				f.up = true;
		}

		// This frame's touches: Began in a finger's first frame, Ended in the frame after it lifted.
		internal static void beginFrame()
		{
			s_keysDown = new HashSet<KeyCode>(s_pendingKeys);
			s_pendingKeys.Clear();
			List<Touch> list = new List<Touch>();
			foreach (Finger f in s_fingers.ToArray()) {
				Touch t = new Touch();
				t.m_fingerId = f.id;
				t.m_position = f.position;
				t.m_deltaPosition = f.position - f.reported;
				if (!f.began) {
					t.m_phase = TouchPhase.Began;
					t.m_deltaPosition = Vector2.zero;
					f.began = true;
				} else if (f.up) {
					t.m_phase = TouchPhase.Ended;
					s_fingers.Remove(f);
				} else
					t.m_phase = t.m_deltaPosition == Vector2.zero ? TouchPhase.Stationary : TouchPhase.Moved;
				f.reported = f.position;
				list.Add(t);
			}
			s_touches = list.ToArray();
		}
	}
}
