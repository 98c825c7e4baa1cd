#define VALVORIO_USE_BATCH
using UnityEngine;
using System;

public class MenuScene : IListenerDispatcher, IScene, IStatedObject
{
    public BattleScene p_game;
    private Camera p_uiCamera;

    private const float TOP_BUTTON_HIDDEN_HEIGHT = 200f;

    private FEntityEngine m_entityEngine;
    private FSpriteEngine m_backgroundSpriteEngine;
    private int m_backgroundSpriteEntity = -1;

    private FSpriteEngine m_background2SpriteEngine;
    private int m_backgroundSpriteEntity2 = -1;
    public FSpriteEngine directorEngine;
    public FSpriteEngine m_levelCardSpriteEngine;

    public FFontEngine m_fontEngine;

    private int m_curtain;
    private int m_curtainTop;
    private int m_logo;

    public bool areMenuTopButtonsShown;

    private StateMachine m_UIstateMachine;
    private SlidingMenuState m_slidingState;
    private BriefingState m_briefingState;
    private TipJarState tipJarState;
    private CreditsState m_creditsState;
    private CustomBriefingState customBriefingState;
    private MutatorSelectState mutatorSelectState;

    private bool m_updateLogic;
    private Camera m_backgroundCamera;
    private float m_backgroundMusicVolume;
    private string m_name = "MenuScene";

    public bool m_menuVisited;

    private FaceCreditsButton m_facebookButton;
    private FaceCreditsButton m_creditsButton;
    private FaceCreditsButton everyPlayButton;
    private FaceCreditsButton achievementRestoreOrCodeRedeemButton;

    public MenuScene(BattleScene _game, Camera _camera)
    {
        p_game = _game;
        p_uiCamera = _camera;
        m_fontEngine = BattleScene.m_fontEngine_Basic;
        m_backgroundCamera = Camera.main;
    }

    static bool hasVisitedMenuAfterBoot = false; // used to make sure players see the menu for at least once after boot

    public void load()
    {
        BattleScene.m_networked = false;
        m_backgroundCamera.enabled = true;
        m_updateLogic = false;

        m_UIstateMachine = new StateMachine(this);

        createEngines();
        loadFrames();

        CreateBackgroundSprite();
        CreateSprites();

        EventManager.addEventListener(this, TLEventType.Scene);

        m_briefingState = new BriefingState(this);
        tipJarState = new TipJarState(this);
        m_creditsState = new CreditsState(this);
        customBriefingState = new CustomBriefingState(this);
        mutatorSelectState = new MutatorSelectState(this);
        m_slidingState = new SlidingMenuState(this);

        m_updateLogic = true;
        Resources.UnloadUnusedAssets();
        UnityEngine.Object.Destroy(GameObject.Find("LoadingPlane"));
    }

    public void CreateBackgroundSprite()
    {
        m_backgroundSpriteEntity = entityEngine.addEntity(EntityType.Effect);
        m_curtain = entityEngine.createEntitySprite(m_backgroundSpriteEntity, backgroundSpriteEngine, Vector3.zero, MenuUIFrames.getFrame(MenuUIFrames.BackgroundCurtain));
        backgroundSpriteEngine.setSpriteOrder(m_curtain, 10);
        backgroundSpriteEngine.setSpritePosition(m_curtain, MenuUILayout.curtainPosition);

        if (Camera.main.aspect > 1.59f)
        {
            float spriteWidth = Screen.width;
            if (Screen.width <= 1024)
                spriteWidth = Screen.width * PmDeviceInfo.screenInverseScaleFactor;
            backgroundSpriteEngine.setSpriteDimensions(m_curtain, spriteWidth, MenuUIFrames.getFrame(MenuUIFrames.BackgroundCurtain).height);
        }
        entityEngine.setEntityPosition(m_backgroundSpriteEntity, Vector3.zero);
    }

    public void CreateSprites()
    {
        m_backgroundSpriteEntity2 = entityEngine.addEntity(EntityType.Effect);

        m_curtainTop = entityEngine.createEntitySprite(m_backgroundSpriteEntity2, background2SpriteEngine, Vector3.zero, MenuUIFrames.getFrame(MenuUIFrames.ForegroundCurtainTopAndShadow));
        background2SpriteEngine.setSpriteOrder(m_curtainTop, -20);
        background2SpriteEngine.setSpritePosition(m_curtainTop, MenuUILayout.curtainTopPosition);

        if (Camera.main.aspect > 1.59f)
        {
            float spriteWidth = Screen.width;
            if (Screen.width <= 1024)
                spriteWidth = Screen.width * PmDeviceInfo.screenInverseScaleFactor;
            background2SpriteEngine.setSpriteDimensions(m_curtainTop, spriteWidth, MenuUIFrames.getFrame(MenuUIFrames.ForegroundCurtainTopAndShadow).height);
        }

        m_logo = entityEngine.createEntitySprite(m_backgroundSpriteEntity2, background2SpriteEngine, Vector3.zero, MenuUIFrames.getFrame(MenuUIFrames.Logo));
        background2SpriteEngine.setSpriteOrder(m_logo, 100);
        background2SpriteEngine.setSpritePosition(m_logo, MenuUILayout.hiddenPosition);
        background2SpriteEngine.setSpriteScale(m_logo, 0.92f);
        if (BattleParams.IPHONE_ASPECT_RATIO)
        {
            background2SpriteEngine.setSpritePosition(m_curtainTop, MenuUILayout.curtainTopPosition + MenuUILayout.curtainTopPlus);
            background2SpriteEngine.setSpritePosition(m_logo, MenuUILayout.hiddenPosition + MenuUILayout.logoPlus);
            background2SpriteEngine.setSpriteScale(m_logo, 0.8f);
        }

        m_facebookButton = new FaceCreditsButton(this, m_entityEngine, background2SpriteEngine, fontEngine, MenuUIFrames.getFrame(MenuUIFrames.FacebookButton), "Facebook");
        m_entityEngine.setEntityPosition(m_facebookButton.entityId, MenuUILayout.hiddenPosition);
        m_entityEngine.setEntityOrder(m_facebookButton.entityId, 1e10f);
        background2SpriteEngine.setSpriteOrder(m_facebookButton.entityId, 10, true);

        m_creditsButton = new FaceCreditsButton(null, m_entityEngine, background2SpriteEngine, fontEngine, MenuUIFrames.getFrame(MenuUIFrames.CreditsButton), "Credits");
        m_entityEngine.setEntityPosition(m_creditsButton.entityId, MenuUILayout.hiddenPosition);
        background2SpriteEngine.setSpriteOrder(m_creditsButton.entityId, 10, true);




        achievementRestoreOrCodeRedeemButton = new FaceCreditsButton(this, m_entityEngine, background2SpriteEngine, fontEngine, MenuUIFrames.getFrame(MenuUIFrames.RedeemKeyCodeButton), "RedeemKeyCode");

        if (achievementRestoreOrCodeRedeemButton != null)
        {
            m_entityEngine.setEntityPosition(achievementRestoreOrCodeRedeemButton.entityId, MenuUILayout.hiddenPosition);
            m_entityEngine.setEntityOrder(achievementRestoreOrCodeRedeemButton.entityId, 1e10f);
            background2SpriteEngine.setSpriteOrder(achievementRestoreOrCodeRedeemButton.entityId, 10, true);
        }

        areMenuTopButtonsShown = true;
    }

    private void loadFrames()
    {
        MenuUIFrames.setFrame(54, new FFrame(304, 459, 130, 216));
        MenuUIFrames.setFrame(55, new FFrame(442, 484, 134, 191));
        MenuUIFrames.setFrame(68, new FFrame(582, 459, 130, 216));
        MenuUIFrames.setFrame(77, new FFrame(582, 686, 130, 216));
        MenuUIFrames.setFrame(88, new FFrame(753, 686, 130, 216));
        MenuUIFrames.setFrame(70, new FFrame(753, 450, 163, 241));
        MenuUIFrames.setFrame(2, new FFrame(0, 0, 1024, 768));
        MenuUIFrames.setFrame(47, new FFrame(0, 0, 1024, 455));
        MenuUIFrames.setFrame(56, new FFrame(280, 686, 289, 296));
        MenuUIFrames.setFrame(63, new FFrame(654, 2, 278, 112));
        MenuUIFrames.setFrame(64, new FFrame(646, 115, 93, 110));
        MenuUIFrames.setFrame(65, new FFrame(742, 115, 93, 110));
        MenuUIFrames.setFrame(86, new FFrame(557, 125, 78, 87));
        MenuUIFrames.setFrame(66, new FFrame(840, 115, 93, 110));
        MenuUIFrames.setFrame(67, new FFrame(444, 246, 85, 86));
        MenuUIFrames.setFrame(45, new FFrame(480, 500, 507, 500));
        MenuUIFrames.setFrame(26, new FFrame(1, 486, 444, 515));
        MenuUIFrames.setFrame(27, new FFrame(436, 0, 424, 496));
        MenuUIFrames.setFrame(28, new FFrame(0, 0, 398, 496));
        MenuUIFrames.setFrame(71, new FFrame(1576, 515, 421, 475));
        MenuUIFrames.setFrame(73, new FFrame(472, 1001, 395, 480));
        MenuUIFrames.setFrame(72, new FFrame(1, 1001, 405, 480));
        MenuUIFrames.setFrame(46, new FFrame(1024, 0, 512, 508));
        MenuUIFrames.setFrame(42, new FFrame(1536, 0, 512, 512));
        MenuUIFrames.setFrame(69, new FFrame(968, 500, 512, 512));
        MenuUIFrames.setFrame(74, new FFrame(1305, 1020, 507, 480));
        MenuUIFrames.setFrame(76, new FFrame(1, 1480, 405, 480));
        MenuUIFrames.setFrame(78, new FFrame(880, 1001, 425, 480));
        MenuUIFrames.setFrame(79, new FFrame(407, 1480, 471, 495));
        MenuUIFrames.setFrame(80, new FFrame(900, 1480, 405, 495));
        MenuUIFrames.setFrame(87, new FFrame(1835, 990, 170, 170));
        MenuUIFrames.setFrame(81, new FFrame(1693, 1794, 355, 254));
        MenuUIFrames.setFrame(82, new FFrame(1693, 1539, 355, 254));
        MenuUIFrames.setFrame(83, new FFrame(1337, 1794, 355, 254));
        MenuUIFrames.setFrame(84, new FFrame(1337, 1539, 355, 254));
        MenuUIFrames.setFrame(85, new FFrame(1800, 1166, 244, 355));
        MenuUIFrames.setFrame(44, new FFrame(1, 1, 1024, 712));
        MenuUIFrames.setFrame(57, new FFrame(486, 722, 548, 94));
        MenuUIFrames.setFrame(58, new FFrame(486, 809, 548, 94));
        MenuUIFrames.setFrame(59, new FFrame(600, 900, 320, 80));
        MenuUIFrames.setFrame(60, new FFrame(2, 933, 90, 90));
    }

    public void createEngines()
    {
        int textureSize = 1024;
        bool npo2 = false;
        if (PmDeviceInfo.memoryCapacity >= PmDeviceInfo.QUALITY_LOW_MEM_LIMIT)
        {
            m_levelCardSpriteEngine = new FSpriteEngine("graphics/LevelCardMaterial", p_uiCamera, 8, 200, 2048, 2048, false, true);
            m_backgroundSpriteEngine = new FSpriteEngine("graphics/esirippu", p_uiCamera, 8, 1000, textureSize, 1024, npo2, true);
            m_background2SpriteEngine = new FSpriteEngine("graphics/esirippu-yla", p_uiCamera, 8, 1000, textureSize, 1024, npo2, true);
            directorEngine = new FSpriteEngine("graphics/DirectorUIMaterial", p_uiCamera, 8, 1000, 1024, 1024, false, true);
        }
        else if (PmDeviceInfo.memoryCapacity >= PmDeviceInfo.QUALITY_LOWEST_MEM_LIMIT)
        {
            m_levelCardSpriteEngine = new FSpriteEngine("graphics/LevelCardMaterial-low", p_uiCamera, 8, 200, 2048, 2048, false, true);
            m_backgroundSpriteEngine = new FSpriteEngine("graphics/esirippu-low", p_uiCamera, 8, 1000, textureSize, 1024, npo2, true);
            m_background2SpriteEngine = new FSpriteEngine("graphics/esirippu-yla-low", p_uiCamera, 8, 1000, textureSize, 1024, npo2, true);
            directorEngine = new FSpriteEngine("graphics/DirectorUIMaterial-low", p_uiCamera, 8, 1000, 1024, 1024, false, true);
        }
        else
        {
            m_levelCardSpriteEngine = new FSpriteEngine("graphics/LevelCardMaterial-superlow", p_uiCamera, 8, 200, 2048, 2048, false, true);
            m_backgroundSpriteEngine = new FSpriteEngine("graphics/esirippu-low", p_uiCamera, 8, 1000, textureSize, 1024, npo2, true);
            m_background2SpriteEngine = new FSpriteEngine("graphics/esirippu-yla-low", p_uiCamera, 8, 1000, textureSize, 1024, npo2, true);
            directorEngine = new FSpriteEngine("graphics/DirectorUIMaterial-low", p_uiCamera, 8, 1000, 1024, 1024, false, true);
        }
        m_levelCardSpriteEngine.m_gameObject.transform.position = LevelCardLayout.allCardsPos;
        m_levelCardSpriteEngine.m_gameObject.transform.localScale *= BattleParams.SCREENSIZE_MULTIPLIER;
        if (BattleParams.SCREENSIZE_MULTIPLIER == .5f)
        {
            m_levelCardSpriteEngine.m_gameObject.transform.position += LevelCardLayout.allCardsPlus2;
        }
        else if (BattleParams.IPHONE_ASPECT_RATIO)
        {
            m_levelCardSpriteEngine.m_gameObject.transform.position += LevelCardLayout.allCardsPlus;
        }
        m_background2SpriteEngine.m_gameObject.transform.position += new Vector3(0, 0, -8);
        m_background2SpriteEngine.m_gameObject.transform.localScale *= BattleParams.SCREENSIZE_MULTIPLIER;
        directorEngine.m_gameObject.transform.position = MenuUILayout.briefingCardPosition;
        directorEngine.m_gameObject.transform.localScale *= BattleParams.SCREENSIZE_MULTIPLIER;
        m_backgroundSpriteEngine.m_gameObject.transform.localScale *= BattleParams.SCREENSIZE_MULTIPLIER;
        m_entityEngine = new FEntityEngine(40, p_uiCamera, 8);

        // Hack to make all heavyweight stuff survive the transition to gameplay
        // Mainmenu's scene engine is destroyed in destroyEngines(), and when doing so, it destroys all meshfilters && meshes
        // that are used by other components of the game. This is why the transition phase after initial main menu loading
        // can't have any computationally heavy stuff

        UnityEngine.Object[] allObjs = UnityEngine.Object.FindObjectsOfType(typeof(GameObject));
        string[] transformHelperNames = { "FTransformHelper", "FSpriteEngine", "FEntityEngineTransformHelper", "SpriteTransformHelper" };
        foreach (string s in transformHelperNames)
        {
            foreach (UnityEngine.Object go in allObjs)
            {
                if (go.name == s)
                    UnityEngine.Object.DontDestroyOnLoad(go);
            }
        }
        UnityEngine.Object.DontDestroyOnLoad(m_backgroundSpriteEngine.m_meshFilter);
        UnityEngine.Object.DontDestroyOnLoad(m_backgroundSpriteEngine.m_mesh);
        UnityEngine.Object.DontDestroyOnLoad(m_background2SpriteEngine.m_meshFilter);
        UnityEngine.Object.DontDestroyOnLoad(m_background2SpriteEngine.m_mesh);
        UnityEngine.Object.DontDestroyOnLoad(directorEngine.m_meshFilter);
        UnityEngine.Object.DontDestroyOnLoad(directorEngine.m_mesh);
        UnityEngine.Object.DontDestroyOnLoad(m_levelCardSpriteEngine.m_meshFilter);
        UnityEngine.Object.DontDestroyOnLoad(m_levelCardSpriteEngine.m_mesh);
        UnityEngine.Object.DontDestroyOnLoad(m_fontEngine.m_spriteEngine.m_meshFilter);
        UnityEngine.Object.DontDestroyOnLoad(m_fontEngine.m_spriteEngine.m_mesh);
    }

    public void destroyEngines()
    {
        m_levelCardSpriteEngine.destroy();
        directorEngine.destroy();
        m_backgroundSpriteEngine.destroy();
        m_background2SpriteEngine.destroy();
        m_entityEngine = null;
    }

    public void levelSelected(Modes _selectedMode)
    {
        if (_selectedMode == Modes.FatLady)
        {
            BattleScene.m_currentMode = _selectedMode;
            BattleScene.m_menuMode = false;
            m_menuVisited = true;
            destroy();
            EventManager.dispatchDelayedEvent(TLEventType.Scene, "to setup", -1, -1f, Vector3.zero, .35f);
            EventManager.dispatchDelayedEvent(TLEventType.Scene, "back", -1, -1f, Vector3.zero, .4f);

            return;
        }

        int rndCur = UnityEngine.Random.Range(0, 4);
        switch (_selectedMode)
        {
            case Modes.RoyalRumble:
            case Modes.Powerups:
            case Modes.Original:
                AudioManager.playEffect(BattleScene.m_sound_spot_signature[rndCur], 1f);
                break;
        }

        if(isPlayableGameMode(_selectedMode))
        {
            AnalyticsManager.modeSelected(_selectedMode);
            BattleScene.m_currentMode = _selectedMode;
            BattleScene.m_menuMode = false;
            m_menuVisited = true;
            EventManager.dispatchDelayedEvent(TLEventType.Scene, "to setup", -1, -1f, Vector3.zero, .35f);
            destroy();
        }
    }

    public static bool isPlayableGameMode(Modes _mode)
    {
        switch(_mode)
        {
            case Modes.Phantom:
            case Modes.FatLady:
            case Modes.RoyalRumble:
            case Modes.LastManStanding:
            case Modes.Powerups:
            case Modes.Original:
                return true;
            default:
                return false;
        }
    }

    public void briefingStateSelected()
    {
        AnalyticsManager.programSelected();
        m_UIstateMachine.changeState(m_briefingState);

        if (BattleParams.IPHONE_ASPECT_RATIO)
        {
            EventManager.dispatchEvent(TLEventType.Scene, "hideTop");
        }
    }

    public void tipJarStateSelected()
    {
        m_UIstateMachine.changeState(tipJarState);

        if(BattleParams.IPHONE_ASPECT_RATIO)
        {
            EventManager.dispatchEvent(TLEventType.Scene, "hideTop");
        }
    }

    public void customBriefingSelected(CustomBriefingOptions _briefingUsageOptions = CustomBriefingOptions.DefaultNagWaitOrPurchase, string _optionalMessage = null)
    {
        m_UIstateMachine.changeState(customBriefingState);
        customBriefingState.initialize(_briefingUsageOptions, _optionalMessage);

        if (BattleParams.IPHONE_ASPECT_RATIO)
        {
            EventManager.dispatchEvent(TLEventType.Scene, "hideTop");
        }
    }

    public void mutatorStateSelected(Modes _gameMode)
    {
        m_UIstateMachine.changeState(mutatorSelectState);
        mutatorSelectState.initialize(_gameMode);

        if (BattleParams.IPHONE_ASPECT_RATIO)
        {
            EventManager.dispatchEvent(TLEventType.Scene, "hideTop");
        }
    }

    public string name
    {
        get { return m_name; }
        set { m_name = value; }
    }

    public FEntityEngine entityEngine
    {
        get { return m_entityEngine; }
    }

    public FSpriteEngine backgroundSpriteEngine
    {
        get { return m_backgroundSpriteEngine; }
    }

    public FSpriteEngine background2SpriteEngine
    {
        get { return m_background2SpriteEngine; }
    }

    public FSpriteEngine directorSpriteEngine
    {
        get { return directorEngine; }
    }

    public FSpriteEngine levelCardSpriteEngine
    {
        get{ return m_levelCardSpriteEngine; }
    }

    public FFontEngine fontEngine
    {
        get { return m_fontEngine; }
    }

    public void initialize()
    {

    }

    public void updateLogic()
    {
        if (!m_updateLogic)
            return;

        m_UIstateMachine.update();
    }

    private void updateDeviceOrientation()
    {
    }

    public void updateVisuals()
    {
        if (m_backgroundMusicVolume != 1f && !BattleParams.LOW_END_SOUND)
        {
            m_backgroundMusicVolume += .01f;
            AudioManager.setVolume("music1", m_backgroundMusicVolume);
        }

        if (!m_updateLogic)
            return;

        m_entityEngine.update();
        m_fontEngine.update();
        m_backgroundSpriteEngine.update();
        m_background2SpriteEngine.update();
        directorEngine.update();
        m_levelCardSpriteEngine.update();
        m_levelCardSpriteEngine.update();
        m_fontEngine.m_spriteEngine.update();
    }

    public void handleEvent(int _eventIndex)
    {
        CEvent e = EventManager.m_events[_eventIndex];

        switch (e.m_message)
        {
            case "enterMainMenuState":
            default:
                EventManager.dispatchEvent(TLEventType.Scene, "showLogo");

                if(!BattleParams.LOW_END_SOUND)
                    AudioManager.play("music1", BattleScene.m_sound_title_music, true, 0);
                else
                    AudioManager.stop("music1");

                // Always show briefing page for first time launchers, even if donate button is not enabled
                // because it briefs you on the latest updates and new levels
                if (PmSaveInterface.loadValueInt("EverLaunchedVersion15") != 1)
                {
                    briefingStateSelected();
                    PmSaveInterface.saveValue("EverLaunchedVersion15", 1);
                }
                else if (hasVisitedMenuAfterBoot && !Main.IS_FULL_GAME)
                {
                    customBriefingSelected(CustomBriefingOptions.DefaultNagWaitOrPurchase, null);
                }
                else
                {
                    hasVisitedMenuAfterBoot = true; // make sure players see the menu at least once
                    m_UIstateMachine.changeState(m_slidingState);
                }

                break;
            case "exitMainMenuState":
                m_UIstateMachine.changeState(m_slidingState);
                break;
            case "hideTopMenu":
                if (areMenuTopButtonsShown)
                {
                    entityEngine.removeEntityTweens(m_facebookButton.entityId);
                    entityEngine.removeEntityTweens(m_creditsButton.entityId);
                    if (achievementRestoreOrCodeRedeemButton != null)
                    {
                        entityEngine.removeEntityTweens(achievementRestoreOrCodeRedeemButton.entityId);
                    }
                    if (everyPlayButton != null && everyPlayButton.entityId != -1)
                    {
                        entityEngine.removeEntityTweens(everyPlayButton.entityId);
                    }
                    float tweenDelay = 0.3f;

                    Vector3 plus = Vector3.zero;
                    if (BattleParams.SCREENSIZE_MULTIPLIER == .5f)
                    {
                        plus = MenuUILayout.faceCreditsPlus;
                    }
                    else if (BattleParams.IPHONE_ASPECT_RATIO)
                    {
                        plus = MenuUILayout.faceCreditsPlus2;
                    }
                    entityEngine.addEntityTween(m_facebookButton.entityId, TweenProperty.position, TweenStyle.in_out_cubic,
                        MenuUILayout.facebookButtonPosition * BattleParams.SCREENSIZE_MULTIPLIER - plus, MenuUILayout.facebookButtonPosition * BattleParams.SCREENSIZE_MULTIPLIER - plus + new Vector3(0, TOP_BUTTON_HIDDEN_HEIGHT, 0), tweenDelay, .02f);

                    entityEngine.addEntityTween(m_creditsButton.entityId, TweenProperty.position, TweenStyle.in_out_cubic,
                        MenuUILayout.creditsButtonPosition * BattleParams.SCREENSIZE_MULTIPLIER - plus, MenuUILayout.creditsButtonPosition * BattleParams.SCREENSIZE_MULTIPLIER - plus + new Vector3(0, TOP_BUTTON_HIDDEN_HEIGHT, 0), tweenDelay, 0f);

                    if (achievementRestoreOrCodeRedeemButton != null)
                    {
                        entityEngine.addEntityTween(achievementRestoreOrCodeRedeemButton.entityId, TweenProperty.position, TweenStyle.in_out_cubic,
                            MenuUILayout.platformDependentTopButtonPosition * BattleParams.SCREENSIZE_MULTIPLIER - plus, MenuUILayout.platformDependentTopButtonPosition * BattleParams.SCREENSIZE_MULTIPLIER - plus + new Vector3(0, TOP_BUTTON_HIDDEN_HEIGHT, 0), tweenDelay, .02f);
                    }
                    if (everyPlayButton != null && everyPlayButton.entityId != -1)
                    {
                        entityEngine.addEntityTween(everyPlayButton.entityId, TweenProperty.position, TweenStyle.in_out_cubic,
                            MenuUILayout.everyPlayButtonPosition * BattleParams.SCREENSIZE_MULTIPLIER - plus, MenuUILayout.everyPlayButtonPosition * BattleParams.SCREENSIZE_MULTIPLIER - plus + new Vector3(0, TOP_BUTTON_HIDDEN_HEIGHT, 0), tweenDelay, .02f);
                    }
                    areMenuTopButtonsShown = false;
                }
                break;
            case "showTopMenu":
                if (!areMenuTopButtonsShown)
                {
                    entityEngine.removeEntityTweens(m_facebookButton.entityId);
                    entityEngine.removeEntityTweens(m_creditsButton.entityId);
                    if (achievementRestoreOrCodeRedeemButton != null)
                    {
                        entityEngine.removeEntityTweens(achievementRestoreOrCodeRedeemButton.entityId);
                    }
                    if (everyPlayButton != null && everyPlayButton.entityId != -1)
                    {
                        entityEngine.removeEntityTweens(everyPlayButton.entityId);
                    }
                    float tweenDelay = 0.3f;

                    Vector3 plus = Vector3.zero;
                    if (BattleParams.SCREENSIZE_MULTIPLIER == .5f)
                    {
                        plus = MenuUILayout.faceCreditsPlus;
                    }
                    else if (BattleParams.IPHONE_ASPECT_RATIO)
                    {
                        plus = MenuUILayout.faceCreditsPlus2;
                    }
                    entityEngine.addEntityTween(m_facebookButton.entityId, TweenProperty.position, TweenStyle.in_out_cubic,
                        MenuUILayout.facebookButtonPosition * BattleParams.SCREENSIZE_MULTIPLIER - plus + new Vector3(0, TOP_BUTTON_HIDDEN_HEIGHT, 0), MenuUILayout.facebookButtonPosition * BattleParams.SCREENSIZE_MULTIPLIER - plus, tweenDelay, 0);

                    entityEngine.addEntityTween(m_creditsButton.entityId, TweenProperty.position, TweenStyle.in_out_cubic,
                        MenuUILayout.creditsButtonPosition * BattleParams.SCREENSIZE_MULTIPLIER - plus + new Vector3(0, TOP_BUTTON_HIDDEN_HEIGHT, 0), MenuUILayout.creditsButtonPosition * BattleParams.SCREENSIZE_MULTIPLIER - plus, tweenDelay, .02f);

                    if (achievementRestoreOrCodeRedeemButton != null)
                    {
                        entityEngine.addEntityTween(achievementRestoreOrCodeRedeemButton.entityId, TweenProperty.position, TweenStyle.in_out_cubic,
                            MenuUILayout.platformDependentTopButtonPosition * BattleParams.SCREENSIZE_MULTIPLIER - plus + new Vector3(0, TOP_BUTTON_HIDDEN_HEIGHT, 0), MenuUILayout.platformDependentTopButtonPosition * BattleParams.SCREENSIZE_MULTIPLIER - plus, tweenDelay, 0);
                    }
                    if (everyPlayButton != null && everyPlayButton.entityId != -1)
                    {
                        entityEngine.addEntityTween(everyPlayButton.entityId, TweenProperty.position, TweenStyle.in_out_cubic,
                            MenuUILayout.everyPlayButtonPosition * BattleParams.SCREENSIZE_MULTIPLIER - plus + new Vector3(0, TOP_BUTTON_HIDDEN_HEIGHT, 0), MenuUILayout.everyPlayButtonPosition * BattleParams.SCREENSIZE_MULTIPLIER - plus, tweenDelay, 0);
                    }
                    areMenuTopButtonsShown = true;
                }
                break;
            case "hideTop":
                Vector3 aPlus1 = Vector3.zero;
                if (BattleParams.IPHONE_ASPECT_RATIO)
                {
                    aPlus1 = MenuUILayout.logoPlus;
                }
                background2SpriteEngine.removeTweens(m_logo);
                background2SpriteEngine.removeTweens(m_curtainTop);
                Vector3 curtainTopHide1 = MenuUILayout.curtainTopPosition - new Vector3(0, -250, 0);
                Vector3 tweenFrom1 = MenuUILayout.logoPosition + aPlus1;
                Vector3 tweenTo1 = MenuUILayout.logoPosition + aPlus1 - new Vector3(0, -250, 0);
                background2SpriteEngine.addTweenToSprite(m_curtainTop, TweenProperty.position, TweenStyle.in_out_cubic, MenuUILayout.curtainTopPosition, curtainTopHide1, .4f, 0f);
                background2SpriteEngine.addTweenToSprite(m_logo, TweenProperty.position, TweenStyle.in_out_cubic, tweenFrom1, tweenTo1, .3f, 0);
                break;
            case "showTop":
                Vector3 aPlus = Vector3.zero;
                if (BattleParams.IPHONE_ASPECT_RATIO)
                {
                    aPlus = MenuUILayout.logoPlus;
                }
                background2SpriteEngine.removeTweens(m_logo);
                background2SpriteEngine.removeTweens(m_curtainTop);
                background2SpriteEngine.addTweenToSprite(m_curtainTop, TweenProperty.position, TweenStyle.in_out_cubic, MenuUILayout.curtainTopPosition - new Vector3(0, -300, 0), MenuUILayout.curtainTopPosition, .4f, 0f);
                background2SpriteEngine.addTweenToSprite(m_logo, TweenProperty.position, TweenStyle.in_out_cubic, MenuUILayout.logoPosition + aPlus - new Vector3(0, -300, 0), MenuUILayout.logoPosition + aPlus, .5f, 0f);
                break;
            case "showLogo":
                background2SpriteEngine.removeTweens(m_logo);
                Vector3 aPlus2 = Vector3.zero;
                if (BattleParams.IPHONE_ASPECT_RATIO)
                {
                    aPlus2 = MenuUILayout.logoPlus;
                }
                background2SpriteEngine.addTweenToSprite(m_logo, TweenProperty.position, TweenStyle.in_out_cubic, MenuUILayout.logoPosition + aPlus2 - new Vector3(0, -300, 0), MenuUILayout.logoPosition + aPlus2, .5f, 0f);
                break;
            case "Facebook":
                AnalyticsManager.facebookSelected();
                Application.OpenURL("https://www.facebook.com/examplestudio");
                PlayerPrefs.SetInt("FBvisited", 1);
                break;
            case "Credits":
                AnalyticsManager.creditsSelected();
                if (BattleParams.IPHONE_ASPECT_RATIO)
                {
                    EventManager.dispatchEvent(TLEventType.Scene, "hideTop");
                }
                m_UIstateMachine.changeState(m_creditsState);
                break;
            case "GameCenter":
                LocalAchievements.openAchievementsView();
                break;
            case "RedeemKeyCode":
#if VALVORIO_USE_BATCH
                ValvorioBatch.attemptCodeRedeem();
#endif
                break;
            case "instantHideFaceCredits":
                areMenuTopButtonsShown = false;
                break;
        }
    }

    public void destroy()
    {
        entityEngine.removeEntity(m_facebookButton.entityId);
        entityEngine.removeEntity(m_creditsButton.entityId);
        if (achievementRestoreOrCodeRedeemButton != null)
        {
            entityEngine.removeEntity(achievementRestoreOrCodeRedeemButton.entityId);
        }
        if (everyPlayButton != null && everyPlayButton.entityId != -1)
        {
            entityEngine.removeEntity(everyPlayButton.entityId);
        }
        entityEngine.removeEntity(m_backgroundSpriteEntity);
        entityEngine.removeEntity(m_backgroundSpriteEntity2);

        Resources.UnloadUnusedAssets();

        m_updateLogic = false;

        m_UIstateMachine.getCurrentState().exit();

        destroyEngines();

        m_backgroundMusicVolume = 0;
        EventManager.removeEventListeners(this);
    }

    public bool isUnlocked(Modes _mode)
    {
        return true;
    }
}
