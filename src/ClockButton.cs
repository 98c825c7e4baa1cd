/*
 * Round button showing a text label and a curved title over its sprite; it sends "pause" to the
 * Level channel at once when released after a press. The title is chosen at construction from the
 * game mode and round number. Either label can later be rebuilt in place through its string id.
 * Touches scale the button up while held and back down on roll-out, with no activated flag or
 * tween lock.
 */
using System;
using UnityEngine;

public class ClockButton : BasicLogic
{
	FSpriteEngine p_uiSE;
	FFontEngine p_fontEngine;
	public int m_base;
	int m_label1, m_label2;
	
	public ClockButton(IScene _scene, FEntityEngine _entityEngine, FSpriteEngine _spriteEngine, FFontEngine _fontEngine, FFrame _frame) : base(_scene)
	{
		entityEngine = _entityEngine;
		p_uiSE = _spriteEngine;
		p_fontEngine = _fontEngine;
		initialize(_frame);
	}
	
	void initialize(FFrame _frame)
	{
		m_entityId = entityEngine.addEntity(EntityType.Button);
		entityEngine.initEntityLogic(m_entityId, this);
		entityEngine.setEntityTouchCircle(m_entityId, BattleParams.ROUND_BUTTON_RADIUS, true);
		
		// The sprite id is kept public as m_base.
		m_base = entityEngine.createEntitySprite(m_entityId, p_uiSE, Vector3.zero, _frame);
		
		// The first label starts as "0", slightly offset from centre; changeLabel1 replaces its
		// text using the same size and alignment.
		m_label1 = p_fontEngine.createString("0", new Vector3(-2f, -2f, 0), 0.75f, FAlign.CENTER, FAlign.CENTER);
		entityEngine.addEntitySprite(entityId, m_label1, p_fontEngine.m_spriteEngine);
		p_fontEngine.setStringColor(m_label1, Color.white);
		
		string labelString = String.Empty;
		// LastManStanding always shows "Final Act". Otherwise rounds 1, 2 and 3 give "Act I", "Act
		// II" and "Final Act", and any other round leaves the title empty.
		if(BattleScene.m_currentMode == Modes.LastManStanding)
		{
		    labelString = "Final Act";
		}
		else if(BattleScene.m_roundNumber == 1)
		{
		    labelString = "Act I";
		}
		else if(BattleScene.m_roundNumber == 2)
		{
		    labelString = "Act II";
		}
		else if(BattleScene.m_roundNumber == 3)
		{
		    labelString = "Final Act";
		}
		
		m_label2 = p_fontEngine.createRadialString(labelString, Vector3.zero, 0.5f, 70f, 0f, 0, false, FAlign.CENTER);
		entityEngine.addEntitySprite(entityId, m_label2, p_fontEngine.m_spriteEngine);
		p_fontEngine.setStringColor(m_label2, Color.white);
		
		entityEngine.setEntityPhysicalScale(entityId, PmDeviceInfo.uiScale);
	}
	
	public void changeLabel1(string _string)
	{
		p_fontEngine.createString(m_label1, _string, 0.75f, FAlign.CENTER, FAlign.CENTER);
	}
	
	public void changeLabel2(string _string)
	{
		p_fontEngine.createRadialString(m_label2, _string, 0.5f, 70f, 0f, 0, false, FAlign.CENTER);
	}
	
	public void pulse()
	{
	    // Grows from 1 to 2 in 0.1 s, then the tweener's mirror setting is applied to the returned
	    // tween id.
	    int pulseTween = entityEngine.addEntityTween(entityId, TweenProperty.scale, TweenStyle.out_quad, Vector3.one, Vector3.one * 2f, 0.1f, 0);
		entityEngine.m_tweener.setTweenMirror(pulseTween);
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
			entityEngine.addEntityTween(entityId, TweenProperty.scale, TweenStyle.out_elastic, new Vector3(scale, scale, scale), Vector3.one*1.2f, 0.3f, 0);
			break;
		case TouchEventType.release:
			// Release only calls tapped; no shrink tween is added in this case.
			if(_started) tapped();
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
	
	public void tapped()
	{
		// A button whose entity id is -1 sends nothing.
		if(m_entityId == -1)
		    return;
		    
		entityEngine.removeEntityTweensWithProperty(entityId, TweenProperty.scale);
		EventManager.dispatchEvent(TLEventType.Level, "pause");
		AudioManager.playEffect(BattleScene.m_sound_gui2, 1.0f);
	}
}
