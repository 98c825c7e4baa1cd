/*
 * Two states of the battle state machine share this file and coordinate through the static
 * BattleScene and through EventManager Level events. Play runs a round: enter builds two mirrored
 * clock buttons and a middle-screen sensor, execute counts round seconds and awards highlight
 * points, and a "pause" event dispatches a delayed "pause game" state event. Pause shows two quit
 * buttons and a play button cluster and, on the first "quit" or "play" event, dispatches a delayed
 * "exit game to menu" or "resume game". Each enter subscribes to Level events and the back button,
 * and exit unsubscribes and removes the entities that enter created.
 */
using UnityEngine;

namespace GameMode.Powerups
{
    public class Pause : IListenerDispatcher, IState
    {
        #region Properties

        /// <summary>
        /// Its tapped handler is also hooked to the Android back button in enter, so pressing back
        /// takes the same path as tapping this button.
        /// </summary>
        private BasicButton m_quit1;

        private BasicButton m_quit2;

        private int m_countAnchor;

        public PlayButtonCluster m_playButtonCluster;

        /// <summary>
        /// Set by the first "quit" or "play" event so that later taps or back presses are ignored
        /// and no second state event is dispatched.
        /// </summary>
        private bool m_exiting;

        #endregion

        #region Constructors

        #endregion

        #region Methods

        public void enter(IStatedObject parent)
        {
            // The two quit buttons mirror each other across the screen at plus and minus
            // SECONDARY_BUTTON_POSITION on x, rotated to -90 and 90 degrees, and both grow in from
            // zero scale.
            m_quit1 = new BasicButton(null, BattleScene.m_uiEE, BattleScene.p_uiSE, Frames.getFrame(Frames.UIHomeButton), "quit");
            BattleScene.m_uiEE.setEntityRotation(m_quit1.entityId, new Vector3(0f, 0f, -90f));
            BattleScene.m_uiEE.setEntityPosition(m_quit1.entityId, new Vector3(-BattleParams.SECONDARY_BUTTON_POSITION, 0f, 0f));
            BattleScene.m_uiEE.addEntityTween(m_quit1.entityId, TweenProperty.scale, TweenStyle.out_bounce, Vector3.zero, Vector3.one, 0.5f, 0f);
            m_quit2 = new BasicButton(null, BattleScene.m_uiEE, BattleScene.p_uiSE, Frames.getFrame(Frames.UIHomeButton), "quit");
            BattleScene.m_uiEE.setEntityRotation(m_quit2.entityId, new Vector3(0f, 0f, 180f));
            BattleScene.m_uiEE.setEntityRotation(m_quit2.entityId, new Vector3(0f, 0f, 90f));
            BattleScene.m_uiEE.setEntityPosition(m_quit2.entityId, new Vector3(BattleParams.SECONDARY_BUTTON_POSITION, 0f, 0f));
            BattleScene.m_uiEE.addEntityTween(m_quit2.entityId, TweenProperty.scale, TweenStyle.out_bounce, Vector3.zero, Vector3.one, 0.5f, 0f);
            m_playButtonCluster = new PlayButtonCluster(null, BattleScene.m_uiEE, BattleScene.p_uiSE, PlayButtonClusterType.BattleModePause, BattleScene.m_roundNumber);
            m_playButtonCluster.show();
            // handleEvent only receives events once this registration is made; exit removes it
            // again.
            EventManager.addEventListener(this, TLEventType.Level);
            // Player slots can be null, so each one is checked before its animation is stopped.
            for (int i = 0; i < BattleScene.m_players.Length; i++)
            {
                if (BattleScene.m_players[i] != null)
                {
                    BattleScene.m_players[i].stopAnimation();
                }
            }
            BattleScene.m_cameraLogic.m_cameraState = CameraState.Pause;
            m_exiting = false;
            // The same handler is removed both in handleEvent and in exit; removing a delegate
            // that is no longer subscribed leaves a C# event unchanged, so doing it twice is
            // harmless.
            AndroidBackButton.pressedEvent += m_quit1.tapped;
        }

        public void execute()
        {

        }

        public void exit()
        {
            AndroidBackButton.pressedEvent -= m_quit1.tapped;
            EventManager.removeEventListeners(this);
            BattleScene.m_uiEE.removeEntity(m_quit1.entityId);
            BattleScene.m_uiEE.removeEntity(m_quit2.entityId);
            BattleScene.m_uiEE.removeEntity(m_playButtonCluster.entityId);
        }

        public void handleEvent(int _eventIndex)
        {
            // Once an exit is under way, every further event is dropped before it is even looked
            // up.
            if (m_exiting) return;
            CEvent ev = EventManager.m_events[_eventIndex];
            // Other Level messages return here, before any subscription or tween is changed.
            if (ev.m_message != "quit" && ev.m_message != "play") return;
            AndroidBackButton.pressedEvent -= m_quit1.tapped;
            m_exiting = true;
            BattleScene.m_uiEE.removeEntityTweens(m_quit1.entityId);
            BattleScene.m_uiEE.removeEntityTweens(m_quit2.entityId);
            // Both quit buttons shrink from 1.1 times their size to zero, whichever of quit or
            // play was chosen.
            BattleScene.m_uiEE.addEntityTween(m_quit1.entityId, TweenProperty.scale, TweenStyle.out_quad, Vector3.one * 1.1f, Vector3.zero, 0.1f, 0.3f);
            BattleScene.m_uiEE.addEntityTween(m_quit2.entityId, TweenProperty.scale, TweenStyle.out_quad, Vector3.one * 1.1f, Vector3.zero, 0.1f, 0.3f);
            switch (ev.m_message)
            {
                case "quit":
                    handleQuitEvent();
                    break;
                case "play":
                    handlePlayEvent();
                    break;
            }
        }

        private void handleQuitEvent()
        {
            // Quitting hides and flickers items, lights the room, turns the lights off and hides
            // the controllers, and then asks for "exit game to menu" through a delayed dispatch
            // with 0.5f, so the state change is not handled inside this call.
            EventManager.dispatchEvent(TLEventType.Item, "hide item");
            EventManager.dispatchEvent(TLEventType.Item, "flicker item");
            EventManager.dispatchEvent(TLEventType.Spotlight, "enlighten room");
            BattleScene.lightsOff();
            
            // The cluster is hidden only if it is still visible.
            if (m_playButtonCluster.m_isVisible)
            {
                m_playButtonCluster.hide();
            }
            EventManager.dispatchDelayedEvent(TLEventType.State, "exit game to menu", -1, -1f, Vector3.zero, 0.5f);
            BattleScene.hideControllers();
            BattleScene.m_mainSpotlight.disablePhantomModes();
        }

        private void handlePlayEvent()
        {
            // Resuming only plays the GUI sound and queues "resume game" with 1.5f; the buttons
            // are left to their shrink tweens.
            AudioManager.playEffect(BattleScene.m_sound_gui1, 1f);
            EventManager.dispatchDelayedEvent(TLEventType.State, "resume game", -1, -1f, Vector2.zero, 1.5f);
        }

        #endregion
    }

    /// <summary>
    /// The in-round state: shows the time left on both clock buttons, ends the round when the clock
    /// runs out and turns a tap on either clock into a pause.
    /// </summary>
    public class Play : IListenerDispatcher, IState
    {
        #region Properties

        private ClockButton m_pause1;

        private ClockButton m_pause2;

        private MiddleScreenPauseSensor m_pauseSensor;

        private int m_countAnchor;

        /// <summary>
        /// Game time of the last counted second. enter does not reset it, and it starts at 0, so
        /// the first second is counted once m_gameTime passes 1.
        /// </summary>
        private float m_intervalStamp;

        /// <summary>
        /// Set when a pause is requested; exit reads it to decide whether to freeze players and
        /// store the music and chant positions.
        /// </summary>
        public bool m_exiting;

        #endregion

        #region Constructors
        #endregion

        #region Methods

        public void enter(IStatedObject parent)
        {
            // Counts human players among the active ones; m_activePlayers holds player slot
            // numbers that are cast back to int to index m_players.
            int humanPlayersPlaying = 0;

            for (int i = 0; i < BattleScene.m_activePlayers.Count; i++)
            {
                int playerNumber = (int)BattleScene.m_activePlayers[i];

                if (BattleScene.m_players[playerNumber].isHuman())
                {
                    humanPlayersPlaying++;
                }
            }
            
            int roundNumber = BattleScene.m_roundNumber;
            AnalyticsManager.roundStart(roundNumber);
            // Player count and speed are only reported when the first round starts.
            if (roundNumber == 1)
            {
                AnalyticsManager.playersSelected(humanPlayersPlaying);
                AnalyticsManager.speedSelected(BattleScene.m_activeTwists[1]);
            }

            m_pause1 = new ClockButton(null, BattleScene.m_uiEE, BattleScene.p_uiSE, BattleScene.m_fontEngine_Stylish, Frames.getFrame(Frames.ButtonRing));
            // Same mirrored layout as the quit buttons of the pause state: x at plus and minus
            // SECONDARY_BUTTON_POSITION, rotated to -90 and 90 degrees.
            BattleScene.m_uiEE.setEntityRotation(m_pause1.entityId, new Vector3(0f, 0f, -90f));
            BattleScene.m_uiEE.setEntityPosition(m_pause1.entityId, new Vector3(-BattleParams.SECONDARY_BUTTON_POSITION, 0f, 0f));
            m_pause2 = new ClockButton(null, BattleScene.m_uiEE, BattleScene.p_uiSE, BattleScene.m_fontEngine_Stylish, Frames.getFrame(Frames.ButtonRing));
            BattleScene.m_uiEE.setEntityRotation(m_pause2.entityId, new Vector3(0f, 0f, 180f));
            BattleScene.m_uiEE.setEntityRotation(m_pause2.entityId, new Vector3(0f, 0f, 90f));
            BattleScene.m_uiEE.setEntityPosition(m_pause2.entityId, new Vector3(BattleParams.SECONDARY_BUTTON_POSITION, 0f, 0f));
            BattleScene.m_cameraLogic.m_cameraState = CameraState.Ingame;
            // The sensor's message "middleareahit" is the one handleEvent matches to dim-flash the
            // scene.
            m_pauseSensor = new MiddleScreenPauseSensor(null, BattleScene.m_uiEE, "middleareahit");
            EventManager.addEventListener(this, TLEventType.Level);
            m_exiting = false;
            BattleScene.enableControllers();
            BattleScene.unfreezeCharacters();
            LocalAchievements.updateAchievementTrackersAtGamePlayRoundStart();
            // Both the back button and app suspension call onBackButtonPress, so suspending the
            // app pauses the round as a tap on the clock would.
            AndroidBackButton.pressedEvent += onBackButtonPress;
            AppSuspension.suspendingAppEvent += onBackButtonPress;
        }

        public void execute()
        {
            // Counts at most one round second per call. If game time is still more than a second
            // ahead after the stamp moves by one, the stamp jumps to the current time, so missed
            // seconds are dropped rather than counted in a burst: with the stamp at 10 and game
            // time 13.4, the round time rises by one, the stamp becomes 13.4 and the next second
            // counts after 14.4.
            if (BattleScene.m_gameTime > m_intervalStamp + 1f)
            {
                BattleScene.m_currentRoundTime++;
                m_intervalStamp++;
                if (BattleScene.m_gameTime > m_intervalStamp + 1f)
                {
                    m_intervalStamp = BattleScene.m_gameTime;
                }
                int timeLeft = BattleScene.m_roundLength - BattleScene.m_currentRoundTime;

                m_pause1.changeLabel1(timeLeft.ToString());
                m_pause2.changeLabel1(timeLeft.ToString());
                // Cues by seconds left: with m_roundLength 90, warnings sound at round times 60,
                // 70 and 80 with three different sounds, then the count sound plays each second
                // from 85 to 89.
                if (BattleScene.m_currentRoundTime == BattleScene.m_roundLength - 30)
                {
                    AudioManager.playEffect(BattleScene.m_sound_timer_count, 1f);
                    m_pause1.pulse();
                    m_pause2.pulse();
                }
                if (BattleScene.m_currentRoundTime == BattleScene.m_roundLength - 20)
                {
                    AudioManager.playEffect(BattleScene.m_sound_timer_alarm2, 1f);
                    m_pause1.pulse();
                    m_pause2.pulse();
                }
                if (BattleScene.m_currentRoundTime == BattleScene.m_roundLength - 10)
                {
                    AudioManager.playEffect(BattleScene.m_sound_timer_alarm, 1f);
                    m_pause1.pulse();
                    m_pause2.pulse();
                }
                // The final second is left out so that only the end sound plays when time runs
                // out.
                if (BattleScene.m_currentRoundTime >= BattleScene.m_roundLength - 5 && BattleScene.m_currentRoundTime != BattleScene.m_roundLength)
                {
                    AudioManager.playEffect(BattleScene.m_sound_timer_count, 1f);
                    m_pause1.pulse();
                    m_pause2.pulse();
                }
                // Uses >= so the round still ends if the counter ever passes the length. Rounds 1
                // and 2 dispatch "round ends"; round 3 and later dispatch "game ends".
                if (BattleScene.m_currentRoundTime >= BattleScene.m_roundLength)
                {
                    AudioManager.playEffect(BattleScene.m_sound_timer_end, 1f);
                    EventManager.releaseTimedEvents(TLEventType.Effect);
                    EventManager.removeTimedEvents();
                    if (BattleScene.m_roundNumber < 3)
                    {
                        EventManager.dispatchEvent(TLEventType.State, "round ends");
                    }
                    else
                    {
                        EventManager.dispatchEvent(TLEventType.State, "game ends");
                    }
                }
            }
            // Scoring is checked on every call, not only when a second is counted.
            scoringUpdate();
        }

        private void scoringUpdate()
        {
            // Was there a player highlighted during this execute() step
            if (BattleScene.m_highlightedPlayer != -1 && BattleScene.m_highlightedPlayer != FatLadyLogic.LADY_FAKE_PLAYER_ID)
            {
                // Awards 1000 points per second while a real player is highlighted, with the same
                // catch-up rule as the round clock; -1 and the fake player id of the lady award
                // nothing.
                if (BattleScene.m_gameTime > BattleScene.m_lastPointsAwarded + 1f)
                {
                    BattleScene.awardPoints(1000);
                    BattleScene.m_lastPointsAwarded++;
                    if (BattleScene.m_gameTime > BattleScene.m_lastPointsAwarded + 1f)
                    {
                        BattleScene.m_lastPointsAwarded = BattleScene.m_gameTime;
                    }
                }
            }
        }

        private void onBackButtonPress()
        {
            // The handler unsubscribes itself first, so a second back press or suspension cannot
            // tap the clock again.
            AndroidBackButton.pressedEvent -= onBackButtonPress;
            AppSuspension.suspendingAppEvent -= onBackButtonPress;
            m_pause1.tapped();
        }

        public void exit()
        {
            AndroidBackButton.pressedEvent -= onBackButtonPress;
            AppSuspension.suspendingAppEvent -= onBackButtonPress;
            EventManager.removeEventListeners(this);
            BattleScene.m_fontEngine_Basic.removeStringWithAnchor(m_countAnchor);
            BattleScene.m_uiEE.removeEntity(m_pause1.entityId);
            BattleScene.m_uiEE.removeEntity(m_pause2.entityId);
            BattleScene.m_uiEE.removeEntity(m_pauseSensor.entityId);
            // Notes are turned off on every exit; resume and start turn them back on.
            BattleScene.m_notesDisabled = true;
            EventManager.removeTimedEvents(TLEventType.UIEffect);

            // Only an exit that follows a pause request freezes players and saves the music and
            // chant positions before stopping them, so they can be continued later.
            if (m_exiting)
            {
                BattleScene.freezePlayers();
                BattleScene.m_musicPauseTime = AudioManager.m_music_channel_1.time;
                BattleScene.m_chantPauseTime = AudioManager.m_effect_channel_1.time;
                AudioManager.stop("music1");
                BattleScene.stopChants();
            }
        }

        /// <summary>
        /// Undoes a pause: unfreezes characters, clears the paused flag, restarts music unless
        /// LOW_END_SOUND is set, and turns notes and the current chant back on.
        /// </summary>
        public void resume()
        {
            BattleScene.unfreezeCharacters();
            BattleScene.m_paused = false;

            if (!BattleParams.LOW_END_SOUND)
            {
                BattleScene.resumeMusic();
            }

            BattleScene.m_notesDisabled = false;
            BattleScene.resumeCurrentChant();
        }

        /// <summary>
        /// Starts play at the given spotlight location: spawns the spotlight, unfreezes characters
        /// and sets up the round for each of four twists with its active flag, so m_twists and
        /// m_activeTwists need at least four entries.
        /// </summary>
        public void start(Vector3 spotlightLocation)
        {
            AudioManager.playEffect(BattleScene.m_sound_spotlight_on, 1f);
            BattleScene.spawnSpotlight(spotlightLocation);
            BattleScene.unfreezeCharacters();

            for (int i = 0; i < 4; i++)
            {
                BattleScene.m_twists[i].setupRound(BattleScene.m_activeTwists[i], BattleScene.m_roundNumber);
            }
            BattleScene.playMusicAtPlayStart();
            BattleScene.playMutedChants();
            BattleScene.m_notesDisabled = false;
        }

        public void handleEvent(int _eventIndex)
        {
            CEvent ev = EventManager.m_events[_eventIndex];
            // A pause request shrinks both clocks, queues "pause game" with 0.25f and marks the
            // state as exiting and paused; once exiting, further pause events do nothing.
            if (ev.m_message == "pause")
            {
                if ( ! m_exiting)
                {
                    BattleScene.m_uiEE.addEntityTween(m_pause1.entityId, TweenProperty.scale, TweenStyle.out_quad, Vector3.one * 1.1f, Vector3.zero, 0.1f, 0f);
                    BattleScene.m_uiEE.addEntityTween(m_pause2.entityId, TweenProperty.scale, TweenStyle.out_quad, Vector3.one * 1.1f, Vector3.zero, 0.1f, 0f);
                    EventManager.dispatchDelayedEvent(TLEventType.State, "pause game", -1, -1f, Vector3.zero, 0.25f);
                    m_exiting = true;
                    BattleScene.m_paused = true;
                }
            }
            else if (ev.m_message == "middleareahit")
            {
                // A middle-screen tap dim-flashes every present player and the stage, and the rays
                // too unless LOW_END is set; it is ignored once a pause is under way.
                if ( ! m_exiting)
                {
                    for (int i = 0; i < BattleScene.m_players.Length; i++)
                    {
                        if (BattleScene.m_players[i] != null)
                        {
                            BattleScene.m_players[i].dimmflash();
                        }
                    }
                    BattleScene.m_stage.dimmflash();
                    if (! BattleParams.LOW_END)
                    {
                        BattleScene.m_rays.dimmflash();                        
                    }
                }
            }
        }

        #endregion
    }
}
