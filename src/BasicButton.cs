/*
 * Round UI button that grows while pressed and, on a qualifying release, sends its event name to
 * the State, Level and Scene channels after a short delay. The show and hide scale tweens lock
 * touch input through tweenUnderWay. The lock clears when a delayed "uiTweenDone" UIEffect event
 * carrying this button's entity id comes back through handleEvent. Blinking is driven from update,
 * which repeats a 2-to-1 scale bounce each time the game clock passes the scheduled time. The
 * activated flag gates both touch handling and tapped.
 */
using UnityEngine;

public class BasicButton : BasicLogic, IListenerDispatcher
{
	FSpriteEngine p_uiSE;
	string eventName;
	/// <summary>
	/// Time from the start of one blink to the start of the next; with the 0.2 s tween the button
	/// rests at normal size for about 0.6 s per cycle.
	/// </summary>
	private const float durationBetweenBlinks = 0.8f;
	private const float blinkTweenDuration = 0.2f;
	public bool activated;
	bool tweenUnderWay, isBlinking;
	float nextBlinkTime;
	/// <summary>
	/// Length of the show and hide tweens. The tween-done event is scheduled this long after the
	/// start delay, e.g. 0.1 + 0.3 = 0.4 s for a 0.3 s delay.
	/// </summary>
	float hideShowTweenSpeed = 0.1f;
	
	public BasicButton(IScene _scene, FEntityEngine _entityEngine, FSpriteEngine _spriteEngine, FFrame _frame, string _eventToDispatch) : base(_scene)
	{
		entityEngine = _entityEngine;
		p_uiSE = _spriteEngine;
		eventName = _eventToDispatch;
		initialize(_frame);
		tweenUnderWay = false;
		activated = true;
	}
	
	public void activate(bool _activated)
	{
		activated = _activated;
	}
	
	public bool isActivated()
	{
		return activated;
	}
	
	void initialize(FFrame _frame)
	{
		m_entityId = entityEngine.addEntity(EntityType.Button);
		entityEngine.initEntityLogic(m_entityId, this);
		entityEngine.setEntityTouchCircle(m_entityId, BattleParams.ROUND_BUTTON_RADIUS, true);
		entityEngine.createEntitySprite(m_entityId, p_uiSE, Vector3.zero, _frame);
		entityEngine.setEntityPhysicalScale(entityId, PmDeviceInfo.uiScale);
		// Needed so the delayed "uiTweenDone" events from tweenIn and tweenOut reach handleEvent
		// and unlock touches.
		EventManager.addEventListener(this, TLEventType.UIEffect);
	}
	
	public void tweenIn()
	{
		tweenIn (0.0f);
	}

	public void tweenIn(float _startDelay)
	{
		// Clearing earlier tweens first keeps an unfinished show or hide from competing with the
		// new one.
		BattleScene.m_uiEE.removeEntityTweens(entityId);
		tweenUnderWay = true;
		BattleScene.m_uiEE.addEntityTween(entityId, TweenProperty.scale, TweenStyle.out_bounce, Vector3.zero, Vector3.one, hideShowTweenSpeed, _startDelay);
		EventManager.dispatchDelayedEvent(TLEventType.UIEffect, "uiTweenDone", entityId, hideShowTweenSpeed+_startDelay);
	}

	public void tweenOut()
	{
		tweenOut (0.0f);
	}

	public void tweenOut(float _startDelay)
	{
		BattleScene.m_uiEE.removeEntityTweens(entityId);
		tweenUnderWay = true;
		BattleScene.m_uiEE.addEntityTween(entityId, TweenProperty.scale, TweenStyle.out_quad, Vector3.one * 1.1f, Vector3.zero, hideShowTweenSpeed, _startDelay);
		EventManager.dispatchDelayedEvent(TLEventType.UIEffect, "uiTweenDone", entityId, hideShowTweenSpeed+_startDelay);
	}
	
	public void pressButton (float scale)
	{
		if(activated)
		{
			entityEngine.addEntityTween(entityId, TweenProperty.scale, TweenStyle.out_elastic, new Vector3(scale, scale, scale), Vector3.one, 0.3f, 0);
		}
	}
	
	public override void handleTouch (TouchEventType _type, bool _started, int _touchId)
	{
		if(tweenUnderWay)
			return;
		if(activated)
		{
			float scale = 0;
			// Scale falls back to 0 when the entity has no visual data, so the press tween would
			// then grow from 0.
			if(entityEngine.m_entities[entityId].hasVisualData)
				scale = entityEngine.m_entities[entityId].visualData.scale;
			
			entityEngine.removeEntityTweensWithProperty(entityId, TweenProperty.scale);
			
			switch (_type)
			{
			case TouchEventType.press:
				// Only grows a button that is not already near its enlarged size, so repeated
				// press events do not restart the bounce from 1.2.
				if(scale < 1.05f) entityEngine.addEntityTween(entityId, TweenProperty.scale, TweenStyle.out_elastic, new Vector3(scale, scale, scale), Vector3.one*1.2f, 0.3f, 0);
				break;
			case TouchEventType.release:
				// Fires only if the press tween has pushed the scale past 1.1, so a very quick tap
				// that has not grown yet does nothing; otherwise the button returns to rest.
				if(_started && scale > 1.1f) tapped();
				else entityEngine.addEntityTween(entityId, TweenProperty.scale, TweenStyle.out_elastic, new Vector3(scale, scale, scale), Vector3.one, 0.3f, 0);
				break;
			case TouchEventType.rollIn:
				// Exact comparison: rolling back in only grows a button that has fully settled at
				// 1.0.
				if(_started && scale == 1.0f) entityEngine.addEntityTween(entityId, TweenProperty.scale, TweenStyle.out_elastic, new Vector3(scale, scale, scale), Vector3.one*1.2f, 0.3f, 0);
				break;
			case TouchEventType.releaseOutside:
			case TouchEventType.rollOut:
				if(_started) entityEngine.addEntityTween(entityId, TweenProperty.scale, TweenStyle.out_elastic, new Vector3(scale, scale, scale), Vector3.one, 0.3f, 0);
				break;
			}
		}
	}
	
	public void startBlinking()
	{
		isBlinking = true;
		blinkOnce();
	}
	
	void blinkOnce()
	{
		// Schedules the next blink from now, so update calls blinkOnce every 0.8 s of game time
		// while isBlinking stays true.
		nextBlinkTime = BattleScene.m_gameTime + durationBetweenBlinks;
		Vector3 startScale = new Vector3(2.0f, 2.0f, 2.0f);
		Vector3 endScale = Vector3.one;
		entityEngine.addEntityTween(entityId, TweenProperty.scale, TweenStyle.out_bounce, startScale, endScale, blinkTweenDuration, 0);
	}
	
	public void stopBlinking()
	{
		isBlinking = false;
	}
	
	public override void update()
	{
		if(isBlinking && BattleScene.m_gameTime >= nextBlinkTime)
		{
			blinkOnce();
		}
	}
		
	public void handleEvent(int _eventIndex)
	{
		CEvent newEvent = EventManager.m_events[_eventIndex];
		
		switch(newEvent.m_message)
		{
		case "uiTweenDone":
			tweenDone(newEvent.m_int);
			break;
		}
	}
	
	void tweenDone(int _uiEntityID)
	{
		// Delayed tween events reach every UIEffect listener, so each button ignores ids that are
		// not its own.
		if(_uiEntityID != entityId) return;
		
		tweenUnderWay = false;
	}
	
	
	
	/// <summary>
	/// Same hide animation as tweenOut with a fixed 0.3 s delay, but it neither sets tweenUnderWay
	/// nor schedules a tween-done event. Null buttons and buttons whose entity id is -1 are
	/// skipped.
	/// </summary>
	public static void tweenOutButton(ref BasicButton _button)
	{
		if(_button == null) return;
		
		if(_button.entityId == -1) return;
		
		BattleScene.m_uiEE.removeEntityTweens(_button.entityId);
		BattleScene.m_uiEE.addEntityTween(_button.entityId, TweenProperty.scale, TweenStyle.out_quad, Vector3.one * 1.1f, Vector3.zero, 0.1f, 0.3f);
	}
	
	public static void destroyButton(ref BasicButton _button)
	{
		if(_button == null) return;
		
		if(_button.entityId == -1) return;
		
		BattleScene.m_uiEE.removeEntity(_button.entityId);
	}
	
	public void tapped()
	{
		if(tweenUnderWay)
			return;
		if(!activated)
			return;
		float scale = 0;
		if(entityEngine.m_entities[entityId].hasVisualData)
			scale = entityEngine.m_entities[entityId].visualData.scale;
		
		// Listeners receive the event after the blink tween length of 0.2 s, so the press
		// animation is already running when the event takes effect.
		float buttonDelay = blinkTweenDuration;
		EventManager.dispatchDelayedEvent(TLEventType.State, eventName, 1, -1, Vector3.zero, buttonDelay);
		EventManager.dispatchDelayedEvent(TLEventType.Level, eventName, 1, -1, Vector3.zero, buttonDelay);
		EventManager.dispatchDelayedEvent(TLEventType.Scene, eventName, 1, -1, Vector3.zero, buttonDelay);
		AudioManager.playEffect(BattleScene.m_sound_gui2, 1.0f);
		
		// Tweens from the current scale back to 1, giving the elastic release bounce.
		pressButton(scale);
	}
}
