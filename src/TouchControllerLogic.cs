/*
 * Runs one player's corner touch controller: a UI entity with lobby and in-game button sprites
 * whose look and animation depend on the active ControllerType. The constructor builds every
 * sprite once and moves the entity to the screen corner for its player id. After that,
 * showController swaps layouts: hide tweens the outgoing sprites to a parking spot, show lays out
 * the incoming ones, and the swap is refused while certain earlier tweens still run. Touches come
 * in through handleTouch and become either lobby "toggle player" events or press/release calls
 * that set m_state, which getState exposes. Flash effects are chains of UIEffect events the
 * controller sends to itself, filtered by player id, and an AIPlayerLogic helper can drive the
 * same press and release visuals.
 */
using UnityEngine;

/// <summary>
/// entityEngine, m_entityId and entityId are inherited from BasicLogic; update and handleTouch
/// override its hooks, and handleEvent receives the UIEffect events registered at the end of
/// initialize.
/// </summary>
public class TouchControllerLogic : BasicLogic, IListenerDispatcher, IController {

	// How long to have between blinks
	private const float durationBetweenBlinks = 0.8f;
	// How long each individual blink should be
	private const float blinkTweenDuration = 0.6f;

	/// <summary>
	/// The layout currently shown. showController compares against it to skip a switch to the same
	/// layout, and updates it only after hide and show have started their tweens; handleTouch and
	/// flash() branch on it.
	/// </summary>
	public ControllerType		m_activeControllerType;
	
	/// <summary>
	/// Expected to be 0 to 3. It picks the corner and starting rotation in initialize, is the
	/// filter key on UIEffect events, and indexes BattleScene.m_players. Any other value leaves
	/// m_rotation at 0 and the entity position unset.
	/// </summary>
	private int					m_playerId;
	
	/// <summary>
	/// Owns every button, base, icon and badge sprite. The two labels live in
	/// p_fontEngine.m_spriteEngine instead, so position and tween calls on labels must go through
	/// that engine.
	/// </summary>
	private FSpriteEngine		p_uiSE;
	private FFontEngine			p_fontEngine;
	
	/// <summary>
	/// Built with this controller as its target. update forwards to it every frame, and activate
	/// and aiRelease read its m_isActive flag.
	/// </summary>
	public AIPlayerLogic		m_aiLogic;
	
	/// <summary>
	/// Sprite handles in p_uiSE. Each plain sprite has a lit twin at the same spot; the lit twin
	/// stays hidden until it is swapped in for press feedback. The temp game pair is a second game
	/// base that slides in during the IDLE to AI transition.
	/// </summary>
	private int					m_lobbyBase;
	private int					m_lobbyBaseLit;
	private int					m_gameBase;
	private int					m_gameBaseLit;
	private int					m_tempGameBase;
	private int					m_tempGameBaseLit;
	private int					m_lobbyButton;
	private int					m_lobbyButtonLit;
	private int					m_lobbyButton2;
	private int					m_lobbyButtonLit2;
	private int					m_tempGameButton;
	private int					m_tempGameButtonLit;
	private int					m_gameButton;
	private int					m_gameButtonLit;
	private int					m_attractButton;
	private int					m_crown;
	private int					m_helmet;
	
	/// <summary>
	/// Icons over the buttons. The arrow shows in the GAME layout and the gear in the AI and AIGAME
	/// layouts, and the triangles sit on the two lobby buttons.
	/// </summary>
	private int					m_gear;
	private int					m_gear2;
	private int					m_triangle;
	private int					m_triangle2;
	private int					m_arrow;
	private int					m_arrow2;
	
	/// <summary>
	/// Text handles in the font engine's sprite engine. Only m_label's text changes, through
	/// changeLabel; nothing here writes new text to m_label2 after it is created empty.
	/// </summary>
	private int					m_label;
	private int					m_label2;
	
	/// <summary>
	/// Time.time of the last lobby toggle. handleTouch ignores lobby touches until 0.25 s after it:
	/// a toggle at 10.0 blocks further lobby touches until Time.time passes 10.25, so a quick
	/// double tap sends one "toggle player" event.
	/// </summary>
	private float				m_lastPressed;
	
	/// <summary>
	/// Set by activate and cleared by deactivate. Lobby touches are handled only while it is true,
	/// and press shows its lit look only while it is true.
	/// </summary>
	private bool				m_active;
	
	/// <summary>
	/// While true, press, release, aiPress and aiRelease leave m_state untouched, so the state last
	/// set, for example through setState, holds.
	/// </summary>
	public bool					m_trapactivated;
	/// <summary>
	/// Set by press and cleared by release; it records the finger's state even when m_state is held
	/// by m_trapactivated.
	/// </summary>
	public bool					m_pressed;
	
	/// <summary>
	/// Charge or idle state from presses, read through getState. It is volatile, so each read sees
	/// the latest written value instead of a cached one.
	/// </summary>
	private volatile ControllerStates m_state;
	
	/// <summary>
	/// Z rotation in degrees for the player's corner. reset restores the entity to it, and the AI
	/// layout derives its spin tween from it.
	/// </summary>
	private int					m_rotation;
	
	/// <summary>
	/// Checked first in handleTouch; disableTouches and enableTouches flip it.
	/// </summary>
	private bool				allowTouches = true;
	
	/// <summary>
	/// The engine references are stored before initialize runs, because initialize creates every
	/// sprite and registers for events through them.
	/// </summary>
	public TouchControllerLogic(IScene _scene, ICharacter _parent, FEntityEngine _entityEngine, int _controlledEntity, FSpriteEngine _spriteEngine, FFontEngine _fontEngine, Color _color, int _playerId) : base(_scene)
	{
		entityEngine = _entityEngine;
		p_uiSE = _spriteEngine;
		p_fontEngine = _fontEngine;
		
		m_playerId = _playerId;
		m_aiLogic = new AIPlayerLogic(_scene, _parent, this);
		m_lastPressed = 0.0f;
		
		initialize(_color);
	}
	
	/// <summary>
	/// Builds the whole sprite tree once. Sprites made with createEntitySprite belong to the entity
	/// and follow its position, rotation and scale. The others are attached with addChildToSprite,
	/// so they move with their parent base or button when it is tweened. Everything starts hidden,
	/// parked or at zero visual scale until the first showController call.
	/// </summary>
	private void initialize(Color _color)
	{
		m_entityId = entityEngine.addEntity(EntityType.PlayerController);
		entityEngine.initEntityLogic(m_entityId, this);
		// The touch circle of radius 220 around the entity is the area whose touches reach
		// handleTouch.
		entityEngine.setEntityTouchCircle(m_entityId, 220.0f, false);
		
		m_lobbyBase = entityEngine.createEntitySprite(m_entityId, p_uiSE, new Vector3(110.0f, -110.0f, 0.0f), Frames.getFrame(Frames.ControllerLobby));
		m_lobbyBaseLit = entityEngine.createEntitySprite(m_entityId, p_uiSE, new Vector3(110.0f, -110.0f, 0.0f), Frames.getFrame(Frames.ControllerLobbyLit));
		
		m_gameBase = entityEngine.createEntitySprite(m_entityId, p_uiSE, new Vector3(110.0f, 110.0f, 0.0f), Frames.getFrame(Frames.ControllerGame));
		m_gameBaseLit = entityEngine.createEntitySprite(m_entityId, p_uiSE, new Vector3(110.0f, 110.0f, 0.0f), Frames.getFrame(Frames.ControllerGameLit));
		m_tempGameBase = entityEngine.createEntitySprite(m_entityId, p_uiSE, new Vector3(110.0f, 110.0f, 0.0f), Frames.getFrame(Frames.ControllerGame));
		m_tempGameBaseLit = entityEngine.createEntitySprite(m_entityId, p_uiSE, new Vector3(110.0f, 110.0f, 0.0f), Frames.getFrame(Frames.ControllerGameLit));
		// Only the main game pair starts turned 90 degrees, which is the AI layout's orientation.
		// The GAME layout turns it back to 0, and reset and the AI layout set 90 again.
		p_uiSE.setSpriteRotation(m_gameBase, new Vector3(0.0f, 0.0f, 90.0f));
		p_uiSE.setSpriteRotation(m_gameBaseLit, new Vector3(0.0f, 0.0f, 90.0f));
		
		p_uiSE.setSpriteVisibility(m_lobbyBaseLit, false, false);
		p_uiSE.setSpriteVisibility(m_gameBaseLit, false, false);
		p_uiSE.setSpriteVisibility(m_tempGameBaseLit, false, false);
		
		m_crown = p_uiSE.addSprite(new Vector3(50.0f, 50.0f, 0.0f), Frames.getFrame(Frames.ControllerCrown));
		m_helmet = p_uiSE.addSprite(new Vector3(50.0f, 50.0f, 0.0f), Frames.getFrame(Frames.ControllerHelmet));
		
		// Crown and helmet are children of the game base, so they slide with it during hide and
		// show tweens.
		p_uiSE.addChildToSprite(m_gameBase, m_crown, true, true, false, true);
		p_uiSE.addChildToSprite(m_gameBase, m_helmet, true, true, false, true);
		
		p_uiSE.setSpriteRotation(m_crown, new Vector3(0.0f, 0.0f, 0.0f));
		p_uiSE.setSpriteRotation(m_helmet, new Vector3(0.0f, 0.0f, 0.0f));
		
		p_uiSE.setSpriteVisibility(m_crown, false, false);
		p_uiSE.setSpriteVisibility(m_helmet, false, false);
		
		// Create Lobby Buttons
		m_lobbyButton = entityEngine.createEntitySprite(m_entityId, p_uiSE, new Vector3(-80.0f, 80.0f, 0.0f), Frames.getFrame(Frames.ControllerLobbyButton));
		// The lit lobby button is a child at zero offset, so it sits exactly over its parent and
		// only visibility decides which one shows.
		m_lobbyButtonLit = p_uiSE.addSprite(Vector3.zero, Frames.getFrame(Frames.ControllerLobbyButtonLit));
		m_triangle = p_uiSE.addSprite(new Vector3(-3.0f, 3.0f, 0.0f), Frames.getFrame(Frames.ControllerTriangle));
		p_uiSE.addChildToSprite(m_lobbyButton, m_lobbyButtonLit, true, true, true, true);
		p_uiSE.addChildToSprite(m_lobbyButton, m_triangle, true, true, false, true);
		p_uiSE.setSpriteVisibility(m_lobbyButtonLit, false, false);
		
		m_lobbyButton2 = p_uiSE.addSprite(new Vector3(-30.0f, 30.0f, 0.0f), Frames.getFrame(Frames.ControllerLobbyButton));
		m_lobbyButtonLit2 = p_uiSE.addSprite(new Vector3(-30.0f, 30.0f, 0.0f), Frames.getFrame(Frames.ControllerLobbyButtonLit));
		m_triangle2 = p_uiSE.addSprite(new Vector3(-27.0f, 27.0f, 0.0f), Frames.getFrame(Frames.ControllerTriangle));
		// The second triangle is turned 180 degrees so it points the opposite way to the first.
		p_uiSE.setSpriteRotation(m_triangle2, new Vector3(0.0f, 0.0f, 180.0f));
		p_uiSE.addChildToSprite(m_lobbyBase, m_lobbyButtonLit2, true, true, true, true);
		p_uiSE.addChildToSprite(m_lobbyBase, m_lobbyButton2, true, true, true, true);
		p_uiSE.addChildToSprite(m_lobbyButton2, m_triangle2, true, true, false, true);
		p_uiSE.setSpriteVisibility(m_lobbyButtonLit2, false, false);
		
		// Create Game Buttons
		m_gameButton = p_uiSE.addSprite(new Vector3(-38.0f, -38.0f, 0.0f), Frames.getFrame(Frames.ControllerGameButton));
		m_gameButtonLit = p_uiSE.addSprite(new Vector3(-38.0f, -38.0f, 0.0f), Frames.getFrame(Frames.ControllerGameButtonLit));
		m_attractButton = p_uiSE.addSprite(new Vector3(-38.0f, -38.0f, 0.0f), Frames.getFrame(Frames.ControllerAttractButton));
		m_arrow = p_uiSE.addSprite(new Vector3(-38.0f, -38.0f, 0.0f), Frames.getFrame(Frames.ControllerArrow));
		m_gear = p_uiSE.addSprite(new Vector3(-38.0f, -38.0f, 0.0f), Frames.getFrame(Frames.ControllerGear));
		p_uiSE.addChildToSprite(m_gameBase, m_gameButton, true, true, true, true);
		p_uiSE.addChildToSprite(m_gameButton, m_gameButtonLit, true, true, true, true);
		p_uiSE.addChildToSprite(m_gameButton, m_attractButton, true, true, true, true);
		p_uiSE.addChildToSprite(m_gameButton, m_arrow, true, true, false, true);
		p_uiSE.addChildToSprite(m_gameButton, m_gear, true, true, false, true);
		p_uiSE.setSpriteVisibility(m_gameButtonLit, false, false);
		p_uiSE.setSpriteVisibility(m_gear, false, false);
		p_uiSE.setSpriteVisibility(m_attractButton, false, false);
		
		m_tempGameButton = p_uiSE.addSprite(new Vector3(-38.0f, -38.0f, 0.0f), Frames.getFrame(Frames.ControllerGameButton));
		m_tempGameButtonLit = p_uiSE.addSprite(new Vector3(-38.0f, -38.0f, 0.0f), Frames.getFrame(Frames.ControllerGameButtonLit));
		m_arrow2 = p_uiSE.addSprite(new Vector3(-38.0f, -38.0f, 0.0f), Frames.getFrame(Frames.ControllerArrow));
		m_gear2 = p_uiSE.addSprite(new Vector3(-38.0f, -38.0f, 0.0f), Frames.getFrame(Frames.ControllerGear));
		p_uiSE.addChildToSprite(m_tempGameBase, m_tempGameButton, true, true, true, true);
		p_uiSE.addChildToSprite(m_tempGameButton, m_tempGameButtonLit, true, true, true, true);
		p_uiSE.addChildToSprite(m_tempGameButton, m_arrow2, true, true, false, true);
		p_uiSE.addChildToSprite(m_tempGameButton, m_gear2, true, true, false, true);
		p_uiSE.setSpriteVisibility(m_tempGameButtonLit, false, false);
		p_uiSE.setSpriteVisibility(m_gear2, false, false);
		
		// Three order levels: bases at 1, buttons and badges at 2, icons at 3. They keep the
		// icons, buttons and bases stacked in a fixed order relative to each other.
		p_uiSE.setSpriteOrder(m_lobbyBase, 1, false);
		p_uiSE.setSpriteOrder(m_lobbyBaseLit, 1, false);
		p_uiSE.setSpriteOrder(m_gameBase, 1, false);
		p_uiSE.setSpriteOrder(m_gameBaseLit, 1, false);
		p_uiSE.setSpriteOrder(m_tempGameBase, 1, false);
		p_uiSE.setSpriteOrder(m_tempGameBaseLit, 1, false);
		
		p_uiSE.setSpriteOrder(m_lobbyButton, 2, true);
		p_uiSE.setSpriteOrder(m_lobbyButton2, 2, true);
		p_uiSE.setSpriteOrder(m_lobbyButtonLit2, 2, true);
		p_uiSE.setSpriteOrder(m_tempGameButton, 2, true);
		p_uiSE.setSpriteOrder(m_gameButton, 2, true);
		p_uiSE.setSpriteOrder(m_attractButton, 2, true);
		p_uiSE.setSpriteOrder(m_crown, 2, true);
		p_uiSE.setSpriteOrder(m_helmet, 2, true);
		
		
		p_uiSE.setSpriteOrder(m_gear, 3, false);
		p_uiSE.setSpriteOrder(m_triangle, 3, false);
		p_uiSE.setSpriteOrder(m_triangle2, 3, false);
		p_uiSE.setSpriteOrder(m_arrow, 3, false);
		p_uiSE.setSpriteOrder(m_gear2, 3, false);
		p_uiSE.setSpriteOrder(m_arrow2, 3, false);
		
		entityEngine.setEntityColor(entityId, _color, false);
	    // Both labels sit on the 45-degree diagonal of the corner, at (120,120) and (63,63), and
	    // are turned to follow it. They are then added to the entity so they move and scale with
	    // it.
	    m_label = p_fontEngine.createString("&0", new Vector3(0.0f, 0.0f, 0.0f), 0.6f, FAlign.CENTER, FAlign.BOTTOM);
		m_label2 = p_fontEngine.createString(string.Empty, Vector3.zero, 0.6f, FAlign.CENTER, FAlign.BOTTOM);
		p_fontEngine.m_spriteEngine.setSpritePosition(m_label, new Vector3(120.0f, 120.0f, 0.0f), false);
		p_fontEngine.m_spriteEngine.setSpritePosition(m_label2, new Vector3(63.0f, 63.0f, 0.0f), false);
		p_fontEngine.setStringOrientation(m_label, -45);
		p_fontEngine.setStringOrientation(m_label2, -55);
		entityEngine.addEntitySprite(entityId, m_label, p_fontEngine.m_spriteEngine);
		entityEngine.addEntitySprite(entityId, m_label2, p_fontEngine.m_spriteEngine);
		p_fontEngine.setStringColor(m_label, Color.white);
		p_fontEngine.setStringColor(m_label2, Color.white);
		
	    // The lobby base and the temp game base are parked at (-200,200), the point their show
	    // tweens start from and their hide tweens return to. The temp game button is moved to
	    // (-38,38), the mirrored spot the GAME layout also uses.
	    p_uiSE.setSpritePosition(m_lobbyBase, new Vector3(-200.0f, 200.0f, 0.0f), true);
		p_uiSE.setSpritePosition(m_lobbyBaseLit, new Vector3(-200.0f, 200.0f, 0.0f), true);
		p_uiSE.setSpritePosition(m_tempGameBase, new Vector3(-200.0f, 200.0f, 0.0f), true);
		p_uiSE.setSpritePosition(m_tempGameBaseLit, new Vector3(-200.0f, 200.0f, 0.0f), true);
		p_uiSE.setSpritePosition(m_tempGameButton, new Vector3(-38.0f, 38.0f, 0.0f), true);
		
		// Physical scale follows the device UI scale, but the visual scale starts at 0. Nothing
		// shows until hide() leaves NONE for another layout and sets the visual scale to 1.
		entityEngine.setEntityPhysicalScale(entityId, PmDeviceInfo.uiScale);
		entityEngine.setEntityVisualScale(m_entityId, 0.0f);
		
		// Each player id maps to one corner. Player 0 is at (-w/2, +h/2) with no turn, 1 at (+w/2,
		// +h/2) turned -90, 2 at (-w/2, -h/2) turned 90, and 3 at (+w/2, -h/2) turned 180. For
		// example, with a UI-scaled width of 1024 and height of 768, player 1 sits at (512, 384).
		float screenWidth = PmDeviceInfo.screenWidthUIScaled;
		float screenHeight = PmDeviceInfo.screenHeightUIScaled;
		if(m_playerId == 0)
		{
			m_rotation = 0;
			entityEngine.setEntityPosition(m_entityId, new Vector3(-screenWidth * 0.5f, screenHeight * 0.5f, 0.0f));
		}
		else if(m_playerId == 1)
		{
			m_rotation = -90;
			entityEngine.setEntityPosition(m_entityId, new Vector3(screenWidth * 0.5f, screenHeight * 0.5f, 0.0f));
		}
		else if(m_playerId == 2)
		{
			m_rotation = 90;
			entityEngine.setEntityPosition(m_entityId, new Vector3(-screenWidth * 0.5f, -screenHeight * 0.5f, 0.0f));
		}
		else if(m_playerId == 3)
		{
			m_rotation = 180;
			entityEngine.setEntityPosition(m_entityId, new Vector3(screenWidth * 0.5f, -screenHeight * 0.5f, 0.0f));
		}
		entityEngine.setEntityRotation(m_entityId, new Vector3(0.0f, 0.0f, m_rotation));
		
		// From here on, every UIEffect event reaches handleEvent, including the delayed ones this
		// controller sends itself.
		EventManager.addEventListener(this, TLEventType.UIEffect);
		
	}
	
	/// <summary>
	/// Every registered controller hears every UIEffect event. e.m_int carries the target player
	/// id, so only the matching controller reacts, and that id is passed on so follow-up events
	/// reach the same controller.
	/// </summary>
	public void handleEvent(int _eventIndex)
	{
		CEvent e = EventManager.m_events[_eventIndex];
		if(e.m_int == m_playerId)
		{
			
			string message = e.m_message;
			int param = e.m_int;
				
			handleEventByMessage(message, param);
		}
	}
	
	/// <summary>
	/// Set by setPlayerIsOut and cleared by reset. While it is set, every UIEffect message is
	/// dropped, so delayed events already queued cannot restart a flash chain.
	/// </summary>
	private bool killFlashes = false;
	
	/// <summary>
	/// Flashing is built as chains that schedule themselves. Each step sets sprite visibility and
	/// dispatches the next step as a delayed UIEffect event with the same player id. "flash on" and
	/// "flash off" alternate every 0.5 s with no end, and the small pair does the same but touches
	/// only the button. The other messages end after a set number of steps. The endless loops stop
	/// only when flash() removes this player's timed events or when killFlashes is set.
	/// </summary>
	private void handleEventByMessage(string _message, int _playerID)
	{
		if(killFlashes)
			return;
		
		switch(_message)
		{
			// The off step shows the normal button and base and hides the attract and lit
			// versions; the on step does the reverse.
			case "flash off": // Regular flashing for idle players
				p_uiSE.setSpriteVisibility(m_attractButton, false, false);
				p_uiSE.setSpriteVisibility(m_gameButton, true, false);
				p_uiSE.setSpriteVisibility(m_gameBase, true, false);
				p_uiSE.setSpriteVisibility(m_gameBaseLit, false, false);
				EventManager.dispatchDelayedEvent(TLEventType.UIEffect, "flash on", _playerID, -1.0f, Vector3.zero, 0.5f);
				break;
			case "flash on":
				p_uiSE.setSpriteVisibility(m_attractButton, true, false);
				p_uiSE.setSpriteVisibility(m_gameButton, false, false);
				p_uiSE.setSpriteVisibility(m_gameBase, false, false);
				p_uiSE.setSpriteVisibility(m_gameBaseLit, true, false);
				EventManager.dispatchDelayedEvent(TLEventType.UIEffect, "flash off", _playerID, -1.0f, Vector3.zero, 0.5f);
				break;
			case "flash once off":
				p_uiSE.setSpriteVisibility(m_attractButton, false, false);
				p_uiSE.setSpriteVisibility(m_gameButton, true, false);
				p_uiSE.setSpriteVisibility(m_gameBase, true, false);
				p_uiSE.setSpriteVisibility(m_gameBaseLit, false, false);
				break;
			// Lit for 0.3 s, then "flash once off" restores the idle look and dispatches nothing,
			// which ends the chain.
			case "flash once": // Single flash for when a player is crowned/helmeted
				p_uiSE.setSpriteVisibility(m_attractButton, true, false);
				p_uiSE.setSpriteVisibility(m_gameButton, false, false);
				p_uiSE.setSpriteVisibility(m_gameBase, false, false);
				p_uiSE.setSpriteVisibility(m_gameBaseLit, true, false);
				EventManager.dispatchDelayedEvent(TLEventType.UIEffect, "flash once off", _playerID, -1.0f, Vector3.zero, 0.3f);
				break;
			// Restores the idle look, then moves on to the endless small loop only while the GAME
			// layout is still active; in any other layout the chain ends here.
			case "flash off once":
				p_uiSE.setSpriteVisibility(m_attractButton, false, false);
				p_uiSE.setSpriteVisibility(m_gameButton, true, false);
				p_uiSE.setSpriteVisibility(m_gameBase, true, false);
				p_uiSE.setSpriteVisibility(m_gameBaseLit, false, false);
				if(m_activeControllerType == ControllerType.GAME)
				{
					EventManager.dispatchDelayedEvent(TLEventType.UIEffect, "small flash on", _playerID, -1.0f, Vector3.zero, 0.5f);
				}
				break;
			// Sequence: lit look plus an entity scale pulse from 1 to 1.25 over 0.25 s, then after
			// 0.5 s "flash off once", then after another 0.5 s the small loop if still in GAME.
			case "flash big once and then small":
				p_uiSE.setSpriteVisibility(m_attractButton, true, false);
				p_uiSE.setSpriteVisibility(m_gameButton, false, false);
				p_uiSE.setSpriteVisibility(m_gameBase, false, false);
				p_uiSE.setSpriteVisibility(m_gameBaseLit, true, false);
				int tween = entityEngine.addEntityTween(entityId, TweenProperty.scale, TweenStyle.in_out_cubic, Vector3.one, Vector3.one * 1.25f, 0.25f, 0.0f);
				entityEngine.m_tweener.setTweenMirror(tween);
				EventManager.dispatchDelayedEvent(TLEventType.UIEffect, "flash off once", _playerID, -1.0f, Vector3.zero, 0.5f);
				break;
			// The small loop toggles only the attract and game buttons and leaves the bases alone.
			case "small flash off":
				p_uiSE.setSpriteVisibility(m_attractButton, false, false);
				p_uiSE.setSpriteVisibility(m_gameButton, true, false);
				EventManager.dispatchDelayedEvent(TLEventType.UIEffect, "small flash on", _playerID, -1.0f, Vector3.zero, 0.5f);
				break;
			case "small flash on":
				p_uiSE.setSpriteVisibility(m_attractButton, true, false);
				p_uiSE.setSpriteVisibility(m_gameButton, false, false);
				EventManager.dispatchDelayedEvent(TLEventType.UIEffect, "small flash off", _playerID, -1.0f, Vector3.zero, 0.5f);
				break;
			// Waits 1.5 s and sends "lobby flash off", which the case below handles without
			// changing anything.
			case "lobby flash once":
				EventManager.dispatchDelayedEvent(TLEventType.UIEffect, "lobby flash off", _playerID, -1.0f, Vector3.zero, 1.5f);
				break;
			case "lobby flash off":
				break;
		}
	}
	
	/// <summary>
	/// Order matters: killTweens treats the last two entries as the font-engine labels, so any new
	/// sprite handle must be added before m_label and m_label2.
	/// </summary>
	private int[] getAllMySpriteIDs()
	{
		return new int[] { m_lobbyBase, m_lobbyBaseLit, m_gameBase, m_gameBaseLit, m_tempGameBase, m_tempGameBaseLit, m_lobbyButton,
			m_lobbyButtonLit, m_lobbyButton2, m_lobbyButtonLit2, m_tempGameButton, m_tempGameButtonLit, m_gameButton, m_gameButtonLit, m_attractButton,
			m_crown, m_helmet, m_gear, m_gear2, m_triangle, m_triangle2, m_arrow, m_arrow2, m_label, m_label2 };
	}
	
	/// <summary>
	/// Stops running tweens on each sprite of this controller and picks the engine by the handle's
	/// position in the list. Entity tweens added through entityEngine, such as the blink and the
	/// rotation and scale pulses, are not affected.
	/// </summary>
	public void killTweens()
	{
		int[] ids = getAllMySpriteIDs();
		for(int i = 0; i < ids.Length; ++i)
		{
			// Handles equal to -1 are skipped instead of being passed to the sprite engines.
			if(ids[i] == -1)
				continue;
			
			// The last two handles are the labels, which live in the font engine's sprite engine.
			if(i >= ids.Length - 2)
				p_fontEngine.m_spriteEngine.removeTweens(ids[i]);
			else
				p_uiSE.removeTweens(ids[i]);
		}
	}
	
	/// <summary>
	/// Puts the labels and sprites back to their initial spots: game base at (110,110) turned 90
	/// degrees, arrow showing, gear hidden. It then clears the label, turns the entity back to its
	/// corner rotation and turns the AI off. It does not stop running tweens or change visibility
	/// beyond the gear and arrow. show() calls it first for GAME and AIGAME and then overrides the
	/// layout.
	/// </summary>
	public void reset()
	{
		killFlashes = false;
		
		p_fontEngine.m_spriteEngine.setSpritePosition(m_label, new Vector3(120.0f, 120.0f, 0.0f), true);
		p_fontEngine.m_spriteEngine.setSpritePosition(m_label2, new Vector3(63.0f, 63.0f, 0.0f), true);
		p_fontEngine.setStringOrientation(m_label, -45);
		p_fontEngine.setStringOrientation(m_label2, -45);
		
		p_uiSE.setSpritePosition(m_lobbyBase, new Vector3(-200.0f, 200.0f, 0.0f), true);
		p_uiSE.setSpritePosition(m_lobbyBaseLit, new Vector3(-200.0f, 200.0f, 0.0f), true);
		p_uiSE.setSpritePosition(m_gameBase, new Vector3(110.0f, 110.0f, 0.0f), true);
		p_uiSE.setSpritePosition(m_gameBaseLit, new Vector3(110.0f, 110.0f, 0.0f), true);
		p_uiSE.setSpritePosition(m_gameButton, new Vector3(-38.0f, -38.0f, 0.0f), true);
		p_uiSE.setSpritePosition(m_tempGameBase, new Vector3(-200.0f, 200.0f, 0.0f), true);
		p_uiSE.setSpritePosition(m_tempGameBaseLit, new Vector3(-200.0f, 200.0f, 0.0f), true);
		p_uiSE.setSpritePosition(m_tempGameButton, new Vector3(-38.0f, 38.0f, 0.0f), true);
		p_uiSE.setSpritePosition(m_lobbyButton, new Vector3(-80.0f, 80.0f, 0.0f), true);
		p_uiSE.setSpriteRotation(m_gameBase, new Vector3(0.0f, 0.0f, 90.0f));
		p_uiSE.setSpriteRotation(m_gameBaseLit, new Vector3(0.0f, 0.0f, 90.0f));
		
		p_uiSE.setSpriteVisibility(m_gear, false, false);
		p_uiSE.setSpriteVisibility(m_arrow, true, false);
		
		// Even an empty label goes through changeLabel, so the label, crown and helmet scale pops
		// play as well.
		changeLabel(string.Empty);
		
		entityEngine.setEntityRotation(entityId, new Vector3(0.0f, 0.0f, m_rotation));
		deactivateAI();
	}
	
	/// <summary>
	/// Only the lobby base, lobby button and game base are checked, the sprites that lead the hide
	/// and show tweens. Labels, the temp pair and entity tweens may still be moving when this
	/// returns false.
	/// </summary>
	public bool isControllerAnimating()
	{
		if(p_uiSE.aliveTweenCount(m_lobbyBase) != 0 || p_uiSE.aliveTweenCount(m_lobbyButton) != 0 || p_uiSE.aliveTweenCount(m_gameBase) != 0)
		{
			return true;
		}
		return false;
	}
	
	public bool showController(ControllerType newController)
	{
		return showController(newController, true);
	}
	
	/// <summary>
	/// Returns true when the layout is already active or the switch has started, and false when it
	/// is refused because isControllerAnimating is true; callers can retry later. With hides false
	/// the outgoing sprites stay where they are and only the new layout is applied, which is how
	/// the AIGAME touch path switches to GAME.
	/// </summary>
	public bool showController(ControllerType newController, bool hides)
	{
		if(newController == m_activeControllerType)
			return true;
		if(isControllerAnimating())
			return false;
		
		if(hides)
			hide(m_activeControllerType, newController);
		// m_activeControllerType still holds the outgoing layout here. hide receives the incoming
		// type to choose its variant, and show receives the outgoing one to choose its entry
		// animation.
		show(newController, m_activeControllerType);
		m_activeControllerType = newController;
		return true;
	}
	
	/// <summary>
	/// Passes the active layout as both old and new. For JOINED this takes the branch that slides
	/// the lobby base out; for NONE the visual scale is left unchanged.
	/// </summary>
	public void hideController()
	{
		hide(m_activeControllerType, m_activeControllerType);
	}
	
	/// <summary>
	/// Tweens the outgoing layout's sprites back to their parking spots. Leaving AI, GAME or
	/// AIGAME, or going from JOINED to NONE, also queues a "reset controller" Entity event for this
	/// player 0.25 to 0.3 s later, when the 0.25 s slides are done.
	/// </summary>
	private void hide(ControllerType currentController, ControllerType newController)
	{
		switch(currentController)
		{
			// NONE has no sprites to move. Leaving it for any other layout only makes the entity
			// visible by raising its visual scale from 0 to 1.
			case ControllerType.NONE:
				if(newController != ControllerType.NONE)
				{
					entityEngine.setEntityVisualScale(m_entityId, 1.0f);
				}
				break;
			case ControllerType.IDLE:
				p_uiSE.addTweenToSprite(m_lobbyButton, TweenProperty.position, TweenStyle.in_quad, new Vector3(80.0f, -80.0f, 0.0f), new Vector3(-200.0f, 200.0f, 0.0f), 0.5f, 0.0f);
				break;
			// Going from JOINED to GAME leaves the lobby base where it is. Going to NONE slides
			// the temp game pair out, and going to any other layout slides the lobby base out over
			// 0.5 s.
			case ControllerType.JOINED:
				if(newController == ControllerType.NONE)
				{
					p_uiSE.addTweenToSprite(m_tempGameBase, TweenProperty.position, TweenStyle.in_quad, new Vector3(110.0f, -110.0f, 0.0f), new Vector3(-200.0f, 200.0f, 0.0f), 0.25f, 0.0f);
					p_uiSE.addTweenToSprite(m_tempGameBaseLit, TweenProperty.position, TweenStyle.in_quad, new Vector3(110.0f, -110.0f, 0.0f), new Vector3(-200.0f, 200.0f, 0.0f), 0.25f, 0.0f);
					EventManager.dispatchDelayedEvent(TLEventType.Entity, "reset controller", m_playerId, -1.0f, Vector3.zero, 0.3f);
				}
				else if(newController != ControllerType.GAME)
				{
					p_uiSE.addTweenToSprite(m_lobbyBase, TweenProperty.position, TweenStyle.in_quad, new Vector3(110.0f, -110.0f, 0.0f), new Vector3(-200.0f, 200.0f, 0.0f), 0.5f, 0.0f);
				}
				break;
			case ControllerType.AI:
				// The AI layout's game pair rests at (110,110), so it leaves toward (-200,-200),
				// not the (-200,200) parking spot the other layouts use.
				p_uiSE.addTweenToSprite(m_gameBase, TweenProperty.position, TweenStyle.in_quad, new Vector3(110.0f, 110.0f, 0.0f), new Vector3(-200.0f, -200.0f, 0.0f), 0.25f, 0.0f);
				p_uiSE.addTweenToSprite(m_gameBaseLit, TweenProperty.position, TweenStyle.in_quad, new Vector3(110.0f, 110.0f, 0.0f), new Vector3(-200.0f, -200.0f, 0.0f), 0.25f, 0.0f);
				EventManager.dispatchDelayedEvent(TLEventType.Entity, "reset controller", m_playerId, -1.0f, Vector3.zero, 0.3f);
				break;
			case ControllerType.GAME:
				p_fontEngine.m_spriteEngine.addTweenToSprite(m_label, TweenProperty.position, TweenStyle.in_quad, new Vector3(110.0f, -110.0f, 0.0f), new Vector3(-200.0f, 200.0f, 0.0f), 0.25f, 0.0f);
				// The game pair is turned to 0 degrees before sliding out from (110,-110), the
				// spot the GAME layout put it in.
				p_uiSE.setSpriteRotation(m_gameBase, new Vector3(0.0f, 0.0f, 0.0f));
				p_uiSE.setSpriteRotation(m_gameBaseLit, new Vector3(0.0f, 0.0f, 0.0f));
				p_uiSE.addTweenToSprite(m_gameBase,
				                        TweenProperty.position,
				                        TweenStyle.in_quad,
				                        new Vector3(110.0f, -110.0f, 0.0f),
				                        new Vector3(-200.0f, 200.0f, 0.0f),
				                        0.25f,
				                        0.0f);
				p_uiSE.addTweenToSprite(m_gameBaseLit,
				                        TweenProperty.position,
				                        TweenStyle.in_quad,
				                        new Vector3(110.0f, -110.0f, 0.0f),
				                        new Vector3(-200.0f, 200.0f, 0.0f),
				                        0.25f,
				                        0.0f);
				EventManager.dispatchDelayedEvent(TLEventType.Entity, "reset controller", m_playerId, -1.0f, Vector3.zero, 0.25f);
				break;
			case ControllerType.AIGAME:
				// Same slide-out as GAME without changing the rotation, because the AIGAME layout
				// already set it to 0.
				p_fontEngine.m_spriteEngine.addTweenToSprite(m_label, TweenProperty.position, TweenStyle.in_quad, new Vector3(110.0f, -110.0f, 0.0f), new Vector3(-200.0f, 200.0f, 0.0f), 0.25f, 0.0f);
				p_uiSE.addTweenToSprite(m_gameBase,
				                        TweenProperty.position,
				                        TweenStyle.in_quad,
				                        new Vector3(110.0f, -110.0f, 0.0f),
				                        new Vector3(-200.0f, 200.0f, 0.0f),
				                        0.25f,
				                        0.0f);
				p_uiSE.addTweenToSprite(m_gameBaseLit,
				                        TweenProperty.position,
				                        TweenStyle.in_quad,
				                        new Vector3(110.0f, -110.0f, 0.0f),
				                        new Vector3(-200.0f, 200.0f, 0.0f),
				                        0.25f,
				                        0.0f);
				EventManager.dispatchDelayedEvent(TLEventType.Entity, "reset controller", m_playerId, -1.0f, Vector3.zero, 0.25f);
				break;
		}
	}
	
	/// <summary>
	/// Dims the game base pair to 25%. show() sets alpha back to 1 on every layout switch, so the
	/// dimming lasts only until the next change.
	/// </summary>
	public void setAIButtonAlpha()
	{
		p_uiSE.setSpriteAlpha(m_gameBase, 0.25f);
		p_uiSE.setSpriteAlpha(m_gameBaseLit, 0.25f);
	}
	
	/// <summary>
	/// First restores full alpha on the game pair and clears the label for every layout, then lays
	/// out the incoming one. IDLE and JOINED slide lobby sprites in after a 0.25 s delay, so they
	/// arrive while hide's 0.5 s slide-out of the old sprites is still under way.
	/// </summary>
	private void show(ControllerType currentController, ControllerType previousController)
	{
		p_uiSE.setSpriteAlpha(m_gameBase, 1.0f);
		p_uiSE.setSpriteAlpha(m_gameBaseLit, 1.0f);
		
		changeLabel(string.Empty);
		switch(currentController)
		{
		case ControllerType.NONE:
			
			break;
		case ControllerType.IDLE:
			p_uiSE.setSpriteVisibility(m_lobbyButton, true, false);
			p_uiSE.setSpriteVisibility(m_lobbyButtonLit, false, false);
			p_uiSE.setSpriteVisibility(m_lobbyButton2, true, false);
			p_uiSE.setSpriteVisibility(m_lobbyButtonLit2, false, false);
			// The lobby button enters from the parking spot to (80,-80), the point hide's IDLE
			// case later tweens it back from.
			p_uiSE.addTweenToSprite(m_lobbyButton, TweenProperty.position, TweenStyle.out_quad, new Vector3(-200.0f, 200.0f, 0.0f), new Vector3(80.0f, -80.0f, 0.0f), 0.5f, 0.25f);
			break;
		case ControllerType.JOINED:
			p_uiSE.setSpriteVisibility(m_lobbyButton, true, false);
			p_uiSE.setSpriteVisibility(m_lobbyButtonLit, false, false);
			p_uiSE.setSpriteVisibility(m_lobbyButton2, true, false);
			p_uiSE.setSpriteVisibility(m_lobbyButtonLit2, false, false);
			if(previousController == ControllerType.GAME)
			{
				p_uiSE.addTweenToSprite(m_lobbyBase, TweenProperty.position, TweenStyle.out_quad, new Vector3(-200.0f, 200.0f, 0.0f), new Vector3(110.0f, -110.0f, 0.0f), 0.5f, 0.25f);
			}
			else
			{
				p_uiSE.addTweenToSprite(m_lobbyBase, TweenProperty.position, TweenStyle.out_quad, new Vector3(-200.0f, 200.0f, 0.0f), new Vector3(110.0f, -110.0f, 0.0f), 0.5f, 0.25f);
			}
			break;
		// The AI layout puts the game base at rest at (110,110), turned 90 degrees, with the gear
		// in place of the arrow and the badges hidden.
		case ControllerType.AI:
			setCrown(false);
			setHelmet(false);
			p_uiSE.setSpriteVisibility(m_gameButton, true, false);
			p_uiSE.setSpriteVisibility(m_gameButtonLit, false, false);
			p_uiSE.setSpriteVisibility(m_gameBase, true, false);
			p_uiSE.setSpriteVisibility(m_gameBaseLit, false, false);
			p_fontEngine.m_spriteEngine.setSpritePosition(m_label, new Vector3(120.0f, 120.0f, 0.0f), true);
			p_fontEngine.m_spriteEngine.setSpritePosition(m_label2, new Vector3(63.0f, 63.0f, 0.0f), true);
			p_uiSE.setSpritePosition(m_crown, new Vector3(50.0f, 50.0f, 0.0f), true);
			p_uiSE.setSpritePosition(m_helmet, new Vector3(50.0f, 50.0f, 0.0f), true);
			p_uiSE.setSpritePosition(m_gameBase, new Vector3(110.0f, 110.0f, 0.0f), true);
			p_uiSE.setSpritePosition(m_gameBaseLit, new Vector3(110.0f, 110.0f, 0.0f), true);
			p_uiSE.setSpritePosition(m_gameButton, new Vector3(-38.0f, -38.0f, 0.0f), true);
			p_uiSE.setSpriteRotation(m_gameBase, new Vector3(0.0f, 0.0f, 90.0f));
			p_uiSE.setSpriteRotation(m_gameBaseLit, new Vector3(0.0f, 0.0f, 90.0f));
			
			p_uiSE.setSpriteVisibility(m_gear, true, false);
			p_uiSE.setSpriteVisibility(m_arrow, false, false);
			// Players 1 and 2 have ±90 rotation, and negating it flips the tween's start sign. For
			// player 1, m_rotation -90 becomes rot 90, and because Vector3.back is (0,0,-1) the
			// local rotation goes from z -90 to z -180. For player 0 it goes from 0 to -90, and
			// for player 3 from -180 to -270.
			int rot = m_rotation;
			if(rot == 90 || rot == -90)
			{
				rot = -rot;	
			}
			// Coming from IDLE, the temp game pair slides in and the turn starts after a 0.5 s
			// delay. From any other layout except NONE, the turn starts at once. From NONE, the
			// turn snaps in 0.01 s and the game pair slides in from (-200,-200) after 0.15 s.
			if(previousController == ControllerType.IDLE)
			{
				p_uiSE.addTweenToSprite(m_tempGameBase, TweenProperty.position, TweenStyle.in_quad, new Vector3(-200.0f, 200.0f, 0.0f), new Vector3(110.0f, -110.0f, 0.0f), 0.5f, 0.0f);
				p_uiSE.addTweenToSprite(m_tempGameBaseLit, TweenProperty.position, TweenStyle.in_quad, new Vector3(-200.0f, 200.0f, 0.0f), new Vector3(110.0f, -110.0f, 0.0f), 0.5f, 0.0f);
				entityEngine.addEntityTween(entityId,
				                            TweenProperty.local_rot,
				                            TweenStyle.out_quad,
				                            Vector3.back*rot,
				                            Vector3.back*(rot+90),
				                            0.5f,
				                            0.5f);
			}
			else if(previousController != ControllerType.NONE)
			{
				entityEngine.addEntityTween(entityId,
				                            TweenProperty.local_rot,
				                            TweenStyle.out_quad,
				                            Vector3.back*rot,
				                            Vector3.back*(rot+90),
				                            0.5f,
				                            0.0f);
			}
			else
			{
				entityEngine.addEntityTween(entityId,
				                            TweenProperty.local_rot,
				                            TweenStyle.out_quad,
				                            Vector3.back*rot,
				                            Vector3.back*(rot+90),
				                            0.01f,
				                            0.0f);
				p_uiSE.addTweenToSprite(m_gameBase, TweenProperty.position, TweenStyle.in_quad, new Vector3(-200.0f, -200.0f, 0.0f), new Vector3(110.0f, 110.0f, 0.0f), 0.5f, 0.15f);
				p_uiSE.addTweenToSprite(m_gameBaseLit, TweenProperty.position, TweenStyle.in_quad, new Vector3(-200.0f, -200.0f, 0.0f), new Vector3(110.0f, 110.0f, 0.0f), 0.5f, 0.15f);
			}
			break;
		// reset runs first so every sprite starts from known defaults. Then everything moves to
		// the mirrored spots with y negated: labels at (120,-120) and (63,-63) turned -135, badges
		// at (50,-50), base at (110,-110) with no turn, button at (-38,38), and the arrow showing.
		case ControllerType.GAME:
			reset ();
			setCrown(false);
			setHelmet(false);
			p_uiSE.setSpriteVisibility(m_gameButton, true, false);
			p_uiSE.setSpriteVisibility(m_gameButtonLit, false, false);
			p_uiSE.setSpriteVisibility(m_gameBase, true, false);
			p_uiSE.setSpriteVisibility(m_gameBaseLit, false, false);
			p_fontEngine.m_spriteEngine.setSpritePosition(m_label, new Vector3(120.0f, -120.0f, 0.0f), true);
			p_fontEngine.m_spriteEngine.setSpritePosition(m_label2, new Vector3(63.0f, -63.0f, 0.0f), true);
			p_fontEngine.setStringOrientation(m_label, -135);
			p_fontEngine.setStringOrientation(m_label2, -135);
			p_uiSE.setSpritePosition(m_crown, new Vector3(50.0f, -50.0f, 0.0f), true);
			p_uiSE.setSpritePosition(m_helmet, new Vector3(50.0f, -50.0f, 0.0f), true);
			p_uiSE.setSpriteRotation(m_gameBase, new Vector3(0.0f, 0.0f, 0.0f));
			p_uiSE.setSpriteRotation(m_gameBaseLit, new Vector3(0.0f, 0.0f, 0.0f));
			p_uiSE.setSpritePosition(m_gameBase, new Vector3(110.0f, -110.0f, 0.0f), true);
			p_uiSE.setSpritePosition(m_gameBaseLit, new Vector3(110.0f, -110.0f, 0.0f), true);
			p_uiSE.setSpritePosition(m_gameButton, new Vector3(-38.0f, 38.0f, 0.0f), true);
			
			p_uiSE.setSpriteVisibility(m_gear, false, false);
			p_uiSE.setSpriteVisibility(m_arrow, true, false);
			break;
		// Same placement as GAME, but the gear shows instead of the arrow. The 25% alpha is set at
		// the end because the opening of show() has just set it to 1.
		case ControllerType.AIGAME:
			reset ();
			setCrown(false);
			setHelmet(false);
			p_uiSE.setSpriteVisibility(m_gameButton, true, false);
			p_uiSE.setSpriteVisibility(m_gameButtonLit, false, false);
			p_uiSE.setSpriteVisibility(m_gameBase, true, false);
			p_uiSE.setSpriteVisibility(m_gameBaseLit, false, false);
			p_fontEngine.m_spriteEngine.setSpritePosition(m_label, new Vector3(120.0f, -120.0f, 0.0f), true);
			p_fontEngine.m_spriteEngine.setSpritePosition(m_label2, new Vector3(63.0f, -63.0f, 0.0f), true);
			p_fontEngine.setStringOrientation(m_label, -135);
			p_fontEngine.setStringOrientation(m_label2, -135);
			p_uiSE.setSpritePosition(m_crown, new Vector3(50.0f, -50.0f, 0.0f), true);
			p_uiSE.setSpritePosition(m_helmet, new Vector3(50.0f, -50.0f, 0.0f), true);
			p_uiSE.setSpriteRotation(m_gameBase, new Vector3(0.0f, 0.0f, 0.0f));
			p_uiSE.setSpriteRotation(m_gameBaseLit, new Vector3(0.0f, 0.0f, 0.0f));
			p_uiSE.setSpritePosition(m_gameBase, new Vector3(110.0f, -110.0f, 0.0f), true);
			p_uiSE.setSpritePosition(m_gameBaseLit, new Vector3(110.0f, -110.0f, 0.0f), true);
			p_uiSE.setSpritePosition(m_gameButton, new Vector3(-38.0f, 38.0f, 0.0f), true);
			
			p_uiSE.setSpriteVisibility(m_gear, true, false);
			p_uiSE.setSpriteVisibility(m_arrow, false, false);
			
			p_uiSE.setSpriteAlpha(m_gameBase, 0.25f);
			p_uiSE.setSpriteAlpha(m_gameBaseLit, 0.25f);
			break;
		}
	}
	
	/// <summary>
	/// Type 0: the endless big flash loop.
	/// </summary>
	public void flash()
	{
		flash (0);
	}
	
	/// <summary>
	/// Does nothing outside GAME. Each call first removes this player's pending timed UIEffect
	/// events, so a running chain stops before the new one starts. Type 1 starts the small loop
	/// after 2 s, type 2 gives one big pulse and then the small loop, and type 3 gives one 0.3 s
	/// flash. Any other type only clears pending events.
	/// </summary>
	public void flash(int _type)
	{
		if(m_activeControllerType == ControllerType.GAME)
		{
			EventManager.removeTimedEvents(TLEventType.UIEffect, m_playerId);
			if(_type == 0)
				EventManager.dispatchEvent(TLEventType.UIEffect, "flash on", m_playerId);
			else if(_type == 1)
				EventManager.dispatchDelayedEvent(TLEventType.UIEffect, "small flash on", m_playerId, -1.0f, Vector3.zero, 2.0f);
			else if(_type == 2)
				EventManager.dispatchEvent(TLEventType.UIEffect, "flash big once and then small", m_playerId);
			else if(_type == 3)
				EventManager.dispatchEvent(TLEventType.UIEffect, "flash once", m_playerId);
		}
	}
	
	public void showScore()
	{
		BattleScene.showScore(m_playerId);
	}
	
	/// <summary>
	/// A big scale pulse, then the small flash loop while GAME stays active.
	/// </summary>
	public void highlight()
	{
		flash(2);
	}
	
	/// <summary>
	/// A single short flash with no follow-up loop.
	/// </summary>
	public void highlight2()
	{
		flash(3);
	}
	
	/// <summary>
	/// The crown, like the helmet, is a child of the game base, so its position follows each
	/// layout.
	/// </summary>
	public void setCrown(bool _visible)
	{
		p_uiSE.setSpriteVisibility(m_crown, _visible, false);
	}
	
	public void setHelmet(bool _visible)
	{
		p_uiSE.setSpriteVisibility(m_helmet, _visible, false);
	}
	
	/// <summary>
	/// Rebuilds m_label's text at scale 0.75 and sets it white again. The label then pops to 1.05
	/// and bounces back, and the crown and helmet pop to 1.1 and back starting 0.15 s later,
	/// whether or not they are visible.
	/// </summary>
	public void changeLabel(string _string)
	{
		p_fontEngine.createString(m_label, _string, 0.75f, FAlign.CENTER, FAlign.BOTTOM);
		p_fontEngine.setStringColor(m_label, Color.white);
		p_fontEngine.m_spriteEngine.addTweenToSprite(m_label, TweenProperty.child_and_local_scale, TweenStyle.in_out_cubic, Vector3.one, Vector3.one * 1.05f, 0.15f, 0.0f);
		p_fontEngine.m_spriteEngine.addTweenToSprite(m_label, TweenProperty.child_and_local_scale, TweenStyle.out_bounce, Vector3.one * 1.05f, Vector3.one, 0.25f, 0.2f);
		p_uiSE.addTweenToSprite(m_crown, TweenProperty.child_and_local_scale, TweenStyle.in_out_cubic, Vector3.one, Vector3.one * 1.1f, 0.15f, 0.15f);
		p_uiSE.addTweenToSprite(m_crown, TweenProperty.child_and_local_scale, TweenStyle.out_bounce, Vector3.one * 1.1f, Vector3.one, 0.25f, 0.2f);
		p_uiSE.addTweenToSprite(m_helmet, TweenProperty.child_and_local_scale, TweenStyle.in_out_cubic, Vector3.one, Vector3.one * 1.1f, 0.15f, 0.15f);
		p_uiSE.addTweenToSprite(m_helmet, TweenProperty.child_and_local_scale, TweenStyle.out_bounce, Vector3.one * 1.1f, Vector3.one, 0.25f, 0.2f);
	}
	
	public void changeLabel2(string _string)
	{
	}
	
	/// <summary>
	/// An active AI helper is switched off first, so the player takes over the button. The lit look
	/// shows only if m_state is IDLE at this moment, while m_active is set either way.
	/// </summary>
	public void activate()
	{
		if(m_aiLogic.m_isActive)
			deactivateAI();
		
		if(m_state == ControllerStates.IDLE)
		{
			p_uiSE.setSpriteVisibility(m_gameButton, false, false);
			p_uiSE.setSpriteVisibility(m_gameButtonLit, true, false);
			p_uiSE.setSpriteVisibility(m_gameBase, false, false);
			p_uiSE.setSpriteVisibility(m_gameBaseLit, true, false);
			p_uiSE.setSpriteScale(m_arrow, 0.9f);
		}
		m_active = true;
	}
	
	/// <summary>
	/// Order matters: handleEventByMessage returns early once killFlashes is set, so the direct
	/// "flash once off" call that restores the idle look must come before the flag. After that,
	/// every UIEffect event, including delayed ones already queued, is ignored until reset.
	/// </summary>
	public void setPlayerIsOut(int _playerID)
	{
		changeLabel("OUT");
		deactivate();
		handleEventByMessage("flash once off", _playerID);
		killFlashes = true;
	}

	/// <summary>
	/// Restores the unlit look and stops lobby touches and press feedback; m_state is left as it
	/// is.
	/// </summary>
	public void deactivate()
	{
		p_uiSE.setSpriteVisibility(m_gameButton, true, false);
		p_uiSE.setSpriteVisibility(m_gameButtonLit, false, false);
		p_uiSE.setSpriteVisibility(m_gameBase, true, false);
		p_uiSE.setSpriteVisibility(m_gameBaseLit, false, false);
		m_active = false;
	}
	
	/// <summary>
	/// Clears the human press look first so the AI starts from the unlit button.
	/// </summary>
	public void activateAI()
	{
		if(m_active)
			deactivate();
		m_aiLogic.activate();
	}
	
	/// <summary>
	/// Also called from reset. The unlit look and gear scale 1 are restored even if the AI was not
	/// running.
	/// </summary>
	public void deactivateAI()
	{
		p_uiSE.setSpriteVisibility(m_gameButton, true, false);
		p_uiSE.setSpriteVisibility(m_gameButtonLit, false, false);
		p_uiSE.setSpriteVisibility(m_gameBase, true, false);
		p_uiSE.setSpriteVisibility(m_gameBaseLit, false, false);
		p_uiSE.setSpriteScale(m_gear, 1.0f);
		m_aiLogic.deactivate();
	}
	
	/// <summary>
	/// Shows the lit look whether or not m_active is set and shrinks the gear as the pressed cue.
	/// </summary>
	public void aiPress()
	{
		p_uiSE.setSpriteVisibility(m_gameButton, false, false);
		p_uiSE.setSpriteVisibility(m_gameButtonLit, true, false);
		p_uiSE.setSpriteVisibility(m_gameBase, false, false);
		p_uiSE.setSpriteVisibility(m_gameBaseLit, true, false);
		p_uiSE.setSpriteScale(m_gear, 0.9f);
		if(!m_trapactivated)
			m_state = ControllerStates.CHARGE;
	}
	
	/// <summary>
	/// The visuals are restored only while the AI is still active, so a release arriving after
	/// deactivateAI leaves the look alone. m_state still returns to IDLE unless m_trapactivated
	/// holds it.
	/// </summary>
	public void aiRelease()
	{
		if(m_aiLogic.m_isActive)
		{
			p_uiSE.setSpriteVisibility(m_gameButton, true, false);
			p_uiSE.setSpriteVisibility(m_gameButtonLit, false, false);
			p_uiSE.setSpriteVisibility(m_gameBase, true, false);
			p_uiSE.setSpriteVisibility(m_gameBaseLit, false, false);
			p_uiSE.setSpriteScale(m_gear, 1.0f);
		}
		if(!m_trapactivated)
			m_state = ControllerStates.IDLE;
	}
	
	/// <summary>
	/// Always restores the unlit look and arrow scale, even if press showed nothing because
	/// m_active was false.
	/// </summary>
	public void release()
	{
		p_uiSE.setSpriteVisibility(m_gameButton, true, false);
		p_uiSE.setSpriteVisibility(m_gameButtonLit, false, false);
		p_uiSE.setSpriteVisibility(m_gameBase, true, false);
		p_uiSE.setSpriteVisibility(m_gameBaseLit, false, false);
		p_uiSE.setSpriteScale(m_arrow, 1.0f);
		if(!m_trapactivated)
			m_state = ControllerStates.IDLE;
		m_pressed = false;
	}
	
	/// <summary>
	/// The lit look needs m_active, but m_state and m_pressed change regardless, so an inactive
	/// controller still reports charge.
	/// </summary>
	public void press()
	{
		if(m_active)
		{
			p_uiSE.setSpriteVisibility(m_gameButton, false, false);
			p_uiSE.setSpriteVisibility(m_gameButtonLit, true, false);
			p_uiSE.setSpriteVisibility(m_gameBase, false, false);
			p_uiSE.setSpriteVisibility(m_gameBaseLit, true, false);
			p_uiSE.setSpriteScale(m_arrow, 0.9f);
		}
		if(!m_trapactivated)
			m_state = ControllerStates.CHARGE;
		m_pressed = true;
	}
	
	public ControllerStates getState()
	{
		return m_state;
	}
	
	public void setState(ControllerStates state)
	{
		m_state = state;
	}
	
	/// <summary>
	/// nextBlinkTime is measured on BattleScene.m_gameTime, the same clock blinkOnce uses. Each
	/// blink sets up the next one 0.8 s later, and because the check runs once per frame, gaps can
	/// be slightly longer.
	/// </summary>
	public override void update()
	{
        // Check to see if we're supposed to be blinking
        if (isBlinking && BattleScene.m_gameTime >= nextBlinkTime)
        {
            blinkOnce();
        }

        m_aiLogic.update();
	}
	
    /// <summary>
    /// Three behaviours by layout. In IDLE, JOINED and AI the whole controller is a toggle button
    /// for joining. In GAME touches map to press and release. In AIGAME a release switches to GAME
    /// with a score celebration. NONE ignores touches.
    /// </summary>
    public override void handleTouch(TouchEventType _type, bool _started, int _touchId)
    {
		if(!allowTouches)
			return;
		
		if(m_activeControllerType == ControllerType.IDLE || m_activeControllerType == ControllerType.JOINED || m_activeControllerType == ControllerType.AI)
		{
			// Lobby touches need m_active and 0.25 s since the last toggle; anything else is
			// dropped.
			if(m_active && Time.time > m_lastPressed + 0.25f)
			{
				switch(_type)
				{
				// Rolling onto the button lights every lobby, temp and game button together,
				// whichever ones are visible, and shrinks both triangles.
				case TouchEventType.rollIn:
					if(_started)
					{
						p_uiSE.setSpriteVisibility(m_lobbyButton, false, false);
						p_uiSE.setSpriteVisibility(m_lobbyButtonLit, true, false);
						p_uiSE.setSpriteVisibility(m_lobbyButton2, false, false);
						p_uiSE.setSpriteVisibility(m_lobbyButtonLit2, true, false);
						p_uiSE.setSpriteVisibility(m_tempGameButton, false, false);
						p_uiSE.setSpriteVisibility(m_tempGameButtonLit, true, false);
						p_uiSE.setSpriteVisibility(m_gameButton, false, false);
						p_uiSE.setSpriteVisibility(m_gameButtonLit, true, false);
						p_uiSE.setSpriteScale(m_triangle, 0.9f);
						p_uiSE.setSpriteScale(m_triangle2, 0.9f);
					}
				break;
				case TouchEventType.releaseOutside:
				case TouchEventType.rollOut:
					if(_started)
					{
							p_uiSE.setSpriteVisibility(m_lobbyButton, true, false);
							p_uiSE.setSpriteVisibility(m_lobbyButtonLit, false, false);
							p_uiSE.setSpriteVisibility(m_lobbyButton2, true, false);
							p_uiSE.setSpriteVisibility(m_lobbyButtonLit2, false, false);
						p_uiSE.setSpriteVisibility(m_tempGameButton, true, false);
						p_uiSE.setSpriteVisibility(m_tempGameButtonLit, false, false);
						p_uiSE.setSpriteVisibility(m_gameButton, true, false);
						p_uiSE.setSpriteVisibility(m_gameButtonLit, false, false);
						p_uiSE.setSpriteScale(m_triangle, 1.0f);
						p_uiSE.setSpriteScale(m_triangle2, 1.0f);
					}
				break;
				// A press lights the buttons whether or not _started is set; only the release
				// below sends the toggle.
				case TouchEventType.press:
						p_uiSE.setSpriteVisibility(m_lobbyButton, false, false);
						p_uiSE.setSpriteVisibility(m_lobbyButtonLit, true, false);
						p_uiSE.setSpriteVisibility(m_lobbyButton2, false, false);
						p_uiSE.setSpriteVisibility(m_lobbyButtonLit2, true, false);
					p_uiSE.setSpriteVisibility(m_tempGameButton, false, false);
					p_uiSE.setSpriteVisibility(m_tempGameButtonLit, true, false);
					p_uiSE.setSpriteVisibility(m_gameButton, false, false);
					p_uiSE.setSpriteVisibility(m_gameButtonLit, true, false);
					p_uiSE.setSpriteScale(m_triangle, 0.9f);
					p_uiSE.setSpriteScale(m_triangle2, 0.9f);
				break;
				// Only a started release toggles. It restores the unlit look, sends "toggle
				// player" as a State event for this player, and stamps m_lastPressed to start the
				// 0.25 s lockout.
				case TouchEventType.release:
					if(_started)
					{
							p_uiSE.setSpriteVisibility(m_lobbyButton, true, false);
							p_uiSE.setSpriteVisibility(m_lobbyButtonLit, false, false);
							p_uiSE.setSpriteVisibility(m_lobbyButton2, true, false);
							p_uiSE.setSpriteVisibility(m_lobbyButtonLit2, false, false);
						p_uiSE.setSpriteVisibility(m_tempGameButton, true, false);
						p_uiSE.setSpriteVisibility(m_tempGameButtonLit, false, false);
						p_uiSE.setSpriteVisibility(m_gameButton, true, false);
						p_uiSE.setSpriteVisibility(m_gameButtonLit, false, false);
						p_uiSE.setSpriteScale(m_triangle, 1.0f);
						p_uiSE.setSpriteScale(m_triangle2, 1.0f);
						EventManager.dispatchEvent(TLEventType.State, "toggle player", m_playerId);
						m_lastPressed = Time.time;
					}
				break;
			}
		}
		}
		else if (m_activeControllerType == ControllerType.GAME)
		{
			switch(_type)
			{
			// GAME ignores m_active for touch routing; press() itself decides whether to light the
			// button.
			case TouchEventType.press:
				press ();
				break;
			case TouchEventType.release:
				release ();
				break;
			// Rolling onto the button counts as a press and sliding off counts as a release, so a
			// finger that drifts away stops charging.
			case TouchEventType.rollIn:
				if(_started)
				{
					press ();
				}
				break;
			case TouchEventType.releaseOutside:
			case TouchEventType.rollOut:
				if(_started)
				{
					release ();
				}
				break;
			}
		}
		else if (m_activeControllerType == ControllerType.AIGAME)
		{
			switch(_type)
			{
			case TouchEventType.release:
				// Only debug builds act on this release; in other builds an AIGAME touch does
				// nothing.
				if(Debug.isDebugBuild)
				{
					// Ignore touches while the score animation is in progress
					if(showController(ControllerType.GAME, false))
					{
						// Play normal score sequence
						showScore();
						
						// Show important status icons for local player
						if(BattleScene.m_players[m_playerId].getCrown())
						{
							// The badges shown match the player's current crown and helmet state
							// in BattleScene.
							setCrown(true);
						}
						if(BattleScene.m_players[m_playerId].getHelmet())
						{
							setHelmet(true);
						}
						// Sends the big pulse and then the small loop. This works because
						// showController has already made GAME the active layout, which flash()
						// requires.
						highlight();
					
						// Toss a puff as well
						ParticleBurst pb = new ParticleBurst(BattleScene.m_gameEE, BattleScene.m_puffEffectPrefab, BattleScene.m_players[m_playerId].getPosition() + (Vector3.up * 1.25f), 1.0f);

						// Make the player dance
						BattleScene.m_players[m_playerId].setChant(true);

						// The player's texture is set only while the player is shown.
						if(BattleScene.m_players[m_playerId].isShown())
						{
							BattleScene.m_players[m_playerId].setTexture(true);
						}
						
						// Phantom mode plays no sound. Otherwise the clip is "effect" plus the
						// player id plus one, so player 0 plays "effect1". The final argument is 1
						// when this player is the highlighted one or flagged in
						// m_highlightedArray, and 0 otherwise.
						if(!BattleScene.isPhantomMode())
						{
							if(m_playerId == BattleScene.m_highlightedPlayer || BattleScene.m_highlightedArray[m_playerId])
							{
								AudioManager.play("effect" + (m_playerId+1), BattleScene.m_players[m_playerId].getChant(), true, 1);
							}
							else
							{
								AudioManager.play("effect" + (m_playerId+1), BattleScene.m_players[m_playerId].getChant(), true, 0);
							}
						}
					}
				}
				break;
			}
		}
    }
	
    // If we should be blinking
    private bool isBlinking = false;
    // The time for the next blink
    private float nextBlinkTime = 0.0f;

    // Make the button blink
    public void startBlinking()
    {
        // The first blink happens at once; update then repeats it each time nextBlinkTime passes.
        isBlinking = true;

        blinkOnce();
    }

    // Make the button blink
    private void blinkOnce()
    {
        // Update the time for the next blink
        nextBlinkTime = BattleScene.m_gameTime + durationBetweenBlinks;

        // Set the tween scales
        Vector3 scaleStart =  new Vector3(1.04f, 1.04f, 1.04f);
        // The tween starts 4% larger and bounces back to 1 over 0.6 s, inside the 0.8 s gap, so
        // each pulse ends before the next starts. For example, a blink at game time 10.0 sets the
        // next one for 10.8, and its tween finishes at 10.6.
        Vector3 scaleEnd = Vector3.one;

        // Start the blink tween
        entityEngine.addEntityTween(entityId, TweenProperty.scale, TweenStyle.out_bounce, scaleStart, scaleEnd, blinkTweenDuration, 0.0f);
    }

    // Make the button stop blinking
    public void stopBlinking()
    {
        // A pulse already running plays out; only future blinks stop.
        isBlinking = false;
    }

	/// <summary>
	/// handleTouch returns at once while touches are disabled. Direct press, release and AI calls
	/// still work.
	/// </summary>
	public void disableTouches()
	{
		allowTouches = false;
	}
	
	public void enableTouches()
	{
		allowTouches = true;
	}
}
