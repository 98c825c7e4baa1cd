/*
 * Builds a promo card from a fixed atlas frame. On a release touch it asks the menu scene to enter
 * the tip jar state.
 */
using UnityEngine;

public class TipJarPromoCard : ScrollableItem
{
	private const int atlasFrameID = 46;
	
	public TipJarPromoCard(ScrollableList list) : base(list)
	{
		draw();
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
		p_list.p_menuScene.tipJarStateSelected();
	}
	
	public override void handleTouch(TouchEventType _type, bool _started, int _touchId, FTouch _touch)
	{
		// Press and roll events forwarded by the list are ignored; only a release calls tapped.
		if(_type == TouchEventType.release){
			tapped();
		}
	}
}
