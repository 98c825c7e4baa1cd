/*
 * A round toggle entity built from three sprites (grey circle, active background, symbol icon)
 * that flips a twist flag in BattleScene.m_activeTwists and broadcasts a Level event named for the
 * new state. It starts at visual and physical scale 0. showUIControl scales it in after
 * tweenInDelay and gives it a physical scale, and tweenOut shrinks both back to 0. Touches are
 * accepted only while activated and become UITween values applied to the entity; a release on a
 * touch that started on it calls toggleButton. Level events carrying either name force the
 * matching state, so listeners for the same names stay in step.
 */
using UnityEngine;

public class TwistToggle : BasicLogic, IListenerDispatcher
{
    private FSpriteEngine spriteEngine;

    private static float PRESSED_SCALE = 1.15f;

    private static float ACTIVE_SCALE = 1.0f;
    private static float INACTIVE_SCALE = 0.8f;

    private string activateEventName;
    private string deactivateEventName;

    private TwistType twistType;

    private bool toggleState;

    private int symbolIconSpriteID;
    private int iconActivatedBackgroundSpriteID;
    private int buttonCircleID;

    private bool activated;

    private float lastPressed;
    private float tweenInDelay;
    private float tweenSpeedPressed = 0.3f;
    private float tweenSpeedHideShow = 0.5f;

    /// <summary>
    /// Minimum gap in seconds between accepted flips. Because lastPressed starts at 0, nothing can
    /// flip until Time.time exceeds 0.2.
    /// </summary>
    private float pressDelay = 0.2f;

    public TwistToggle(IScene _scene, FEntityEngine _entityEngine, FSpriteEngine _spriteEngine, TwistType _type, FFrame _symbolIcon, FFrame _iconActivatedBackground, string _activateEventName, string _deactivateEventName, bool _initialState) : base(_scene)
	{
		entityEngine = _entityEngine;
		spriteEngine = _spriteEngine;

		activateEventName = _activateEventName;
        deactivateEventName = _deactivateEventName;

	    twistType = _type;
		
		initialize(_symbolIcon, _iconActivatedBackground, _initialState);

		activated = false;
	}

    private void initialize(FFrame _icon, FFrame _iconActiveBackground, bool _initialState)
	{
		m_entityId = entityEngine.addEntity(EntityType.Button);
		entityEngine.initEntityLogic(m_entityId, this);
		entityEngine.setEntityTouchCircle(m_entityId, BattleParams.TWIST_BUTTON_RADIUS, true);

	    // The grey circle sits 5 units right of the icon and is drawn at 1.2 scale.
	    buttonCircleID = entityEngine.createEntitySprite(m_entityId, spriteEngine, new Vector3(5, 0, 0), MenuUIFrames.getFrame(MenuUIFrames.GreyButtonCircle));
        spriteEngine.setSpriteScale(buttonCircleID, 1.2f);

		symbolIconSpriteID = entityEngine.createEntitySprite(m_entityId, spriteEngine, Vector3.zero, _icon);
        iconActivatedBackgroundSpriteID = entityEngine.createEntitySprite(m_entityId, spriteEngine, Vector3.zero, _iconActiveBackground);

        // Sets order 12 for the icon, 11 for the active background and 10 for the circle, fixing
        // how the three overlap.
        spriteEngine.setSpriteOrder(symbolIconSpriteID, 12, true);
		spriteEngine.setSpriteOrder(iconActivatedBackgroundSpriteID, 11, true);
		spriteEngine.setSpriteOrder(buttonCircleID, 10, true);

        toggleState = _initialState;
        if (_initialState)
		{
            showActiveSpriteState();
		} else {
            showInactiveSpriteState();
        }

		// The entity starts at visual and physical scale 0. showUIControl and tweenOut are the
		// only places that change the physical scale.
		entityEngine.setEntityVisualScale(m_entityId, 0);
		entityEngine.setEntityPhysicalScale(entityId, 0);

		EventManager.addEventListener(this, TLEventType.Level);
	}

    public void setTweenInDelay(float _delay)
    {
        tweenInDelay = _delay;
    }

    public float getTweenSpeedHideShow()
    {
        return tweenSpeedHideShow;
    }

    private void showInactiveSpriteState()
    {
        spriteEngine.setSpriteVisibility(iconActivatedBackgroundSpriteID, false, true); 
        spriteEngine.setSpriteVisibility(buttonCircleID, true, true);
        spriteEngine.setSpriteVisibility(symbolIconSpriteID, true, true);
    }
    
    private void showActiveSpriteState()
    {
        spriteEngine.setSpriteVisibility(buttonCircleID, false, true);
        spriteEngine.setSpriteVisibility(iconActivatedBackgroundSpriteID, true, true);
        spriteEngine.setSpriteVisibility(symbolIconSpriteID, true, true);
    }

	public void activate(bool _activated)
	{
		activated = _activated;
	}

    public void activate()
    {
        activate(true);
    }

    public void deactivate()
    {
        activate(false);
    }

	public bool isActivated()
	{
		return activated;
	}
	
	public void showUIControl()
	{
		float stScale = entityEngine.m_entities[entityId].visualData.scale;
        // Grows from the current visual scale to 1.0 when on or 0.8 when off, starting after
        // tweenInDelay. The container sets that delay to its 0.3 s slide.
        entityEngine.addEntityTween(entityId, TweenProperty.scale, TweenStyle.out_elastic, new Vector3(stScale, stScale, stScale), Vector3.one * getTargetScaleForCurrentState(), tweenSpeedHideShow, tweenInDelay);
        // Example: a SCREENSIZE_MULTIPLIER of 2 gives a physical scale of 1.8.
        float scaleObjRCol = BattleParams.SCREENSIZE_MULTIPLIER * 0.9f;
        entityEngine.setEntityPhysicalScale(entityId, scaleObjRCol);
	}
	
	public void tweenOut()
	{
		float stScale = entityEngine.m_entities[entityId].visualData.scale;
		// Starts at 1.1 times the current scale, so the control pops slightly before it shrinks.
		// Its physical scale drops to 0 right away, not at the end of the tween.
		entityEngine.addEntityTween(entityId,
                                    TweenProperty.scale,
                                    TweenStyle.out_elastic,
                                    new Vector3(stScale, stScale, stScale) * 1.1f,
                                    Vector3.zero,
                                    tweenSpeedHideShow,
                                    0);
        entityEngine.setEntityPhysicalScale(entityId, 0);
	}
	
	/// <summary>
	/// Tweens are removed before the entity they target is removed.
	/// </summary>
	public override void destroy()
	{
        removeTweens();
        entityEngine.removeEntity(entityId);
	    EventManager.removeEventListeners(this);
	}

    /// <summary>
    /// Returns 0 for an entity without visual data, so tweens then start from nothing.
    /// </summary>
    private float getScale()
    {
        float colScale = 0;
        if (entityEngine.m_entities[entityId].hasVisualData)
        {
            colScale = entityEngine.m_entities[entityId].visualData.scale;
        }

        return colScale;
    }
    
	public void toggleButton()
	{
	    var colScale = getScale();

		entityEngine.removeEntityTweensWithProperty(entityId, TweenProperty.scale);
		toggleButton(colScale);
	}
	
	public void toggleButton(float scale)
	{

		// Example: at Time.time 5.0 with lastPressed 4.9, 4.9 < 4.8 fails, so the state stays put
		// and only the settle tween below runs.
		if (lastPressed < Time.time - pressDelay) 
        {
			lastPressed = Time.time;

		    // The state flips first, so the sprites, the stored flag and the event name all
		    // reflect the new value.
		    toggleState = !toggleState;

            if (toggleState)
            {
                showActiveSpriteState();
            }
            else
            {
                showInactiveSpriteState();
            }

		    BattleScene.m_activeTwists[(int) twistType] = toggleState;

		    AudioManager.playEffect(BattleScene.m_sound_gui2, 1);
		    // The activate name is sent when now on and the deactivate name when off. The
		    // control's own broadcast matches its state, so hearing it back does not re-toggle.
		    var eventName = toggleState ? activateEventName : deactivateEventName;
		    EventManager.dispatchEvent(TLEventType.Level, eventName);

		}

	    // This tween always runs, returning a press-grown control to 1.0 or 0.8 even when the flip
	    // was refused.
	    var targetScale = getTargetScaleForCurrentState();
        entityEngine.addEntityTween(entityId, TweenProperty.scale, TweenStyle.out_elastic, new Vector3(scale, scale, scale), Vector3.one * targetScale, tweenSpeedPressed, 0);
	}

    private float getTargetScaleForCurrentState()
    {
        return toggleState ? ACTIVE_SCALE : INACTIVE_SCALE;
    }

	public void setButtonAlpha(float alpha)
	{
        spriteEngine.setSpriteAlpha(symbolIconSpriteID, alpha);
        spriteEngine.setSpriteAlpha(iconActivatedBackgroundSpriteID, alpha);
        spriteEngine.setSpriteAlpha(buttonCircleID, alpha);
	}

	/// <summary>
	/// Each name toggles only when the state differs. The 0.2 s pressDelay still applies, so an
	/// event arriving right after a toggle changes only the scale.
	/// </summary>
	public void handleEvent(int index)
	{
		CEvent theEvent = EventManager.m_events[index];
		if (theEvent.m_message == activateEventName)
		{
			if (!toggleState)
			{			
				toggleButton();
			}
		} else if (theEvent.m_message == deactivateEventName)
		{
			if (toggleState)
			{
				toggleButton();
			}
		}
	}


	public override void handleTouch(TouchEventType _type, bool _started, int _touchId)
	{
        if (!activated) return;

        // The scale is read before scale tweens are cleared, so the new tween continues from the
        // on-screen size rather than jumping.
        var scale = getScale();

		entityEngine.removeEntityTweensWithProperty(entityId, TweenProperty.scale);

        // Both tweens are built before the switch. The released tween targets the resting size for
        // the state as it is before any toggle, and the release branch builds its own tween after
        // flipping.
        var pressDownTween = calculatePressDownTween(scale);
        var pressReleasedTween = calculatePressReleasedTween(scale);

		switch(_type)
        {
		    case TouchEventType.press:
                addTween(pressDownTween);
                break;
		    case TouchEventType.rollIn:

                tweenIfTouchStarted(_started, pressDownTween);
				break;
			case TouchEventType.release:
                toggleIfTouchStarted(_started, scale);
				break;
			case TouchEventType.releaseOutside:
		    case TouchEventType.rollOut:
                tweenIfTouchStarted(_started, pressReleasedTween);
                break;
		}
	}

    private void tweenIfTouchStarted(bool _started, UITween pressDownTween)
    {
        if (_started)
        {
            addTween(pressDownTween);
        }
    }

    private void toggleIfTouchStarted(bool _started, float scale)
    {
        if (_started)
        {
            toggleButton(scale);
        }
    }

    private UITween calculatePressDownTween(float _currentScale)
    {
        return new UITween(TweenProperty.scale, TweenStyle.out_elastic, 
                            new Vector3(_currentScale, _currentScale, _currentScale),
                            Vector3.one * PRESSED_SCALE, tweenSpeedPressed, 0);
    }

    private UITween calculatePressReleasedTween(float scale)
    {
        var targetScale = getTargetScaleForCurrentState();
        var scaleVector = new Vector3(scale, scale, scale);
        var endValue = Vector3.one * targetScale;
        return new UITween(TweenProperty.scale, TweenStyle.out_elastic, scaleVector, endValue, tweenSpeedPressed, 0);
    }

    public void moveTo(Vector3 _uiPosition)
    {
        p_entityEngine.setEntityPosition(entityId, _uiPosition);
    }

    public void removeTweens()
    {
        p_entityEngine.removeEntityTweens(entityId);
    }

    private void addTween(UITween _customTween)
    {
        p_entityEngine.addEntityTween(entityId, _customTween.propertyToTween, _customTween.style, _customTween.startValue, _customTween.endValue, _customTween.duration, _customTween.delay);
    }

    /// <summary>
    /// Clears every tween on the entity, not only scale tweens, before applying the given one.
    /// </summary>
    public void tween(UITween _overridingTween)
    {
        removeTweens();
        addTween(_overridingTween);
    }
}

/// <summary>
/// Bundles the six arguments that addEntityTween takes, so tweens can be built ahead of time and
/// applied later through addTween.
/// </summary>
public struct UITween
{
    public TweenProperty propertyToTween;
    public TweenStyle style;
    public Vector3 startValue;
    public Vector3 endValue;
    public float duration;
    public float delay;

    public UITween(TweenProperty _propertyToTween, TweenStyle _style, Vector3 _startValue, Vector3 _endValue, float _duration, float _delay)
    {
        propertyToTween = _propertyToTween;
        style = _style;
        startValue = _startValue;
        endValue = _endValue;
        duration = _duration;
        delay = _delay;
    }

    public static UITween empty = new UITween(TweenProperty.additivePosition, TweenStyle.ease_in_back, Vector3.zero, Vector3.zero, 0f, 0);
}
