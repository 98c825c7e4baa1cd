using UnityEngine;
using System.Collections;

/// <summary>
/// Named, timed event list; update does nothing, so entries are only stored and removed.
/// </summary>
public class BattleEvents
{
    #region Events

    private struct BattleEvent
    {
        public string m_name;
        public GameObject m_gameObjectRef;
        public float m_duration;

        public float m_started;
        public float m_lastAction;

        /// <summary>
        /// m_started is taken from Time.time at creation.
        /// </summary>
        public BattleEvent(string _name, GameObject _gameObjectRef, float _duration)
        {
            m_name = _name;
            m_gameObjectRef = _gameObjectRef;
            m_duration = _duration;

            m_started = Time.time;
            m_lastAction = 0f;
        }
    }
    #endregion

    #region Properties

    private ArrayList m_events;
    #endregion

    #region Constructors

    public BattleEvents(BattleScene _parent)
    {

    }
    #endregion

    #region Methods

    public void initialize()
    {
        m_events = new ArrayList();
    }

    public void addEvent(string _name, GameObject _gameObjectRef, float _duration)
    {
        m_events.Add(new BattleEvent(_name, _gameObjectRef, _duration));
    }

    void addEvent(BattleEvent _event)
    {
        m_events.Add(_event);
    }

    /// <summary>
    /// Matches are collected first because removing from the ArrayList inside foreach would throw;
    /// all entries with the name go.
    /// </summary>
    public void removeEvent(string _name)
    {
        ArrayList removalList = new ArrayList();
        foreach (BattleEvent be in m_events)
        {
            if (be.m_name == _name)
            {
                removalList.Add(be);
            }
        }
        for (int i = 0; i < removalList.Count; i++)
        {
            m_events.Remove(removalList[i]);
        }
        removalList = null;
    }

    public void clearAllEvents()
    {
        m_events = new ArrayList();
    }

    public void update()
    {
    }
    #endregion
}
