/*
 * Base entity whose init, update, collision and touch hooks are empty virtual methods for
 * subclasses to override. It stores its id and owning engine, and destroy uses both to remove
 * itself from that engine.
 */
using UnityEngine;

public class BasicEntity : IEntityLogic
{
  public int m_entityId;
  public FEntityEngine m_entityEngine;

  public int entityId
  {
    get
    {
      return m_entityId;
    }
    set
    {
      m_entityId = value;
    }
  }

  public FEntityEngine entityEngine
  {
    get
    {
      return m_entityEngine;
    }
    set
    {
      m_entityEngine = value;
    }
  }

  public virtual void init()
  {

  }

  public virtual void update()
  {

  }

  public virtual void destroy()
  {
    // entityEngine must be set before destroy is called, since the id is removed through it.
    m_entityEngine.removeEntity( m_entityId );
  }

  public virtual void handleCollision( FCollision collision, int separator )
  {

  }

  public virtual void handleTouch( TouchEventType eventType, bool touchStartedFromInside, int touchId )
  {

  }
}
