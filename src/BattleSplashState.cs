/*
 * Splash state that, once entered, listens for State events and moves on to the menu through a
 * timed chain: 'prepareExit' after 1 s, 'exitSplashState' 0.5 s later, then a Scene 'to menu'
 * event after another 0.6 s, 2.1 s in all.
 */
using UnityEngine;

public class BattleSplashState : IListenerDispatcher, IState
{
    private int m_logo;

    public BattleSplashState()
    {
    }

    public void enter(IStatedObject _parent)
    {
        EventManager.addEventListener(this, TLEventType.State);
        EventManager.dispatchDelayedEvent(TLEventType.State, "prepareExit", -1, -1f, Vector2.zero, 1f);
    }

    public void execute()
    {
    }

    public void exit()
    {
        EventManager.removeEventListeners(this);
    }

    public void handleEvent(int _eventIndex)
    {
        CEvent eventObj = EventManager.m_events[_eventIndex];

        if (eventObj.m_message == "prepareExit")
        {
            EventManager.dispatchDelayedEvent(TLEventType.State, "exitSplashState", -1, -1f, Vector2.zero, .5f);
        }

        if (eventObj.m_message == "exitSplashState")
        {
            EventManager.dispatchDelayedEvent(TLEventType.Scene, "to menu", -1, -1f, Vector3.zero, .6f);
        }
    }
}
