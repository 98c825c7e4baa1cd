/*
 * Builds a level card for one game mode, taking its artwork from the mode unless a frame is given.
 * It overlays a locked banner or a trial stamp depending on cardState. Releases are debounced by
 * time. A locked card sends the player to the purchase briefing, while an unlocked mode opens
 * mutator selection.
 */
using UnityEngine;

public class LevelCard : ScrollableItem
{
	private Modes gameMode;
	private FFrame m_picture;
	public CardState cardState = CardState.Locked;
	private float yOffsetAdd;
	private float m_initializedTime;
	private float m_lastPressed;
	/// <summary>
	/// Seconds after initialize during which release touches are ignored.
	/// </summary>
	private float m_waitBeforeAllowingInput = 0.1f;
	private int atlasFrameID = 46;
	
	/// <summary>
	/// This overload leaves the frame at -1, so the artwork always comes from the mode switch.
	/// </summary>
	public LevelCard(ScrollableList list, Modes _mode, CardState _cardState) : base(list)
	{
		initialize(_mode, _cardState);
    }
	
	public LevelCard(ScrollableList list, Modes _mode, int _atlasFrameID = -1, CardState _cardState = CardState.Enabled) : base(list)
	{
		initialize(_mode, _cardState, _atlasFrameID);		
	}
	
	/// <summary>
	/// A frame of -1 means none was given. For example, Modes.Phantom with -1 resolves to
	/// MenuUIFrames.PhantomPlayCard, and any unlisted mode falls back to the Original card.
	/// </summary>
	private void initialize(Modes _mode, CardState _cardState = CardState.Enabled, int _atlasFrameID = -1){
		cardState = _cardState;
		p_se = p_list.p_menuScene.m_levelCardSpriteEngine;
		gameMode = _mode;
		atlasFrameID = _atlasFrameID;
		
		if(atlasFrameID == -1){
			switch(gameMode){
				case Modes.Original:
					atlasFrameID = MenuUIFrames.OriginalPlayCard;
					break;
				case Modes.Phantom:
					atlasFrameID = MenuUIFrames.PhantomPlayCard;
					break;
				case Modes.FatLady:
					atlasFrameID = MenuUIFrames.FatLadyPlayCard;
					break;
				case Modes.RoyalRumble:
					atlasFrameID = MenuUIFrames.BattlePlayCard;
					break;
				case Modes.LastManStanding:
					atlasFrameID = MenuUIFrames.LastManStandingCard;
					break;
				case Modes.Powerups:
					atlasFrameID = MenuUIFrames.PowerupsCard;
					break;
				default:
					atlasFrameID = MenuUIFrames.OriginalPlayCard;
					break;
			}
		}
		m_picture = MenuUIFrames.getFrame(atlasFrameID);
		
		draw();
		// Recorded after draw; handleTouch compares against it to drop releases during the startup
		// wait.
		m_initializedTime = Time.time;
	}
	
	public override void draw()
	{
        int sprite;
		m_entityId = p_ee.addEntity(EntityType.Button);
		p_ee.setEntityPosition(m_entityId, new Vector3(MenuUILayout.scrollableItemStartPosition.x, 40f, 0));
		
		sprite = p_ee.createEntitySprite(m_entityId, p_se, LevelCardLayout.backgroundPos + new Vector3(0, yOffsetAdd, 0), MenuUIFrames.getFrame(atlasFrameID));
		p_se.setSpriteOrder(sprite, 1, false);

		if(cardState == CardState.Locked)
		{
			sprite = p_ee.createEntitySprite(m_entityId, p_se, LevelCardLayout.backgroundPos + new Vector3(0, yOffsetAdd, 0), MenuUIFrames.getFrame(MenuUIFrames.LevelLockedBanderoll));
			p_se.setSpriteOrder(sprite, 2, false);
		}
		else if(cardState == CardState.TrialEnabled)
		{
			sprite = p_ee.createEntitySprite(m_entityId, p_se, LevelCardLayout.backgroundPos + new Vector3(0, yOffsetAdd, 0), MenuUIFrames.getFrame(MenuUIFrames.LevelCardOnTrialStamp));
			p_se.setSpriteOrder(sprite, 2, false);
		}
	}
	
	public override Vector2 getItemDimensions()
	{
		return new Vector2(MenuUIFrames.getFrameWidthScaled(atlasFrameID), MenuUIFrames.getFrameHeightScaled(atlasFrameID));
	}
	
	public override void handleTouch(TouchEventType _type, bool _started, int _touchId, FTouch _touch)
	{
		switch(_type){
		case TouchEventType.release:
			// A release is accepted only if more than 0.25 s have passed since the last accepted
			// one and the startup wait is over. For example, a card created at t=2.0 drops a
			// release at t=2.05. m_lastPressed also updates when _started is false, which restarts
			// the 0.25 s window.
			if(Time.time > m_lastPressed + 0.25 && Time.time > m_initializedTime + m_waitBeforeAllowingInput) {
				if(_started) {
					tapped();
				}
				m_lastPressed = Time.time;
			}
			break;
		default: break;
		}
	}
	
	public override void tapped()
	{
		// Locked cards return here and never reach the unlock check.
		if(cardState == CardState.Locked)
		{
			p_list.p_menuScene.customBriefingSelected(CustomBriefingOptions.DirectToPurchase, null);
			return;
		}
		
		// If the scene does not report the mode as unlocked, the tap does nothing.
		if(p_list.p_menuScene.isUnlocked(gameMode)){
			p_list.p_menuScene.mutatorStateSelected(gameMode);
		}
	}
}
