/*
 * Runs the timed fighting phase of a death-match round. enter builds two clock buttons and a
 * middle-screen sensor, hooks the back button and app suspension, and frees the characters.
 * execute then moves the round clock forward once per second of game time and ends the round when
 * it runs out. Taps arrive through handleEvent, where "pause" marks the state as exiting, so the
 * later exit call freezes players and stores music positions for resume to restart. A round that
 * simply runs out leaves that flag false, so exit does not stop music1.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

namespace GameMode.DeathMatch {
    public class Play : IListenerDispatcher, IState {
        #region members

        /// <summary>
        /// Two clock buttons, one at each side of the screen, each showing the seconds left; the
        /// pause path shrinks both away.
        /// </summary>
        ClockButton m_pause1;
        ClockButton m_pause2;
        MiddleScreenPauseSensor m_pauseSensor;

        int m_countAnchor;

        /// <summary>
        /// Game time up to which whole seconds of round time have been counted; execute moves it
        /// forward in one-second steps.
        /// </summary>
        float m_intervalStamp;

        /// <summary>
        /// Set when a pause starts. It blocks further pause and flash handling and makes exit stop
        /// and store the music.
        /// </summary>
        public bool m_exiting;

        #region IState implementation

        #endregion

        #endregion

        #region construction

        #endregion

        #region IState

        public void enter(IStatedObject parent) {
            
            // Only the human count is kept, and it is reported to analytics once, in the first
            // round.
            int humanPlayers = 0;
            for (int i = 0; i < BattleScene.m_activePlayers.Count; i++) {
                int id = (int)BattleScene.m_activePlayers[i];
                var player = BattleScene.m_players[id];
                if (player.isHuman()) {
                    humanPlayers++;
                }
            }

            int round = BattleScene.m_roundNumber;

            AnalyticsManager.roundStart(round);

            if (round == 1) {
                AnalyticsManager.playersSelected(humanPlayers);
                // Index 1 of the active twists is the same flag RoundEnd treats as speed mode.
                AnalyticsManager.speedSelected(BattleScene.m_activeTwists[1]);
            }
            
            // Create the pause button
            m_pause1 = new ClockButton(null, BattleScene.m_uiEE, BattleScene.p_uiSE, BattleScene.m_fontEngine_Stylish,
                                       Frames.getFrame(Frames.ButtonRing));
            // The two buttons are turned -90 and +90 degrees and placed at opposite horizontal
            // edges, so they mirror each other.
            BattleScene.m_uiEE.setEntityRotation(m_pause1.entityId, new Vector3(0.0f, 0.0f, -90.0f));
            BattleScene.m_uiEE.setEntityPosition(m_pause1.entityId,
                                                 new Vector3(-BattleParams.SECONDARY_BUTTON_POSITION, 0.0f, 0.0f));

            m_pause2 = new ClockButton(null, BattleScene.m_uiEE, BattleScene.p_uiSE, BattleScene.m_fontEngine_Stylish,
                                       Frames.getFrame(Frames.ButtonRing));
            BattleScene.m_uiEE.setEntityRotation(m_pause2.entityId, new Vector3(0.0f, 0.0f, 90.0f));
            BattleScene.m_uiEE.setEntityPosition(m_pause2.entityId,
                                                 new Vector3(BattleParams.SECONDARY_BUTTON_POSITION, 0.0f, 0.0f));

            BattleScene.m_cameraLogic.m_cameraState = CameraState.Ingame;

            // The sensor raises "middleareahit", which handleEvent turns into a flash of the
            // players, stage and rays.
            m_pauseSensor = new MiddleScreenPauseSensor(null, BattleScene.m_uiEE, "middleareahit");

            EventManager.addEventListener(this, TLEventType.Level);

            // Cleared on every entry, so a pause taken in an earlier round cannot block pausing or
            // make exit stop the music.
            m_exiting = false;
            
            BattleScene.enableControllers();
            BattleScene.unfreezeCharacters();

            // Resetting achievement counters that need to count specific states during gameplay
            LocalAchievements.updateAchievementTrackersAtGamePlayRoundStart();
            
            // The back button and app suspension both route to one handler that acts as a pause
            // tap; exit removes both subscriptions.
            AndroidBackButton.pressedEvent += onBackButtonPress;
            AppSuspension.suspendingAppEvent += onBackButtonPress;
        }

        public void execute() {
            // A second is counted only once game time is more than a full second past the stamp.
            // For example, stamp 10.0 and game time 11.2 add one second and move the stamp to
            // 11.0.
            if (BattleScene.m_gameTime > m_intervalStamp + 1.0f) {
                BattleScene.m_currentRoundTime++;

                m_intervalStamp += 1.0f;
                // If more than one second is still behind, just use the game time
                if (BattleScene.m_gameTime > m_intervalStamp + 1) {
                    m_intervalStamp = BattleScene.m_gameTime;
                }

                int timeLeft = BattleScene.m_roundLength - BattleScene.m_currentRoundTime;
                m_pause1.changeLabel1(timeLeft.ToString());
                m_pause2.changeLabel1(timeLeft.ToString());

                // The 30, 20 and 10 seconds-left cues test for exact equality, so each fires once
                // as the counter passes that value.
                if (BattleScene.m_currentRoundTime == BattleScene.m_roundLength - 30) {
                    AudioManager.playEffect(BattleScene.m_sound_timer_count);
                    m_pause1.pulse();
                    m_pause2.pulse();
                }

                if (BattleScene.m_currentRoundTime == BattleScene.m_roundLength - 20) {
                    AudioManager.playEffect(BattleScene.m_sound_timer_alarm2);
                    m_pause1.pulse();
                    m_pause2.pulse();
                }

                if (BattleScene.m_currentRoundTime == BattleScene.m_roundLength - 10) {
                    AudioManager.playEffect(BattleScene.m_sound_timer_alarm);
                    m_pause1.pulse();
                    m_pause2.pulse();
                }

                // Covers the last five seconds but not zero. With a 90-second round this ticks at
                // counts 85 to 89, while count 90 goes to the end branch below.
                if (BattleScene.m_currentRoundTime >= BattleScene.m_roundLength - 5 &&
                    BattleScene.m_currentRoundTime != BattleScene.m_roundLength) {
                    AudioManager.playEffect(BattleScene.m_sound_timer_count);
                    m_pause1.pulse();
                    m_pause2.pulse();
                }

                if (BattleScene.m_currentRoundTime >= BattleScene.m_roundLength) {
                    AudioManager.playEffect(BattleScene.m_sound_timer_end);

                    // Clears the timed queue as the round ends. Effect events go through
                    // releaseTimedEvents first, then every remaining timed event is removed.
                    EventManager.releaseTimedEvents(TLEventType.Effect);
                    EventManager.removeTimedEvents();

                    // Rounds 1 and 2 lead to a round end, and round 3 or later ends the game.
                    // RoundEnd is what increments the round number, so this check sees the round
                    // just played.
                    if (BattleScene.m_roundNumber < 3) {
                        EventManager.dispatchEvent(TLEventType.State, "round ends");
                    } else {
                        EventManager.dispatchEvent(TLEventType.State, "game ends");
                    }
                }
            }
        }

        /// <summary>
        /// Unsubscribes from both events before acting, so a second back press or suspension cannot
        /// tap the button again.
        /// </summary>
        void onBackButtonPress() {
            AndroidBackButton.pressedEvent -= onBackButtonPress;
            AppSuspension.suspendingAppEvent -= onBackButtonPress;
            // Due to this behavior (basically reusing the pause button code), we might want to create an exit button with similar appearance.
            
            m_pause1.tapped();
        }

        /// <summary>
        /// Removing handlers that onBackButtonPress already removed has no effect on a C# event.
        /// </summary>
        public void exit() {
            AndroidBackButton.pressedEvent -= onBackButtonPress;
            AppSuspension.suspendingAppEvent -= onBackButtonPress;

            EventManager.removeEventListeners(this);

            BattleScene.m_fontEngine_Basic.removeStringWithAnchor(m_countAnchor);

            BattleScene.m_uiEE.removeEntity(m_pause1.entityId);
            BattleScene.m_uiEE.removeEntity(m_pause2.entityId);
            BattleScene.m_uiEE.removeEntity(m_pauseSensor.entityId);

            // Disable notes
            BattleScene.m_notesDisabled = true;

            EventManager.removeTimedEvents(TLEventType.UIEffect);

            // Only a pause sets this flag. The music and chant positions are stored on BattleScene
            // before both stop, and resume later calls resumeMusic.
            if (m_exiting) {
                BattleScene.freezePlayers();
                BattleScene.m_musicPauseTime = AudioManager.m_music_channel_1.time;
                BattleScene.m_chantPauseTime = AudioManager.m_effect_channel_1.time;

                AudioManager.stop("music1");
                BattleScene.stopChants();
            }
            
        }

        /// <summary>
        /// Reverses a pause-time exit: characters move again, the paused flag clears and notes come
        /// back. Music restarts only when LOW_END_SOUND is off.
        /// </summary>
        public void resume() {
            BattleScene.unfreezeCharacters();
            BattleScene.m_paused = false;

            if (!BattleParams.LOW_END_SOUND) {
                BattleScene.resumeMusic();
            }
            // Re-enable notes
            BattleScene.m_notesDisabled = false;
        }

        /// <summary>
        /// Each of the four twist slots is set up with its active flag and the current round
        /// number, then music starts and notes are enabled.
        /// </summary>
        public void start(Vector3 spotlightLocation) {
            // Unfreeze all characters
            BattleScene.unfreezeCharacters();

            // Start all the twists
            for (int i = 0; i < 4; i++) {
                BattleScene.m_twists[i].setupRound(BattleScene.m_activeTwists[i], BattleScene.m_roundNumber);
            }

            BattleScene.playMusicAtPlayStart();
            
            // Enable notes
            BattleScene.m_notesDisabled = false;
        }

        public void handleEvent(int _eventIndex) {
            var ev = EventManager.m_events[_eventIndex];

            switch (ev.m_message) {
                case "pause":
                    if (!m_exiting) {
                        // Both buttons shrink from 1.1 scale to zero over 0.1 s. The state change
                        // waits 0.25 s, so the shrink is seen first.
                        BattleScene.m_uiEE.addEntityTween(m_pause1.entityId, TweenProperty.scale, TweenStyle.out_quad,
                                                          Vector3.one * 1.1f, Vector3.zero, 0.1f, 0);
                        BattleScene.m_uiEE.addEntityTween(m_pause2.entityId, TweenProperty.scale, TweenStyle.out_quad,
                                                          Vector3.one * 1.1f, Vector3.zero, 0.1f, 0);
                        EventManager.dispatchDelayedEvent(TLEventType.State, "pause game", -1, -1, Vector3.zero, 0.25f);

                        m_exiting = true;
                        BattleScene.m_paused = true;
                    }
                    break;
                // Ignored once a pause has begun. Otherwise every existing player, the stage and,
                // except on LOW_END devices, the rays flash.
                case "middleareahit":
                    if (!m_exiting) {
                        for (int i = 0; i < BattleScene.m_players.Length; i++) {
                            if (BattleScene.m_players[i] != null) {
                                BattleScene.m_players[i].dimmflash();
                            }
                        }
                        BattleScene.m_stage.dimmflash();
                        if (!BattleParams.LOW_END) {
                            BattleScene.m_rays.dimmflash();
                        }
                    }
                    break;
            }
        }
        #endregion
    }
}
