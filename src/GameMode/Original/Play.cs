/*
 * Runs a live round. enter() sets up two clock buttons, a middle-screen tap sensor and the Level,
 * back-button and suspension hooks; InGame then calls start() to place the spotlight, set up the
 * four twists and start the music. execute() advances the round clock one second at a time,
 * refreshing the remaining-time labels, rolling for items, sounding warnings and, once time is up,
 * sending "round ends", or "game ends" from round 3 on. It also awards points on every frame. A
 * "pause" event shrinks the buttons and schedules "pause game", and m_exiting makes exit() freeze
 * play and save the music positions that resume() restores.
 */
using UnityEngine;

namespace GameMode.Original
{
    public class Play : IListenerDispatcher, IState
    {
        ClockButton m_pause1;
        ClockButton m_pause2;
        MiddleScreenPauseSensor m_pauseSensor;
        private int m_countAnchor;
        /// <summary>
        /// Game time of the last counted second. It is not reset in enter, so a value left from
        /// earlier is caught up by the snap in execute.
        /// </summary>
        private float m_intervalStamp;

        /// <summary>
        /// True once a pause has been requested; it also tells exit() that this exit is a pause
        /// rather than a round end.
        /// </summary>
        public bool m_exiting;

        public Play()
        {

        }
        
        public void enter(IStatedObject parent)
        {
            int humanPlayerCount = 0;
            // Counts the humans among the active players for round-1 analytics; each active index
            // must name a non-null entry in m_players.
            for (int i = 0; i < BattleScene.m_activePlayers.Count; ++i)
            {
                int playerIndex = (int)BattleScene.m_activePlayers[i];
                var player = BattleScene.m_players[playerIndex];
                
                if (player.isHuman())
                    humanPlayerCount += 1;
            }
            
            int roundNumber = BattleScene.m_roundNumber;
            AnalyticsManager.roundStart(roundNumber);
            if (roundNumber == 1)
            {
                AnalyticsManager.playersSelected(humanPlayerCount);
                AnalyticsManager.speedSelected(BattleScene.m_activeTwists[1]);
            }
            
            m_pause1 = new ClockButton(null, BattleScene.m_uiEE, BattleScene.p_uiSE, BattleScene.m_fontEngine_Stylish, Frames.getFrame(Frames.ButtonRing));
            BattleScene.m_uiEE.setEntityRotation(m_pause1.entityId, new Vector3(0, 0, -90));
            BattleScene.m_uiEE.setEntityPosition(m_pause1.entityId, new Vector3(-BattleParams.SECONDARY_BUTTON_POSITION, 0, 0));

            m_pause2 = new ClockButton(null, BattleScene.m_uiEE, BattleScene.p_uiSE, BattleScene.m_fontEngine_Stylish, Frames.getFrame(Frames.ButtonRing));
            BattleScene.m_uiEE.setEntityRotation(m_pause2.entityId, new Vector3(0, 0, 180));
            BattleScene.m_uiEE.setEntityRotation(m_pause2.entityId, new Vector3(0, 0, 90) );
            BattleScene.m_uiEE.setEntityPosition(m_pause2.entityId, new Vector3(BattleParams.SECONDARY_BUTTON_POSITION, 0, 0));

            BattleScene.m_cameraLogic.m_cameraState = CameraState.Ingame;

            m_pauseSensor = new MiddleScreenPauseSensor(null, BattleScene.m_uiEE, "middleareahit");
            EventManager.addEventListener(this, TLEventType.Level);
            m_exiting = false;


            BattleScene.enableControllers();
            BattleScene.unfreezeCharacters();
            BattleScene.m_mainSpotlight.activatePhantomModes();
            LocalAchievements.updateAchievementTrackersAtGamePlayRoundStart();


            // Both the back button and app suspension route to onBackButtonPress, which taps the
            // pause button.
            AndroidBackButton.pressedEvent += onBackButtonPress;
            AppSuspension.suspendingAppEvent += onBackButtonPress;
        }

        public void execute()
        {
            // Ticks once per second of game time, stepping the stamp by exactly 1 so fractions
            // carry over. If the stamp is still more than a second behind, it snaps to now and the
            // missed seconds are dropped. For example, stamp 5 at time 6.2 gives one tick and
            // stamp 6; stamp 6 at time 8.5 gives one tick and stamp 7, then 8.5 > 8, so the stamp
            // becomes 8.5.
            if (BattleScene.m_gameTime > m_intervalStamp + 1)
            {
                BattleScene.m_currentRoundTime++;
                m_intervalStamp += 1;

                if (BattleScene.m_gameTime > m_intervalStamp + 1)
                {
                    m_intervalStamp = BattleScene.m_gameTime;
                }

                int timeRem = (BattleScene.m_roundLength - BattleScene.m_currentRoundTime);

                // Gives about a one-in-five chance per second of showing an item; the int overload
                // of Random.Range returns 0, 1 or 2.
                if (Random.value > .8f)
                {
                    EventManager.dispatchEvent(TLEventType.Item, "show item", Random.Range(0, 3)); // range is random int.
                }

                m_pause1.changeLabel1(timeRem.ToString());
                m_pause2.changeLabel1(timeRem.ToString());

                // Warning cues by seconds left: 30, 20 and 10 each get their own sound, then every
                // second from 5 down to 1 repeats the count sound, and zero is left to the end
                // cue. In a 60 s round these fall at 30, 40, 50 and 55 to 59.
                if (BattleScene.m_currentRoundTime == BattleScene.m_roundLength - 30)
                {
                    AudioManager.playEffect(BattleScene.m_sound_timer_count, 1);
                    m_pause1.pulse();
                    m_pause2.pulse();
                }
                if (BattleScene.m_currentRoundTime == BattleScene.m_roundLength - 20)
                {
                    AudioManager.playEffect(BattleScene.m_sound_timer_alarm2, 1);
                    m_pause1.pulse();
                    m_pause2.pulse();
                }
                if (BattleScene.m_currentRoundTime == BattleScene.m_roundLength - 10)
                {
                    AudioManager.playEffect(BattleScene.m_sound_timer_alarm, 1);
                    m_pause1.pulse();
                    m_pause2.pulse();
                }
                if (BattleScene.m_currentRoundTime >= BattleScene.m_roundLength - 5 && BattleScene.m_currentRoundTime != BattleScene.m_roundLength)
                {
                    AudioManager.playEffect(BattleScene.m_sound_timer_count, 1);
                    m_pause1.pulse();
                    m_pause2.pulse();
                }
                // Uses >= so an overshoot still ends the round. Effect timers are released before
                // removeTimedEvents clears the queue. Rounds 1 and 2 end the round; round 3 and
                // beyond end the game.
                if (BattleScene.m_currentRoundTime >= BattleScene.m_roundLength)
                {
                    AudioManager.playEffect(BattleScene.m_sound_timer_end, 1);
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

            scoringUpdate();
        }

        /// <summary>
        /// Runs every frame, independent of the one-second tick.
        /// </summary>
        private void scoringUpdate()
        {
            Modes currentMode = BattleScene.m_currentMode;
           
            switch (currentMode)
            {
                case Modes.Phantom:               

                    // Because of the break, only the first lit slot is handled each frame, so one
                    // player scores per frame. The note and puff are skipped while that player's
                    // effect channel (numbered i + 1) is still playing; the points and bounces are
                    // not.
                    for (int i = 0; i < BattleScene.m_highlightedArray.Length; i++)
                    {
                        if (BattleScene.m_highlightedArray[i])
                        {
                            if (!AudioManager.isPlaying("effect" + (i + 1)))
                            {
                                BattleScene.addNote(i, true);
                                new ParticleBurst(BattleScene.m_gameEE, BattleScene.m_puffEffectPrefab, BattleScene.m_players[i].getPosition() + Vector3.up * 1.25f, .9f);
                            }

                            BattleScene.awardPoints(1000, i);
                            BattleScene.m_mainSpotlight.catchable = false;
                            EventManager.dispatchEvent(TLEventType.Spotlight, "bounce spotlight");
                            EventManager.dispatchEvent(TLEventType.Entity, "bounce character", i);
                            break;
                        }
                    }                  
                    break;
                default:
                    // Awards 1000 points at most once per second while a player colour is lit;
                    // nobody (-1) and the lady's slot (4) score nothing. Falling behind by over a
                    // second resets the stamp to now.
                    if (BattleScene.m_highlightedPlayer != -1 && BattleScene.m_highlightedPlayer != FatLadyLogic.LADY_FAKE_PLAYER_ID && BattleScene.m_gameTime > BattleScene.m_lastPointsAwarded + 1)
                    {
                        BattleScene.awardPoints(1000);
                        BattleScene.m_lastPointsAwarded += 1;

                        if (BattleScene.m_gameTime > BattleScene.m_lastPointsAwarded + 1)
                        {
                            BattleScene.m_lastPointsAwarded = BattleScene.m_gameTime;
                        }
                    }

                    break;
            }
        }

        /// <summary>
        /// Unhooks both sources first so a repeated back press or suspension cannot tap again; the
        /// hooks return only on the next enter.
        /// </summary>
        void onBackButtonPress()
        {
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

            // Notes stay off after any exit until start() or resume() turns them back on.
            BattleScene.m_notesDisabled = true;

            EventManager.removeTimedEvents(TLEventType.UIEffect);

            // Only a pause exit freezes the players and stores the music and chant positions; a
            // round or game end skips this.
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
        /// Called by InGame after "resume game" has switched back to this state. Music restarts
        /// unless LOW_END_SOUND is set, and in phantom mode only if the spotlight allows it; chants
        /// always resume.
        /// </summary>
        public void resume()
        {
            BattleScene.unfreezeCharacters();

            BattleScene.m_paused = false;

            if (!BattleParams.LOW_END_SOUND)
            {
                if (BattleScene.isPhantomMode())
                {
                    if (BattleScene.m_mainSpotlight.mayContinueMusic())
                    {
                        BattleScene.resumeMusic();
                    }
                }
                else
                {
                    BattleScene.resumeMusic();
                }
            }

            BattleScene.m_notesDisabled = false;

            BattleScene.resumeCurrentChant();
        }

        /// <summary>
        /// Called by InGame right after switching to this state, with the spotlight position taken
        /// from the "start game" event. Twist setup indexes slots 0 to 3, so both twist arrays need
        /// at least four entries; muted chants start only outside phantom mode.
        /// </summary>
        public void start(Vector3 spotlightLocation)
        {
            AudioManager.playEffect(BattleScene.m_sound_spotlight_on, 1);
            BattleScene.spawnSpotlight(spotlightLocation);
            BattleScene.unfreezeCharacters();
            for (int i = 0; i < 4; i++)
            {
                BattleScene.m_twists[i].setupRound( BattleScene.m_activeTwists[i], BattleScene.m_roundNumber);
            }

            BattleScene.playMusicAtPlayStart();
            if (!BattleScene.isPhantomMode())
            {
                BattleScene.playMutedChants();
            }
            BattleScene.m_notesDisabled = false;
        }

        public void handleEvent(int _eventIndex)
        {
            CEvent eEvent = EventManager.m_events[_eventIndex];

            // Guarded so a second pause request while the first is pending does nothing. m_paused
            // is set at once, while InGame switches to Pause only when the delayed "pause game"
            // arrives.
            if (eEvent.m_message == "pause")
            {
                if (!m_exiting)
                {
                    BattleScene.m_uiEE.addEntityTween(m_pause1.entityId, TweenProperty.scale, TweenStyle.out_quad, Vector3.one * 1.1f, Vector3.zero, .1f, 0f);
                    BattleScene.m_uiEE.addEntityTween(m_pause2.entityId, TweenProperty.scale, TweenStyle.out_quad, Vector3.one * 1.1f, Vector3.zero, .1f, 0);
                    EventManager.dispatchDelayedEvent(TLEventType.State, "pause game", -1, -1, Vector3.zero, .25f);
                    m_exiting = true;
                    BattleScene.m_paused = true;
                }
            }
            else if (eEvent.m_message == "middleareahit" && !m_exiting)
            {
                for (int i = 0; i < BattleScene.m_players.Length; i++)
                {
                    if (BattleScene.m_players[i] != null)
                    {
                        BattleScene.m_players[i].dimmflash();
                    }
                }

                BattleScene.m_stage.dimmflash();

                if (!BattleParams.LOW_END)
                {
                    BattleScene.m_rays.dimmflash();
                }
            }
        }
    }
}
