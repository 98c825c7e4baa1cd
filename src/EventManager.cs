/*
 * Pools 500 listener slots and 500 event slots in static arrays, each with a parallel free flag.
 * The first addEventListener call sets the pools up lazily, so it has to come before any dispatch
 * or update. An immediate dispatch borrows the first free event slot and calls handleEvent with
 * that slot index on each listener registered for the type, then frees the slot, so listeners read
 * the data from m_events during the call. A delayed dispatch keeps its slot with a due time, and
 * update, called each frame, re-dispatches it once that time has passed.
 */
using UnityEngine;

public struct CEvent {
	public TLEventType m_type;
	public int m_int;
	public float m_float;
	public Vector3 m_vector3;
	public string m_message;
	public float m_dispatchTime;

	/// <summary>
	/// Sets the empty values: -1 for the numbers, a zero vector, an empty string, and dispatch time
	/// 0, which marks a slot as not timed.
	/// </summary>
	public CEvent(int _index) {
		m_type = TLEventType.Basic;
		m_int = -1;
		m_float = -1;
		m_vector3 = Vector3.zero;
		m_message = string.Empty;
		m_dispatchTime = 0f;
	}
}

/// <summary>
/// Pairs a listener with one event type; a listener wanting several types registers several
/// entries.
/// </summary>
public struct EventListener {
	public IListenerDispatcher m_listener;
	public TLEventType m_type;

	public EventListener(IListenerDispatcher _listener, TLEventType _type) {
		m_listener = _listener;
		m_type = _type;
	}
}

public static class EventManager {
	//////////////////////////////////////////////
	#region fields
	//////////////////////////////////////////////
	private static EventListener[] m_eventListeners;
	private static bool[] m_freeEventListeners;
	/// <summary>
	/// Highest listener index ever used; it is never lowered on removal, so loops still run up to
	/// it after entries are freed.
	/// </summary>
	private static int m_lastEventListenerIndex;
	/// <summary>
	/// Public so listeners can read m_events[index] for the index passed to handleEvent; elements
	/// are structs written in place.
	/// </summary>
	public static CEvent[] m_events;
	private static bool[] m_freeEvents;

	private static int m_eventListenerCount, m_eventCount;
	#endregion

	//////////////////////////////////////////////
	#region initialization
	//////////////////////////////////////////////
	private static void initialize() {
		m_lastEventListenerIndex = -1;
		m_eventListenerCount = 500;
		m_eventListeners = new EventListener[m_eventListenerCount];
		m_freeEventListeners = new bool[m_eventListenerCount];
		for(int i=0; i<m_eventListenerCount; i++) m_freeEventListeners[i] = true;

		m_eventCount = 500;
		m_events = new CEvent[m_eventCount];
		m_freeEvents = new bool[m_eventCount];
		for(int i=0; i<m_eventCount; i++) {
			m_events[i] = new CEvent(i);
			m_freeEvents[i] = true;
		}
	}
	#endregion

	//////////////////////////////////////////////
	#region event handling
	//////////////////////////////////////////////
	public static void addEventListener(IListenerDispatcher _listener, TLEventType _type) {
		// Lazy setup happens only here.
		if(m_eventListeners == null) initialize();

		// Takes the first free slot, and with all slots taken the listener is not added;
		// registering the same listener and type twice fills two slots, so it is then called twice
		// per event.
		for(int i=0; i<m_eventCount; i++) {
			if(m_freeEventListeners[i]) {
				m_eventListeners[i] = new EventListener(_listener, _type);
				m_freeEventListeners[i] = false;
				if(i>m_lastEventListenerIndex) m_lastEventListenerIndex = i;
				break;
			}
		}
	}

	public static void removeEventListeners(IListenerDispatcher _listener) {
		for(int i=0; i<m_lastEventListenerIndex+1; i++) {
			// Frees every slot held by the listener, whatever the type; the struct stays but the
			// free flag hides it.
			if(!m_freeEventListeners[i] && m_eventListeners[i].m_listener == _listener) {
				m_freeEventListeners[i] = true;
			}
		}
	}

	public static void removeTimedEvents() {
		for(int i=0; i<m_eventCount; i++) {
			// A nonzero due time marks a pending delayed event; the check also spares a slot being
			// handled inside dispatchEvent, whose time is 0. Cancelled events are dropped without
			// firing.
			if(!m_freeEvents[i] && m_events[i].m_dispatchTime != 0) {
				m_events[i].m_dispatchTime = 0;
				m_freeEvents[i] = true;
			}
		}
	}

	public static void removeTimedEvents(TLEventType _type) {
		for(int i=0; i<m_eventCount; i++) {
			// Cancels only pending events of this type.
			if(!m_freeEvents[i] && m_events[i].m_type == _type && m_events[i].m_dispatchTime != 0) {
				m_events[i].m_dispatchTime = 0;
				m_freeEvents[i] = true;
			}
		}
	}

	public static void removeTimedEvents(TLEventType _type, int _id) {
		for(int i=0; i<m_eventCount; i++) {
			// Further narrowed to events whose int value equals _id.
			if(!m_freeEvents[i] && m_events[i].m_type == _type && m_events[i].m_int == _id && m_events[i].m_dispatchTime != 0) {
				m_events[i].m_dispatchTime = 0;
				m_freeEvents[i] = true;
			}
		}
	}
	
	public static void releaseTimedEvents(TLEventType _type) {
		for(int i=0; i<m_eventCount; i++) {
			// Fires matching pending events at once, whatever their due time, passing only message
			// and int, so listeners see m_float as -1 and a zero vector.
			if(!m_freeEvents[i] && m_events[i].m_type == _type) {
				EventManager.dispatchEvent(m_events[i].m_type, m_events[i].m_message, m_events[i].m_int);
				m_events[i].m_dispatchTime = 0;
				m_freeEvents[i] = true;
			}
		}		
	}
	
	public static void dispatchEvent(TLEventType _type, string _message) {
		// The short overloads fill missing values with -1 and a zero vector before reaching the
		// full form.
		dispatchEvent(_type, _message, -1, -1, Vector3.zero);
	}
	
	public static void dispatchEvent(TLEventType _type, string _message, int _int) {
		dispatchEvent(_type, _message, _int, -1, Vector3.zero);
	}

	public static void dispatchEvent(TLEventType _type, string _message, float _float) {
		dispatchEvent(_type, _message, -1, _float, Vector3.zero);
	}

	public static void dispatchEvent(TLEventType _type, string _message, Vector3 _vector3) {
		dispatchEvent(_type, _message, -1, -1, _vector3);
	}

	public static void dispatchEvent(TLEventType _type, string _message, int _int, float _float) {
		dispatchEvent(_type, _message, _int, _float, Vector3.zero);
	}

	public static void dispatchEvent(TLEventType _type, string _message, int _int, Vector3 _vector3) {
		dispatchEvent(_type, _message, _int, -1, _vector3);
	}

	public static void dispatchEvent(TLEventType _type, string _message, int _int, float _float, Vector3 _vector3) {
		// Uses the first free slot; if all 500 are taken the event is not dispatched.
		for(int i=0; i<m_eventCount; i++) {
			if(m_freeEvents[i]) {
				m_events[i].m_type = _type;
				m_events[i].m_message = _message;
				m_events[i].m_int = _int;
				m_events[i].m_float = _float;
				m_events[i].m_vector3 = _vector3;
				m_events[i].m_dispatchTime = 0f;
				// Marked busy before the callbacks so an event dispatched from inside a handler
				// takes a different slot instead of overwriting this one.
				m_freeEvents[i] = false;

				for(int j=0; j<m_lastEventListenerIndex+1; j++) {
					if(!m_freeEventListeners[j] && m_eventListeners[j].m_type == _type) {
						m_eventListeners[j].m_listener.handleEvent(i);
					}
				}
				// Freed right after the listeners return, so the data is valid only during
				// handleEvent.
				m_freeEvents[i] = true;
				break;
			}
		}
	}

	public static void dispatchDelayedEvent(TLEventType _type, string _message, float _delay) {
		// Unlike the immediate overloads, omitted int and float default to 0 here.
		dispatchDelayedEvent(_type, _message, 0, 0, Vector3.zero, _delay);
	}

	public static void dispatchDelayedEvent(TLEventType _type, string _message, int _int, float _delay) {
		dispatchDelayedEvent(_type, _message, _int, 0, Vector3.zero, _delay);
	}

	public static void dispatchDelayedEvent(TLEventType _type, string _message, int _int, float _float, Vector3 _vector3, float _delay) {
		for(int i=0; i<m_eventCount; i++) {
			if(m_freeEvents[i]) {
				m_events[i].m_type = _type;
				m_events[i].m_message = _message;
				m_events[i].m_int = _int;
				m_events[i].m_float = _float;
				m_events[i].m_vector3 = _vector3;
				// Absolute due time: a 0.5 second delay at Time.time 10 gives 10.5.
				m_events[i].m_dispatchTime = Time.time+_delay;
				m_freeEvents[i] = false;
				break;
			}
		}
	}
	#endregion

	//////////////////////////////////////////////
	#region timed event dispatching
	//////////////////////////////////////////////
	public static void update() {
		for(int i=0; i<m_eventCount; i++) {
			// Fires when Time.time strictly exceeds the due time, so the 10.5 example fires on the
			// first update after 10.5; the copy goes out through dispatchEvent in another free
			// slot, then this slot is freed.
			if(!m_freeEvents[i] && Time.time > m_events[i].m_dispatchTime && m_events[i].m_dispatchTime != 0) {
				dispatchEvent(m_events[i].m_type, m_events[i].m_message, m_events[i].m_int, m_events[i].m_float, m_events[i].m_vector3);
				m_freeEvents[i] = true;
			}
		}
	}
	#endregion
}
