/*
 * Turns the State events 'exit game' and 'exit game to menu' into one static exitGameEvent for any
 * subscribers; initialize registers with EventManager, destroy unregisters, and with no
 * subscribers the event is dropped.
 */
using System;

using UnityEngine;

public class CommonObserver : IListenerDispatcher
{
    public static event Action exitGameEvent;

    public CommonObserver()
    {
    }

    public void initialize()
    {
        EventManager.addEventListener(this, TLEventType.State);
    }

    public void handleEvent(int _index)
    {
        CEvent eventObj = EventManager.m_events[_index];
        switch (eventObj.m_message)
        {
            case "exit game":
            case "exit game to menu":
                if (exitGameEvent != null)
                {
                    exitGameEvent();
                }

                break;
        }
    }

    public void destroy()
    {
        EventManager.removeEventListeners(this);
    }
}
