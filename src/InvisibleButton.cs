/*
 * A button entity that adds only an entity, its logic and a touch circle sized by Screen.width,
 * with no visuals. A release that began on it dispatches its label as a State event through
 * EventManager.
 */
using UnityEngine;

public class InvisibleButton : BasicLogic
{
	private string m_labelString;
	
	public InvisibleButton(IScene _scene, FEntityEngine _entityEngine, string _label) : base(_scene){
		entityEngine = _entityEngine;
		m_labelString = _label;
		initialize();	
	}
	
	private void initialize(){
		m_entityId = entityEngine.addEntity(EntityType.Button);
		entityEngine.initEntityLogic(m_entityId, this);
		entityEngine.setEntityTouchCircle(m_entityId, Screen.width, true);

	}
	
	public override void handleTouch (TouchEventType _type, bool _started, int _touchId)
	{
		switch(_type){
			case TouchEventType.release:
			// Only a release with _started true counts as a tap; every other touch type falls
			// through the switch.
			if(_started){
				tapped();
			}
			break;
		}
	}
	
	public void tapped(){
		EventManager.dispatchEvent(TLEventType.State, m_labelString);
	}
}
