/*
 * Runs the battle scene as a static hub that holds the loaded assets, the four player characters,
 * the spotlight and stage props. It also routes scene events, applies scoring, crown and helmet
 * rules, and drives floating notes, chants and music. The constructor builds the font and entity
 * engines and the state machine. initialize then creates the stage entities, twists, players and
 * per-mode InGame states, and queues a delayed "to menu" event. From there handleEvent moves the
 * scene from menu to setup to game by switching the state machine, while updateLogic and
 * updateVisuals are the per-frame ticks and also forward to the menu scene while m_menuMode is
 * set. Nearly all state is static and shared by every method; m_highlightedPlayer,
 * m_leadingPlayerID and m_activePlayers tie highlighting, scoring and audio together.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GameMode;
using GameMode.Original;
using GameMode.FatLady;
using GameMode.DeathMatch;
using GameMode.LastMan;
using GameMode.Powerups;

public class BattleScene : IListenerDispatcher, IScene, IStatedObject
{
	/// <summary>
	/// Sprite engines handed in by the constructor; p_uiSE2 carries the floating notes that addNote
	/// creates and that the "remove game sprite" event deletes.
	/// </summary>
	public static FSpriteEngine p_uiSE;

	public static FSpriteEngine p_uiSE2;

	public static FSpriteEngine p_splashSE;

	public static FSpriteEngine p_gameSE;

	/// <summary>
	/// m_gameEE holds the world entities (stage, moon, stars, players, spotlight) on the main
	/// camera; m_uiEE is ticked by updateVisuals on the UI camera.
	/// </summary>
	public static FEntityEngine m_gameEE;

	public static FEntityEngine m_uiEE;

	/// <summary>
	/// Top-level scene state machine; its current state is the load, splash or setup state, a
	/// per-mode InGame state, or null while the menu is shown.
	/// </summary>
	public static StateMachine m_stateMachine;

	public static FFontEngine m_fontEngine_Score;

	public static FFontEngine m_fontEngine_Stylish;

	public static FFontEngine m_fontEngine_Basic;

	public static FSpriteEngine m_ingameSE;

	/// <summary>
	/// One InGame state per mode, created in initialize; getBattleStateForMode picks among them and
	/// isInGame compares the current state against all five.
	/// </summary>
	public static GameMode.Original.InGame multiModeGameState;

	public static GameMode.FatLady.InGame fatLadyGameState;

	public static GameMode.DeathMatch.InGame deathMatchGameState;

	public static GameMode.LastMan.InGame lastManStandingGameState;

	public static GameMode.Powerups.InGame powerupsModeState;

	public static GameObject glassCrackPrefab;
	
	public static GameObject m_superEffectPrefab;

	public static GameObject m_playerCharacterPrefab;

	public static GameObject m_fatladyCharacterPrefab;

	public static GameObject m_fatladyBalconyPrefab;

	public static GameObject m_spotlightPrefab;

	public static GameObject m_spotlightConePrefab;

	public static GameObject m_stagePrefab;

	public static GameObject m_raysPrefab;

	public static GameObject m_moonPrefab;

	public static GameObject m_starPrefab;

	public static GameObject m_cloud1Prefab;

	public static GameObject m_cloud2Prefab;

	public static GameObject m_phantomPrefab;

	public static GameObject m_puffEffectPrefab;

	public static GameObject m_smallPuffEffectPrefab;

	public static GameObject m_glimmerEffectPrefab;

	public static GameObject m_dustEffectPrefab;

	public static GameObject m_hurtEffectPrefab;

	public static GameObject hurtBigEffectPrefab;

	public static GameObject m_helmet_equip;

	public static Texture2D m_blue;

	public static Texture2D m_orange;

	public static Texture2D m_green;

	public static Texture2D m_red;

	public static Texture2D m_blue_robot_steel;

	public static Texture2D m_orange_robot_steel;

	public static Texture2D m_green_robot_steel;

	public static Texture2D m_red_robot_steel;

	public static Texture2D m_blue_robot_brass;

	public static Texture2D m_orange_robot_brass;

	public static Texture2D m_green_robot_brass;

	public static Texture2D m_red_robot_brass;

	public static Texture2D m_day;

	public static Texture2D m_moonset;

	public static Texture2D m_night;

	/// <summary>
	/// Dark and light stage texture pairs per mode; getStage returns the dark one for the stage
	/// entity and the light one for the spotlight entity.
	/// </summary>
	public static Texture2D m_stage_original_dark;

	public static Texture2D m_stage_original_light;

	public static Texture2D m_stage_phantom_dark;

	public static Texture2D m_stage_phantom_light;

	public static Texture2D m_stage_fatlady_dark;

	public static Texture2D m_stage_fatlady_light;
	
	public static Texture2D stage_royalrumble_dark;
	
	public static Texture2D stage_royalrumble_light;
	
	public static Texture2D stage_powerups_dark;
	
	public static Texture2D stage_powerups_light;
	
	public static Texture2D stage_lastmanstanding_dark;
	
	public static Texture2D stage_lastmanstanding_light;
	
	public static Texture2D stage_icy_dark;
	
	public static Texture2D stage_icy_light;

	public static Texture2D m_auditorium_full_phantom;

	public static Texture2D m_auditorium_empty_phantom;

	public static Texture2D m_auditorium_full;

	public static Texture2D m_auditorium_empty;

	public static AudioClip m_sound_orchestraTuning;

	public static AudioClip m_sound_audienceMurmur;

	public static AudioClip m_sound_intro;

	public static AudioClip m_sound_music1;

	public static AudioClip m_sound_music1_outro_long;

	public static AudioClip m_sound_music1_outro_short;

	public static AudioClip m_sound_music3;

	public static AudioClip m_sound_music3_outro_long;

	public static AudioClip m_sound_music3_outro_short;

	public static AudioClip m_sound_music4;

	public static AudioClip m_sound_music4_outro_long;

	public static AudioClip m_sound_music4_outro_short;
	
	public static AudioClip music_WilhelmTell;
	
	public static AudioClip music_LastManStanding;

	public static AudioClip m_sound_outroCount1;

	public static AudioClip m_sound_outroCount2;

	public static AudioClip m_sound_outroCount3;

	public static AudioClip m_sound_playerJoin1;

	public static AudioClip m_sound_playerJoin2;

	public static AudioClip m_sound_playerLeave;

	public static AudioClip m_sound_wilhelmScream;

	public static AudioClip m_sound_actStart1;

	public static AudioClip m_sound_actStart2;

	public static AudioClip m_sound_actStart3;

	public static AudioClip m_sound_tenor_puff;

	public static AudioClip m_sound_timer_alarm;

	public static AudioClip m_sound_timer_alarm2;

	public static AudioClip m_sound_timer_count;

	public static AudioClip m_sound_timer_end;

	public static AudioClip m_sound_timer_end_default;

	public static AudioClip m_sound_timer_end_santa;

	public static AudioClip m_sound_timer_end_sumo;

	public static AudioClip m_sound_spotlight_flicker;

	public static AudioClip m_sound_spotlight_on;

	public static AudioClip m_sound_gui1;

	public static AudioClip m_sound_gui2;

	public static AudioClip[] m_sound_crown_signature;

	public static AudioClip[] m_sound_crown_signature_robot_brass;

	public static AudioClip[] m_sound_ending_signature;

	public static AudioClip[] m_sound_ending_signature_robot_brass;

	public static AudioClip m_sound_tenor_disappear1;

	public static AudioClip m_sound_tenor_disappear2;

	public static AudioClip[] m_sound_music1_chants;

	public static AudioClip[] m_sound_music1_chants_high;

	public static AudioClip[] m_sound_music1_chants_low;

	public static AudioClip[] m_sound_music1_chants_robot_brass;

	public static AudioClip[] m_sound_music1_chants_robot_brass_high;

	public static AudioClip[] m_sound_music1_chants_robot_brass_low;

	public static AudioClip[] m_sound_music3_chants;

	public static AudioClip[] m_sound_music3_chants_robot_brass;

	public static AudioClip m_sound_title_music;

	public static AudioClip m_sound_phantom_laugh_short1;

	public static AudioClip m_sound_phantom_laugh_short2;

	public static AudioClip m_sound_phantom_laugh_short3;

	public static AudioClip m_sound_laugh1;

	public static AudioClip m_sound_laugh2;

	public static AudioClip m_sound_laugh3;

	public static AudioClip m_sound_laugh4;

	public static AudioClip[] m_sound_ahem;

	public static AudioClip[] m_sound_spot_signature;

	public static AudioClip[] m_sound_spot_signature_robot_brass;

	public static AudioClip lady_pushed1;

	public static AudioClip lady_falling1;

	public static AudioClip lady_sing_stage1;

	public static AudioClip lady_entry_falling;

	public static AudioClip lady_entry_smash;

	public static AudioClip glass_crack;

	/// <summary>
	/// The four character slots, indexed by player id 0 to 3; initialize fills all four and nothing
	/// in this class replaces them.
	/// </summary>
	public static ICharacter[] m_players;

	public static SpotlightLogic m_mainSpotlight;

	private static Shockwave shockwave;

	public static LevelEntityLogic m_stage;

	public static LevelEntityLogic m_balcony;

	public static LevelEntityLogic m_moon;

	public static PhantomEntityLogic m_phantom;

	public static LevelEntityLogic m_rays;

	/// <summary>
	/// Nine star props, each placed, scaled and rotated individually in initialize.
	/// </summary>
	public static LevelEntityLogic[] m_stars = new LevelEntityLogic[9];

	/// <summary>
	/// Ids of the players in the current game, stored as boxed ints and read back with
	/// (int)m_activePlayers[i] to index m_players. resetScene(true) replaces it with an empty list.
	/// </summary>
	public static ArrayList m_activePlayers = new ArrayList();

	public static ArrayList m_aiPlayers = new ArrayList();

	/// <summary>
	/// Twist slots by index: 0 default, 1 fast, 2 AI, 3 bull, as assigned in initialize.
	/// m_activeTwists is the parallel on/off flag passed to each twist's setupStage.
	/// </summary>
	public static IBattleTwist[] m_twists = new IBattleTwist[4];

	public static bool[] m_availableTwists = new bool[4];

	public static bool[] m_activeTwists = new bool[4];

	public static BattleMode m_battleMode = new BattleMode();

	public static CameraLogic m_cameraLogic;

	/// <summary>
	/// Selects music, stage textures, crown rules and the InGame state; initialize starts it at
	/// Original.
	/// </summary>
	public static Modes m_currentMode;

	public static bool[] m_availableGuests;

	public static bool[] m_activeGuests;

	public static bool m_powerupsActive;

	public static bool m_eventsActive;

	public static bool customMusic = false;

	/// <summary>
	/// Set by resetScene from BattleParams, with separate values in debug builds.
	/// </summary>
	public static int m_roundLength;

	public static int m_currentRoundTime;

	public static int m_roundNumber;

	/// <summary>
	/// -1 means nobody holds the spotlight, 0 to 3 a player, and FatLadyLogic.LADY_FAKE_PLAYER_ID
	/// the lady. awardPoints(int) scores this id and updateVisuals emits notes for it.
	/// </summary>
	public static int m_highlightedPlayer;

	/// <summary>
	/// Per-player flag set when a player is highlighted or touches the spotlight; cleared when the
	/// highlight moves away and for everyone on "to setup".
	/// </summary>
	public static bool[] m_highlightedArray;

	/// <summary>
	/// Game time of the last highlight change or spotlight touch; addNote grows the notes according
	/// to how long ago this was.
	/// </summary>
	public static float m_lastHighlightChange;

	/// <summary>
	/// Crown holder, or -1 for none. setCrownToPlayerID compares against it, so every caller
	/// assigns it only after that call.
	/// </summary>
	public static int m_leadingPlayerID;

	public static float m_phantomSpotFadeTime = BattleParams.PHANTOM_SPOT_FADE_TIME;

	public static int m_collisionSoundCounter;

	public static ArrayList m_sound_m_audiences = new ArrayList();

	public static ArrayList m_sound_m_collisions = new ArrayList();

	public static ArrayList m_sound_m_collisions_santa = new ArrayList();

	public static ArrayList m_sound_m_collisions_penguin = new ArrayList();

	public static ArrayList m_sound_m_collisions_sumo = new ArrayList();

	public static ArrayList m_sound_m_collisions_football = new ArrayList();

	/// <summary>
	/// Starts true; the constructor and resetScene set it to false.
	/// </summary>
	public static bool m_paused = true;

	private const float volumeUpDurationDefault = 0.1f;

	/// <summary>
	/// Scene clock read by note timing, highlight timing, chant fades and getLinearInterpolation;
	/// this class only reads it.
	/// </summary>
	public static float m_gameTime = 0f;

	public static float m_gameTimeDelta = 0f;

	public static int m_currentOrientation = 0;

	public static BattleLoadState m_loadState = new BattleLoadState();

	public static BattleSplashState m_splashState = new BattleSplashState();

	public static BattleSetupState m_setupState = new BattleSetupState();

	public static float m_lastPointsAwarded;

	/// <summary>
	/// Player who earned a score note that has not been drawn yet, or -1. awardScoreNote sets it;
	/// updateVisuals draws one note and clears it.
	/// </summary>
	public static int m_scoreNotePlayer;

	public static bool m_phantomPoints = false;

	public static int m_lastCollidedPlayer = -1;

	public static Difficulty m_difficulty = Difficulty.NORMAL;

	public static bool m_networked = false;

	public static bool m_lowEndDevice = false;

	public static DeviceType m_deviceType = DeviceType.iPad;

	public static bool m_menuMode = false;

	public int m_menuPosition;

	public static MenuScene m_menuScene;

	/// <summary>
	/// Set in initialize to the scene being initialised.
	/// </summary>
	public static BattleScene Instance { get; private set; }

	/// <summary>
	/// Four tweeners of capacity 5 each, created in the constructor.
	/// </summary>
	private static FTweener[] m_tweener = new FTweener[4];

	/// <summary>
	/// Note emitter timing: updateVisuals emits a note once m_gameTime passes m_nextNote, then
	/// schedules the next one m_noteInterval later. m_nextNote takes m_gameTime's value during
	/// static initialisation.
	/// </summary>
	private static float m_noteInterval = BattleParams.NOTE_STEP_DEFAULT;

	private static float m_nextNote = m_gameTime;

	private static float m_noteSize;

	private static float m_noteAlpha;

	private static int m_volumeUp;

	private static int m_volumeDown;

	public static bool m_notesDisabled = false;

	/// <summary>
	/// Note size escalation: 0 fresh, 1 default size shown, 2 first size step reached, 3 second
	/// step reached. It is reset to 0 on every highlight change and spotlight touch.
	/// </summary>
	private static int m_noteState = 0;

	/// <summary>
	/// Created and initialised in the constructor, destroyed in destroy.
	/// </summary>
	private static CommonObserver eventObserver;

	/// <summary>
	/// Time-scale adjustment saved by slowDownGame and restored by normalizeGameSpeed.
	/// </summary>
	private static float timeScaleBeforeSlowDown;

	/// <summary>
	/// Playback positions in seconds, restored by resumeMusic and resumeCurrentChant;
	/// playMusicAtPlayStart zeroes both.
	/// </summary>
	public static float m_musicPauseTime;

	public static float m_chantPauseTime;

	/// <summary>
	/// State of the single chant fade that updateChantFades advances once per updateLogic call;
	/// only the channel named by fadingChannelName fades, one at a time.
	/// </summary>
	private static float currentFadeVolume;

	private static float fadeEndTime;

	private static string fadingChannelName;

	private static AudioFadeStatus chantFadeState = AudioFadeStatus.NoFade;

	private static float fadeStep = 1f;


	
	
	/// <summary>
	/// Stores the sprite engines, builds three font engines on the UI camera at z -10 in 2D mode,
	/// the game and UI entity engines, the state machine and the event observer. It creates no
	/// entities; initialize does that, and it requires a GameObject named "UI Camera".
	/// </summary>
	public BattleScene(FSpriteEngine _uiSE, FSpriteEngine _uiSE2, FSpriteEngine _splashSE, FSpriteEngine _gameSE)
	{
		p_uiSE = _uiSE;
		p_uiSE2 = _uiSE2;
		p_splashSE = _splashSE;
		p_gameSE = _gameSE;
		m_fontEngine_Basic = new FFontEngine("Fonts/Badad", 500, GameObject.Find("UI Camera").camera, 8, false);
		m_fontEngine_Basic.m_spriteEngine.m_gameObject.transform.position = new Vector3(0.0f, 0.0f, -10.0f);
		m_fontEngine_Basic.m_spriteEngine.set2dMode(true);
		m_fontEngine_Stylish = new FFontEngine("Fonts/Quadranta", 500, GameObject.Find("UI Camera").camera, 8, false);
		m_fontEngine_Stylish.m_spriteEngine.m_gameObject.transform.position = new Vector3(0.0f, 0.0f, -10.0f);
		m_fontEngine_Stylish.m_spriteEngine.set2dMode(true);
		m_fontEngine_Score = new FFontEngine("Fonts/Quadranta", 500, GameObject.Find("UI Camera").camera, 8, false);
		m_fontEngine_Score.m_spriteEngine.m_gameObject.transform.position = new Vector3(0.0f, 0.0f, -10.0f);
		m_fontEngine_Score.m_spriteEngine.set2dMode(true);
		m_gameEE = new FEntityEngine(100, Camera.main, 9);
		m_uiEE = new FEntityEngine(40, GameObject.Find("UI Camera").camera, 8);
		m_stateMachine = new StateMachine(this);
		eventObserver = new CommonObserver();
		eventObserver.initialize();
		for (int i = 0; i < 4; i++)
		{
			BattleScene.m_tweener[i] = new FTweener(5);
		}
		// A small downward pull applied by the physics tick; updateLogic cancels it for entities
		// standing inside the stage radius.
		FEntityPhysics.setGravity(new Vector3(0f, -0.005f, 0f));
		m_paused = false;
		// Seeds the saved time scale so that calling normalizeGameSpeed before any slowDownGame
		// restores the current value.
		BattleScene.timeScaleBeforeSlowDown = BattleParams.TIMESCALE_ADJUSTMENT_2;
	}

	public string name
	{
		get
		{
			return m_name;
		}
		set
		{
			m_name = value;
		}
	}
	
	private string m_name = "BattleScene";
	
	public void load()
	{
		m_stateMachine.changeState(m_loadState);
	}

	
	/// <summary>
	/// Sets InfoShownBefore when either of two launch flags equals 1, and launchedBefore when
	/// EverLaunchedVersion15 equals 1. It only writes and never clears, so repeat runs write the
	/// same values.
	/// </summary>
	private static void convertOldSaveDataToNewFormat()
	{
		if (PmSaveInterface.loadValueInt("BattleLaunchedBefore") == 1 || PmSaveInterface.loadValueInt("PhantomLaunchedBefore") == 1)
		{
			PmSaveInterface.saveValue("InfoShownBefore", true);
		}
		if (PmSaveInterface.loadValueInt("EverLaunchedVersion15") == 1)
		{
			PmSaveInterface.saveValue("launchedBefore", 1);
		}
	}

	
	public static bool isPhantomMode()
	{
		return BattleScene.m_currentMode == Modes.Phantom;
	}

	public void initialize()
	{
		// Runs before anything else here reads launchedBefore, which the "to game" event checks.
		BattleScene.convertOldSaveDataToNewFormat();
		BattleScene.Instance = this;
		// Stage, moon and phantom become entities in m_gameEE; their entity ids are used later for
		// textures, scale tweens and lighting.
		BattleScene.m_stage = new LevelEntityLogic(this, BattleScene.m_gameEE, BattleScene.m_stagePrefab, Vector3.zero);
		BattleScene.m_moon = new LevelEntityLogic(this, BattleScene.m_gameEE, BattleScene.m_moonPrefab, new Vector3(5.1f, 8.5f, 1.8f));
		BattleScene.m_gameEE.setEntityVisualScale(BattleScene.m_moon.entityId, 3f);
		BattleScene.m_gameEE.setEntityRotation(BattleScene.m_moon.entityId, new Vector3(0f, 0f, 270f));
		BattleScene.m_phantom = new PhantomEntityLogic(this, BattleScene.m_gameEE, BattleScene.m_phantomPrefab, new Vector3(9f, 7f, 1.7f));
		// Each star gets a fixed position, a visual scale of 3 and a z rotation of 270 with its
		// own y angle.
		BattleScene.m_stars[0] = new LevelEntityLogic(this, BattleScene.m_gameEE, BattleScene.m_starPrefab, new Vector3(-6.5f, 8f, 1f));
		BattleScene.m_gameEE.setEntityVisualScale(BattleScene.m_stars[0].entityId, 3f);
		BattleScene.m_gameEE.setEntityRotation(BattleScene.m_stars[0].entityId, new Vector3(0f, 80f, 270f));
		BattleScene.m_stars[1] = new LevelEntityLogic(this, BattleScene.m_gameEE, BattleScene.m_starPrefab, new Vector3(3f, 7f, 5f));
		BattleScene.m_gameEE.setEntityVisualScale(BattleScene.m_stars[1].entityId, 3f);
		BattleScene.m_gameEE.setEntityRotation(BattleScene.m_stars[1].entityId, new Vector3(0f, 180f, 270f));
		BattleScene.m_stars[2] = new LevelEntityLogic(this, BattleScene.m_gameEE, BattleScene.m_starPrefab, new Vector3(2f, 13f, -4.5f));
		BattleScene.m_gameEE.setEntityVisualScale(BattleScene.m_stars[2].entityId, 3f);
		BattleScene.m_gameEE.setEntityRotation(BattleScene.m_stars[2].entityId, new Vector3(0f, 200f, 270f));
		BattleScene.m_stars[3] = new LevelEntityLogic(this, BattleScene.m_gameEE, BattleScene.m_starPrefab, new Vector3(-5f, 10f, 5f));
		BattleScene.m_gameEE.setEntityVisualScale(BattleScene.m_stars[3].entityId, 3f);
		BattleScene.m_gameEE.setEntityRotation(BattleScene.m_stars[3].entityId, new Vector3(0f, 30f, 270f));
		BattleScene.m_stars[4] = new LevelEntityLogic(this, BattleScene.m_gameEE, BattleScene.m_starPrefab, new Vector3(0f, 6f, -5.5f));
		BattleScene.m_gameEE.setEntityVisualScale(BattleScene.m_stars[4].entityId, 3f);
		BattleScene.m_gameEE.setEntityRotation(BattleScene.m_stars[4].entityId, new Vector3(0f, 100f, 270f));
		BattleScene.m_stars[5] = new LevelEntityLogic(this, BattleScene.m_gameEE, BattleScene.m_starPrefab, new Vector3(-3f, 8.5f, 3f));
		BattleScene.m_gameEE.setEntityVisualScale(BattleScene.m_stars[5].entityId, 3f);
		BattleScene.m_gameEE.setEntityRotation(BattleScene.m_stars[5].entityId, new Vector3(0f, 240f, 270f));
		BattleScene.m_stars[6] = new LevelEntityLogic(this, BattleScene.m_gameEE, BattleScene.m_starPrefab, new Vector3(-3.8f, 7f, 1f));
		BattleScene.m_gameEE.setEntityVisualScale(BattleScene.m_stars[6].entityId, 3f);
		BattleScene.m_gameEE.setEntityRotation(BattleScene.m_stars[6].entityId, new Vector3(0f, 180f, 270f));
		BattleScene.m_stars[7] = new LevelEntityLogic(this, BattleScene.m_gameEE, BattleScene.m_starPrefab, new Vector3(8.5f, 8f, -3.5f));
		BattleScene.m_gameEE.setEntityVisualScale(BattleScene.m_stars[7].entityId, 3f);
		BattleScene.m_gameEE.setEntityRotation(BattleScene.m_stars[7].entityId, new Vector3(0f, 180f, 270f));
		BattleScene.m_stars[8] = new LevelEntityLogic(this, BattleScene.m_gameEE, BattleScene.m_starPrefab, new Vector3(6.5f, 10f, 5.5f));
		BattleScene.m_gameEE.setEntityVisualScale(BattleScene.m_stars[8].entityId, 3f);
		BattleScene.m_gameEE.setEntityRotation(BattleScene.m_stars[8].entityId, new Vector3(0f, 180f, 270f));
		// Rays exist only when BattleParams.LOW_END is false, and every later use of m_rays checks
		// the same flag.
		if (!BattleParams.LOW_END)
		{
			BattleScene.m_rays = new LevelEntityLogic(this, BattleScene.m_gameEE, BattleScene.m_raysPrefab, Vector3.zero);
			BattleScene.m_gameEE.setEntityPosition(BattleScene.m_rays.entityId, Vector3.down * 3f);
		}
		// Slot order here fixes the meaning of the indices used by m_activeTwists and the saved
		// toggles below.
		BattleScene.m_twists[3] = new BullTwist();
		BattleScene.m_twists[1] = new FastTwist();
		BattleScene.m_twists[2] = new AITwist();
		BattleScene.m_twists[0] = new DefaultTwist();
		m_activeTwists[0] = true;
		// Twist slot 0 is always on.
		m_activeTwists[1] = loadSavedOrDefaultBool(SaveDataKeys.FAST_ENABLED_STATE, false);
		m_activeTwists[2] = loadSavedOrDefaultBool(SaveDataKeys.AI_ENABLED_STATE, true);
		m_activeTwists[3] = loadSavedOrDefaultBool(SaveDataKeys.BULL_ENABLED_STATE, true);
		BattleScene.m_currentMode = Modes.Original;
		// Players are created before the spotlight and shockwave, which are built next with this
		// scene.
		BattleScene.m_players = new ICharacter[4];
		BattleScene.m_players[0] = new CharacterLogic(this, BattleScene.m_gameEE, 0);
		BattleScene.m_players[1] = new CharacterLogic(this, BattleScene.m_gameEE, 1);
		BattleScene.m_players[2] = new CharacterLogic(this, BattleScene.m_gameEE, 2);
		BattleScene.m_players[3] = new CharacterLogic(this, BattleScene.m_gameEE, 3);
		BattleScene.m_highlightedArray = new bool[BattleParams.MAX_PLAYER_COUNT];
		BattleScene.m_mainSpotlight = new SpotlightLogic(this, BattleScene.m_gameEE);
		BattleScene.shockwave = new Shockwave(this);
		BattleScene.m_mainSpotlight.updatePath();
		BattleScene.m_cameraLogic = new CameraLogic(this);
		BattleScene.m_battleMode.resetMode();
		// Scene and Effect events both arrive at handleEvent.
		EventManager.addEventListener(this, TLEventType.Scene);
		EventManager.addEventListener(this, TLEventType.Effect);
		BattleScene.multiModeGameState = new GameMode.Original.InGame();
		BattleScene.fatLadyGameState = new GameMode.FatLady.InGame();
		BattleScene.deathMatchGameState = new GameMode.DeathMatch.InGame();
		BattleScene.lastManStandingGameState = new GameMode.LastMan.InGame();
		BattleScene.powerupsModeState = new GameMode.Powerups.InGame();
		ObstacleManager.initialize();
		BattleScene.m_menuScene = new MenuScene(this, GameObject.Find("UI Camera").camera);
		// Delivered 0.2 s later to handleEvent, which enters the menu through menuSceneHandler(1).
		EventManager.dispatchDelayedEvent(TLEventType.Scene, "to menu", 0.2f);
	}


	/// <summary>
	/// Moves the spotlight highlight to _playerID, or clears it for -1, and swaps which chant is
	/// audible.
	/// </summary>
	private static void highLightPlayer(int _playerID)
	{
		// Silences all three chant variants of the previous holder and drops it out of its singing
		// pose, so only the new holder is heard.
		int previousPlayer = BattleScene.m_highlightedPlayer;
		if (previousPlayer != -1)
		{
			CharacterLogic previousCharacter = (CharacterLogic)BattleScene.m_players[previousPlayer];
			AudioManager.setVolume(AudioManager.chantChannels[previousPlayer], 0f);
			AudioManager.setVolume(AudioManager.chantChannelsHigh[previousPlayer], 0f);
			AudioManager.setVolume(AudioManager.chantChannelsLow[previousPlayer], 0f);
			if (previousCharacter.getState() == CharacterStates.PERFORM)
			{
				previousCharacter.stopSing(CharacterStates.IDLE);
			}
			BattleScene.m_highlightedArray[previousPlayer] = false;
		}
		// Restarts note escalation and the scoring clock for the new holder.
		BattleScene.m_noteState = 0;
		BattleScene.m_noteInterval = BattleParams.NOTE_STEP_DEFAULT;
		BattleScene.m_noteAlpha = BattleParams.NOTE_ALPHA_DEFAULT;
		BattleScene.m_lastPointsAwarded = BattleScene.m_gameTime;
		BattleScene.m_highlightedPlayer = _playerID;
		BattleScene.m_lastHighlightChange = BattleScene.m_gameTime;
		if (_playerID != -1)
		{
			// All three variants are zeroed first, then only the one matching the size power state
			// is raised: Neutral plays the normal chant, Positive the low chant, Negative the high
			// chant. Any other state leaves all three silent.
			AudioManager.setVolume(AudioManager.chantChannels[_playerID], 0f);
			AudioManager.setVolume(AudioManager.chantChannelsHigh[_playerID], 0f);
			AudioManager.setVolume(AudioManager.chantChannelsLow[_playerID], 0f);
			PowerItemState sizeItemState = ((CharacterLogic)BattleScene.m_players[_playerID]).sizeItemState;
			switch (sizeItemState)
			{
			case PowerItemState.Neutral:
				AudioManager.setVolume(AudioManager.chantChannels[_playerID], 1f);
				break;
			case PowerItemState.Positive:
				AudioManager.setVolume(AudioManager.chantChannelsLow[_playerID], 1f);
				break;
			case PowerItemState.Negative:
				AudioManager.setVolume(AudioManager.chantChannelsHigh[_playerID], 1f);
				break;
			}
			BattleScene.m_highlightedArray[_playerID] = true;
		}
		BattleScene.m_mainSpotlight.setTarget(_playerID);
		BattleScene.m_mainSpotlight.m_doNotTurnCone = false;
		// sing is called only when the character is not already performing, so a repeated
		// highlight does not restart it.
		if (_playerID != -1 && BattleScene.m_players[_playerID].getState() != CharacterStates.PERFORM)
		{
			BattleScene.m_players[_playerID].sing();
		}
	}

	/// <summary>
	/// Dispatches scene and effect events by message string; m_int carries a player id, sprite id
	/// or entity id depending on the message. Messages not listed do nothing.
	/// </summary>
	public void handleEvent(int eventIndex)
	{
		CEvent cEvent = EventManager.m_events[eventIndex];
		switch (cEvent.m_message)
		{
		case "to menu":
			BattleScene.menuSceneHandler(1);
			break;
		case "to setup":
			// Prepares the chosen mode: props fade back in, the phantom or the fat lady balcony is
			// added for their modes, highlights and AI are cleared, and the mode's textures are
			// applied.
			BattleScene.dimAndBrightenStageProps();
			if (BattleScene.isPhantomMode())
			{
				BattleScene.m_phantom.initialize(BattleScene.m_phantomPrefab);
			}
			else if (BattleScene.m_currentMode == Modes.FatLady)
			{
				Vector3 position = BattleScene.m_fatladyBalconyPrefab.transform.position;
				UnityEngine.Object.Instantiate(BattleScene.m_fatladyBalconyPrefab, position, BattleScene.m_fatladyBalconyPrefab.transform.rotation);
			}
			for (int i = 0; i < BattleScene.m_highlightedArray.Length; i++)
			{
				BattleScene.m_highlightedArray[i] = false;
			}
			BattleScene.deactivateAI();
			BattleScene.m_gameEE.m_entities[BattleScene.m_stage.entityId].visualData.gameObject.renderer.material.mainTexture = BattleScene.getStage(true);
			BattleScene.m_gameEE.m_entities[BattleScene.m_mainSpotlight.entityId].visualData.gameObject.renderer.material.mainTexture = BattleScene.getStage(false);
			// After entering the setup state and resetting the battle mode, each twist prepares
			// the stage according to its slot's on/off flag, then resetStage tweens the stage to
			// the current target scale.
			BattleScene.m_stateMachine.changeState(BattleScene.m_setupState);
			BattleScene.m_battleMode.resetMode();
			AudioManager.stop("music1");
			for (int j = 0; j < BattleScene.m_twists.Length; j++)
			{
				BattleScene.m_twists[j].setupStage(BattleScene.m_activeTwists[j]);
			}
			BattleScene.resetStage();
			break;
		case "to game":
			// Records the first game start so later runs see launchedBefore as 1.
			if (PmSaveInterface.loadValueInt("launchedBefore") != 1)
			{
				PmSaveInterface.saveValue("launchedBefore", 1);
			}
			BattleScene.m_stateMachine.changeState(BattleScene.getBattleStateForMode());
			break;
		case "spotlight touched":
			// Marks the touching player as highlighted and restarts note escalation, without
			// moving the spotlight target or the chants.
			BattleScene.m_noteState = 0;
			BattleScene.m_noteAlpha = BattleParams.NOTE_ALPHA_DEFAULT;
			BattleScene.m_noteInterval = BattleParams.NOTE_STEP_DEFAULT;
			BattleScene.m_highlightedArray[cEvent.m_int] = true;
			BattleScene.m_lastHighlightChange = BattleScene.m_gameTime;
			break;
		case "spotlight taken":
		case "highlight player":
			// Both messages switch the highlight to the player id in m_int.
			BattleScene.highLightPlayer(cEvent.m_int);
			break;
		case "highlight lady":
			// Same hand-over as highLightPlayer for the previous holder, but the new holder is the
			// lady.
			if (BattleScene.m_highlightedPlayer != -1)
			{
				CharacterLogic previousCharacter = (CharacterLogic)BattleScene.m_players[BattleScene.m_highlightedPlayer];
				AudioManager.setVolume(AudioManager.chantChannels[BattleScene.m_highlightedPlayer], 0f);
				AudioManager.setVolume(AudioManager.chantChannelsHigh[BattleScene.m_highlightedPlayer], 0f);
				AudioManager.setVolume(AudioManager.chantChannelsLow[BattleScene.m_highlightedPlayer], 0f);
				if (previousCharacter.getState() == CharacterStates.PERFORM)
				{
					previousCharacter.stopSing(CharacterStates.IDLE);
				}
				BattleScene.m_highlightedArray[BattleScene.m_highlightedPlayer] = false;
			}
			BattleScene.m_lastHighlightChange = BattleScene.m_gameTime;
			BattleScene.m_noteState = 0;
			BattleScene.m_noteInterval = BattleParams.NOTE_STEP_DEFAULT;
			BattleScene.m_noteAlpha = BattleParams.NOTE_ALPHA_DEFAULT;
			BattleScene.m_mainSpotlight.resetHighlighted();
			// The lady's fake id makes updateVisuals stop emitting player notes, and
			// m_scoreNotePlayer is cleared so no pending score note is drawn.
			BattleScene.m_highlightedPlayer = FatLadyLogic.LADY_FAKE_PLAYER_ID;
			BattleScene.m_scoreNotePlayer = -1;
			BattleScene.m_mainSpotlight.setTarget(FatLadyLogic.LADY_FAKE_PLAYER_ID);
			BattleScene.m_mainSpotlight.m_doNotTurnCone = false;
			// Restarting the chants with the lady highlighted plays effect5 at full volume and
			// every player chant silent.
			BattleScene.resumeCurrentChant();
			break;
		case "spawn spotlight":
			// Nobody holds the spotlight while it respawns, and any pending score note is dropped.
			BattleScene.m_highlightedPlayer = -1;
			BattleScene.m_scoreNotePlayer = -1;
			BattleScene.m_mainSpotlight.setTarget(-1);
			BattleScene.m_mainSpotlight.spawn();
			break;
		case "remove game sprite":
			// Scheduled by addNote for the moment a note's travel tween ends.
			BattleScene.p_uiSE2.removeSprite(cEvent.m_int);
			break;
		case "remove game entity":
			BattleScene.m_gameEE.removeEntity(cEvent.m_int);
			break;
		case "hide spotlight":
			BattleScene.m_mainSpotlight.hide();
			break;
		case "resume highlighted singing":
			if (BattleScene.m_currentMode != Modes.FatLady)
			{
				// Acts only if the player in m_int still holds the highlight, as after the 1.3 s
				// delay queued by scoringRulesCountingUp; otherwise the event is dropped. FatLady
				// mode ignores it.
				int playerId = cEvent.m_int;
				if (BattleScene.m_highlightedPlayer != -1 && BattleScene.m_highlightedPlayer < 4 && BattleScene.m_highlightedPlayer == playerId)
				{
					float volume = 1f;
					CharacterLogic highlightedCharacter = (CharacterLogic)BattleScene.m_players[BattleScene.m_highlightedPlayer];
					AudioManager.setVolume(AudioManager.chantChannels[BattleScene.m_highlightedPlayer], 0f);
					AudioManager.setVolume(AudioManager.chantChannelsHigh[BattleScene.m_highlightedPlayer], 0f);
					AudioManager.setVolume(AudioManager.chantChannelsLow[BattleScene.m_highlightedPlayer], 0f);
					if (highlightedCharacter.sizeItemState == PowerItemState.Positive)
					{
						AudioManager.setVolume(AudioManager.chantChannelsLow[BattleScene.m_highlightedPlayer], volume);
					}
					else if (highlightedCharacter.sizeItemState == PowerItemState.Negative)
					{
						AudioManager.setVolume(AudioManager.chantChannelsHigh[BattleScene.m_highlightedPlayer], volume);
					}
					else
					{
						AudioManager.setVolume(AudioManager.chantChannels[BattleScene.m_highlightedPlayer], volume);
					}
				}
			}
			break;
		case "showStageProps":
			BattleScene.showStageProps();
			break;
		}
	}

	/// <summary>
	/// Hides and instantly dims the moon and all nine stars.
	/// </summary>
	public static void hideStageProps()
	{
		BattleScene.m_moon.hideVisuals();
		BattleScene.m_moon.instaDimm();
		LevelEntityLogic[] stars = BattleScene.m_stars;
		for (int i = 0; i < stars.Length; i++)
		{
			LevelEntityLogic star = stars[i];
			star.hideVisuals();
			star.instaDimm();
		}
	}

	/// <summary>
	/// Hides and dims the props at once, starts their light fade-ins while hidden, lights the
	/// stage, and shows the props again through a "showStageProps" effect event 0.1 s later.
	/// </summary>
	private static void dimAndBrightenStageProps()
	{
		BattleScene.hideStageProps();
		BattleScene.m_moon.instaDimm();
		LevelEntityLogic[] stars = BattleScene.m_stars;
		for (int i = 0; i < stars.Length; i++)
		{
			LevelEntityLogic star = stars[i];
			star.instaDimm();
			star.fadeInLight();
		}
		BattleScene.m_stage.enlight(2f);
		BattleScene.m_moon.fadeInLight();
		EventManager.dispatchDelayedEvent(TLEventType.Effect, "showStageProps", 0.1f);
	}

	public static void showStageProps()
	{
		BattleScene.m_moon.showVisuals();
		LevelEntityLogic[] stars = BattleScene.m_stars;
		foreach (LevelEntityLogic star in stars)
		{
			star.showVisuals();
		}
	}

	/// <summary>
	/// Returns the active player ids ordered from most to fewest points. Each pass scans the ids
	/// still remaining, keeps the best score with every id tied to it, appends one of them and
	/// removes it. A tie for first place goes to m_leadingPlayerID when it is set; other ties are
	/// broken at random. Example: player 0 has 300, player 1 has 500, player 2 has 500 and leads,
	/// giving [2, 1, 0].
	/// </summary>
	public static ArrayList calculateResults()
	{
		ArrayList tiedLeaders = new ArrayList();
		ArrayList results = new ArrayList();
		ArrayList remaining = new ArrayList();
		for (int i = 0; i < BattleScene.m_activePlayers.Count; i++)
		{
			remaining.Add((int)BattleScene.m_activePlayers[i]);
		}
		for (int j = 0; j < BattleScene.m_activePlayers.Count; j++)
		{
			// The start value sits below any score above -1,000,000, so the first id scanned sets
			// the best.
			int bestPoints = -1000000;
			int leaderId = -1;
			tiedLeaders = new ArrayList();
			for (int k = 0; k < remaining.Count; k++)
			{
				if (remaining == null || remaining.Count < k)
				{
					continue;
				}
				int playerId = (int)remaining[k];
				if (BattleScene.m_players == null || BattleScene.m_players.Length < playerId)
				{
					continue;
				}
				int points = BattleScene.m_players[playerId].getPoints();
				if (points > bestPoints)
				{
					bestPoints = points;
					leaderId = playerId;
					tiedLeaders = new ArrayList();
					tiedLeaders.Add(playerId);
				}
				else if (points == bestPoints)
				{
					tiedLeaders.Add(playerId);
				}
			}
			if (tiedLeaders.Count > 1)
			{
				if (j == 0 && BattleScene.m_leadingPlayerID != -1)
				{
					leaderId = BattleScene.m_leadingPlayerID;
				}
				else
				{
					leaderId = (int)tiedLeaders[UnityEngine.Random.Range(0, tiedLeaders.Count)];
				}
			}
			else
			{
				leaderId = (int)tiedLeaders[0];
			}
			results.Add(leaderId);
			// Removes the chosen id so the next pass ranks only the players not yet placed.
			for (int l = 0; l < remaining.Count; l++)
			{
				if (leaderId == (int)remaining[l])
				{
					remaining.RemoveAt(l);
				}
			}
		}
		return results;
	}

	/// <summary>
	/// Shows the score in thousands, rounded, so 12,600 points display as 13, prefixed with "&amp;"
	/// and followed by two spaces. In LastManStanding a rounded value below 1 marks the player out
	/// on its controller instead of changing the label. Characters without a TouchControllerLogic
	/// get no display.
	/// </summary>
	public static void showScore(int playerId)
	{
		float roundedScore = Mathf.Round((float)BattleScene.m_players[playerId].getPoints() * 0.001f);
		string newScore = string.Empty;
		newScore = "&" + roundedScore + "  ";
		TouchControllerLogic touchControllerLogic = BattleScene.m_players[playerId].getController() as TouchControllerLogic;
		if (touchControllerLogic != null)
		{
			if (BattleScene.m_currentMode == Modes.LastManStanding && roundedScore < 1f)
			{
				touchControllerLogic.setPlayerIsOut(playerId);
			}
			else
			{
				(BattleScene.m_players[playerId].getController() as TouchControllerLogic).changeLabel(newScore);
			}
		}
	}

	/// <summary>
	/// Only queues the note; updateVisuals draws it on its next pass.
	/// </summary>
	public static void awardScoreNote(int playerId)
	{
		BattleScene.m_scoreNotePlayer = playerId;
	}

	/// <summary>
	/// Scores the current spotlight holder.
	/// </summary>
	public static void awardPoints(int _points)
	{
		BattleScene.awardPoints(_points, BattleScene.m_highlightedPlayer);
	}

	/// <summary>
	/// Moves the crown. It returns early when _playerID already equals m_leadingPlayerID; otherwise
	/// it clears all four crowns and gives the crown to _playerID, or to nobody for -1. Phantom
	/// mode passes false as the second setCrown argument. Callers write m_leadingPlayerID
	/// afterwards, because writing it first would trigger the early return and leave the crown
	/// unmoved.
	/// </summary>
	private static void setCrownToPlayerID(int _playerID)
	{
		if (_playerID == BattleScene.m_leadingPlayerID)
		{
			return;
		}
		for (int i = 0; i < 4; i++)
		{
			BattleScene.m_players[i].setCrown(false, false);
		}
		if (_playerID == -1)
		{
			return;
		}
		if (BattleScene.isPhantomMode())
		{
			BattleScene.m_players[_playerID].setCrown(true, false);
		}
		else
		{
			BattleScene.m_players[_playerID].setCrown(true, true);
		}
	}

	/// <summary>
	/// In the counting-down rules this is called when the leader hits zero. Candidates must have at
	/// least the given score and more than 0. The sort is ascending, so candidates[0] is the lowest such
	/// score, not the highest. If there is no candidate, the crown stays where it is.
	/// </summary>
	private static void handOutedCrownToRandom(int _currentLeadingScore, List<ICharacter> _activePlayers)
	{
		Predicate<ICharacter> match = (ICharacter _character) => 
		{
			int points = _character.getPoints();
			return points >= _currentLeadingScore && points > 0;
		};
		List<ICharacter> candidates = _activePlayers.FindAll(match);
		if (candidates.Count > 0)
		{
			Comparison<ICharacter> comparison = (ICharacter _a, ICharacter _b) =>
			{
				int points = _a.getPoints();
				int otherPoints = _b.getPoints();
				if (points > otherPoints)
				{
					return 1;
				}
				if (otherPoints > points)
				{
					return -1;
				}
				return 0;
			};
			candidates.Sort(comparison);
			ICharacter character = candidates[0];
			int newLeaderId = character.getPlayerId();
			// The crown moves before m_leadingPlayerID is written, as setCrownToPlayerID's early
			// return requires.
			BattleScene.setCrownToPlayerID(newLeaderId);
			BattleScene.m_leadingPlayerID = newLeaderId;
		}
	}

	/// <summary>
	/// LastManStanding crown rules. Nothing changes while no active player has points. If the
	/// scorer holds the crown and has dropped to 0 or below, handOutedCrownToRandom passes it on.
	/// Otherwise a single top scorer among active players takes the crown, and a tie at the top
	/// leaves it where it is. Example: 3000, 3000, 1000 keep the crown in place; 3000, 2000, 1000
	/// give it to the 3000 player.
	/// </summary>
	private static void scoringRulesCountingDown(int _scoringID)
	{
		List<ICharacter> activeCharacters = new List<ICharacter>(BattleScene.m_activePlayers.Count);
		// Collects the active characters in reverse order of m_activePlayers.
		for (int i = BattleScene.m_activePlayers.Count - 1; i > -1; i--)
		{
			activeCharacters.Add(BattleScene.m_players[(int)BattleScene.m_activePlayers[i]]);
		}
		Predicate<ICharacter> match = (ICharacter _character) =>
		{
			return _character.getPoints() > 0;
		};
		List<ICharacter> playersWithPoints = activeCharacters.FindAll(match);
		if (playersWithPoints.Count < 1)
		{
			return;
		}
		if (_scoringID != -1 && _scoringID == BattleScene.m_leadingPlayerID && BattleScene.m_players[_scoringID].getPoints() <= 0)
		{
			BattleScene.handOutedCrownToRandom(_scoringID, activeCharacters);
			return;
		}
		IEnumerable<int> allPoints = System.Linq.Enumerable.Select<ICharacter, int>(activeCharacters, (ICharacter player) => player.getPoints());
		// The list is not empty here, because at least one active player has points.
		int currentLeadingScore = System.Linq.Enumerable.Max(allPoints);
		Predicate<ICharacter> match2 = (ICharacter _character) => _character.getPoints() >= currentLeadingScore;
		List<ICharacter> topScorers = activeCharacters.FindAll(match2);
		int count = topScorers.Count;
		int newLeaderId = -1;
		if (count == 1)
		{
			newLeaderId = topScorers[0].getPlayerId();
		}
		else
		{
			newLeaderId = -1;
		}
		if (newLeaderId == -1)
		{
			return;
		}
		BattleScene.setCrownToPlayerID(newLeaderId);
		BattleScene.m_leadingPlayerID = newLeaderId;
	}

	/// <summary>
	/// RoyalRumble crown rules, where points can fall. With no holder, the scorer takes the crown
	/// only if its score is positive. Otherwise each of the four characters, active or not, whose
	/// points exceed the holder's is a contender. None keeps the holder, one takes the crown, and
	/// several pick one at random, not the highest. Example: the holder falls to 2000 while others
	/// have 3000 and 4000; either may get it.
	/// </summary>
	private static void scoringRulesCountingUpAndDown(int _scoringID)
	{
		if (BattleScene.m_leadingPlayerID == -1)
		{
			int points = BattleScene.m_players[_scoringID].getPoints();
			if (points > 0)
			{
				BattleScene.setCrownToPlayerID(_scoringID);
				BattleScene.m_leadingPlayerID = _scoringID;
			}
			return;
		}
		int currentLeadingScore = BattleScene.m_players[BattleScene.m_leadingPlayerID].getPoints();
		Predicate<ICharacter> playersWithPointsHigherThanTheLeader = (ICharacter _character) => _character.getPoints() > currentLeadingScore;
		List<ICharacter> allPlayers = new List<ICharacter>(BattleScene.m_players);
		List<ICharacter> playersAboveLeader = allPlayers.FindAll(playersWithPointsHigherThanTheLeader);
		int count = playersAboveLeader.Count;
		int newLeaderId = -1;
		switch (count)
		{
		case 0:
			newLeaderId = BattleScene.m_leadingPlayerID;
			break;
		case 1:
			newLeaderId = playersAboveLeader[0].getPlayerId();
			break;
		default:
			newLeaderId = playersAboveLeader[UnityEngine.Random.Range(0, count)].getPlayerId();
			break;
		}
		BattleScene.setCrownToPlayerID(newLeaderId);
		BattleScene.m_leadingPlayerID = newLeaderId;
	}

	/// <summary>
	/// Default crown rules. The first scorer after a reset takes the crown whatever its points;
	/// after that a scorer takes it only by strictly passing the holder, so a tie keeps it. On a
	/// change, the spotlight holder's chants are muted and "resume highlighted singing" is queued
	/// 1.3 s later to restore them.
	/// </summary>
	private static void scoringRulesCountingUp(int _scoringID)
	{
		if (BattleScene.m_leadingPlayerID == -1)
		{
			BattleScene.setCrownToPlayerID(_scoringID);
			BattleScene.m_leadingPlayerID = _scoringID;
		}
		else if (BattleScene.m_players[_scoringID].getPoints() > BattleScene.m_players[BattleScene.m_leadingPlayerID].getPoints())
		{
			if (BattleScene.m_highlightedPlayer != -1 && BattleScene.m_highlightedPlayer < 4)
			{
				AudioManager.setVolume(AudioManager.chantChannels[BattleScene.m_highlightedPlayer], 0f);
				AudioManager.setVolume(AudioManager.chantChannelsHigh[BattleScene.m_highlightedPlayer], 0f);
				AudioManager.setVolume(AudioManager.chantChannelsLow[BattleScene.m_highlightedPlayer], 0f);
				EventManager.dispatchDelayedEvent(TLEventType.Scene, "resume highlighted singing", BattleScene.m_highlightedPlayer, -1f, Vector3.zero, 1.3f);
			}
			BattleScene.setCrownToPlayerID(_scoringID);
			BattleScene.m_leadingPlayerID = _scoringID;
		}
	}

	/// <summary>
	/// Adds _points, which may be negative, to the character and refreshes its label. Positive
	/// awards also queue a score note. It then applies the mode's crown rules and afterwards the
	/// helmet rules, which read the crown. Ids of 4 and above return at once.
	/// </summary>
	public static void awardPoints(int _points, int _scoringID)
	{
		if (_scoringID >= 4)
		{
			return;
		}
		ICharacter character = BattleScene.m_players[_scoringID];
		character.awardPoints(_points);
		BattleScene.showScore(_scoringID);
		if (_points > 0)
		{
			BattleScene.awardScoreNote(_scoringID);
		}
		switch (BattleScene.m_currentMode)
		{
		case Modes.RoyalRumble:
			BattleScene.scoringRulesCountingUpAndDown(_scoringID);
			break;
		case Modes.LastManStanding:
			BattleScene.scoringRulesCountingDown(_scoringID);
			break;
		default:
			BattleScene.scoringRulesCountingUp(_scoringID);
			break;
		}
		BattleScene.updateHelmetStateForTenors();
	}

	
	/// <summary>
	/// Only tenor characters get helmets. LastManStanding re-checks them on every award; other
	/// modes only in round 3.
	/// </summary>
	public static void updateHelmetStateForTenors()
	{
		if (BattleScene.m_currentMode == Modes.LastManStanding)
		{
			for (int i = 0; i < BattleScene.m_activePlayers.Count; i++)
			{
				int playerId = (int)BattleScene.m_activePlayers[i];
				if (BattleScene.m_players[playerId].getCharacterType() == CharacterType.TENOR)
				{
					BattleScene.checkHelmetLastMan(playerId);
				}
			}
		}
		else if (BattleScene.m_roundNumber == 3)
		{
			for (int j = 0; j < BattleScene.m_activePlayers.Count; j++)
			{
				int playerId = (int)BattleScene.m_activePlayers[j];
				if (BattleScene.m_players[playerId].getCharacterType() == CharacterType.TENOR)
				{
					BattleScene.checkHelmet(playerId);
				}
			}
		}
	}
	
	
	/// <summary>
	/// A tenor gets a helmet when its score is positive and not above any other active player with
	/// positive points, unless it holds the crown. Example: with active scores 2000 for this tenor,
	/// then 3000 and 0, the tenor gets a helmet; with 2000 and 1000 it does not.
	/// </summary>
	public static void checkHelmetLastMan(int id)
	{
		int points = BattleScene.m_players[id].getPoints();
		for (int i = 0; i < BattleScene.m_activePlayers.Count; i++)
		{
			if (points <= 0 || (points > BattleScene.m_players[(int)BattleScene.m_activePlayers[i]].getPoints() && BattleScene.m_players[(int)BattleScene.m_activePlayers[i]].getPoints() > 0))
			{
				BattleScene.m_players[id].setHelmet(false);
				return;
			}
		}
		if (BattleScene.m_players[id].getCrown())
		{
			BattleScene.m_players[id].setHelmet(false);
		}
		else
		{
			BattleScene.m_players[id].setHelmet(true);
		}
	}
	
	/// <summary>
	/// Round 3 rule for the other modes: a tenor gets a helmet when its points are not above any
	/// active player's, meaning it has or shares the lowest score, and it has no crown. Example:
	/// 500 against 500 and 900 gives a helmet.
	/// </summary>
	public static void checkHelmet(int id)
	{
		int points = BattleScene.m_players[id].getPoints();
		for (int i = 0; i < BattleScene.m_activePlayers.Count; i++)
		{
			if (points > BattleScene.m_players[(int)BattleScene.m_activePlayers[i]].getPoints())
			{
				BattleScene.m_players[id].setHelmet(false);
				return;
			}
		}
		if (BattleScene.m_players[id].getCrown())
		{
			BattleScene.m_players[id].setHelmet(false);
		}
		else
		{
			BattleScene.m_players[id].setHelmet(true);
		}
	}

	/// <summary>
	/// Formats points as minutes and seconds, reading 1000 points as one second after rounding:
	/// 83,400 becomes 83 s and "1:23", 65,000 becomes "1:05". Seconds below 10 get a leading zero.
	/// </summary>
	public static string pointsToLabel(int _points)
	{
		float totalSeconds = Mathf.Round((float)_points * 0.001f);
		float minutes = Mathf.Floor(totalSeconds / 60f);
		float remainingSeconds = totalSeconds - minutes * 60f;
		string label = string.Empty;
		if (remainingSeconds < 10f)
		{
			label = string.Concat(new string[]
			{
				minutes.ToString(),
				":0",
				remainingSeconds.ToString()
			});
		}
		else
		{
			label = string.Concat(new string[]
			{
				minutes.ToString(),
				":",
				remainingSeconds.ToString()
			});
		}
		return label;
	}

	public static void resetScene()
	{
		BattleScene.resetScene(true);
	}

	/// <summary>
	/// Resets round counters, flags, leader, highlight and the pending score note for a new game.
	/// Passing false keeps m_activePlayers and m_aiPlayers. If the default twist is on, its stage
	/// and round are set up again.
	/// </summary>
	public static void resetScene(bool _resetPlayers)
	{
		if (Debug.isDebugBuild)
		{
			BattleScene.m_roundLength = BattleParams.ROUND_LENGTH_WITH_DEBUG;
			BattleScene.m_roundNumber = BattleParams.ROUND_START_NUMBER_WITH_DEBUG;
		}
		else
		{
			BattleScene.m_roundLength = BattleParams.ROUND_LENGTH;
			BattleScene.m_roundNumber = BattleParams.ROUND_START;
		}
		BattleScene.m_currentRoundTime = 0;
		BattleScene.m_powerupsActive = false;
		BattleScene.m_eventsActive = false;
		BattleScene.m_paused = false;
		BattleScene.m_leadingPlayerID = -1;
		BattleScene.m_highlightedPlayer = -1;
		BattleScene.m_scoreNotePlayer = -1;
		if (_resetPlayers)
		{
			BattleScene.m_activePlayers = new ArrayList();
			BattleScene.m_aiPlayers = new ArrayList();
		}
		if (BattleScene.m_activeTwists[0])
		{
			BattleScene.m_twists[0].setupStage(true);
			BattleScene.m_twists[0].setupRound(true, 3);
		}
	}

	/// <summary>
	/// Tweens the stage from its current scale to BattleParams.CURRENT_SCALE over one second. The
	/// target is read here, so CURRENT_SCALE must already hold the new size, which
	/// defaultStageScaling computes.
	/// </summary>
	public static void resetStage()
	{
		float scale = BattleScene.m_gameEE.m_entities[BattleScene.m_stage.entityId].visualData.scale;
		BattleScene.m_gameEE.addEntityTween(BattleScene.m_stage.entityId, TweenProperty.scale, TweenStyle.in_out_cubic, new Vector3(scale, scale, scale), new Vector3(BattleParams.CURRENT_SCALE, BattleParams.CURRENT_SCALE, BattleParams.CURRENT_SCALE), 1f, 0f);
		if (!BattleParams.LOW_END)
		{
			BattleScene.m_gameEE.setEntityVisualScale(BattleScene.m_rays.entityId, 1.35f);
		}
	}

	/// <summary>
	/// Places ids 0 to 3 at the four corners, 2.2 from each axis, and any other id at the centre,
	/// then resets the character and shows it facing the centre. The yaw is -atan2(z, x) in degrees
	/// minus 90: player 0 at (-2.2, 0, 2.2) gives -135 - 90 = -225.
	/// </summary>
	public static void resetPlayer(int playerId)
	{
		float initialRadius = 2.2f;
		Vector3 startPosition = Vector3.zero;
		if (playerId == 0)
		{
			startPosition = new Vector3(-initialRadius, 0f, initialRadius);
		}
		else if (playerId == 1)
		{
			startPosition = new Vector3(initialRadius, 0f, initialRadius);
		}
		else if (playerId == 2)
		{
			startPosition = new Vector3(-initialRadius, 0f, -initialRadius);
		}
		else if (playerId == 3)
		{
			startPosition = new Vector3(initialRadius, 0f, -initialRadius);
		}
		else
		{
			startPosition = new Vector3(0f, 0f, 0f);
		}
		BattleScene.m_players[playerId].reset();
		Vector3 euler = Vector3.zero;
		euler.y = -Mathf.Atan2(startPosition.z, startPosition.x) * 57.29578f - 90f;
		BattleScene.m_players[playerId].show(startPosition, euler.y);
	}
	
	/// <summary>
	/// Rejects the candidate if any non-null character, shown or hidden, lies closer than
	/// minimumDistance; comparing squared lengths avoids a square root.
	/// </summary>
	private static bool isFarEnoughFromOtherPlayers( Vector3 candidatePosition, float minimumDistance )
	{
		for( int i = 0; i < BattleScene.m_players.Length; i++ )
		{
			if( BattleScene.m_players[i] == null )
				continue;
			
			Vector3 playerPosition = BattleScene.m_players[i].getPosition();
			if( (candidatePosition - playerPosition).sqrMagnitude < minimumDistance * minimumDistance )
			{
				return false;
			}
		}
		return true;
	}
	
	/// <summary>
	/// Picks random points in the square from -3 to 3 on x and z until one is far enough from the
	/// characters, at least 2.5 from the spotlight's client position, and in phantom mode clear of
	/// the next phantom spot. Player spacing relaxes by 0.05 per try: 2.45 on the first, 2.0 on the
	/// tenth, 0.01 from the fiftieth on. The spotlight distance stays at 2.5.
	/// </summary>
	public static void spawnPlayer(int _playerId, bool _frozen)
	{
		bool isCandidatePositionGood = false;
		Vector3 candidatePosition = Vector3.zero;
		// Fetched once, so every try is tested against the same phantom spot.
		Vector3 phantomSpotCandidatePosition = BattleScene.m_mainSpotlight.getNextPhantomCatchableSpotLocation();
		
		int tryCounter = 0;
		while( !isCandidatePositionGood )
		{
			tryCounter++;
			
			isCandidatePositionGood = true;
			
			candidatePosition = new Vector3(UnityEngine.Random.Range(-3f, 3f), 0f, UnityEngine.Random.Range(-3f, 3f));
			
			float minimumFarness = Mathf.Clamp( 2.5f - tryCounter * 0.05f, 0.01f, 2.5f );
			
			if( isFarEnoughFromOtherPlayers(candidatePosition, minimumFarness) == false )
			{
				isCandidatePositionGood = false;
			}
			else if( (candidatePosition - m_mainSpotlight.m_networkObject.clientState.position).sqrMagnitude < 2.5f * 2.5f )
			{
				//Too near the spot.
				isCandidatePositionGood = false;
			}
			else if( isPhantomMode() && BattleScene.m_mainSpotlight.isPositionFarEnoughFromNextPhantomSpot(candidatePosition, phantomSpotCandidatePosition) == false )
			{
				isCandidatePositionGood = false;
			}
		}
		
		spawnPlayer(_playerId, candidatePosition, _frozen);
	}

	/// <summary>
	/// Shows the player at _position facing the centre, using the same yaw rule as resetPlayer,
	/// with a puff 1.25 above the floor and the puff sound. Frozen players are put in the standing
	/// pose instead of being unfrozen.
	/// </summary>
	public static void spawnPlayer(int id, Vector3 _position, bool _frozen)
	{
		Vector3 euler = Vector3.zero;
		euler.y = -Mathf.Atan2(_position.z, _position.x) * 57.29578f - 90f;
		new ParticleBurst(m_gameEE, m_puffEffectPrefab, _position + Vector3.up * 1.25f, 0.9f);
		AudioManager.playEffect(m_sound_tenor_puff, 1f);
		m_players[id].show(_position, euler.y);
		if (_frozen)
		{
			m_players[id].perform(AnimationType.STANDING);
		}
		else
		{
			m_players[id].unfreeze();
		}
		m_players[id].enlight(1f);
	}

	/// <summary>
	/// Lights the stage, the rays when present and the shown players' lighting, then fades those
	/// players fully in.
	/// </summary>
	public static void lightsOn()
	{
		m_stage.enlight();
		if (!BattleParams.LOW_END)
		{
			m_rays.enlight(1f, BattleParams.AUDIENCE_BRIGHTNESS);
		}
		enlightPlayers(0f);
		fadePlayers(1f);
	}

	/// <summary>
	/// Hides the stage and rays at once, fades shown players out and hides the spotlight.
	/// </summary>
	public static void lightsOff()
	{
		m_stage.hide(0f);
		if (!BattleParams.LOW_END)
		{
			m_rays.hide(0f);
		}
		fadePlayers(0f);
		m_mainSpotlight.hide();
	}

	/// <summary>
	/// Removes crowns and helmets from every existing character without changing m_leadingPlayerID.
	/// </summary>
	public static void hidePlayerHats()
	{
		for (int i = 0; i < BattleScene.m_players.Length; i++)
		{
			if (BattleScene.m_players[i] != null)
			{
				BattleScene.m_players[i].setCrown(false, false);
				BattleScene.m_players[i].setHelmet(false);
			}
		}
	}

	/// <summary>
	/// Covers only players in m_activePlayers: non-human players get their AI controller, humans
	/// their touch controller. disableControllers mirrors this.
	/// </summary>
	public static void enableControllers()
	{
		for (int i = 0; i < BattleScene.m_activePlayers.Count; i++)
		{
			int playerId = (int)BattleScene.m_activePlayers[i];
			if (!BattleScene.m_players[playerId].isHuman())
			{
				BattleScene.m_players[playerId].getController().activateAI();
			}
			else
			{
				BattleScene.m_players[playerId].getController().activate();
			}
		}
	}

	public static void fadePlayer(int id, float t)
	{
		BattleScene.m_players[id].fade(t);
	}

	/// <summary>
	/// Only characters that are currently shown are faded; enlightPlayers follows the same rule.
	/// </summary>
	public static void fadePlayers(float t)
	{
		for (int i = 0; i < BattleScene.m_players.Length; i++)
		{
			if (BattleScene.m_players[i] != null && BattleScene.m_players[i].isShown())
			{
				BattleScene.fadePlayer(i, t);
			}
		}
	}

	public static void enlightPlayer(int _playerId, float t)
	{
		BattleScene.m_players[_playerId].enlight(t);
	}

	public static void enlightPlayers(float t)
	{
		for (int i = 0; i < BattleScene.m_players.Length; i++)
		{
			if (BattleScene.m_players[i] != null && BattleScene.m_players[i].isShown())
			{
				BattleScene.enlightPlayer(i, t);
			}
		}
	}

	public static void hideCharacters()
	{
		for (int i = 0; i < BattleScene.m_players.Length; i++)
		{
			if (BattleScene.m_players[i] != null)
			{
				BattleScene.hideCharacter(i);
			}
		}
	}

	/// <summary>
	/// Crown and helmet are cleared before the character itself is hidden.
	/// </summary>
	public static void hideCharacter(int _playerId)
	{
		BattleScene.m_players[_playerId].setCrown(false, false);
		BattleScene.m_players[_playerId].setHelmet(false);
		BattleScene.m_players[_playerId].hide();
	}

	public static void unfreezeCharacters()
	{
		for (int i = 0; i < BattleScene.m_players.Length; i++)
		{
			if (BattleScene.m_players[i] != null)
			{
				BattleScene.m_players[i].unfreeze();
			}
		}
	}

	public static void stopPlayers()
	{
		for (int i = 0; i < BattleScene.m_players.Length; i++)
		{
			if (BattleScene.m_players[i] != null)
			{
				BattleScene.m_players[i].perform(AnimationType.STANDING);
			}
		}
	}

	public static void freezePlayers()
	{
		for (int i = 0; i < BattleScene.m_players.Length; i++)
		{
			if (BattleScene.m_players[i] != null)
			{
				BattleScene.m_players[i].freeze();
			}
		}
	}

	/// <summary>
	/// Unlike enableControllers, this turns the AI on for every character slot, active or not.
	/// </summary>
	public static void activateAI()
	{
		for (int i = 0; i < BattleScene.m_players.Length; i++)
		{
			if (BattleScene.m_players[i] != null)
			{
				BattleScene.m_players[i].getController().activateAI();
			}
		}
	}

	public static void deactivateAI()
	{
		for (int i = 0; i < BattleScene.m_players.Length; i++)
		{
			if (BattleScene.m_players[i] != null)
			{
				BattleScene.m_players[i].getController().deactivateAI();
			}
		}
	}

	public static void deactivatePlayers()
	{
		for (int i = 0; i < BattleScene.m_players.Length; i++)
		{
			if (BattleScene.m_players[i] != null)
			{
				BattleScene.m_players[i].getController().deactivate();
			}
		}
	}

	/// <summary>
	/// Corner 0 faces 135 degrees, 1 faces 45, 2 faces -135 and any other value -45.
	/// </summary>
	public static void spawnSpotlight(Vector3 spotLoc, int corner)
	{
		float angle = 0f;
		switch (corner)
		{
		case 0:
			angle = 135f;
			break;
		case 1:
			angle = 45f;
			break;
		case 2:
			angle = -135f;
			break;
		default:
			angle = -45f;
			break;
		}
		BattleScene.m_mainSpotlight.spawn(spotLoc, angle);
		BattleScene.m_mainSpotlight.show();
	}

	public static void spawnSpotlight(Vector3 spotLoc)
	{
		// Integer Random.Range gives a whole-degree angle from -180 to 179.
		BattleScene.m_mainSpotlight.spawn(spotLoc, (float)UnityEngine.Random.Range(-180, 180));
		BattleScene.m_mainSpotlight.show();
	}

	public static void disableControllers()
	{
		for (int i = 0; i < BattleScene.m_activePlayers.Count; i++)
		{
			int playerId = (int)BattleScene.m_activePlayers[i];
			if (!BattleScene.m_players[playerId].isHuman())
			{
				BattleScene.m_players[playerId].getController().deactivateAI();
			}
			else
			{
				BattleScene.m_players[playerId].getController().deactivate();
			}
		}
	}

	/// <summary>
	/// Per-frame logic tick in a fixed order: entities, camera, menu logic while in menu mode,
	/// physics, then the floor clamp and the chant fade.
	/// </summary>
	public void updateLogic()
	{
		BattleScene.m_gameEE.update();
		BattleScene.m_cameraLogic.update();
		BattleScene.menuSceneHandler(2);
		FEntityPhysics.tickPhysics(BattleScene.m_gameEE, SortAxis.x, BattleParams.TIMESCALE);
		for (int i = 0; i < BattleScene.m_gameEE.m_aliveCount; i++)
		{
			int entityId = BattleScene.m_gameEE.m_aliveList[i];
			// Entities with simple physics inside the stage radius are held at y = 0 with no
			// vertical speed; beyond it gravity keeps acting, so they fall off the stage.
			if (BattleScene.m_gameEE.m_entities[entityId].hasSimplePhysicsData && BattleScene.m_gameEE.m_entities[entityId].position.sqrMagnitude < BattleParams.STAGE_RADIUS * BattleParams.STAGE_RADIUS)
			{
				BattleScene.m_gameEE.m_entities[entityId].simplePhysicsData.velocity.y = 0f;
				BattleScene.m_gameEE.m_entities[entityId].position.y = 0f;
			}
		}
		BattleScene.updateChantFades();
	}

	/// <summary>
	/// Spawns a floating note above a player and sends it off-screen toward that player's corner.
	/// Nothing happens for -1 or outside an InGame state.
	/// </summary>
	public static void addNote(int _playerId, bool _scoreNote)
	{
		if (_playerId == -1 || !BattleScene.isInGame())
		{
			return;
		}
		Vector3 startPosition;
		// A point 2 above the player is projected to the screen and shifted so the screen centre
		// becomes the origin. Screens wider than 1024 divide the world position by
		// screenScaleFactor first.
		if (Screen.width > 1024)
		{
			startPosition = Camera.main.WorldToScreenPoint(BattleScene.m_players[_playerId].getPosition() / PmDeviceInfo.screenScaleFactor + new Vector3(0f, 2f, 0f)) - new Vector3((float)Screen.width * 0.5f, (float)Screen.height * 0.5f, 0f);
		}
		else
		{
			startPosition = Camera.main.WorldToScreenPoint(BattleScene.m_players[_playerId].getPosition() + new Vector3(0f, 2f, 0f)) - new Vector3((float)Screen.width * 0.5f, (float)Screen.height * 0.5f, 0f);
		}
		Vector3 newPosition = new Vector3(0f, 0f, 3f);
		Color noteColor = Color.white;
		float noteRotation = 0f;
		// Each player id has a target 50 past the scaled screen corner, a colour and a rotation.
		// Ids outside 0 to 3 keep the centre target (0, 0, 3) and white.
		if (_playerId == 0)
		{
			newPosition.x = -PmDeviceInfo.screenWidthUIScaled * 0.5f - 50f;
			newPosition.y = PmDeviceInfo.screenHeightUIScaled * 0.5f + 50f;
			startPosition.x += 0f;
			startPosition.y += 0f;
			noteColor = new Color(0.75f, 0f, 0f, BattleScene.m_noteAlpha);
			noteRotation = 225f;
		}
		else if (_playerId == 1)
		{
			newPosition.x = PmDeviceInfo.screenWidthUIScaled * 0.5f + 50f;
			newPosition.y = PmDeviceInfo.screenHeightUIScaled * 0.5f + 50f;
			startPosition.x += 0f;
			startPosition.y += 0f;
			noteColor = new Color(0f, 0.3f, 1f, BattleScene.m_noteAlpha);
			noteRotation = 135f;
		}
		else if (_playerId == 2)
		{
			newPosition.x = -PmDeviceInfo.screenWidthUIScaled * 0.5f - 50f;
			newPosition.y = -PmDeviceInfo.screenHeightUIScaled * 0.5f - 50f;
			startPosition.x += 0f;
			startPosition.y += 0f;
			noteColor = new Color(1f, 0.5f, 0f, BattleScene.m_noteAlpha);
			noteRotation = 315f;
		}
		else if (_playerId == 3)
		{
			newPosition.x = PmDeviceInfo.screenWidthUIScaled * 0.5f + 50f;
			newPosition.y = -PmDeviceInfo.screenHeightUIScaled * 0.5f - 50f;
			startPosition.x += 0f;
			startPosition.y += 0f;
			noteColor = new Color(0f, 0.9f, 0.1f, BattleScene.m_noteAlpha);
			noteRotation = 45f;
		}
		// Integer Range(0, 5) picks one of the first five note frames.
		int noteSpriteId = BattleScene.p_uiSE2.addSprite(startPosition, Frames.getFrame(Frames.m_notes[UnityEngine.Random.Range(0, 5)]));
		Vector3 startColor = new Vector3(noteColor.r, noteColor.g, noteColor.b);
		// Escalation advances at most one step per note. State 0 sets the default size; state 1
		// moves to size step 1 once NOTE_INCREASE_TIME_STEP_1 has passed since the highlight
		// change; state 2 moves to step 2 after NOTE_INCREASE_TIME_STEP_2; state 3 keeps the last
		// size.
		if (BattleScene.m_gameTime > BattleScene.m_lastHighlightChange + BattleParams.NOTE_INCREASE_TIME_STEP_2 && BattleScene.m_noteState == 2)
		{
			BattleScene.m_noteSize = BattleParams.NOTE_SIZE_STEP_2;
			BattleScene.m_noteState = 3;
		}
		else if (BattleScene.m_gameTime > BattleScene.m_lastHighlightChange + BattleParams.NOTE_INCREASE_TIME_STEP_1 && BattleScene.m_noteState == 1)
		{
			BattleScene.m_noteSize = BattleParams.NOTE_SIZE_STEP_1;
			BattleScene.m_noteState = 2;
		}
		else if (BattleScene.m_noteState == 0)
		{
			BattleScene.m_noteSize = BattleParams.NOTE_SIZE_DEFAULT;
			BattleScene.m_noteState = 1;
		}
		// Regular notes use the escalated size and the player colour, travel for 3 s with an
		// endless mirrored 25-unit side sway, and a delayed event removes them at the same 3 s.
		if (!_scoreNote)
		{
			BattleScene.p_uiSE2.setSpriteScale(noteSpriteId, BattleScene.m_noteSize);
			BattleScene.p_uiSE2.setSpriteColor(noteSpriteId, noteColor, true);
			BattleScene.p_uiSE2.setSpriteRotation(noteSpriteId, new Vector3(0f, 0f, noteRotation));
			BattleScene.p_uiSE2.addTweenToSprite(noteSpriteId, TweenProperty.position, TweenStyle.linear, startPosition, newPosition, 3f, 0f);
			int tween = BattleScene.p_uiSE2.addTweenToSprite(noteSpriteId, TweenProperty.additivePosition, TweenStyle.in_out_quad, Vector3.left * 25f, Vector3.right * 25f, 1f, 0f);
			BattleScene.p_uiSE2.m_tweener.setTweenMirror(tween);
			BattleScene.p_uiSE2.m_tweener.setTweenRepeatTimes(tween, -1);
			EventManager.dispatchDelayedEvent(TLEventType.Effect, "remove game sprite", noteSpriteId, -1f, Vector3.zero, 3f);
		}
		else
		{
			// Score notes pop in through a scale tween after 0.15 s, flash to white and back over
			// 0.3 s, travel for 2 s and are removed at 2 s. Their size comes from the tween, not
			// from m_noteSize.
			if (BattleScene.isPhantomMode())
			{
				BattleScene.p_uiSE2.addTweenToSprite(noteSpriteId, TweenProperty.scale, TweenStyle.out_quad, Vector3.one * 3f, Vector3.one * 1.8f, 0.3f, 0.15f);
			}
			else
			{
				BattleScene.p_uiSE2.addTweenToSprite(noteSpriteId, TweenProperty.scale, TweenStyle.out_quad, Vector3.one * 1.8f, Vector3.one * BattleParams.NOTE_SCORE_SIZE, 0.3f, 0.15f);
			}
			BattleScene.p_uiSE2.addTweenToSprite(noteSpriteId, TweenProperty.rgb, TweenStyle.linear, startColor, Vector3.one, 0.15f, 0f);
			BattleScene.p_uiSE2.addTweenToSprite(noteSpriteId, TweenProperty.rgb, TweenStyle.linear, Vector3.one, startColor, 0.15f, 0.15f);
			BattleScene.p_uiSE2.setSpriteRotation(noteSpriteId, new Vector3(0f, 0f, noteRotation));
			BattleScene.p_uiSE2.addTweenToSprite(noteSpriteId, TweenProperty.position, TweenStyle.linear, startPosition, newPosition, 2f, 0f);
			int tween2 = BattleScene.p_uiSE2.addTweenToSprite(noteSpriteId, TweenProperty.additivePosition, TweenStyle.in_out_quad, Vector3.left * 25f, Vector3.right * 25f, 1f, 0f);
			BattleScene.p_uiSE2.m_tweener.setTweenMirror(tween2);
			BattleScene.p_uiSE2.m_tweener.setTweenRepeatTimes(tween2, -1);
			EventManager.dispatchDelayedEvent(TLEventType.Effect, "remove game sprite", noteSpriteId, -1f, Vector3.zero, 2f);
		}
	}

	/// <summary>
	/// Per-frame visual tick: scene state machine, menu visuals, UI entities and fonts, then notes.
	/// No notes are drawn while m_notesDisabled is set or the lady holds the highlight.
	/// </summary>
	public void updateVisuals()
	{
		m_stateMachine.update();
		BattleScene.menuSceneHandler(3);
		m_uiEE.update();
		m_fontEngine_Score.update();
		m_fontEngine_Basic.update();
		m_fontEngine_Stylish.update();
		if (!BattleScene.m_notesDisabled && BattleScene.m_highlightedPlayer != FatLadyLogic.LADY_FAKE_PLAYER_ID)
		{
			if (BattleScene.m_gameTime > BattleScene.m_nextNote)
			{
				// On low-end devices and in phantom mode no regular note is drawn, but m_nextNote
				// still advances.
				if (!BattleParams.LOW_END)
				{
					Modes currentMode = BattleScene.m_currentMode;
					if (currentMode != Modes.Phantom)
					{
						BattleScene.addNote(BattleScene.m_highlightedPlayer, false);
					}
				}
				BattleScene.m_nextNote = BattleScene.m_gameTime + BattleScene.m_noteInterval;
			}
			// A pending score note is drawn once and cleared; phantom mode draws none.
			if (BattleScene.m_scoreNotePlayer != -1 && BattleScene.m_scoreNotePlayer != FatLadyLogic.LADY_FAKE_PLAYER_ID && !BattleScene.isPhantomMode())
			{
				BattleScene.addNote(BattleScene.m_scoreNotePlayer, true);
				BattleScene.m_scoreNotePlayer = -1;
			}
		}
	}

	public void destroy()
	{
		// The menu leaves the scene with no current state.
		if (m_stateMachine.getCurrentState() != null)
		{
			m_stateMachine.getCurrentState().exit();
		}
		BattleScene.shockwave.destroy();
		BattleScene.eventObserver.destroy();
	}

	/// <summary>
	/// Returns a value between _start and _end by m_gameTime. Example: start 0, end 10, start time
	/// 5, duration 2, at time 6 gives progress 0.5 and the value 5. Before _startTime, after the
	/// duration, or with a zero duration it returns _end.
	/// </summary>
	public float getLinearInterpolation(float _start, float _end, float _startTime, float _duration)
	{
		float range = _end - _start;
		float progress = (BattleScene.m_gameTime - _startTime) / _duration;
		if (progress >= 0f && progress <= 1f)
		{
			return _start + range * progress;
		}
		return _end;
	}

	/// <summary>
	/// Mode 1 enters the menu, 2 is the logic tick and 3 the visual tick while m_menuMode is set;
	/// other values do nothing.
	/// </summary>
	public static void menuSceneHandler(int i)
	{
		switch (i)
		{
		case 1:
			// Stops and resets every controller, clears the game including player rosters, and
			// resets the stage scale. It then stops both music channels and loads the menu, giving
			// it one logic and one visual update before the scene state machine is emptied.
			BattleScene.deactivateAI();
			BattleScene.disableControllers();
			BattleScene.doForAllPlayers(new BattleScene.PlayerMethod(BattleScene.resetControllerWithoutTweens));
			BattleScene.resetScene();
			BattleScene.resetStage();
			AudioManager.stop("music1");
			AudioManager.stop("music2");
			BattleScene.m_menuMode = true;
			BattleScene.m_menuScene.updateLogic();
			BattleScene.m_menuScene.load();
			BattleScene.m_menuScene.updateVisuals();
			EventManager.dispatchEvent(TLEventType.Scene, "instantHideFaceCredits");
			BattleScene.m_stateMachine.changeState(null);
			LocalAchievements.authenticate();
			ValvorioBatch.initialize();
			break;
		case 2:
			if (BattleScene.m_menuMode)
			{
				BattleScene.m_menuScene.updateLogic();
			}
			break;
		case 3:
			if (BattleScene.m_menuMode)
			{
				BattleScene.m_menuScene.updateVisuals();
				// While in the menu, characters and touch controllers are hidden again on every
				// visual tick.
				BattleScene.hideCharacters();
				for (int j = 0; j < BattleScene.m_players.Length; j++)
				{
					if (BattleScene.m_players[j] != null)
					{
						TouchControllerLogic touchControllerLogic = BattleScene.m_players[j].getController() as TouchControllerLogic;
						if (touchControllerLogic != null)
						{
							(BattleScene.m_players[j].getController() as TouchControllerLogic).showController(ControllerType.NONE, false);
						}
					}
				}
			}
			break;
		}
	}

	public static void hideControllers()
	{
		for (int i = 0; i < BattleScene.m_players.Length; i++)
		{
			ICharacter character = BattleScene.m_players[i];
			if (character != null)
			{
				TouchControllerLogic touchControllerLogic = character.getController() as TouchControllerLogic;
				if (touchControllerLogic != null)
				{
					touchControllerLogic.hideController();
				}
			}
		}
	}

	/// <summary>
	/// Same texture swap as "to setup": dark texture on the stage entity, light texture on the
	/// spotlight entity.
	/// </summary>
	public static void changeStage()
	{
		BattleScene.m_gameEE.m_entities[BattleScene.m_stage.entityId].visualData.gameObject.renderer.material.mainTexture = BattleScene.getStage(true);
		BattleScene.m_gameEE.m_entities[BattleScene.m_mainSpotlight.entityId].visualData.gameObject.renderer.material.mainTexture = BattleScene.getStage(false);
	}

	/// <summary>
	/// Phantom mode loops its music; other modes play it once.
	/// </summary>
	public static void playMusic()
	{
		if (BattleScene.m_currentMode == Modes.Phantom)
		{
			BattleScene.playMusic(true);
		}
		else
		{
			BattleScene.playMusic(false);
		}
	}

	/// <summary>
	/// Every mode plays on the "music1" channel, RoyalRumble and LastManStanding at 0.7 volume.
	/// With customMusic set nothing is started.
	/// </summary>
	public static void playMusic(bool _loop)
	{
		if( customMusic == false )
		{
			switch (BattleScene.m_currentMode)
			{
			case Modes.Original:
				AudioManager.play("music1", BattleScene.m_sound_music1, _loop, 1f);
				break;
			case Modes.Phantom:
				AudioManager.play("music1", BattleScene.m_sound_music4, _loop, 1f);
				break;
			case Modes.FatLady:
				AudioManager.play("music1", BattleScene.m_sound_music3, _loop, 1f);
				break;
			case Modes.RoyalRumble:
				AudioManager.play("music1", BattleScene.music_WilhelmTell, _loop, 0.7f);
				break;
			case Modes.LastManStanding:
				AudioManager.play("music1", BattleScene.music_LastManStanding, _loop, 0.7f);
				break;
			case Modes.Powerups:
				AudioManager.play("music1", BattleScene.m_sound_music1, _loop, 1f);
				break;
			default:
				AudioManager.play("music1", BattleScene.m_sound_music1, _loop, 1f);
				break;
			}
		}
	}

	

	public static void playSound()
	{
		BattleScene.playSound(false, false);
	}

	/// <summary>
	/// Plays the long or short outro on "music1", where the round music runs.
	/// </summary>
	public static void playSound(bool _loop, bool _long)
	{
		if (_long)
		{
			AudioManager.play("music1", BattleScene.m_sound_music1_outro_long, _loop, 1f);
		}
		else
		{
			AudioManager.play("music1", BattleScene.m_sound_music1_outro_short, _loop, 1f);
		}
	}

	/// <summary>
	/// The Penguin mutator overrides the mode and returns the icy pair; Original and any mode not
	/// listed use the original pair.
	/// </summary>
	public static Texture2D getStage(bool _isDark)
	{
		GameModeMutator currentMutator = MutatorManager.currentMutator;
		if (currentMutator != GameModeMutator.Penguin)
		{
			switch (BattleScene.m_currentMode)
			{
			case Modes.Phantom:
				if (_isDark)
				{
					return m_stage_phantom_dark;
				}
				return m_stage_phantom_light;
			case Modes.FatLady:
				if (_isDark)
				{
					return m_stage_fatlady_dark;
				}
				return m_stage_fatlady_light;
			case Modes.RoyalRumble:
				if (_isDark)
				{
					return BattleScene.stage_royalrumble_dark;
				}
				return BattleScene.stage_royalrumble_light;
			case Modes.LastManStanding:
				if (_isDark)
				{
					return BattleScene.stage_lastmanstanding_dark;
				}
				return BattleScene.stage_lastmanstanding_light;
			case Modes.Powerups:
				if (_isDark)
				{
					return BattleScene.stage_powerups_dark;
				}
				return BattleScene.stage_powerups_light;
			}
			if (_isDark)
			{
				return m_stage_original_dark;
			}
			return m_stage_original_light;
		}
		else
		{
			if (_isDark)
			{
				return BattleScene.stage_icy_dark;
			}
			return BattleScene.stage_icy_light;
		}
	}

	public static void playRandomPhantomShortLaugh()
	{
		// Integer Range(0, 3) returns 0, 1 or 2 with equal chance.
		int laughIndex = UnityEngine.Random.Range(0, 3);
		if (laughIndex == 0)
		{
			AudioManager.playEffect(BattleScene.m_sound_phantom_laugh_short1, 1f);
		}
		else if (laughIndex == 1)
		{
			AudioManager.playEffect(BattleScene.m_sound_phantom_laugh_short2, 1f);
		}
		else
		{
			AudioManager.playEffect(BattleScene.m_sound_phantom_laugh_short3, 1f);
		}
	}

	public static void playRandomPhantomLongLaugh()
	{
		// Integer Range(0, 4) returns 0 to 3 with equal chance, one per laugh.
		int laughIndex = UnityEngine.Random.Range(0, 4);
		if (laughIndex == 0)
		{
			AudioManager.playEffect(BattleScene.m_sound_laugh1, 1f);
		}
		else if (laughIndex == 1)
		{
			AudioManager.playEffect(BattleScene.m_sound_laugh2, 1f);
		}
		else if (laughIndex == 2)
		{
			AudioManager.playEffect(BattleScene.m_sound_laugh3, 1f);
		}
		else
		{
			AudioManager.playEffect(BattleScene.m_sound_laugh4, 1f);
		}
	}
	
	/// <summary>
	/// Starts the mode's music from the beginning and clears the chant pause position; skipped
	/// entirely when LOW_END_SOUND is set.
	/// </summary>
	public static void playMusicAtPlayStart()
	{
		if (BattleParams.LOW_END_SOUND)
		{
			return;
		}
		BattleScene.m_musicPauseTime = 0f;
		BattleScene.m_chantPauseTime = 0f;
		playMusic();
		AudioManager.m_music_channel_1.time = BattleScene.m_musicPauseTime;
	}

	/// <summary>
	/// Returns when there is no channel or clip. Saves the position for resumeMusic, resetting it
	/// to 0 if it lies past the clip end, and sets the volume back to 1.
	/// </summary>
	public static void pauseMusic()
	{
		if (AudioManager.m_music_channel_1 == null || AudioManager.m_music_channel_1.clip == null)
		{
			return;
		}
		AudioManager.m_music_channel_1.Pause();
		BattleScene.m_musicPauseTime = AudioManager.m_music_channel_1.time;
		if (BattleScene.m_musicPauseTime > AudioManager.m_music_channel_1.clip.length)
		{
			BattleScene.m_musicPauseTime = 0f;
		}
		AudioManager.m_music_channel_1.volume = 1f;
	}

	public static void resumeMusic()
	{
		BattleScene.playMusic();
		// The seek runs after playMusic, so it applies to the clip that playMusic has just
		// assigned.
		AudioManager.m_music_channel_1.time = BattleScene.m_musicPauseTime;
	}

	/// <summary>
	/// Shrinks the stage radius by 0.5 for each player below MAX_PLAYER_COUNT, counting fewer than
	/// two active players as two. With a maximum of 4, two or fewer players give ORIGINAL_RADIUS -
	/// 1 and three give ORIGINAL_RADIUS - 0.5. Scale follows the radius ratio, the spotlight
	/// texture offset is inversely proportional to that scale, and the camera limit is twice the
	/// radius.
	/// </summary>
	public static void defaultStageScaling()
	{
		BattleParams.STAGE_RADIUS = BattleParams.ORIGINAL_RADIUS - 0.5f * (BattleParams.MAX_PLAYER_COUNT - ((BattleScene.m_activePlayers.Count >= 2) ? BattleScene.m_activePlayers.Count : 2));
		BattleParams.CURRENT_SCALE = BattleParams.STAGE_RADIUS / BattleParams.ORIGINAL_RADIUS * BattleParams.ORIGINAL_SCALE;
		BattleParams.SPOTLIGHT_TEXTURE_OFFSET = 0.07425f / BattleParams.CURRENT_SCALE;
		
		m_cameraLogic.m_cameraMax = BattleParams.STAGE_RADIUS * 2f;
	}

	/// <summary>
	/// Same result as loadSavedOrDefaultBool for the AI key with a default of true, written
	/// straight into twist slot 2.
	/// </summary>
	public static void loadSavedOrDefaultAIOptionState()
	{
		if (!PmSaveInterface.keyExistsBool(SaveDataKeys.AI_ENABLED_STATE))
		{
			BattleScene.m_activeTwists[2] = true;
		}
		else
		{
			BattleScene.m_activeTwists[2] = PmSaveInterface.loadValueBool(SaveDataKeys.AI_ENABLED_STATE);
		}
	}

	/// <summary>
	/// Returns the saved bool, or _defaultIfNotSaved when the key has never been stored.
	/// </summary>
	public static bool loadSavedOrDefaultBool(string _dataKey, bool _defaultIfNotSaved)
	{
		if (!PmSaveInterface.keyExistsBool(_dataKey))
		{
			return _defaultIfNotSaved;
		}
		return PmSaveInterface.loadValueBool(_dataKey);
	}

	public static void flashAudience()
	{
		if (!BattleParams.LOW_END)
		{
			// Pulses the rays for 1.3 s; devices without rays skip it.
			BattleScene.m_rays.pulseWithDuration(1f, BattleParams.AUDIENCE_BRIGHTNESS, 1.3f);
		}
	}

	public static void playAudienceCheer()
	{
		// Pitch is drawn between 0.85 and 1.05, and the two join sounds are chosen with about even
		// odds.
		float pitch = 1f;
		pitch += UnityEngine.Random.Range(-0.15f, 0.05f);
		if (UnityEngine.Random.Range(-1f, 1f) < 0f)
		{
			AudioManager.playEffectWithPitch(BattleScene.m_sound_playerJoin1, pitch);
		}
		else
		{
			AudioManager.playEffectWithPitch(BattleScene.m_sound_playerJoin2, pitch);
		}
	}

	/// <summary>
	/// True when the scene is in a mode's InGame state and that state's own machine came from the
	/// same mode's Pause state, meaning play just resumed from pause.
	/// </summary>
	public static bool wasLastStatePause()
	{
		IState currentState = BattleScene.m_stateMachine.getCurrentState();
		if (currentState is GameMode.Original.InGame)
		{
			IState previousState = ((GameMode.Original.InGame)currentState).m_stateMachine.getPreviousState();
			if (previousState is GameMode.Original.Pause)
			{
				return true;
			}
		}
		else if (currentState is GameMode.FatLady.InGame)
		{
			IState previousState = ((GameMode.FatLady.InGame)currentState).m_stateMachine.getPreviousState();
			if (previousState is GameMode.FatLady.Pause)
			{
				return true;
			}
		}
		else if (currentState is GameMode.DeathMatch.InGame)
		{
			IState previousState = ((GameMode.DeathMatch.InGame)currentState).m_stateMachine.getPreviousState();
			if (previousState is GameMode.DeathMatch.Pause)
			{
				return true;
			}
		}
		else if (currentState is GameMode.LastMan.InGame)
		{
			IState previousState = ((GameMode.LastMan.InGame)currentState).m_stateMachine.getPreviousState();
			if (previousState is GameMode.LastMan.Pause)
			{
				return true;
			}
		}
		else if (currentState is GameMode.Powerups.InGame)
		{
			IState previousState = ((GameMode.Powerups.InGame)currentState).m_stateMachine.getPreviousState();
			if (previousState is GameMode.Powerups.Pause)
			{
				return true;
			}
		}
		return false;
	}
	
	public static bool isInGame()
	{
		IState currentState = BattleScene.m_stateMachine.getCurrentState();
		return currentState == BattleScene.multiModeGameState || currentState == BattleScene.fatLadyGameState || currentState == BattleScene.deathMatchGameState || currentState == BattleScene.lastManStandingGameState || currentState == BattleScene.powerupsModeState;
	}

	/// <summary>
	/// Original and Phantom share multiModeGameState.
	/// </summary>
	public static IState getBattleStateForMode()
	{
		switch (BattleScene.m_currentMode)
		{
		case Modes.FatLady:
			return BattleScene.fatLadyGameState;
		case Modes.RoyalRumble:
			return BattleScene.deathMatchGameState;
		case Modes.LastManStanding:
			return BattleScene.lastManStandingGameState;
		case Modes.Powerups:
			return BattleScene.powerupsModeState;
		default:
			return BattleScene.multiModeGameState;
		}
	}

	/// <summary>
	/// True for any state that is neither an InGame state nor setup, including the null state the
	/// menu leaves behind.
	/// </summary>
	public static bool isInMenu()
	{
		IState currentState = BattleScene.m_stateMachine.getCurrentState();
		return !BattleScene.isInGame() && currentState != BattleScene.m_setupState;
	}

	/// <summary>
	/// Returns the setup state while setup runs. Otherwise it tests the mode's InGame object
	/// against the Original and Powerups state types in order and returns the first match, or null.
	/// </summary>
	public static IState getCurrentSubStateForMode()
	{
		IState battleStateForMode = BattleScene.getBattleStateForMode();
		if (BattleScene.m_stateMachine.getCurrentState() == BattleScene.m_setupState)
		{
			return BattleScene.m_setupState;
		}
		if (battleStateForMode is GameMode.Original.Countdown)
		{
			return (GameMode.Original.Countdown)battleStateForMode;
		}
		if (battleStateForMode is GameMode.Original.GameEnd)
		{
			return (GameMode.Original.GameEnd)battleStateForMode;
		}
		if (battleStateForMode is GameMode.Original.InGame)
		{
			return (GameMode.Original.InGame)battleStateForMode;
		}
		if (battleStateForMode is GameMode.Original.Pause)
		{
			return (GameMode.Original.Pause)battleStateForMode;
		}
		if (battleStateForMode is GameMode.Original.Play)
		{
			return (GameMode.Original.Play)battleStateForMode;
		}
		if (battleStateForMode is GameMode.Original.RoundEnd)
		{
			return (GameMode.Original.RoundEnd)battleStateForMode;
		}
		if (battleStateForMode is GameMode.Powerups.Countdown)
		{
			return (GameMode.Powerups.Countdown)battleStateForMode;
		}
		if (battleStateForMode is GameMode.Powerups.GameEnd)
		{
			return (GameMode.Powerups.GameEnd)battleStateForMode;
		}
		if (battleStateForMode is GameMode.Powerups.InGame)
		{
			return (GameMode.Powerups.InGame)battleStateForMode;
		}
		if (battleStateForMode is GameMode.Powerups.Pause)
		{
			return (GameMode.Powerups.Pause)battleStateForMode;
		}
		if (battleStateForMode is GameMode.Powerups.Play)
		{
			return (GameMode.Powerups.Play)battleStateForMode;
		}
		if (battleStateForMode is GameMode.Powerups.RoundEnd)
		{
			return (GameMode.Powerups.RoundEnd)battleStateForMode;
		}
		return null;
	}

	/// <summary>
	/// Reads the ROUND_ON flag of the mode's parameter class, with Original covering Phantom and
	/// any mode not listed.
	/// </summary>
	public static bool isRoundOn()
	{
		switch (BattleScene.m_currentMode)
		{
		case Modes.FatLady:
			return GameMode.FatLady.Params.ROUND_ON;
		case Modes.RoyalRumble:
			return GameMode.DeathMatch.Params.ROUND_ON;
		case Modes.LastManStanding:
			return GameMode.LastMan.Params.ROUND_ON;
		case Modes.Powerups:
			return GameMode.Powerups.Params.ROUND_ON;
		default:
			return GameMode.Original.Params.ROUND_ON;
		}
	}

	/// <summary>
	/// Stops all twelve player chant channels and the lady's effect5 channel.
	/// </summary>
	public static void stopChants()
	{
		AudioManager.stop(AudioManager.chantChannels[0]);
		AudioManager.stop(AudioManager.chantChannels[1]);
		AudioManager.stop(AudioManager.chantChannels[2]);
		AudioManager.stop(AudioManager.chantChannels[3]);
		AudioManager.stop("effect5");
		AudioManager.stop(AudioManager.chantChannelsHigh[0]);
		AudioManager.stop(AudioManager.chantChannelsHigh[1]);
		AudioManager.stop(AudioManager.chantChannelsHigh[2]);
		AudioManager.stop(AudioManager.chantChannelsHigh[3]);
		AudioManager.stop(AudioManager.chantChannelsLow[0]);
		AudioManager.stop(AudioManager.chantChannelsLow[1]);
		AudioManager.stop(AudioManager.chantChannelsLow[2]);
		AudioManager.stop(AudioManager.chantChannelsLow[3]);
	}

	/// <summary>
	/// Starts every chant looping at volume 0 and clears any fade, so a highlight change only has
	/// to raise one channel's volume and all chants run in step. High and low variants start only
	/// in Powerups mode.
	/// </summary>
	public static void playMutedChants()
	{
		BattleScene.chantFadeState = AudioFadeStatus.NoFade;
		AudioManager.play(AudioManager.chantChannels[0], BattleScene.m_players[0].getChant(), true, 0f);
		AudioManager.play(AudioManager.chantChannels[1], BattleScene.m_players[1].getChant(), true, 0f);
		AudioManager.play(AudioManager.chantChannels[2], BattleScene.m_players[2].getChant(), true, 0f);
		AudioManager.play(AudioManager.chantChannels[3], BattleScene.m_players[3].getChant(), true, 0f);
		AudioManager.play("effect5", BattleScene.lady_sing_stage1, true, 0f);
		if (BattleScene.m_currentMode == Modes.Powerups)
		{
			AudioManager.play(AudioManager.chantChannelsHigh[0], BattleScene.m_players[0].getHighChant(), true, 0f);
			AudioManager.play(AudioManager.chantChannelsHigh[1], BattleScene.m_players[1].getHighChant(), true, 0f);
			AudioManager.play(AudioManager.chantChannelsHigh[2], BattleScene.m_players[2].getHighChant(), true, 0f);
			AudioManager.play(AudioManager.chantChannelsHigh[3], BattleScene.m_players[3].getHighChant(), true, 0f);
			AudioManager.play(AudioManager.chantChannelsLow[0], BattleScene.m_players[0].getLowChant(), true, 0f);
			AudioManager.play(AudioManager.chantChannelsLow[1], BattleScene.m_players[1].getLowChant(), true, 0f);
			AudioManager.play(AudioManager.chantChannelsLow[2], BattleScene.m_players[2].getLowChant(), true, 0f);
			AudioManager.play(AudioManager.chantChannelsLow[3], BattleScene.m_players[3].getLowChant(), true, 0f);
		}
	}

	/// <summary>
	/// Called once per updateLogic; does nothing while no fade is set up.
	/// </summary>
	private static void updateChantFades()
	{
		if (BattleScene.chantFadeState == AudioFadeStatus.FadeOut)
		{
			BattleScene.updateChantFadeOut();
		}
		else if (BattleScene.chantFadeState == AudioFadeStatus.FadeIn)
		{
			BattleScene.updateChantFadeIn();
		}
	}

	/// <summary>
	/// Names the channel that carries the holder's chant: the lady's channel, "effect" plus id + 1
	/// for a player (player 2 gives "effect3"), or plain "effect" when nobody is highlighted.
	/// </summary>
	public static string getActiveChantEffectChannel()
	{
		string channelName = "effect";
		if (BattleScene.m_highlightedPlayer == FatLadyLogic.LADY_FAKE_PLAYER_ID)
		{
			channelName = FatLadyLogic.chantEffectChannel;
		}
		else if (BattleScene.m_highlightedPlayer > -1)
		{
			channelName += (BattleScene.m_highlightedPlayer + 1).ToString();
		}
		return channelName;
	}

	/// <summary>
	/// Sets up a fade of the active chant channel from 1 to 0 by a fixed step per updateLogic call;
	/// at a target frame rate of 60 and 0.5 s the step is 1/30. fadeInActiveChant mirrors it from 0
	/// to 1.
	/// </summary>
	public static void fadeOutActiveChant(float _duration)
	{
		BattleScene.chantFadeState = AudioFadeStatus.FadeOut;
		BattleScene.fadingChannelName = BattleScene.getActiveChantEffectChannel();
		BattleScene.currentFadeVolume = 1f;
		BattleScene.fadeStep = 1f / ((float)Application.targetFrameRate * _duration);
		BattleScene.fadeEndTime = BattleScene.m_gameTime + _duration;
	}

	public static void fadeInActiveChant(float _duration)
	{
		BattleScene.chantFadeState = AudioFadeStatus.FadeIn;
		BattleScene.fadingChannelName = BattleScene.getActiveChantEffectChannel();
		BattleScene.currentFadeVolume = 0f;
		BattleScene.fadeStep = 1f / ((float)Application.targetFrameRate * _duration);
		BattleScene.fadeEndTime = BattleScene.m_gameTime + _duration;
	}

	/// <summary>
	/// The volume is clamped at 0 and written on every call; reaching the end time ends the fade
	/// and snaps to 0 even if the steps have not got there.
	/// </summary>
	private static void updateChantFadeOut()
	{
		BattleScene.currentFadeVolume -= BattleScene.fadeStep;
		if (BattleScene.currentFadeVolume < 0f)
		{
			BattleScene.currentFadeVolume = 0f;
		}
		if (BattleScene.m_gameTime >= BattleScene.fadeEndTime)
		{
			BattleScene.chantFadeState = AudioFadeStatus.NoFade;
			BattleScene.currentFadeVolume = 0f;
		}
		AudioManager.setVolume(BattleScene.fadingChannelName, BattleScene.currentFadeVolume);
	}

	/// <summary>
	/// Mirror of the fade-out: clamped at 1, snapped to 1 and ended once m_gameTime reaches the end
	/// time.
	/// </summary>
	private static void updateChantFadeIn()
	{
		BattleScene.currentFadeVolume += BattleScene.fadeStep;
		if (BattleScene.currentFadeVolume > 1f)
		{
			BattleScene.currentFadeVolume = 1f;
		}
		if (BattleScene.m_gameTime >= BattleScene.fadeEndTime)
		{
			BattleScene.chantFadeState = AudioFadeStatus.NoFade;
			BattleScene.currentFadeVolume = 1f;
		}
		AudioManager.setVolume(BattleScene.fadingChannelName, BattleScene.currentFadeVolume);
	}

	/// <summary>
	/// Restarts every chant channel at the saved pause position: full volume for the current
	/// holder's size variant, silent for the rest. "effect5" is the lady's chant.
	/// </summary>
	public static void resumeCurrentChant()
	{
		for (int i = 0; i < 4; i++)
		{
			if (BattleScene.m_highlightedPlayer == i)
			{
				CharacterLogic characterLogic = (CharacterLogic)BattleScene.m_players[i];
				if (characterLogic.sizeItemState == PowerItemState.Positive)
				{
					AudioManager.play(AudioManager.chantChannelsLow[i], BattleScene.m_players[i].getLowChant(), true, 1f);
				}
				else if (characterLogic.sizeItemState == PowerItemState.Negative)
				{
					AudioManager.play(AudioManager.chantChannelsHigh[i], BattleScene.m_players[i].getHighChant(), true, 1f);
				}
				else
				{
					AudioManager.play(AudioManager.chantChannels[i], BattleScene.m_players[i].getChant(), true, 1f);
				}
			}
			else
			{
				AudioManager.play(AudioManager.chantChannels[i], BattleScene.m_players[i].getChant(), true, 0f);
				AudioManager.play(AudioManager.chantChannelsHigh[i], BattleScene.m_players[i].getHighChant(), true, 0f);
				AudioManager.play(AudioManager.chantChannelsLow[i], BattleScene.m_players[i].getLowChant(), true, 0f);
			}
		}
		if (BattleScene.m_highlightedPlayer == FatLadyLogic.LADY_FAKE_PLAYER_ID)
		{
			AudioManager.play("effect5", BattleScene.lady_sing_stage1, true, 1f);
		}
		else
		{
			AudioManager.play("effect5", BattleScene.lady_sing_stage1, true, 0f);
		}
		// All chant channels are then moved to the saved chant position so every variant plays in
		// step.
		AudioManager.m_effect_channel_1.time = BattleScene.m_chantPauseTime;
		AudioManager.m_effect_channel_2.time = BattleScene.m_chantPauseTime;
		AudioManager.m_effect_channel_3.time = BattleScene.m_chantPauseTime;
		AudioManager.m_effect_channel_4.time = BattleScene.m_chantPauseTime;
		AudioManager.chantChannelsHigh[0].time = BattleScene.m_chantPauseTime;
		AudioManager.chantChannelsHigh[1].time = BattleScene.m_chantPauseTime;
		AudioManager.chantChannelsHigh[2].time = BattleScene.m_chantPauseTime;
		AudioManager.chantChannelsHigh[3].time = BattleScene.m_chantPauseTime;
		AudioManager.chantChannelsLow[0].time = BattleScene.m_chantPauseTime;
		AudioManager.chantChannelsLow[1].time = BattleScene.m_chantPauseTime;
		AudioManager.chantChannelsLow[2].time = BattleScene.m_chantPauseTime;
		AudioManager.chantChannelsLow[3].time = BattleScene.m_chantPauseTime;
	}

	/// <summary>
	/// Saves the current adjustment and sets it to 0.6; normalizeGameSpeed puts the saved value
	/// back, and does nothing if that value is 0.
	/// </summary>
	public static void slowDownGame()
	{
		BattleScene.timeScaleBeforeSlowDown = BattleParams.TIMESCALE_ADJUSTMENT_2;
		BattleParams.TIMESCALE_ADJUSTMENT_2 = 0.6f;
	}

	public static void normalizeGameSpeed()
	{
		if (BattleScene.timeScaleBeforeSlowDown == 0f)
		{
			return;
		}
		BattleParams.TIMESCALE_ADJUSTMENT_2 = BattleScene.timeScaleBeforeSlowDown;
	}
	
	public delegate void PlayerMethod(ICharacter _player);
	
	/// <summary>
	/// Calls _method on every slot below MAX_PLAYER_COUNT with no null check, so each of those
	/// slots must hold a character.
	/// </summary>
	public static void doForAllPlayers(BattleScene.PlayerMethod _method)
	{
		for (int i = 0; i < BattleParams.MAX_PLAYER_COUNT; i++)
		{
			ICharacter character = BattleScene.m_players[i];
			_method(character);
		}
	}
	
	/// <summary>
	/// These controller helpers cast straight to TouchControllerLogic, so they require each
	/// character to use a touch controller.
	/// </summary>
	public static void disablePlayerControllerTouches(ICharacter _player)
	{
		TouchControllerLogic touchControllerLogic = (TouchControllerLogic)_player.getController();
		touchControllerLogic.disableTouches();
	}
	
	public static void enablePlayerControllerTouches(ICharacter _player)
	{
		TouchControllerLogic touchControllerLogic = (TouchControllerLogic)_player.getController();
		touchControllerLogic.enableTouches();
	}
	
	/// <summary>
	/// Tweens are killed before reset, so no running tween moves the controller after it has been
	/// reset.
	/// </summary>
	public static void resetControllerWithoutTweens(ICharacter _player)
	{
		TouchControllerLogic touchControllerLogic = (TouchControllerLogic)_player.getController();
		touchControllerLogic.killTweens();
		touchControllerLogic.reset();
	}
	
	/// <summary>
	/// Zeroes the points, hides the controller instantly, then shows the idle controller with a
	/// tween and activates it only if that show call returns true.
	/// </summary>
	public static void resetControllersAndScore(ICharacter _player)
	{
		_player.setPoints(0);
		TouchControllerLogic touchControllerLogic = (TouchControllerLogic)_player.getController();
		touchControllerLogic.killTweens();
		touchControllerLogic.showController(ControllerType.NONE, false);
		if (touchControllerLogic.showController(ControllerType.IDLE, true))
		{
			touchControllerLogic.activate();
		}
	}
	
	public static void hidePlayerControllers(ICharacter _player)
	{
		TouchControllerLogic touchControllerLogic = (TouchControllerLogic)_player.getController();
		touchControllerLogic.showController(ControllerType.NONE, true);
	}
	
	/// <summary>
	/// RoyalRumble and LastManStanding play without the spotlight; every other mode uses it.
	/// </summary>
	public static bool doesModeUseSpotlight()
	{
		Modes currentMode = BattleScene.m_currentMode;
		return currentMode != Modes.RoyalRumble && currentMode != Modes.LastManStanding;
	}
}
