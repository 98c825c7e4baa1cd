/*
 * A two-sprite toggle button that flips a twist flag in BattleScene.m_activeTwists and broadcasts
 * the new state as a Level event carrying one of two labels. The constructor creates the entity,
 * its touch circle and both sprites, starts it at visual scale 0 and subscribes it to Level
 * events. Touches, accepted only after activate(true), drive scale tweens, and a release ends in
 * toggleButton. Incoming label events force the matching state through the same toggleButton path,
 * so buttons listening for the same labels stay in step.
 */
using UnityEngine;

public class TwistButton : BasicLogic, IListenerDispatcher
{
	private FSpriteEngine spriteEngine;

	private static float PRESSED_SCALE = 1.15f;
	private static float ACTIVE_SCALE = 1.0f;
	private static float NORMAL_SCALE = 0.8f;

	private int m_sprite1;
	private int m_sprite2;

	private string m_label1;
	private string m_label2;

	private TwistType m_type;

	private Modes mode_type;

	private bool m_toggle;

	private bool activated;

	/// <summary>
	/// Starts at 0, so a toggle is refused until Time.time exceeds pressDelay (one second into
	/// play).
	/// </summary>
	private float lastPressed;
	private float tweenSpeed = 0.3f;
	private float tweenSpeed2 = 0.5f;
	private float pressDelay = 1.0f;

	public TwistButton(IScene _scene, FEntityEngine _entityEngine, FSpriteEngine _spriteEngine, TwistType type, FFrame frame1, string label1, FFrame frame2, string label2, bool initialState) : base(_scene)
	{
		entityEngine = _entityEngine;
		spriteEngine = _spriteEngine;

		m_label1 = label1;
		m_label2 = label2;

		m_type = type;
		
		initialize(frame1,frame2,initialState);

		activated = false;
	}

	public void activate(bool _activated)
	{
		activated = _activated;
	}

	public bool isActivated()
	{
		return activated;
	}
	
	/// <summary>
	/// Scales from the current visual scale to the resting size for the current state: 1.0 when
	/// toggled on, 0.8 when off.
	/// </summary>
	public void tweenIn()
	{
		float stScale = entityEngine.m_entities[entityId].visualData.scale;

		entityEngine.addEntityTween(entityId,
									TweenProperty.scale,
									TweenStyle.out_elastic,
									new Vector3(stScale,stScale,stScale),
									Vector3.one*(m_toggle?ACTIVE_SCALE:NORMAL_SCALE),
									tweenSpeed2,
									0);
	}
	
	/// <summary>
	/// Starts at 1.1 times the current scale, so the button briefly pops up before it shrinks to
	/// zero.
	/// </summary>
	public void tweenOut()
	{
		float stScale = entityEngine.m_entities[entityId].visualData.scale;
		
		entityEngine.addEntityTween(entityId,
		                            TweenProperty.scale,
		                            TweenStyle.out_elastic,
		                            new Vector3(stScale,stScale,stScale)*1.1f,
		                            Vector3.zero,
		                            tweenSpeed2,
		                            0);
	}
	
	public override void destroy()
	{
		EventManager.removeEventListeners(this);
	}

	private void initialize(FFrame frame1, FFrame frame2, bool initialState)
	{
		m_entityId = entityEngine.addEntity(EntityType.Button);
		entityEngine.initEntityLogic(m_entityId, this);

		entityEngine.setEntityTouchCircle(m_entityId,BattleParams.TWIST_BUTTON_RADIUS,true);
		
		m_sprite1 = entityEngine.createEntitySprite(m_entityId, spriteEngine,Vector3.zero,frame1);
		m_sprite2 = entityEngine.createEntitySprite(m_entityId, spriteEngine,Vector3.zero,frame2);

		// sprite2 shows the on state (m_toggle true) and sprite1 the off state. toggleButton keeps
		// this same mapping.
		if (initialState)
		{
			spriteEngine.setSpriteVisibility(m_sprite1, false, true);
			m_toggle = true;
		} else {
			spriteEngine.setSpriteVisibility(m_sprite2, false, true);
			m_toggle = false;
		}

		// A visual scale of 0 keeps the button invisible until tweenIn runs.
		entityEngine.setEntityVisualScale(m_entityId,0);
		entityEngine.setEntityPhysicalScale(entityId,1);

		EventManager.addEventListener(this,TLEventType.Level);
	}

	/// <summary>
	/// Reads the live visual scale (0 if the entity has no visual data) and drops pending scale
	/// tweens, so the settle tween starts from where the button is now.
	/// </summary>
	public void toggleButton()
	{
		float colScale = 0;
		if (entityEngine.m_entities[entityId].hasVisualData) {
			colScale = entityEngine.m_entities[entityId].visualData.scale;
		}

		entityEngine.removeEntityTweensWithProperty(entityId, TweenProperty.scale);
		toggleButton(colScale);
	}
	
	public void toggleButton(float scale)
	{

		// Toggles at most once per pressDelay second; a faster press or event skips the flip, but
		// the settle tween below still runs.
		if (lastPressed < Time.time - pressDelay) {
			lastPressed = Time.time;
			if (m_toggle)
			{
				spriteEngine.setSpriteVisibility(m_sprite1, true, true);
				spriteEngine.setSpriteVisibility(m_sprite2, false, true);
			} else {
				spriteEngine.setSpriteVisibility(m_sprite2, true, true);
				spriteEngine.setSpriteVisibility(m_sprite1, false, true);
			}
			
			m_toggle = !m_toggle;
			
			
			// set toggle to point in store
			BattleScene.m_activeTwists[(int)m_type] = m_toggle;
			
 			AudioManager.playEffect(BattleScene.m_sound_gui2, 1);
			// Dispatches label2 when now on and label1 when now off. The button's own label
			// already matches its state, so hearing it back does not toggle again.
			EventManager.dispatchEvent(TLEventType.Level,m_toggle?m_label2:m_label1);
		}
		
		
		// Runs whether or not the flip happened, so a button grown by a press always returns to
		// its resting size.
		entityEngine.addEntityTween(entityId,
		                            TweenProperty.scale,
		                            TweenStyle.out_elastic,
		                            new Vector3(scale,scale,scale),
		                            Vector3.one*(m_toggle?ACTIVE_SCALE:NORMAL_SCALE),
		                            tweenSpeed,
		                            0);
	}

	public void setButtonAlpha(float alpha)
	{
		spriteEngine.setSpriteAlpha(m_sprite1, alpha);
		spriteEngine.setSpriteAlpha(m_sprite2, alpha);
	}



	 	
	/// <summary>
	/// label1 means off and label2 means on. Each one toggles only when the state differs, so
	/// repeated events are harmless.
	/// </summary>
	public void handleEvent(int index)
	{
		CEvent theEvent = EventManager.m_events[index];
		if (theEvent.m_message == m_label1)
		{
			if (m_toggle)
			{			
				toggleButton();
			}
		} else if (theEvent.m_message == m_label2)
		{
			if (!m_toggle)
			{
				toggleButton();
			}
		}
	}


	/// <summary>
	/// Does nothing until activate(true). Each branch first clears scale tweens and restarts from
	/// the current scale: press and roll-in grow the button to 1.15, release toggles, and
	/// release-outside or roll-out shrink it back to rest.
	/// </summary>
	public override void handleTouch(TouchEventType _type, bool _started, int _touchId)
	{
		if (activated)
		{
			float colScale = 0;
			if (entityEngine.m_entities[entityId].hasVisualData) {
				colScale = entityEngine.m_entities[entityId].visualData.scale;
			}
			entityEngine.removeEntityTweensWithProperty(entityId, TweenProperty.scale);
			
			switch(_type) {
			case TouchEventType.press:
				entityEngine.addEntityTween(entityId,
				                            TweenProperty.scale,
				                            TweenStyle.out_elastic,
				                            new Vector3(colScale,colScale,colScale),
				                            Vector3.one*PRESSED_SCALE,
				                            tweenSpeed,
				                            0);
				break;
			case TouchEventType.release:
				if (_started)
				{
					toggleButton(colScale);
				}
				break;
			case TouchEventType.rollIn:
				if (_started)
				{
					entityEngine.addEntityTween(entityId,
					                            TweenProperty.scale,
					                            TweenStyle.out_elastic,
					                            new Vector3(colScale,colScale,colScale),
					                            Vector3.one*PRESSED_SCALE,
					                            tweenSpeed,
					                            0);
				}
				break;
			case TouchEventType.releaseOutside:
			case TouchEventType.rollOut:
				if (_started)
				{
					entityEngine.addEntityTween(entityId,
					                            TweenProperty.scale,
					                            TweenStyle.out_elastic,
					                            new Vector3(colScale,colScale,colScale),
					                            Vector3.one*(m_toggle?ACTIVE_SCALE:NORMAL_SCALE),
					                            tweenSpeed,
					                            0);
				}
				break;
			}
		}
	}
}
