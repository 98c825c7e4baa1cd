/*
 * Runs the battle lobby, where players join as humans, leave, or fill empty slots with robots
 * before a round starts. enter resets the scene and stage, builds the back and info buttons, twist
 * controls, play cluster and info card, and registers for State and Level events; exit tears these
 * down again. Button taps arrive as State event messages that handleEvent routes by string. Most
 * handlers change slot state in BattleScene at once or set m_resetStage, so the next execute
 * rebuilds the stage a single time. execute also runs a timer that blinks the controllers while
 * nobody has joined, and the state is left through delayed 'to menu' or 'to game' Scene events.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BattleSetupState : IListenerDispatcher, IState
{
    /// <summary>
    /// Save key for a flag written on the first enter; while it is unset, enter queues the 'info'
    /// event instead of 'show UI'.
    /// </summary>
    public const string IS_INFO_SHOWN_BEFORE = "InfoShownBefore";
    /// <summary>
    /// Blink timing in seconds of BattleScene.m_gameTime. The first blink starts 9 s after enter,
    /// each blink lasts 1 s, and 7 s pass between blinks, so with nobody joining from time 0 the
    /// controllers blink over 9–10, 17–18, 25–26 and so on.
    /// </summary>
    private const float blinkingPeriodDuration = 1f;
    private const float nonBlinkingPeriodDuration = 7f;
    private const float firstFloatTimeStartDelay = 9f;
    /// <summary>
    /// Delay before 'show UI' on a normal enter; FatLady mode uses 4.7 s, one second more, while
    /// its camera is paused for 1 s.
    /// </summary>
    private const float showUIAfterEnteringDelay = 3.7f;
    /// <summary>
    /// Delay of the first-run 'info' event queued by sendInfoEvent.
    /// </summary>
    private const float infoEventDefaultDelay = 3.7f;
    
    private BattleScene p_parent;
    
    private BasicButton m_backButton;
    private BasicButton m_infoButton;
    private TwistButton m_speedButton;
    private TwistButton m_robotsButton;
    
    public PlayButtonCluster m_playButtonCluster;
    public InfoCard m_infoCard;
    
    private bool m_playButtonVisible;
    
    /// <summary>
    /// Set once play or back has begun leaving the setup; it turns repeated play, back and
    /// toggle-player events into no-ops, and exit clears it for the next enter.
    /// </summary>
    private bool m_exiting;
    /// <summary>
    /// Deferred rebuild flag: twist and robot handlers set it and the next execute calls
    /// resetStage, which clears it, so several changes before that call cost one rebuild.
    /// </summary>
    private bool m_resetStage = false;
    /// <summary>
    /// Null after destroyTwistControls; tweenOutTwistControls and destroyTwistControls check for
    /// that.
    /// </summary>
    private TwistControlContainer twistControlContainer;

    /// <summary>
    /// isBlinkingButtons tells which phase of the blink cycle is running, and
    /// nextBlinkingStateChange is the game time when that phase may end.
    /// </summary>
    private bool isBlinkingButtons;
    private float nextBlinkingStateChange;

    public BattleSetupState() 
    { 
    }

    public void enter(IStatedObject _parent)
    {
        // Slot 2 of m_activeTwists holds the robots twist; it is restored from save, defaulting to
        // on, before anything below reads it, such as checkIfSinglePlayer and the first stage
        // setup.
        BattleScene.m_activeTwists[2] = BattleScene.loadSavedOrDefaultBool(SaveDataKeys.AI_ENABLED_STATE, true);
       
        p_parent = (BattleScene)_parent;
        
        BattleScene.m_cameraLogic.setCameraPosition(CameraLogic.setupStartPosition);
       
        if (!BattleParams.LOW_END_SOUND)
            AudioManager.play("music2", BattleScene.m_sound_orchestraTuning, true, 0f);
        
        BattleScene.resetScene();
        
        // Only twists 1 to 3 get their stage set up here; the loop over every twist, index 0
        // included, is in resetStage, run from execute and exit.
        for (int i = 1; i < 4; ++i)
        {
            BattleScene.m_twists[i].setupStage(BattleScene.m_activeTwists[i]);
        }
        
        BattleScene.resetStage();

        m_resetStage = false; // twistit tekevat setupin
        
        // Both buttons are created at visual scale 0, so they stay unseen until a tween-in from
        // 'show UI' or 'back from info'.
        createBackButton();
        createInfoButton();
        createTwistControls();

        // The info button stays inactive until the UI is shown.
        m_infoButton.activate(false);

        BattleScene.m_battleMode.resetMode();
        
        //CONTROLLER THINGS HAPPEN
        m_playButtonCluster = new PlayButtonCluster(p_parent, BattleScene.m_uiEE, BattleScene.p_uiSE,
            PlayButtonClusterType.BattleModeStart, BattleScene.m_roundNumber);
        m_infoCard = new InfoCard(p_parent, BattleScene.m_uiEE, BattleScene.p_uiSE, BattleScene.m_currentMode);
        
        // Play cluster visibility follows the active player count and the robots twist from the
        // moment it exists.
        checkIfSinglePlayer();

        BattleScene.m_cameraLogic.m_cameraState = CameraState.Setup;
        BattleScene.lightsOn();
        
        // In FatLady mode the camera is stepped once into its setup position and then held for 1
        // s.
        if (BattleScene.m_currentMode == Modes.FatLady)
        {
            BattleScene.m_cameraLogic.update();
            BattleScene.m_cameraLogic.pauseCameraState(1f);
        }
        
        // Handlers reached from these events use the buttons, cluster and card built above, so
        // they must exist before listening starts.
        EventManager.addEventListener(this, TLEventType.State);
        EventManager.addEventListener(this, TLEventType.Level);
        // The flag is saved at once, so this branch runs a single time per save and the 'info'
        // event follows after 3.7 s; on that path enter queues no 'show UI'.
        if (!PmSaveInterface.loadValueBool(IS_INFO_SHOWN_BEFORE))
        {
            PmSaveInterface.saveValue(IS_INFO_SHOWN_BEFORE, true);

            sendInfoEvent();
        }
        else
        {
            if (BattleScene.m_currentMode == Modes.FatLady)
            {
                EventManager.dispatchDelayedEvent(TLEventType.State, "show UI", -1, 0, Vector3.zero, 4.7f);
            }
            else
            {
                EventManager.dispatchDelayedEvent(TLEventType.State, "show UI", -1, 0, Vector3.zero, showUIAfterEnteringDelay);
            }
        }

        m_exiting = false;

        // Arms the first blink 9 s after entering.
        initializeFirstTimeBlinking();
        // Touch input is enabled for every player here; handleBackEvent disables it again when
        // leaving to the menu.
        BattleScene.doForAllPlayers(BattleScene.enablePlayerControllerTouches);

        AnalyticsManager.oneTimeEvent(OneTimeEvents.Lobby);

        // Show interstitial if needed
        int gameStartTotal = PlayerPrefs.GetInt("GameStartTotal");
        if (!Main.IS_FULL_GAME && gameStartTotal % 3 == 0 && gameStartTotal > 0)
        {
            ValvorioAdManager.show(AdPlacement.Default, AdDisplayResult.NormalShown);
        }
    }

    private void initializeFirstTimeBlinking()
    {
        nextBlinkingStateChange = BattleScene.m_gameTime + firstFloatTimeStartDelay;
    }

    /// <summary>
    /// Ends a blink phase: each existing controller stops blinking and the next blink may start 7 s
    /// later, if execute then finds nobody selected.
    /// </summary>
    private void stopBlinkingStuff()
    {
        isBlinkingButtons = false;
        TouchControllerLogic[] allControllers = getAllControllers();
        // Slots whose controller is null are skipped here and in startBlinkingStuff.
        for (int i = allControllers.Length - 1; i > -1; --i)
        {
            TouchControllerLogic ctrl = allControllers[i];
            if (ctrl == null) continue;
        
            ctrl.stopBlinking();
        }
        
        nextBlinkingStateChange = BattleScene.m_gameTime + nonBlinkingPeriodDuration;
    }

    /// <summary>
    /// Starts a 1 s blink phase on each existing controller; execute ends it at the deadline, and a
    /// human join ends it earlier through resetBlinkingWhenPlayerJoins.
    /// </summary>
    private void startBlinkingStuff()
    {
        isBlinkingButtons = true;
        TouchControllerLogic[] allControllers = getAllControllers();
        for (int i = allControllers.Length - 1; i > -1; --i)
        {
            TouchControllerLogic ctrl = allControllers[i];
            if (ctrl == null) continue;
        
            ctrl.startBlinking();
        }
        
        nextBlinkingStateChange = BattleScene.m_gameTime + blinkingPeriodDuration;
    }

    /// <summary>
    /// Collects each slot's controller, indexed by slot from 0 to MAX_PLAYER_COUNT - 1; the
    /// explicit cast throws if a controller is of another type.
    /// </summary>
    private TouchControllerLogic[] getAllControllers()
    {
        TouchControllerLogic[] allControllers = new TouchControllerLogic[BattleParams.MAX_PLAYER_COUNT];
        for (int i = 0; i < BattleParams.MAX_PLAYER_COUNT; ++i)
        {
            TouchControllerLogic ctrl = (TouchControllerLogic)BattleScene.m_players[i].getController();
            allControllers[i] = ctrl;
        }
        
        return allControllers;
    }

    /// <summary>
    /// Called after a human joins: any running blink stops at once and the next possible blink
    /// moves 7 s out.
    /// </summary>
    private void resetBlinkingWhenPlayerJoins()
    {
        stopBlinkingStuff();
        nextBlinkingStateChange = BattleScene.m_gameTime + nonBlinkingPeriodDuration;
    }
    
    /// <summary>
    /// Called when the last player leaves, so blinking resumes 7 s later rather than at once on a
    /// deadline that passed while someone was selected.
    /// </summary>
    private void resetBlinkingTimerWhenPlayersHaveLeft()
    {
        nextBlinkingStateChange = BattleScene.m_gameTime + nonBlinkingPeriodDuration;
    }
    
    /// <summary>
    /// Two-phase timer: with nobody selected and the deadline passed, a blink starts; a running
    /// blink stops when its own 1 s deadline passes. Starting moves the deadline forward, so both
    /// branches never fire in the same call.
    /// </summary>
    public void execute()
    {
        if (!isBlinkingButtons && !isAnyCharacterSelected() && BattleScene.m_gameTime >= nextBlinkingStateChange)
        {
            startBlinkingStuff();
        }

        if (isBlinkingButtons && BattleScene.m_gameTime >= nextBlinkingStateChange)
        {
            stopBlinkingStuff();
        }
            

        // Pending rebuilds run here, outside the event handlers that requested them.
        if (m_resetStage)
            resetStage();
    }
    
    /// <summary>
    /// Listeners go first, then twist controls, buttons, play cluster and info card; resetStage
    /// then rebuilds the stage from the current twist flags whether or not a rebuild was pending.
    /// </summary>
    public void exit()
    {
        BattleScene.hideStageProps();
        EventManager.removeEventListeners(this);
        destroyTwistControls();
        destroyButtons();
        // No null check: the cluster is created by enter, which has to run before exit.
        BattleScene.m_uiEE.removeEntity(m_playButtonCluster.entityId);
        if (m_infoCard != null)
        {
            m_infoCard.destroy();
            m_infoCard = null;
        }
        
        resetStage();
        
        SpotlightLogic.calculateFixedPoints();
        BattleScene.stopChants();
        BattleScene.hideCharacters();
        m_exiting = false;
    }
    
    
    /// <summary>
    /// The back button's Android back handler is unsubscribed before its entity is removed, so a
    /// hardware back press no longer reaches the removed button.
    /// </summary>
    private void destroyButtons()
    {
        if ( m_backButton != null )
        {
            AndroidBackButton.pressedEvent -= m_backButton.tapped;
            BattleScene.m_uiEE.removeEntity(m_backButton.entityId);
            m_backButton = null;
        }
        if ( m_infoButton != null )
        {
            BattleScene.m_uiEE.removeEntity(m_infoButton.entityId);
            m_infoButton = null;
        }
    }
    
    /// <summary>
    /// Reached through the 'show UI' event. Each slot is offered the idle controller and activated
    /// only when showController reports success, and each slot's points are zeroed either way; the
    /// buttons then tween in after 0.5 s.
    /// </summary>
    private void showAndEnableUIControls()
    {
        for (int i = 0; i < BattleParams.MAX_PLAYER_COUNT; ++i)
        {
            TouchControllerLogic ctrl = (TouchControllerLogic)BattleScene.m_players[i].getController();
            if (ctrl.showController(ControllerType.IDLE))
                ctrl.activate();
            BattleScene.m_players[i].setPoints(0);
        }
        
        tweenInBackButton(.5f);
        tweenInInfoButton(.5f);

        m_infoButton.activate(true);
    }

    private void createTwistControls()
    {
        twistControlContainer = new TwistControlContainer(p_parent, BattleScene.m_uiEE, BattleScene.p_uiSE);
    }
    
    private void createInfoButton()
    {
        m_infoButton = new BasicButton(p_parent, BattleScene.m_uiEE, BattleScene.p_uiSE, Frames.getFrame(Frames.UIInfoButton), "info");
        // The info and back buttons mirror each other: rotated 90 and -90 degrees and placed at
        // plus and minus SECONDARY_BUTTON_POSITION on x.
        BattleScene.m_uiEE.setEntityRotation(m_infoButton.entityId, new Vector3(0f, 0f, 90f));
        BattleScene.m_uiEE.setEntityPosition(m_infoButton.entityId, new Vector3(BattleParams.SECONDARY_BUTTON_POSITION, 0f, 0f));
        BattleScene.m_uiEE.setEntityVisualScale(m_infoButton.entityId, 0f);
    }
    
    private void createBackButton()
    {
        m_backButton = new BasicButton(p_parent, BattleScene.m_uiEE, BattleScene.p_uiSE, Frames.getFrame(Frames.UIBackButton), "back");
        BattleScene.m_uiEE.setEntityRotation(m_backButton.entityId, new Vector3(0f,0f,-90f));
        BattleScene.m_uiEE.setEntityPosition(m_backButton.entityId, new Vector3(-BattleParams.SECONDARY_BUTTON_POSITION,0f,0f));
        BattleScene.m_uiEE.setEntityVisualScale(m_backButton.entityId, 0f);
    }

    /// <summary>
    /// The Android back key is tied to the shown button: tweenInBackButton subscribes its tap
    /// handler, and this method and destroyButtons remove it.
    /// </summary>
    private void tweenOutBackButton( float _delay )
    {
        if ( m_backButton == null )
            return;
        
        AndroidBackButton.pressedEvent -= m_backButton.tapped;
        m_backButton.tweenOut(_delay);
    }
    
    private void tweenInBackButton( float _delay )
    {
        if ( m_backButton == null )
            return;
        
        m_backButton.tweenIn(_delay);
        AndroidBackButton.pressedEvent += m_backButton.tapped;
    }
    
    /// <summary>
    /// The null checks make this and tweenInInfoButton no-ops after destroyButtons.
    /// </summary>
    private void tweenOutInfoButton( float _delay )
    {
        if ( m_infoButton == null )
            return;
        
        m_infoButton.tweenOut(_delay);
    }
    
    private void tweenInInfoButton( float _delay )
    {
        if ( m_infoButton == null )
            return;
        
        m_infoButton.tweenIn(_delay);
    }

    private void activateTwistControls()
    {
        twistControlContainer.activate();
    }
    
    private void deactivateTwistControls()
    {
        twistControlContainer.deactivate();
    }

    private void tweenOutTwistControls()
    {
        if (twistControlContainer != null)
            twistControlContainer.tweenOut();
    }

    /// <summary>
    /// Tweens out only while active, so repeated calls do not replay the animation; the button ends
    /// inactive either way.
    /// </summary>
    private void deactivateInfoButton()
    {
        if (m_infoButton.isActivated())
            m_infoButton.tweenOut();
        m_infoButton.activate(false);
    }
    
    /// <summary>
    /// Tweens in after 0.6 s only when it was inactive, then activates it.
    /// </summary>
    private void activateInfoButton()
    {
        if (!m_infoButton.isActivated())
            m_infoButton.tweenIn(.6f);
        m_infoButton.activate(true);
    }

    private void destroyTwistControls()
    {
        if (twistControlContainer != null)
        {
            twistControlContainer.destroy();
            twistControlContainer = null;
        }
    }
    
    /// <summary>
    /// Queues the 'info' State event after the default 3.7 s; handleInfoEvent receives it.
    /// </summary>
    private void sendInfoEvent()
    {
        EventManager.dispatchDelayedEvent(TLEventType.State, "info", 1, -1f, Vector3.zero, infoEventDefaultDelay);
    }

    private void sendInfoEvent(float _delay)
    {
        EventManager.dispatchDelayedEvent(TLEventType.State, "info", 1, -1f, Vector3.zero, _delay);
    }
    
    /// <summary>
    /// Looks the event up by index in EventManager.m_events and branches on its message string;
    /// messages not listed, including ones meant for other listeners of State and Level events,
    /// fall through to default and are ignored.
    /// </summary>
    public void handleEvent(int _eventIndex)
    {
        CEvent eventObj = EventManager.m_events[_eventIndex];

        switch (eventObj.m_message)
        {
            case "noaitwist": //twist button 2
                handleNoAITwistEvent();
            break;
            case "aitwist":
                handleAITwistEvent();
                break;
            case "fasttwist": //twist button 0
                handleFastTwistEvent();
                break;
            case "slowtwist":
                handleSlowTwistEvent();
                break;
            case "enableBulls": //twist button 1
                handleEnableBullTwistEvent();
                break;
            case "disableBulls":
                handleDisableBullTwistEvent();
                break;

            case "play":
                handlePlayEvent();
                break;
            case "info":
                handleInfoEvent();
                break;
            case "back":
                handleBackEvent();
                break;
            case "back from info":
                handleBackFromInfoEvent();
                break;
            case "fill with robots":
                handleFillWithRobotsEvent(eventObj);
                break;
            case "empty robots":
                handleEmptyRobotsEvent(eventObj);
                break;
            case "toggle player":
                handleTogglePlayerEvent(eventObj);
                break;
            case "easymodo":
                handleEasyModoEvent();
                break;
            case "hardmodo":
                handleHardModoEvent();
                break;
            case "show UI":
            {
                showAndEnableUIControls();
            }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Sets hard difficulty and refreshes each shown non-human character: reset, standing animation
    /// and a puff 1.25 units above it. Humans and hidden slots are skipped.
    /// </summary>
    private void handleHardModoEvent()
    {
        BattleScene.m_difficulty = Difficulty.HARD;
        for ( int i = 0; i < BattleScene.m_players.Length; ++i )
        {
            if ( BattleScene.m_players[i].isHuman() || !BattleScene.m_players[i].isShown() )
                continue;
            


            BattleScene.resetPlayer(i);
            BattleScene.m_players[i].setTexture( false );
            BattleScene.m_players[i].perform(AnimationType.STANDING);
            new ParticleBurst(BattleScene.m_gameEE, BattleScene.m_puffEffectPrefab, BattleScene.m_players[i].getPosition() + Vector3.up * 1.25f, .9f);
        }
    }
    
    
    /// <summary>
    /// Same refresh as handleHardModoEvent, with normal difficulty.
    /// </summary>
    private void handleEasyModoEvent()
    {
        BattleScene.m_difficulty = Difficulty.NORMAL;
        for ( int i = 0; i < BattleScene.m_players.Length; ++i )
        {
            if ( BattleScene.m_players[i].isHuman() || !BattleScene.m_players[i].isShown() )
                continue;

            BattleScene.resetPlayer(i);
            BattleScene.m_players[i].setTexture(false);
            BattleScene.m_players[i].perform(AnimationType.STANDING);
            new ParticleBurst(BattleScene.m_gameEE, BattleScene.m_puffEffectPrefab, BattleScene.m_players[i].getPosition() + Vector3.up * 1.25f, .9f);
        }
    }
    
    /// <summary>
    /// Ignored while leaving. e.m_int carries the slot id. After the toggle, with nobody selected
    /// the info button returns, twist controls are disabled and the blink wait restarts at 7 s;
    /// otherwise the info button goes and twist controls are enabled.
    /// </summary>
    private void handleTogglePlayerEvent( CEvent e )
    {
        if (m_exiting)
            return;
        
        int playerId = e.m_int;
        
        toggleController(playerId);
        bool shouldShowInfoButton = !isAnyCharacterSelected();
        
        if (shouldShowInfoButton)
        {
            resetBlinkingTimerWhenPlayersHaveLeft();
            activateInfoButton();
            deactivateTwistControls();
        }
        else
        {
            deactivateInfoButton();
            activateTwistControls();
        }
    }
    
    /// <summary>
    /// Only State-type events are accepted. The leave and puff sounds play once for the whole
    /// batch, and each AI slot then leaves without its own sound through toggleController(i,
    /// false), which sends AI slots to leave.
    /// </summary>
    private void handleEmptyRobotsEvent( CEvent e )
    {
        if ( e.m_type != TLEventType.State )
            return;
        
        if ( BattleScene.m_activePlayers.Count > 0 )
        {
            if ( BattleScene.m_activeTwists[1] ) 
                AudioManager.playEffect(BattleScene.m_sound_playerLeave);
            AudioManager.playEffect(BattleScene.m_sound_tenor_puff);
        }

        for ( int i = 0; i < BattleScene.m_players.Length; ++i )
        {
            TouchControllerLogic controller = (TouchControllerLogic)BattleScene.m_players[i].getController();
            if (controller.m_activeControllerType == ControllerType.AI)
            {
                toggleController( i, false );
            }
        }
        
        // With one active player left the cluster is hidden whatever the robots twist, unlike
        // checkIfSinglePlayer.
        if (BattleScene.m_activePlayers.Count == 1)
        {
            m_playButtonCluster.hide();
        }
    }

    /// <summary>
    /// Turns each IDLE slot into a robot directly, without the showController result check used by
    /// leave: the type is set to AI, the slot joins both m_activePlayers and m_aiPlayers, and the
    /// character is reset, stood up with a puff and given setTexture(false) and setChant(false) as
    /// in the other robot paths.
    /// </summary>
    private void handleFillWithRobotsEvent( CEvent e )
    {
        bool addedPlayer = false;
        if ( e.m_type != TLEventType.State )
            return;
        
        for (int i = 0; i < BattleScene.m_players.Length; ++i)
        {
            TouchControllerLogic controller = (TouchControllerLogic)BattleScene.m_players[i].getController();
            if (controller.m_activeControllerType == ControllerType.IDLE)
            {
                BattleScene.m_players[i].setLastControllerType(ControllerType.IDLE);
                
                controller.showController(ControllerType.AI);
                controller.m_activeControllerType = ControllerType.AI;
                BattleScene.m_players[i].setLastControllerType(ControllerType.AI);
                BattleScene.m_activePlayers.Add(i);
                BattleScene.m_aiPlayers.Add(i);
                BattleScene.resetPlayer(i);
                BattleScene.m_players[i].perform(AnimationType.STANDING);
                new ParticleBurst(BattleScene.m_gameEE, BattleScene.m_puffEffectPrefab, BattleScene.m_players[i].getPosition() + Vector3.up * 1.25f, .9f);
                BattleScene.m_players[i].setTexture(false);
                BattleScene.m_players[i].setChant(false);
            }
        }

        if (!addedPlayer)
        {
            AudioManager.playEffect(BattleScene.m_sound_tenor_puff);
            m_resetStage = true;
        }
    }

    /// <summary>
    /// Restores the back and info buttons after the info card and resets controllers and scores for
    /// all players.
    /// </summary>
    private void handleBackFromInfoEvent()
    {
        tweenInBackButton( 0.5f );
        tweenInInfoButton( 0.5f );

        m_infoButton.activate( true );
        
        BattleScene.doForAllPlayers(BattleScene.resetControllersAndScore);
    }
    
    /// <summary>
    /// Runs once per visit through m_exiting: twist controls are destroyed, buttons tween out after
    /// 0.3 s, touches are disabled, open overlays are hidden and lights go off before the Scene 'to
    /// menu' event 0.6 s later.
    /// </summary>
    private void handleBackEvent()
    {
        if ( m_exiting )
            return;
        m_exiting = true;

        destroyTwistControls();
        
        tweenOutBackButton( 0.3f );
        tweenOutInfoButton( 0.3f );

        BattleScene.doForAllPlayers(BattleScene.disablePlayerControllerTouches);

        if (m_playButtonCluster.m_isVisible)
        {
            m_playButtonCluster.hide();
        }
        if (m_infoCard.m_isVisible)
        {
            m_infoCard.hide();
        }
        BattleScene.lightsOff();
       
        BattleScene.hideControllers();
        EventManager.dispatchDelayedEvent(TLEventType.Scene, "to menu", -1, -1f, Vector3.zero, .6f);

    }
    
    /// <summary>
    /// Acts only while the play cluster is hidden. The card is shown and controllers hidden, and
    /// the buttons tween out only if the info button was active, so a second 'info' does not replay
    /// the tween; the info button ends inactive either way.
    /// </summary>
    private void handleInfoEvent()
    {
        
        if (!m_playButtonCluster.m_isVisible)
        {
            if (!m_infoCard.m_isVisible && !m_playButtonCluster.m_isVisible)
            {
                m_infoCard.show();
                BattleScene.hideControllers();
            }

            if ( m_infoButton.isActivated() )
            {
                tweenOutBackButton( 0.2f );
                tweenOutInfoButton( 0.2f );
            }

            m_infoButton.activate( false );
        }
        else
        {
        }
    }

    /// <summary>
    /// With the robots twist on, 'fill with robots' is sent first, even while exiting. A start is
    /// refused with one active player and robots off; otherwise m_exiting locks the state, both
    /// buttons shrink from 1.1 to 0 scale in 0.1 s, and 'to game' follows after 0.3 s, or 1.3 s
    /// with robots.
    /// </summary>
    private void handlePlayEvent()
    {
        if ( BattleScene.m_activeTwists[2] )
        {
            EventManager.dispatchEvent(TLEventType.State, "fill with robots");
        }
        if ( !m_exiting )
        {
            if ( BattleScene.m_activePlayers.Count == 1 && !BattleScene.m_activeTwists[2]) 
                return;
            
            m_exiting = true;
            tweenOutTwistControls();
         
            BattleScene.m_uiEE.addEntityTween( m_backButton.entityId, TweenProperty.scale, TweenStyle.out_quad, Vector3.one * 1.1f, Vector3.zero, 0.1f, 0f );
            BattleScene.m_uiEE.addEntityTween( m_infoButton.entityId, TweenProperty.scale, TweenStyle.out_quad, Vector3.one * 1.1f, Vector3.zero, 0.1f, 0f );
            
            AudioManager.playEffect( BattleScene.m_sound_gui1 );
            if (BattleScene.m_activeTwists[2] == false)
                EventManager.dispatchDelayedEvent(TLEventType.Scene, "to game", -1, -1f, Vector3.zero, .3f);
            else
                EventManager.dispatchDelayedEvent(TLEventType.Scene, "to game", -1, -1f, Vector3.zero, 1.3f);

            // Every existing player's controller is deactivated so no toggles arrive before the
            // scene change.
            for ( int i = 0; i < BattleScene.m_players.Length; ++i )
            {
                if ( BattleScene.m_players[i] != null )
                {
                    BattleScene.m_players[i].getController().deactivate();
                }
            }
        }
    }
    
    /// <summary>
    /// Bull and speed twists save their choice and only flag a rebuild; the stage changes on the
    /// next execute.
    /// </summary>
    private void handleEnableBullTwistEvent()
    {
        CharacterLogic.enableBullTenors();
        PmSaveInterface.saveValue( SaveDataKeys.BULL_ENABLED_STATE, true );
        m_resetStage = true;
    }
    
    private void handleDisableBullTwistEvent()
    {
        CharacterLogic.disableBullTenors();
        PmSaveInterface.saveValue( SaveDataKeys.BULL_ENABLED_STATE, false );
        m_resetStage = true;
    }

    private void handleSlowTwistEvent()
    {
        // The rays pulse is skipped on low-end devices, here and in the other twist and join
        // paths.
        if (!BattleParams.LOW_END)
            BattleScene.m_rays.pulse(1f, BattleParams.AUDIENCE_BRIGHTNESS);
        PmSaveInterface.saveValue( SaveDataKeys.FAST_ENABLED_STATE, false);
        m_resetStage = true;
    }
    
    private void handleFastTwistEvent()
    {
        // Random.Range(-1f, 1f) below 0 picks one of the two join sounds with about even odds.
        if (UnityEngine.Random.Range(-1f, 1f) < 0f)
            AudioManager.playEffect(BattleScene.m_sound_playerJoin1);
        else
            AudioManager.playEffect(BattleScene.m_sound_playerJoin2);
        if (!BattleParams.LOW_END)
            BattleScene.m_rays.pulse(1f, BattleParams.AUDIENCE_BRIGHTNESS);
        PmSaveInterface.saveValue( SaveDataKeys.FAST_ENABLED_STATE, true );
        m_resetStage = true;
    }
    
    /// <summary>
    /// With robots on, one player can start, so the play cluster appears for a lone active player.
    /// </summary>
    private void handleAITwistEvent()
    {
        if (BattleScene.m_activePlayers.Count == 1)
        {
            m_playButtonCluster.show();
        }
        m_resetStage = true;
        PmSaveInterface.saveValue(SaveDataKeys.AI_ENABLED_STATE, true);
    }
    
    /// <summary>
    /// Turning robots off hides the cluster for a lone player and sends 'empty robots' to clear
    /// every AI slot before the choice is saved.
    /// </summary>
    private void handleNoAITwistEvent()
    {
        if (BattleScene.m_activePlayers.Count == 1)
        {
            m_playButtonCluster.hide();
        }
        EventManager.dispatchEvent(TLEventType.State, "empty robots");
        m_resetStage = true;
        PmSaveInterface.saveValue(SaveDataKeys.AI_ENABLED_STATE, false);
    }
    
    
    /// <summary>
    /// True as soon as any slot's controller is not IDLE, human or robot; false when all are idle.
    /// </summary>
    private bool isAnyCharacterSelected()
    {
        bool anyoneSelected = false;
        for (int i = 0; i < BattleScene.m_players.Length; ++i)
        {
            TouchControllerLogic controller = (TouchControllerLogic)BattleScene.m_players[i].getController();
            if (controller.m_activeControllerType != ControllerType.IDLE)
            {
                anyoneSelected = true;
                break;
            }
        }

        return anyoneSelected;
    }
    
    private void initSetupController( int id )
    {
        TouchControllerLogic controller = (TouchControllerLogic) BattleScene.m_players[id].getController();
        if ( controller.m_activeControllerType == ControllerType.IDLE)
        {
            controller.showController(ControllerType.JOINED);
            BattleScene.resetPlayer(id);
            BattleScene.m_players[id].perform(AnimationType.STANDING);
            BattleScene.m_activePlayers.Add( id );
            if (BattleScene.m_activePlayers.Count>1)
            {
                m_playButtonCluster.show();
            } else if (BattleScene.m_activePlayers.Count==1 && BattleScene.m_activeTwists[2])
            {
                m_playButtonCluster.show();
            }
        } else if (controller.m_activeControllerType == ControllerType.JOINED)
        {
            controller.showController(ControllerType.AI);
            BattleScene.resetPlayer(id);
            BattleScene.m_players[id].perform(AnimationType.STANDING);
            BattleScene.m_players[id].setTexture(false);
            BattleScene.m_players[id].setChant(false);
            if (!Debug.isDebugBuild)
            {
                bool anyHumans = false;
                for ( int i = 0; i < BattleScene.m_players.Length; ++i ) 
                {
                    if (BattleScene.m_players[i].isHuman())
                    {
                        anyHumans = true;
                        break;
                    }
                }

                if ( !anyHumans )
                {
                    m_playButtonCluster.hide();
                }
            }
        }
        m_resetStage = true;
    }
    
    private void toggleStartController(int id )
    {
        TouchControllerLogic controller = (TouchControllerLogic) BattleScene.m_players[ id ].getController();
        if ( controller.m_activeControllerType == ControllerType.JOINED )
        {
            BattleScene.resetPlayer( id );
            BattleScene.m_players[ id ].sing();
            new ParticleBurst( BattleScene.m_gameEE, BattleScene.m_puffEffectPrefab, BattleScene.m_players[ id ].getPosition() + Vector3.up * 1.25f, .9f );
            AudioManager.playEffect( BattleScene.m_sound_tenor_puff);
            BattleScene.m_activePlayers.Add( id );
            BattleScene.m_players[id].perform(AnimationType.STANDING);
        }
        else if ( controller.m_activeControllerType == ControllerType.AI )
        {
            BattleScene.resetPlayer( id );
            BattleScene.m_players[ id ].perform( AnimationType.STANDING );
            new ParticleBurst( BattleScene.m_gameEE, BattleScene.m_puffEffectPrefab, BattleScene.m_players[ id ].getPosition() + Vector3.up * 1.25f, .9f );
            BattleScene.m_players[ id ].setTexture( false );
            BattleScene.m_players[ id ].setChant( false );
            AudioManager.playEffect( BattleScene.m_sound_tenor_puff);
            BattleScene.m_activePlayers.Add( id );
        }
    }
    
    /// <summary>
    /// Keeps the play cluster in step with the active count: shown for two or more, or for one with
    /// robots on; hidden for none, or for one with robots off. For example, one player with robots
    /// on shows it, and the same player with robots off hides it.
    /// </summary>
    private void checkIfSinglePlayer()
    {
        if (BattleScene.m_activePlayers.Count>=1)
        {
            if ((BattleScene.m_activePlayers.Count > 0 && BattleScene.m_activeTwists[2]) || 
                BattleScene.m_activePlayers.Count > 1)
            {
                m_playButtonCluster.show();
            }
        }

        if (BattleScene.m_activePlayers.Count == 0)
        {
            m_playButtonCluster.hide();
        }
        else if (BattleScene.m_activePlayers.Count == 1 && !BattleScene.m_activeTwists[2])
        {
            m_playButtonCluster.hide();
        }

    }
    
    /// <summary>
    /// Toggle with sound, used by the 'toggle player' event.
    /// </summary>
    private void toggleController(int id)
    {
        toggleController( id, true );
    }
    
    /// <summary>
    /// Does nothing when the controller refuses the JOINED view. Otherwise the slot is recorded as
    /// joined, reset and made to sing with a puff; the crown signature sounds only with playAudio,
    /// while the join sound when twist 1 is active and the puff sound play regardless.
    /// </summary>
    private void joinHuman(int id, bool playAudio)
    {
        TouchControllerLogic controller = (TouchControllerLogic) BattleScene.m_players[ id ].getController();
        
        if ( controller.showController( ControllerType.JOINED ) == false )
            return;

        BattleScene.m_players[id].setLastControllerType(ControllerType.JOINED);

        BattleScene.resetPlayer( id );
        BattleScene.m_players[ id ].sing();
        new ParticleBurst( BattleScene.m_gameEE, BattleScene.m_puffEffectPrefab, BattleScene.m_players[ id ].getPosition() + Vector3.up * 1.25f, .9f );
        if (playAudio) 
            AudioManager.playEffect( BattleScene.m_players[ id ].getCrownSignature() );

        if (BattleScene.m_activeTwists[1]) 
        {
            if ( UnityEngine.Random.Range(-1f, 1f) < 0f )
                AudioManager.playEffect( BattleScene.m_sound_playerJoin1 );
            else
                AudioManager.playEffect( BattleScene.m_sound_playerJoin2 );
        }

        AudioManager.playEffect( BattleScene.m_sound_tenor_puff );

        if (!BattleParams.LOW_END)
            BattleScene.m_rays.pulse(1f, BattleParams.AUDIENCE_BRIGHTNESS);

        // The slot is added before checkIfSinglePlayer, which reads the new count.
        BattleScene.m_activePlayers.Add( id );
        checkIfSinglePlayer();

        BattleScene.m_players[id].perform(AnimationType.STANDING);
    }
    
    private void joinAI(int id, bool playAudio)
    {
        TouchControllerLogic controller = (TouchControllerLogic)BattleScene.m_players[id].getController();

        if ( controller.showController(ControllerType.AI) == false )
            return;
        
        BattleScene.m_players[id].setLastControllerType(ControllerType.AI);
        
        BattleScene.resetPlayer( id );

        BattleScene.m_players[id].perform(AnimationType.STANDING);
        new ParticleBurst( BattleScene.m_gameEE, BattleScene.m_puffEffectPrefab, BattleScene.m_players[ id ].getPosition() + Vector3.up * 1.25f, .9f );

        BattleScene.m_players[id].setTexture(false);
        BattleScene.m_players[id].setChant(false);
        if (playAudio)
        {
            AudioManager.playEffect( BattleScene.m_players[ id ].getCrownSignature() );
            AudioManager.playEffect( BattleScene.m_sound_tenor_puff );
        }
        BattleScene.m_aiPlayers.Add( id );
        checkIfSinglePlayer();
        
        if ( !Debug.isDebugBuild && BattleScene.m_aiPlayers.Count == BattleScene.m_activePlayers.Count )
            m_playButtonCluster.hide();
    }

    private void forceToggleAIsIfNeeded()
    {
        bool anyAIPresent = false;
        bool anyHumansPresent = false;
        
        for ( int i = 0; i < BattleScene.m_players.Length; ++i )
        {
            ICharacter character = BattleScene.m_players[i];
            if (!character.isHuman() && character.isShown())
            {
                anyAIPresent = true;
            } else if (character.isHuman() && character.isShown())
            {
                anyHumansPresent = true;
            }
        }
        
        if (!anyAIPresent && BattleScene.m_activeTwists[2]) //AI TWIST AKTIIVINEN
        {
            twistControlContainer.forceToggleRobots();
        }
        
        if (!anyHumansPresent && BattleScene.m_activeTwists[2])
        {
            twistControlContainer.forceToggleRobots();
            EventManager.dispatchEvent(TLEventType.State, "empty robots");
        }
    }
    
    /// <summary>
    /// Nothing happens if the IDLE view is refused; otherwise the character is hidden with a puff,
    /// sounds play only with playAudio, the slot leaves m_activePlayers and the play cluster is
    /// rechecked.
    /// </summary>
    private void leave(int id, bool playAudio)
    {
        TouchControllerLogic controller = (TouchControllerLogic)BattleScene.m_players[id].getController();

        if ( controller.showController(ControllerType.IDLE) == false )
            return;
        
        BattleScene.m_players[id].setLastControllerType(ControllerType.IDLE);
        
        new ParticleBurst( BattleScene.m_gameEE, BattleScene.m_puffEffectPrefab, BattleScene.m_players[ id ].getPosition() + Vector3.up * 1.25f, .9f );
        BattleScene.m_players[id].hide();
        if (playAudio)
        {
            AudioManager.playEffect( BattleScene.m_sound_tenor_puff);
            if ( BattleScene.m_activeTwists[1] ) 
                AudioManager.playEffect( BattleScene.m_sound_playerLeave );
        }
        BattleScene.m_activePlayers.Remove( id );
        checkIfSinglePlayer();
    }
    
    /// <summary>
    /// The flag is cleared first, then each twist rebuilds its stage from its own active flag,
    /// index for index, before the scene's stage reset.
    /// </summary>
    private void resetStage()
    {
        m_resetStage = false;
        for ( int i = 0; i < BattleScene.m_twists.Length; ++i )
        {
            BattleScene.m_twists[i].setupStage(BattleScene.m_activeTwists[i]);
        }
        
        BattleScene.resetStage();
    }
    
    /// <summary>
    /// A slot changes by its current controller type: IDLE joins as a human and cuts any blink
    /// short, while JOINED and AI both leave to IDLE; other types are ignored.
    /// </summary>
    private void toggleController(int id, bool _playAudio)
    {
        TouchControllerLogic controller = (TouchControllerLogic) BattleScene.m_players[ id ].getController();
        if ( controller.m_activeControllerType == ControllerType.IDLE )
        {
            joinHuman( id, _playAudio );
            resetBlinkingWhenPlayerJoins();
        }
        else if ( controller.m_activeControllerType == ControllerType.JOINED )
        {
            leave( id, _playAudio );
        }
        else if ( controller.m_activeControllerType == ControllerType.AI )
        {
            leave( id, _playAudio );
        }
    }
}
