/*
 * Pop-up card that explains the movement controls with three text lines and closes when tapped or
 * when the Android back button fires. show scales the card in and creates the texts, and hide
 * removes the texts and scales the card out. Both lock touches through tweenUnderWay until a
 * delayed "infoTweenDone" UIEffect event arrives. Closing dispatches "back from info" to the State
 * channel. The card is built at scale 0 with touch disabled, so it reacts to nothing until show
 * runs.
 */
using UnityEngine;

public class InfoCard : BasicLogic, IListenerDispatcher
{
	FSpriteEngine p_menuSE;
	/// <summary>
	/// Ids of the three text strings, each -1 while no texts exist.
	/// </summary>
	int[] infoTextMovementID = new int[]{-1,-1,-1};
	
	public int m_frame;
	public FFrame m_cardFront, m_cardBack;
	
	/// <summary>
	/// Text scale follows the screen size multiplier, e.g. 0.475 when the multiplier is 0.5.
	/// </summary>
	float textSize = 0.95f * BattleParams.SCREENSIZE_MULTIPLIER;
	private const float showTweenDuration = 0.5f;
	private const float hideTweenDuration = 0.2f;
	
	public bool m_isVisible, m_isSpinning, m_isFrontSide;
	Modes m_buttonType;
	
	bool tweenUnderWay, m_exiting;
	
	public InfoCard(IScene _scene, FEntityEngine _entityEngine, FSpriteEngine _spriteEngine, Modes _type) : base(_scene)
	{
		EventManager.addEventListener(this, TLEventType.UIEffect);
		
		entityEngine = _entityEngine;
		p_menuSE = _spriteEngine;
		m_buttonType = _type;
		
		initialize(0);
	}

	public override void update ()
	{
	}

	void initialize(int round)
	{
		m_entityId = entityEngine.addEntity(EntityType.Button);
		entityEngine.initEntityLogic(m_entityId, this);
		entityEngine.setEntityTouchCircle(m_entityId, 1024f, true);
		entityEngine.setEntityoldRadius(m_entityId);
		
		m_cardFront = Frames.getFrame(Frames.InfoMovement);
		m_cardBack = Frames.getFrame(Frames.InfoMovement);
		
		m_frame = p_menuSE.addSprite(Vector3.zero, m_cardFront);
		p_menuSE.setSpriteScale(m_frame, 1.15f);
		p_menuSE.setSpritePosition(m_frame, new Vector3(0f, 30.0f, 0f), false);
		p_menuSE.setSpriteOrder(m_frame, 9000, false);
		entityEngine.addEntitySprite(entityId, m_frame, p_menuSE);
		entityEngine.setEntityVisualScale(entityId, 0.0f);
		entityEngine.setEntityPhysicalScale(entityId, PmDeviceInfo.uiScale);
		// Touch stays off until show turns the circle back on using getEntityRadius.
		entityEngine.setEntityTouchCircle(entityId, 0, false);
	}
	
	public void show()
	{
		if(m_isVisible) return;
		
		m_isVisible = true;
		m_isFrontSide = true;
		p_menuSE.setSpriteFrame(m_frame, m_cardFront);
		
		entityEngine.removeEntityTweens(entityId);
		tweenUnderWay = true;
		
		entityEngine.addEntityTween(entityId, TweenProperty.scale, TweenStyle.ease_out_back, Vector3.zero, Vector3.one, showTweenDuration, 0);
		// Touches stay blocked for the 0.5 s the card takes to grow.
		EventManager.dispatchDelayedEvent(TLEventType.UIEffect, "infoTweenDone", showTweenDuration);
		
		m_exiting = false;
		
		entityEngine.setEntityTouchCircle(entityId, entityEngine.getEntityRadius(entityId), true);
		
		float lineHeight = BattleScene.m_fontEngine_Basic.m_lineHeight;
		// The shared font engine's line height changes only while the three strings are built and
		// is restored afterwards.
		BattleScene.m_fontEngine_Basic.m_lineHeight = 33;
		
		infoTextMovementID[0] = BattleScene.m_fontEngine_Basic.createString("Tenor spins\nautomatically", InfoTextLayout.text1Position, textSize, FAlign.CENTER, FAlign.TOP);
		infoTextMovementID[1] = BattleScene.m_fontEngine_Basic.createString("Hold button\nto run", InfoTextLayout.text2Position, textSize, FAlign.CENTER, FAlign.TOP);
		infoTextMovementID[2] = BattleScene.m_fontEngine_Basic.createString("Release button\nto change direction", InfoTextLayout.text3Position, textSize, FAlign.CENTER, FAlign.TOP);
		BattleScene.m_fontEngine_Basic.m_lineHeight = lineHeight;
		
		// Subscribed here and removed in hide, so the back button closes only a visible card.
		AndroidBackButton.pressedEvent += tapped;
	}
	
	public void hide()
	{
		if(!m_isVisible) return;
		
		AndroidBackButton.pressedEvent -= tapped;
		
		m_exiting = true;
		m_isVisible = false;
		
		destroyTexts();
		
		entityEngine.removeEntityTweens(entityId);
		tweenUnderWay = true;
		
		// The shrink starts after 0.1 s and lasts 0.2 s, while the tween-done event is scheduled
		// at 0.2 s.
		entityEngine.addEntityTween(entityId, TweenProperty.scale, TweenStyle.ease_in_back, Vector3.one, Vector3.zero, hideTweenDuration, 0.1f);
		EventManager.dispatchDelayedEvent(TLEventType.UIEffect, "infoTweenDone", hideTweenDuration);
		entityEngine.setEntityTouchCircle(entityId, 0, false);
	}
	
	void destroyTexts()
	{
		// The first id stands for all three, since show creates them together and this loop resets
		// every one.
		if(infoTextMovementID[0] != -1)
		{
			for(int i=0; i<infoTextMovementID.Length; ++i)
			{
				BattleScene.m_fontEngine_Basic.m_spriteEngine.removeTweens(infoTextMovementID[i]);
				BattleScene.m_fontEngine_Basic.removeStringWithAnchor(infoTextMovementID[i]);
				infoTextMovementID[i] = -1;
			}
		}
	}

	public override void destroy ()
	{
		if(m_frame != -1)
		{
			p_menuSE.removeSprite(m_frame);
		}
		if(entityId != -1)
		{
			BattleScene.m_uiEE.removeEntity( entityId );
		}
	}

	public override void handleTouch (TouchEventType _type, bool _started, int _touchId)
	{
		if(tweenUnderWay)
			return;
		
		float scale = 0;
		if(entityEngine.m_entities[entityId].hasVisualData)
			scale = entityEngine.m_entities[entityId].visualData.scale;
		
		// Scale tweens are cleared before the visibility check, so any touch reaching a hidden or
		// closing card still stops its running scale tweens.
		entityEngine.removeEntityTweensWithProperty(entityId, TweenProperty.scale);
		
		if(m_isVisible && !m_exiting)
		{
			switch (_type)
			{
			case TouchEventType.press:
				entityEngine.addEntityTween(entityId, TweenProperty.scale, TweenStyle.out_elastic, new Vector3(scale, scale, scale), Vector3.one*1.1f, 0.3f, 0);
				break;
			case TouchEventType.release:
				if(_started) tapped();
				break;
			case TouchEventType.rollIn:
				if(_started) entityEngine.addEntityTween(entityId, TweenProperty.scale, TweenStyle.ease_in_back, new Vector3(scale, scale, scale), Vector3.one*1.1f, 0.4f, 0);
				break;
			case TouchEventType.releaseOutside:
			case TouchEventType.rollOut:
				if(_started) entityEngine.addEntityTween(entityId, TweenProperty.scale, TweenStyle.ease_in_back, new Vector3(scale, scale, scale), Vector3.one, 0.4f, 0);
				break;
			}
		}
	}

	public void handleEvent (int _eventIndex)
	{
		CEvent newEvent = EventManager.m_events[_eventIndex];
		
		switch(newEvent.m_message)
		{
		case "infoTweenDone":
			// Any "infoTweenDone" event clears the lock; no entity id is compared.
			tweenUnderWay = false;
			break;
		}
	}
	
	public void tapped()
	{
		// A back-button press during the show or hide animation is ignored.
		if(tweenUnderWay)
			return;
		// Removing the handler here and again in hide is harmless, since removing a handler that
		// is not attached leaves the event unchanged.
		AndroidBackButton.pressedEvent -= tapped;
		hide();
		EventManager.dispatchEvent(TLEventType.State, "back from info");
	}
}
