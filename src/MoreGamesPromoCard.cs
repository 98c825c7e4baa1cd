/*
 * Builds a promo card from a fixed atlas frame and guards it against rapid taps. A release sets a
 * lock, and a Timer component clears it after 0.4 seconds; touches that arrive while locked are
 * dropped. The timer lives on its own GameObject, so destroy tears it down before removing the
 * card's entity.
 */
using System;
using UnityEngine;

public class MoreGamesPromoCard : ScrollableItem
{
	private const int atlasFrameID = 69;
	private const float tapLockDuration = 0.4f;
	private Timer rapidTapPreventionTimer;
	private bool isTapLocked;
	
	public MoreGamesPromoCard(ScrollableList _list) : base(_list)
	{
		draw();
		GameObject timerObj = new GameObject("Promo tap prevention timer");
		rapidTapPreventionTimer = timerObj.AddComponent<Timer>();
		isTapLocked = false;
	}

	public override void draw()
	{
		m_entityId = p_ee.addEntity(EntityType.Button);
		p_ee.setEntityPosition(m_entityId, MenuUILayout.scrollableItemStartPosition);
		
		int sprite = p_ee.createEntitySprite(m_entityId, p_se, MenuUILayout.promoCardPosition, MenuUIFrames.getFrame(atlasFrameID));
		p_se.setSpriteOrder(sprite, 1, false);
	}
	
	public override Vector2 getItemDimensions()
	{
		return new Vector2(MenuUIFrames.getFrameWidthScaled(atlasFrameID), MenuUIFrames.getFrameHeightScaled(atlasFrameID));
	}
	
	public override void tapped()
	{
		isTapLocked = true;
		rapidTapPreventionTimer.setTimer(tapLockDuration, new Action(releaseTapLock),false);
	}
	
	void releaseTapLock()
	{
		isTapLocked = false;
	}
	
	public override void handleTouch(TouchEventType _type, bool _started, int _touchId, FTouch _touch)
	{
		// This check runs before the event type is tested, so press and roll events are also
		// dropped while locked.
		if(isTapLocked) return;
		
		if(_type == TouchEventType.release){
			tapped();
		}
	}
	
	public override void destroy()
	{
		if(rapidTapPreventionTimer != null) rapidTapPreventionTimer.destroy();
		base.destroy();
	}
}
