/*
 * Menu state for a tip jar screen. On enter it registers as a listener, creates an exit button,
 * slides in the announcer background and the title banner, and hides the top menu. Any event that
 * reaches handleEvent, whatever its message, tweens the background out, removes the banner, stops
 * listening and schedules "exitMainMenuState" after a 0.22 s delay. exit then removes the exit
 * button and any remaining background entities. Entity ids hold -1 when nothing exists, and the
 * destroy methods check for that before removing.
 */
using System;
using UnityEngine;

public class TipJarState : IListenerDispatcher, IState
{
	private MenuScene p_scene;
	private BasicButton exitButton;
	/// <summary>
	/// -1 until createExitButton assigns the button's sprite.
	/// </summary>
	private int exitButtonSpriteID = -1;
	private int backgroundSpriteID;
	/// <summary>
	/// -1 means no background entity; destroyBackground checks this before removing.
	/// </summary>
	private int backgroundEntityID = -1;
	private int titleBanderollSpriteID;
	/// <summary>
	/// -1 means no banner entity; tweenOutTitle sets it so destroyBackground skips the banner.
	/// </summary>
	private int titleBanderollEntityID = -1;
	
	/// <summary>
	/// Scales with the screen size, e.g. 1.0 at a multiplier of 1 and 0.5 at 0.5.
	/// </summary>
	private float textSize = 1.0f * BattleParams.SCREENSIZE_MULTIPLIER;
	/// <summary>
	/// Offset added to both the announcer and banner start positions, chosen per screen in
	/// createBackground.
	/// </summary>
	private Vector3 backgroundPositioningPlus;

	//////////
	// SHOP BUTTON
	//////////
	private class ShopButton :
		BasicButton
	{
		private string buttonLabel = null;
		/// <summary>
		/// -1 means no label has been created, so destroy skips the font-engine calls.
		/// </summary>
		private int labelID = -1;

		private float textSize = 1.0f * BattleParams.SCREENSIZE_MULTIPLIER;
		
		public ShopButton( IScene _scene, FEntityEngine _entityEngine, FSpriteEngine _spriteEngine, FFrame _frame, String _eventToDispatch ) :
			base(_scene, _entityEngine, _spriteEngine, _frame, _eventToDispatch)
		{
			buttonLabel = null;
			labelID = -1;
		}

		public void createButtonLabel( string _buttonLabel,
									   Vector3 _relativePosition )
		{
			buttonLabel = _buttonLabel;
			Vector3 tmpPosition = _relativePosition;
			
			// The cast to MenuScene means a ShopButton works only inside a MenuScene, whose font
			// engine draws the label.
			MenuScene gameMenu = (MenuScene) p_scene;
			labelID = gameMenu.fontEngine.createString( buttonLabel,
														tmpPosition,
														textSize,
														FAlign.CENTER,
														FAlign.TOP );
		}

		public void destroy()
		{
			MenuScene gameMenu = (MenuScene) p_scene;
			// The label's tweens and string are removed only when a label exists, while the button
			// entity is removed in every case.
			if ( labelID != -1 )
			{
				gameMenu.fontEngine.m_spriteEngine.removeTweens(labelID);
				gameMenu.fontEngine.removeStringWithAnchor( labelID );
			}
			labelID = -1;			
			
			buttonLabel = null;
			gameMenu.entityEngine.removeEntity( m_entityId );	
		}		
	}
	
	public TipJarState( MenuScene _scene )
	{
		p_scene = _scene;
	}

	public void execute()
	{
		
	}

	public void enter( IStatedObject _parent )
	{
		// Registered before the screen is built; both handleEvent and exit remove it.
		EventManager.addEventListener( this, TLEventType.State );

		createExitButton();
		createBackground();
		createContent();
		EventManager.dispatchEvent( TLEventType.Scene, "hideTopMenu" );
	}
	
	public void exit()
	{
		// exit expects enter to have run, since exitButton is read here without a null check.
		destroyExitButton();
		destroyContent();
		// Also removes the banner if tweenOutTitle has not done so already.
		destroyBackground();
		
		EventManager.removeEventListeners(this);
	}

	public void handleEvent( int _eventIndex )
	{
		CEvent e = EventManager.m_events[_eventIndex];
		
		// Every message, "exitTipJar" or another, falls through to the same closing sequence
		// below.
		switch ( e.m_message )
		{
		case "exitTipJar":
			break;
			
			default:
				break;
		}
		
		tweenOutContent();
		destroyContent();
		tweenOutTitle();
		tweenOutBackground();
		// Stops listening, so taps during the delay do not dispatch a second exit.
		EventManager.removeEventListeners(this);
		// The delay is 0.15 + 0.07 = 0.22 s, while the background tween has a 0.1 delay argument
		// and a 0.16 duration, which add up to 0.26.
		EventManager.dispatchDelayedEvent( TLEventType.Scene, "exitMainMenuState", 0, 0, Vector3.zero, 0.15f + 0.07f );
	}
	
	//////////
	// EXIT BUTTON
	//////////
	
	private void createExitButton()
	{
		FFrame f = Frames.getFrame( 60 );
		
		FSpriteEngine spriteEngine = p_scene.directorSpriteEngine;

		exitButton = new BasicButton( p_scene,
		                              p_scene.entityEngine,
									  spriteEngine,
		                              f,
		                              "exitTipJar" );

		exitButtonSpriteID = p_scene.entityEngine.createEntitySprite( exitButton.entityId, spriteEngine, Vector3.zero, f );
		Vector3 pos = Vector3.zero;
		exitButton.entityEngine.setEntityPosition( exitButton.entityId, pos );

		// Order 10000 is far above the background's -100 and the banner's 100 set in
		// createBackground.
		spriteEngine.setSpriteOrder( exitButtonSpriteID, 10000, true );
	}

	private void destroyExitButton()
	{
		if ( exitButton.entityId != -1 )
		{
			p_scene.entityEngine.removeEntity( exitButton.entityId );
		}
		
		// Reset even when it is already -1, so a second call removes nothing.
		exitButton.entityId = -1;
	}
	
	private void createBackground()
	{
		backgroundEntityID = p_scene.entityEngine.addEntity(EntityType.Effect);
		titleBanderollEntityID = p_scene.entityEngine.addEntity(EntityType.Effect);

		backgroundPositioningPlus = Vector3.zero;
		// With both conditions true the iPhone offset wins, since it is assigned last; with
		// neither, the offset stays zero.
		if ( BattleParams.SCREENSIZE_MULTIPLIER == 0.5f )
		{
			backgroundPositioningPlus = BriefingStateLayout.bossStartPositionPlus;
		}

		if ( BattleParams.IPHONE_ASPECT_RATIO )
		{
			backgroundPositioningPlus = BriefingStateLayout.bossStartPositionPlus2;
		}

		backgroundSpriteID = p_scene.entityEngine.createEntitySprite( backgroundEntityID, p_scene.directorSpriteEngine, BriefingStateLayout.bossStartPosition + backgroundPositioningPlus, MenuUIFrames.getFrame(MenuUIFrames.AnnouncerBoss) );
		titleBanderollSpriteID = p_scene.entityEngine.createEntitySprite( titleBanderollEntityID, p_scene.directorSpriteEngine, BriefingStateLayout.banderollPositionAdd + BriefingStateLayout.bossStartPosition + backgroundPositioningPlus, MenuUIFrames.getFrame(MenuUIFrames.BanderollTitleTipJar) );
		if ( BattleParams.IPHONE_ASPECT_RATIO )
		{
			// Both entities always get the same scale: 0.882 on the iPhone aspect ratio, 0.95
			// otherwise.
			p_scene.entityEngine.setEntityVisualScale( backgroundEntityID, 0.882f );
			p_scene.entityEngine.setEntityVisualScale( titleBanderollEntityID, 0.882f );
		}
		else
		{
			p_scene.entityEngine.setEntityVisualScale( backgroundEntityID, 0.95f );
			p_scene.entityEngine.setEntityVisualScale( titleBanderollEntityID, 0.95f );
		}

		p_scene.directorSpriteEngine.setSpriteOrder( backgroundSpriteID, -100, true );
		p_scene.directorSpriteEngine.setSpriteOrder( titleBanderollSpriteID, 100, true );

		// The tweens start right after both sprites exist, in the same frame as enter.
		tweenInBackground();
		tweenInTitle();
	}
	
	private void destroyBackground()
	{
		if ( backgroundEntityID != -1 )
		{
			p_scene.entityEngine.removeEntityTweens(backgroundEntityID);
			p_scene.entityEngine.removeEntity(backgroundEntityID);
		}
		
		if ( titleBanderollEntityID != -1 )
		{
			p_scene.entityEngine.removeEntityTweens(titleBanderollEntityID);
			p_scene.entityEngine.removeEntity(titleBanderollEntityID);
		}
		
		backgroundEntityID = -1;
		titleBanderollEntityID = -1;
	}
	
	private void tweenInBackground(){
		// Clearing the entity's tweens first means only the new tween moves it.
		p_scene.entityEngine.removeEntityTweens(backgroundEntityID);

		p_scene.entityEngine.addEntityTween(backgroundEntityID,
		                                    TweenProperty.position,
		                                    TweenStyle.linear,
		                                    Vector3.zero,
		                                    BriefingStateLayout.bossTweenBonus,
		                                    0.16f,
		                                    0);
	}
	
	private void tweenOutBackground(){
		p_scene.entityEngine.removeEntityTweens(backgroundEntityID);

		// Passes the same two positions as tweenInBackground in reverse order, with a 0.1 delay
		// argument.
		p_scene.entityEngine.addEntityTween(backgroundEntityID,
		                                    TweenProperty.position,
		                                    TweenStyle.linear,
		                                    BriefingStateLayout.bossTweenBonus,
		                                    Vector3.zero,
		                                    0.16f,
		                                    0.1f);
	}

	private void tweenInTitle(){
		Vector3 extraPositioning = Vector3.zero;
		if ( BattleParams.IPHONE_ASPECT_RATIO )
		{
			extraPositioning = BriefingStateLayout.banderollPositionAddPlus;
		}

		p_scene.entityEngine.removeEntityTweens( titleBanderollEntityID );

		// Both ends of the banner tween include banderollPositionAdd, so the banner keeps its
		// offset from the background; the iPhone extra applies only to the end position.
		p_scene.entityEngine.addEntityTween(titleBanderollEntityID,
		                                    TweenProperty.position,
		                                    TweenStyle.linear,
		                                    Vector3.zero + BriefingStateLayout.banderollPositionAdd,
		                                    BriefingStateLayout.bossTweenBonus + BriefingStateLayout.banderollPositionAdd + extraPositioning,
		                                    0.16f,
		                                    0);
	}
	
	private void tweenOutTitle(){
		p_scene.entityEngine.removeEntityTweens(titleBanderollEntityID);
		p_scene.entityEngine.removeEntityTweens(titleBanderollEntityID);
		
		// The banner is removed at once instead of tweened out, and its id set to -1 so
		// destroyBackground skips it.
		p_scene.entityEngine.removeEntity(titleBanderollEntityID);
		titleBanderollEntityID = -1;
	}

	// There is no current content.
	private void createContent()
	{
		Vector3 p = Vector3.zero;
	}
	
	private void destroyContent()
	{
	}
	
	private void tweenInContent()
	{
	}

	private void tweenOutContent()
	{
	}
}
