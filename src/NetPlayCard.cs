/*
 * Builds a card that shows the RCPromo frame at half scale at the entity's origin and forwards
 * release touches to tapped.
 */
using UnityEngine;

public class NetPlayCard : ScrollableItem
{
	public NetPlayCard(ScrollableList list) : base(list)
	{
		draw();
	}
	
	public override void draw()
	{
		m_entityId = p_ee.addEntity(EntityType.Button);
		
		// No position is set here; ScrollableList.addItem places the entity through hardScrollBy.
		int sprite = p_ee.createEntitySprite(m_entityId, p_se, Vector3.zero, MenuUIFrames.getFrame(MenuUIFrames.RCPromo));
		p_se.setSpriteScale(sprite, 0.5f);
		p_se.setSpriteOrder(sprite, 1, false);
	}
	
	public override Vector2 getItemDimensions()
	{
		return new Vector2(MenuUIFrames.getFrame(MenuUIFrames.RCPromo).width, MenuUIFrames.getFrame(MenuUIFrames.RCPromo).height);
	}
	
	public override void tapped()
	{
	}
	
	public override void handleTouch(TouchEventType _type, bool _started, int _touchId, FTouch _touch)
	{
		if(_type == TouchEventType.release){
			tapped();
		}
	}
}
