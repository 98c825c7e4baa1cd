/*
 * Invisible sensor covering the whole screen that sends its name to the State channel on a press,
 * at most once every two seconds of Time.time.
 */
using UnityEngine;

public class FullScreenSensor : BasicLogic
{
	string m_name;
	float m_lastPressed;

	public FullScreenSensor(IScene _scene, FEntityEngine _entityEngine, string _name) : base(_scene)
	{
		entityEngine = _entityEngine;
		m_name = _name;
		m_lastPressed = 0;
		initialize();
	}
	
	void initialize()
	{
		m_entityId = entityEngine.addEntity(EntityType.Sensor);
		entityEngine.initEntityLogic(m_entityId, this);
		entityEngine.setEntityTouchRect(m_entityId, new Vector2(Screen.width, Screen.height), true);
	}

	public override void handleTouch (TouchEventType _type, bool _started, int _touchId)
	{
		switch (_type)
		{
		case TouchEventType.press:
			// m_lastPressed starts at 0, so the first press is accepted only after 2 s of play
			// time; all other touch types are ignored.
			if(Time.time > m_lastPressed + 2.0f && _started)
			{
				EventManager.dispatchEvent(TLEventType.State, m_name);
				m_lastPressed = Time.time;
			}
			break;
		case TouchEventType.release:
			break;
		case TouchEventType.releaseOutside:
			break;
		case TouchEventType.rollIn:
			break;
		case TouchEventType.rollOut:
			break;
		}
	}
}
