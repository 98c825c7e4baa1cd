/*
 * Bootstraps the game. initialize sets quality flags, layout constants and material paths from the
 * device, builds the UI camera and two UI sprite engines, then schedules "TO_INITIALIZE" through
 * EventManager. handleEvent answers that event with initializeGame, which builds the in-game
 * sprite engines and BattleScene, fills the Frames table and schedules "TO_BATTLE". On "TO_BATTLE"
 * the scene manager switches to the battle scene. update runs every frame and fixedUpdate on the
 * fixed step; the unpaused branch of fixedUpdate uses engines that exist only once "TO_INITIALIZE"
 * has been handled.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public class BashGame : IListenerDispatcher, IStatedObject
{
	/// <summary>
	/// Draws with uiMaterialPath through the UI camera; it is created in initialize and updated
	/// every frame in update.
	/// </summary>
	private FSpriteEngine m_uiSpriteEngine;
	private FSpriteEngine m_uiSpriteEngine2;	//foreground UI
	/// <summary>
	/// World-space engine on Camera.main with a 0.01 global scale. It is created in initializeGame
	/// and updated only while BattleScene is not paused.
	/// </summary>
	private FSpriteEngine m_gameSpriteEngine;
	/// <summary>
	/// Splash engine, built with a 2560 by 2560 atlas size on the UI camera; fixedUpdate updates it
	/// whether or not the game is paused.
	/// </summary>
	private FSpriteEngine m_splashSpriteEngine;

	public SceneManager m_sceneManager;

	private BattleScene m_battleScene;

	//the cameras
	public static Camera m_uiCamera;
	private Camera m_mainCamera;

	string uiButtonMaterialPath;
	string uiMaterialPath;
	string uiInfoPath;

	/// <summary>
	/// Only the scene manager is created here; cameras, engines and scenes wait for initialize and
	/// initializeGame.
	/// </summary>
	public BashGame( Main _parent )
	{
		m_sceneManager = new SceneManager();
	}

	/** Sets up scripts and starts the execution of the app/game. */
	public void initialize()
	{		
		// The low-end flag is set before any engine or camera is built, so everything created
		// afterwards can read it.
		if( PmDeviceInfo.memoryCapacity < PmDeviceInfo.QUALITY_LOWEST_MEM_LIMIT ) BattleParams.LOW_END = true;

		//This function is only for setting the different sizes of global constants.
		//When entering a new app, adjust global constants for new UI.
		//Don't insert consts of not-visual changes here -> one change per commit is better.
		
		//Setting Constants
		BattleParams.ROUND_BUTTON_RADIUS = 70f;//Radius of Start Button
		BattleParams.TWIST_BUTTON_RADIUS = 70f;//Radius of Twist Button
		BattleParams.IPHONE_ASPECT_RATIO = true;
		//Check the aspect ratio to insert new images for the phones.
		float ratio = (float)Screen.width / (float)Screen.height;
		// Approximately tolerates float rounding in the division; for example, 1024x768 clears the
		// phone flag, while 1136x640 leaves it true.
		if( Mathf.Approximately(ratio,4f/3f) )
		{ //4:3 geometry
			BattleParams.IPHONE_ASPECT_RATIO = false;
		}
		// Half the scaled screen width minus 60 times the size multiplier; for example, a scaled
		// width of 640 and a multiplier of 1 give 260.
		BattleParams.SECONDARY_BUTTON_POSITION=
			PmDeviceInfo.screenWidthUIScaled*0.5f-60*BattleParams.SCREENSIZE_MULTIPLIER;

		// Screens taller than 480 pixels load the full materials; 480 or less loads the -low
		// variants.
		if( Screen.height > 480 )
		{
			uiButtonMaterialPath = "UI/SplashMaterial";
			uiMaterialPath = "UI/UIMaterial";
		}
		else
		{
			uiButtonMaterialPath = "UI/SplashMaterial-low";
			uiMaterialPath = "UI/UIMaterial-low";
		}

		if( BattleParams.THREE_PLAYERS ) BattleParams.MAX_PLAYER_COUNT = 4;
		
		// The UI camera must exist before the sprite engines below, because they take it as their
		// camera.
		createCameras();
		m_uiSpriteEngine = new FSpriteEngine( uiMaterialPath, m_uiCamera, 8, 200, 1024, 1024, false,true);//UI
		m_uiSpriteEngine.set2dMode(true);
		
		m_splashSpriteEngine = new FSpriteEngine( uiButtonMaterialPath, m_uiCamera, 8, 10, 2560, 2560, false,true);//UI
		m_splashSpriteEngine.set2dMode(true);

		EventManager.addEventListener(this, TLEventType.Application);//listen for Application events
		// Game content setup is deferred by a 0.2 second delayed event; the listener registration
		// just above must come first so that handleEvent receives it.
		EventManager.dispatchDelayedEvent(TLEventType.Application, "TO_INITIALIZE", 0, 0.0f, Vector3.zero, 0.2f);
	}

	private void createCameras()
	{
		GameObject uiCameraGo = new GameObject("UI Camera");
		// Components are added by name string, so the names must match the built-in Camera and
		// GUILayer types.
		m_uiCamera = uiCameraGo.AddComponent("Camera") as Camera;
		m_uiCamera.orthographic = true;
		m_uiCamera.orthographicSize = PmDeviceInfo.uiOrthographicSize;
		m_uiCamera.depth = 1;
		// Only layer 8 is rendered. Depth 1 makes this camera draw after cameras with a lower
		// depth.
		m_uiCamera.cullingMask = 1 << 8;	//UILayer
		m_uiCamera.nearClipPlane = 1f;
		m_uiCamera.farClipPlane = 500f;
		m_uiCamera.clearFlags = CameraClearFlags.SolidColor;
		// At z -250 looking along +z with near 1 and far 500, the camera sees world z from -249 to
		// 250.
		m_uiCamera.gameObject.transform.position = new Vector3(0.0f,0.0f,-250.0f);
		m_uiCamera.gameObject.transform.rotation = Quaternion.Euler(0.0f,0.0f,0.0f);
		uiCameraGo.AddComponent("GUILayer");
		// Called last, once the camera's orthographic size, clipping and position are final.
		PmDeviceInfo.calculateWorldPixelsAfterCameraOrthoSizeIsSetup( m_uiCamera );
	}

	public void update()
	{ //update variables like touch that may be needed EVERY frame
		m_sceneManager.updateVisuals();

		m_uiSpriteEngine.update();
	}

	private float m_lastTime;

	public void fixedUpdate()
	{ //update for simulation, causing framerate independence
		// Time is measured from Time.time differences. Because m_lastTime starts at 0, the first
		// call's delta is the whole time since startup.
		float time = Time.time;
		float delta = time-m_lastTime;
		m_lastTime = time;
		// TIMESCALE is 30 times delta times both adjustments; a 1/30 second step with both
		// adjustments at 1 gives 1.0.
		BattleParams.TIMESCALE=30.0f*delta*BattleParams.TIMESCALE_ADJUSTMENT * BattleParams.TIMESCALE_ADJUSTMENT_2;

		m_splashSpriteEngine.update();

		// Everything below stops while paused, including the accumulated game time and the scene
		// logic.
		if(!BattleScene.m_paused)
		{
			m_uiSpriteEngine2.update();
			BattleScene.m_gameTime+=delta;
			BattleScene.m_gameTimeDelta = delta;
			m_gameSpriteEngine.update();
			m_sceneManager.updateLogic();
		}
	}

	// Trigger 3d Game Display
	public void initializeGame()
	{
		m_gameSpriteEngine = new FSpriteEngine("Effects/IngameSpriteMaterial", Camera.main, 9, 20, 512, 512, false,true);
		m_gameSpriteEngine.setEngineGlobalScale(0.01f);

		m_uiSpriteEngine2 = new FSpriteEngine("Effects/IngameSpriteMaterial", m_uiCamera, 8, 50, 512, 512, false,true);
		m_uiSpriteEngine2.set2dMode(true);
		m_uiSpriteEngine2.setEngineGlobalScale(PmDeviceInfo.uiScale);

		//global rotation and scale
		GameObject tempGameObject = new GameObject();
		tempGameObject.transform.position = Vector3.zero;
		// The two Rotate calls cancel out, so the engine receives the identity rotation; the
		// temporary object only produces that quaternion and is destroyed right after.
		tempGameObject.transform.Rotate(new Vector3(0,90,0));
		tempGameObject.transform.Rotate(new Vector3(0,-90,0));	//We want to have a rotation, but not change x pos!!
		m_gameSpriteEngine.setEngineRotation(tempGameObject.transform.rotation);
		m_gameSpriteEngine.setEngineGlobalScale(0.01f);
		Object.Destroy(tempGameObject);//delete the object
		


		// Built only after all four engines exist, since it receives each of them.
		m_battleScene = new BattleScene( m_uiSpriteEngine, m_uiSpriteEngine2, m_splashSpriteEngine, m_gameSpriteEngine);

		//--------------------------------------------------------------

		//Set frames of the Spritesheet
		Frames.setFrame(0,new FFrame(223, 1, 220, 220));
		Frames.setFrame(1,new FFrame(223, 223, 220, 220));
		Frames.setFrame(2,new FFrame(1, 1, 220, 220));
		Frames.setFrame(3,new FFrame(1, 223, 220, 220));
		
		Frames.setFrame(4,new FFrame(152, 444, 150, 150));
		Frames.setFrame(5,new FFrame(0, 444, 150, 150));
		Frames.setFrame(6,new FFrame(122, 596, 120, 120));
		Frames.setFrame(7,new FFrame(0, 596, 120, 120));
		
		// Raw ids are used here: 15, 13 and 14 are the values of ControllerAttractButton,
		// ControllerCrown and ControllerHelmet in Frames. Renumbering those constants without
		// changing these literals leaves the renamed slots unset.
		Frames.setFrame(15,new FFrame(482, 0, 130, 125));
		Frames.setFrame(13,new FFrame(461, 449, 150, 150));
		Frames.setFrame(14,new FFrame(304, 444, 150, 150));
		
		Frames.setFrame(10,new FFrame(144, 718, 70, 70));
		Frames.setFrame(11,new FFrame(72, 718, 70, 70));
		Frames.setFrame(12,new FFrame(0, 718, 70, 70));
		
		//Controller Button
		Frames.setFrame(Frames.UIHomeButton,	new FFrame(444, 338, 90, 90));
		Frames.setFrame(Frames.UIBackButton,	new FFrame(536, 338, 90, 90));
		Frames.setFrame(Frames.UIInfoButton,	new FFrame(  6, 802, 90, 90));

		//Character shadow
		Frames.setFrame(Frames.CharacterShadow,new FFrame(0, 0, 128, 128));//white, diameter should be 110 for a character of width 128

		//notation
		Frames.setFrame(Frames.Note1,new FFrame(130, 0, 128, 106));
		Frames.setFrame(Frames.Note2,new FFrame(130, 108, 44, 75));
		Frames.setFrame(Frames.Note3,new FFrame(176, 108, 66, 75));
		Frames.setFrame(Frames.Note4,new FFrame(130, 185, 62, 93));
		Frames.setFrame(Frames.Note5,new FFrame(194, 185, 79, 80));
		
		// The note ids are stored in a fixed order so that a note can be chosen by index 0 to 4.
		Frames.m_notes[0]=Frames.Note1;//4
		Frames.m_notes[1]=Frames.Note2;//1
		Frames.m_notes[2]=Frames.Note3;//1/2
		Frames.m_notes[3]=Frames.Note4;//1/4
		Frames.m_notes[4]=Frames.Note5;//1/8
		
		//Splash Screen Buttons
		Frames.setFrame(Frames.ButtonBackgroundGradientSphere, new FFrame( 512,     512, 512, 512));
		Frames.setFrame(Frames.ButtonBackgroundBlueAudience, new FFrame(1024,    0, 512, 512));
		Frames.setFrame(Frames.ButtonImageYellowTenorInSpotlight, new FFrame(1536,    0, 512, 512));
		Frames.setFrame(Frames.ButtonEdgeYellowNotes, new FFrame(1024,  512, 512, 512));
		Frames.setFrame(Frames.ButtonImageSmileyTenor,  new FFrame(1536,  512, 512, 512));
		Frames.setFrame(Frames.ButtonBackgroundTrippyInstrumentsPink, new FFrame(   0, 1024, 512, 512));
		Frames.setFrame(Frames.ButtonImageMaestroWithEdge, new FFrame( 512, 1024, 512, 512));
		Frames.setFrame(Frames.ButtonEdgeBlackNotes, new FFrame(   0, 1536, 512, 512));
		Frames.setFrame(Frames.ButtonEdgeRoses,  new FFrame( 512, 1536, 512, 512));
		Frames.setFrame(Frames.ButtonBackgroundStarsAndMoon, new FFrame(1024, 1024, 512, 512));
		Frames.setFrame(Frames.ButtonImageBullTenor, new FFrame(1536, 1024, 512, 512));
		Frames.setFrame(Frames.ButtonEdgeStars, new FFrame(1024, 1536, 512, 512));

		Frames.setFrame(Frames.ButtonBackgroundInvisibleEmptyFrame, new FFrame(2048, 2048, 512, 512));
		Frames.setFrame(Frames.ButtonImagePhantom, new FFrame(   0, 2048, 512, 512));
		Frames.setFrame(Frames.ButtonEdgePhantom, new FFrame( 512, 2048, 512, 512));
		Frames.setFrame(Frames.ButtonImageFatLady, new FFrame(1536, 2048, 512, 512));
		Frames.setFrame(Frames.ButtonEdgeFatLady, new FFrame(1024, 2048, 512, 512));
		Frames.setFrame(Frames.ButtonImageRoyalRumble, new FFrame(1536, 1536, 512, 512));
		Frames.setFrame(Frames.ButtonImageLastManStanding, new FFrame(2048,    0, 512, 512));
		Frames.setFrame(Frames.ButtonBackgroundStarsOnCyan, new FFrame(   0,    0, 512, 512));

		Frames.setFrame(Frames.InfoMovement,		new FFrame( 291,  705,  648, 312));
		
		// The literal 8 is the value of Frames.ButtonRing.
		Frames.setFrame(8, new FFrame(445,   246, 90, 90));

		Frames.setFrame(Frames.ButtonReplay, new FFrame(644, 261, 104, 104));
		

		// Scheduled only after the frame table is filled; handleEvent switches to battle 0.2
		// seconds later.
		EventManager.dispatchDelayedEvent(TLEventType.Application, "TO_BATTLE", 0, 0.0f, Vector3.zero, 0.2f);
	}

	public void handleEvent(int _eventIndex)
	{ //most events are handled in their own classes, only some are managed here so far
		// The index selects a stored event from EventManager's shared list; any message other than
		// the two below is ignored here.
		CEvent e = EventManager.m_events[_eventIndex];
		switch(e.m_message)
		{
		case "TO_INITIALIZE":
			initializeGame();
			break;
		case "TO_BATTLE":
			m_sceneManager.changeScene(m_battleScene);
			break;
		}//switch(e.m_message)
	}//handleEvent()

	// static dictionaries for stats reporting
	private static Dictionary<string,int> bw;
}//Bash class definition
