using System;
using UnityEngine;

/// <summary>
/// Counts down in Update and calls its action when the time is up; with repeat the countdown
/// starts over, otherwise the timer stops and timeLeft reads 0. The action may set the timer
/// again. globalPause holds every timer marked globallyPauseable until globalResume; pause and
/// resume hold this timer alone.
/// </summary>
public class Timer : MonoBehaviour
{
	public bool globallyPauseable;

	public float timeLeft { get; private set; }

	private float m_time;
	private Action m_action;
	private bool m_repeat;
	private bool m_running;
	private bool m_paused;
	private bool m_globallyPaused;

	/// <summary>
	/// A new GameObject holding just the timer; destroy() removes both.
	/// </summary>
	public static Timer create()
	{
		GameObject timerObject = new GameObject("Timer");
		return timerObject.AddComponent<Timer>();
	}

	/// <summary>
	/// Calls the action once after the delay, then destroys the timer.
	/// </summary>
	public static Timer doThisAndSelfDestruct(float _delay, Action _action)
	{
		Timer timer = create();
		timer.setTimer(_delay, delegate()
		{
			_action();
			timer.destroy();
		}, false);
		return timer;
	}

	/// <summary>
	/// Holds the timers that exist now and are globallyPauseable; timers created later run.
	/// </summary>
	public static void globalPause()
	{
		foreach (Timer timer in FindObjectsOfType(typeof(Timer)))
		{
			if (timer.globallyPauseable)
			{
				timer.m_globallyPaused = true;
			}
		}
	}

	public static void globalResume()
	{
		foreach (Timer timer in FindObjectsOfType(typeof(Timer)))
		{
			timer.m_globallyPaused = false;
		}
	}

	/// <summary>
	/// Starts the countdown over with the new time and action; a pause set by pause() stays.
	/// </summary>
	public void setTimer(float _time, Action _action, bool _repeat)
	{
		m_time = _time;
		m_action = _action;
		m_repeat = _repeat;
		timeLeft = _time;
		m_running = true;
	}

	/// <summary>
	/// Stops the countdown and forgets the action, and lifts a pause.
	/// </summary>
	public void resetClear()
	{
		m_running = false;
		m_paused = false;
		m_action = null;
		timeLeft = 0f;
	}

	public void pause()
	{
		m_paused = true;
	}

	public void resume()
	{
		m_paused = false;
	}

	public void destroy()
	{
		resetClear();
		Destroy(gameObject);
	}

	void Update()
	{
		if (!m_running || m_paused || m_globallyPaused)
		{
			return;
		}

		timeLeft -= Time.deltaTime;
		if (timeLeft <= 0f)
		{
			Action action = m_action;
			if (m_repeat)
			{
				timeLeft += m_time;
			}
			else
			{
				m_running = false;
				m_action = null;
				timeLeft = 0f;
			}

			action();
		}
	}
}
