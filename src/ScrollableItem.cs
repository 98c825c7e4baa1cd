/*
 * Base class for cards in a ScrollableList. The constructor takes the entity, sprite and font
 * engines from the list's menu scene. Subclasses create the entity in draw and store its id in
 * m_entityId, and every scroll method then moves that entity horizontally, either by jumping
 * (hard) or by tweening over the list's tweenTime (soft).
 */
using UnityEngine;

public abstract class ScrollableItem
{
	public int m_entityId = -1;
	/// <summary>
	/// The card's logical x target. Soft scrolls update it at once, although the entity only
	/// reaches it when the tween ends.
	/// </summary>
	protected float m_position;
	
	protected FEntityEngine p_ee;
	protected FSpriteEngine p_se;
	protected FFontEngine p_fe;
	protected ScrollableList p_list;
	
	public ScrollableItem(ScrollableList list)
	{
		p_list = list;
		p_ee = p_list.p_menuScene.entityEngine;
		p_se = p_list.p_menuScene.m_levelCardSpriteEngine;
		p_fe = p_list.p_menuScene.fontEngine;
	}
	
	public virtual void destroy()
	{
		p_ee.removeEntity(m_entityId);
	}
	
	public abstract void draw();
	
	public virtual Vector2 getItemDimensions()
	{
		return Vector2.one;
	}

	public virtual float getItemXPosition()
	{
		// Returns the entity's actual current x, which lags behind m_position while a soft scroll
		// is running.
		return  p_ee.m_entities[m_entityId].position.x;
	}

	public virtual Vector2 getItemLayoutPosition()
	{
		return Vector2.zero;
	}

	public virtual void hardScrollBy(float xDelta)
	{
		p_ee.removeEntityTweens(m_entityId);
		m_position += xDelta;
		float y = 0;
		// On iPhone aspect ratios, every scroll method adds scrollableItemPositionYPlus to the
		// row's y.
		if(BattleParams.IPHONE_ASPECT_RATIO)
		{
			y = MenuUILayout.scrollableItemPositionYPlus;
		}
		p_ee.setEntityPosition(m_entityId, new Vector3(m_position, MenuUILayout.scrollableItemPositionY + y, 0));
	}
	
	public virtual void softScrollBy(float xDelta)
	{
		// Running tweens are cancelled first, and the new tween starts from the entity's current
		// position, so repeated soft scrolls continue from wherever the card is.
		p_ee.removeEntityTweens(m_entityId);
	
		Vector3 start = p_ee.m_entities[m_entityId].position;
		
		float y = 0;
		if(BattleParams.IPHONE_ASPECT_RATIO)
		{
			y = MenuUILayout.scrollableItemPositionYPlus;
		}
		
        p_ee.addEntityTween(m_entityId, TweenProperty.position, p_list.tweenStyle, start, new Vector3(m_position + xDelta, MenuUILayout.scrollableItemPositionY + y, 0), p_list.tweenTime, 0);
		m_position += xDelta;
	}
	
	
	public virtual void hardScrollTo(float position)
	{
		p_ee.removeEntityTweens(m_entityId);
		m_position = position;
		float y = 0;
		if(BattleParams.IPHONE_ASPECT_RATIO)
		{
			y = MenuUILayout.scrollableItemPositionYPlus;
		}
		p_ee.setEntityPosition(m_entityId, new Vector3(m_position, MenuUILayout.scrollableItemPositionY + y, 0));
	}

	public virtual void softScrollTo(float position)
	{
		p_ee.removeEntityTweens(m_entityId);
		m_position = position;
	
		Vector3 start = p_ee.m_entities[m_entityId].position;
		float y = 0;
		if(BattleParams.IPHONE_ASPECT_RATIO)
		{
			y = MenuUILayout.scrollableItemPositionYPlus;
		}
		
        p_ee.addEntityTween(m_entityId, TweenProperty.position, p_list.tweenStyle, start, new Vector3(m_position, MenuUILayout.scrollableItemPositionY + y, 0), p_list.tweenTime, 0);
	}
	
	public abstract void tapped();
	
	public abstract void handleTouch(TouchEventType _type, bool _started, int _touchId, FTouch _touch);
}
