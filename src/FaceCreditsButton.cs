/*
 * Menu button whose label string is also the event it sends. A press, not a release, dispatches
 * the label to the State, Level and Scene channels after 0.01 s and plays a sound. At construction
 * it also places its sprite for half-size screens according to the label. changeFrame swaps the
 * sprite image while keeping the same entity. Hover feedback comes only from the roll-in and
 * roll-out scale tweens, since both pressButton overloads are empty.
 */
using UnityEngine;

public class FaceCreditsButton : BasicLogic
{
	FSpriteEngine p_uiSE;
	public int m_base;
	string m_labelString;
	Vector3 myPosition;

	public FaceCreditsButton(IScene _scene, FEntityEngine _entityEngine, FSpriteEngine _spriteEngine, FFontEngine _fontEngine, FFrame _frame, string _label) : base(_scene)
	{
		entityEngine = _entityEngine;
		p_uiSE = _spriteEngine;
		m_labelString = _label;
		initialize(_frame);
	}
	
	void initialize(FFrame _frame)
	{
		m_entityId = entityEngine.addEntity(EntityType.Button);
		entityEngine.initEntityLogic(m_entityId, this);
		entityEngine.setEntityTouchCircle(m_entityId, BattleParams.ROUND_BUTTON_RADIUS, true);
		
		m_base = entityEngine.createEntitySprite(m_entityId, p_uiSE, Vector3.zero, _frame);
		entityEngine.setEntityPhysicalScale(entityId, 1.0f);
		entityEngine.setEntityVisualScale(m_entityId, 1.0f);
		
		// The sprite is moved only on half-size screens: the layout position is halved and shifted
		// by (38, 10). The three platform labels share one slot, and any other label keeps the
		// sprite where createEntitySprite placed it.
		if(BattleParams.SCREENSIZE_MULTIPLIER == 0.5f)
		{
			if(m_labelString == "Facebook") p_uiSE.setSpritePosition(m_base, MenuUILayout.facebookButtonPosition/2f + new Vector3(38f, 10f, 0f), true);
			else if(m_labelString == "Credits") p_uiSE.setSpritePosition(m_base, MenuUILayout.creditsButtonPosition/2f + new Vector3(38f, 10f, 0f), true);
			else if(m_labelString == "GameCenter" || m_labelString == "RestorePurchases" || m_labelString == "RedeemKeyCode") p_uiSE.setSpritePosition(m_base, MenuUILayout.platformDependentTopButtonPosition/2f + new Vector3(38f, 10f, 0f), true);
		}
	}
	
	public void changeLabel(string _labelString)
	{
		// Only the stored string changes, so later presses send the new label; the sprite position
		// chosen in initialize is not recomputed.
		m_labelString = _labelString;
	}
	
	public string getLabel()
	{
		return m_labelString;
	}
	
	public void changeFrame(FFrame _frame)
	{
		// The old sprite is removed before the replacement is created, and m_base then holds the
		// new sprite's id.
		p_uiSE.removeSprite(m_base);
		m_base = entityEngine.createEntitySprite(m_entityId, p_uiSE, Vector3.zero, _frame);
		p_uiSE.setSpriteVisibility(m_base, true, false);
	}
	
	public void pressButton ()
	{
	}
	
	public void pressButton (float scale)
	{
	}
	
	public override void handleTouch (TouchEventType _type, bool _started, int _touchId)
	{
		float scale = 0;
		if(entityEngine.m_entities[entityId].hasVisualData)
			scale = entityEngine.m_entities[entityId].visualData.scale;
		
		entityEngine.removeEntityTweensWithProperty(entityId, TweenProperty.scale);
		
		switch (_type)
		{
		case TouchEventType.press:
			// Firing on press rather than release makes the button act on first contact; the
			// release case does nothing.
			if(_started)
			{
				float buttonDelay = 0.01f;
				EventManager.dispatchDelayedEvent(TLEventType.State, m_labelString, 1, -1, Vector3.zero, buttonDelay);
				EventManager.dispatchDelayedEvent(TLEventType.Level, m_labelString, 1, -1, Vector3.zero, buttonDelay);
				EventManager.dispatchDelayedEvent(TLEventType.Scene, m_labelString, 1, -1, Vector3.zero, buttonDelay);
				AudioManager.playEffect(BattleScene.m_sound_gui1, 1.0f);
				pressButton(scale);
			}
			break;
		case TouchEventType.release:
			break;
		case TouchEventType.rollIn:
			if(_started) entityEngine.addEntityTween(entityId, TweenProperty.scale, TweenStyle.out_elastic, new Vector3(scale, scale, scale), Vector3.one*1.2f, 0.3f, 0);
			break;
		case TouchEventType.releaseOutside:
		case TouchEventType.rollOut:
			if(_started) entityEngine.addEntityTween(entityId, TweenProperty.scale, TweenStyle.out_elastic, new Vector3(scale, scale, scale), Vector3.one, 0.3f, 0);
			break;
		}
	}
}
