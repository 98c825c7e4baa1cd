/*
 * Builds the card that shows the briefing icon in the scrolling menu. On a release touch it plays
 * a random sound and asks the menu scene to switch to the briefing state. The constructor calls
 * draw at once, so the entity and its sprite exist as soon as the card is built.
 */
using System;
using UnityEngine;

public class BriefingCard : ScrollableItem
{
	public BriefingCard(ScrollableList list) : base(list)
	{
		draw();
	}
	
	public override void draw()
	{
		m_entityId = p_ee.addEntity(EntityType.Button);
		p_ee.setEntityPosition(m_entityId, MenuUILayout.scrollableItemStartPosition);
		
		int sprite = p_ee.createEntitySprite(m_entityId, p_se, MenuUILayout.briefingCardPosition, MenuUIFrames.getFrame(MenuUIFrames.BriefingIcon));
		p_se.setSpriteScale(sprite, 1.0f);
		p_se.setSpriteOrder(sprite, 1, false);
	}
	
	public override Vector2 getItemDimensions()
	{
		return new Vector2(MenuUIFrames.getFrameWidthScaled(MenuUIFrames.BriefingIcon), MenuUIFrames.getFrameHeightScaled(MenuUIFrames.BriefingIcon));
	}
	
	
	public override Vector2 getItemLayoutPosition()
	{
		return new Vector2(MenuUILayout.briefingCardPosition.x, MenuUILayout.briefingCardPosition.y);
	}
	
	public override void handleTouch(TouchEventType _type, bool _started, int _touchId, FTouch _touch)
	{
		
		if(_type == TouchEventType.release){
			// The int overload of Random.Range excludes its upper bound, so i is 0, 1 or 2, and
			// m_sound_ahem needs at least three entries.
			int i = UnityEngine.Random.Range(0, 3);
			AudioManager.playEffect(BattleScene.m_sound_ahem[i], 1f);
			p_list.p_menuScene.briefingStateSelected();
		}
	}
	
	public override void tapped()
	{

		
	}

}
