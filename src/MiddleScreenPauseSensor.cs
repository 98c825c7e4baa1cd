/*
 * Circular sensor of radius 300, scaled by the UI scale, that sends its name to the Level channel
 * on a press.
 */
using UnityEngine;

public class MiddleScreenPauseSensor : BasicLogic
{
	string m_name;
	float m_lastPressed;

	public MiddleScreenPauseSensor(IScene _scene, FEntityEngine _entityEngine, string _name) : base(_scene)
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
		entityEngine.setEntityTouchCircle(m_entityId, 300, true);
		entityEngine.setEntityPhysicalScale(entityId, PmDeviceInfo.uiScale);
	}

	public override void handleTouch (TouchEventType _type, bool _started, int _touchId)
	{
		switch (_type)
		{
		case TouchEventType.press:
			if(Time.time > m_lastPressed + 2.0f && _started)
			{
				EventManager.dispatchEvent(TLEventType.Level, m_name);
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
		// Runs for every touch event, so a press fires only after 2 s with no touch events of any
		// kind on the sensor, not merely 2 s after the last accepted press.
		m_lastPressed = Time.time;
	}
}
