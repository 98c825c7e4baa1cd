/*
 * Runs an active LastMan round. enter reports round analytics, builds two mirrored clock buttons
 * and a middle-screen sensor, enables controllers and routes both the back button and app
 * suspension to a pause. execute advances a whole-second round timer from game time, shows the
 * seconds left on both clocks, plays warnings at 30, 20 and 10 seconds left and on each of the
 * last five, and dispatches "game ends" once time runs out. handleEvent turns "pause" into a
 * delayed "pause game" State event and "middleareahit" into a dim flash. When leaving through a
 * pause, exit freezes players and saves music and chant positions.
 */
using UnityEngine;

namespace GameMode
{
	namespace LastMan
	{
	    public class Play : IListenerDispatcher, IState
	    {
	        private ClockButton m_pause1;
	        private ClockButton m_pause2;
	        private MiddleScreenPauseSensor m_pauseSensor;
	        private int m_countAnchor;
	        /// <summary>
	        /// Game time at which the last whole second was counted; execute moves it forward by
	        /// one second per counted tick.
	        /// </summary>
	        private float m_intervalStamp;
	        /// <summary>
	        /// Set when a pause is accepted; it blocks further pause and middle-area handling and
	        /// tells exit to freeze players and save audio positions.
	        /// </summary>
	        public bool m_exiting = false;
	
	        public void enter(IStatedObject parent)
	        {
	            // Only human players among the active ones are counted for the round-one analytics
	            // report.
	            int playersCount = 0;
	            for (int i = 0; i < BattleScene.m_activePlayers.Count; i++)
	            {
	                int index = (int)BattleScene.m_activePlayers[i];
	                if (BattleScene.m_players[index].isHuman())
	                {
	                    playersCount++;
	                }
	            }

				int roundNumber = BattleScene.m_roundNumber;

	            AnalyticsManager.roundStart(roundNumber);
	            if (roundNumber == 1)
	            {
	                AnalyticsManager.playersSelected(playersCount);
	                AnalyticsManager.speedSelected(BattleScene.m_activeTwists[1]);
	            }
	
	            m_pause1 = new ClockButton(null, BattleScene.m_uiEE, BattleScene.p_uiSE, BattleScene.m_fontEngine_Stylish, Frames.getFrame(Frames.ButtonRing));
	            BattleScene.m_uiEE.setEntityRotation(m_pause1.entityId, new Vector3(0, 0, -90));
	            BattleScene.m_uiEE.setEntityPosition(m_pause1.entityId, new Vector3(-BattleParams.SECONDARY_BUTTON_POSITION, 0, 0));
	
	            m_pause2 = new ClockButton(null, BattleScene.m_uiEE, BattleScene.p_uiSE, BattleScene.m_fontEngine_Stylish, Frames.getFrame(Frames.ButtonRing));
	            BattleScene.m_uiEE.setEntityRotation(m_pause2.entityId, new Vector3(0, 0, 90));
	            BattleScene.m_uiEE.setEntityPosition(m_pause2.entityId, new Vector3(BattleParams.SECONDARY_BUTTON_POSITION, 0, 0));
	
	            BattleScene.m_cameraLogic.m_cameraState = CameraState.Ingame;
	
	            m_pauseSensor = new MiddleScreenPauseSensor(null, BattleScene.m_uiEE, "middleareahit");
	
	            EventManager.addEventListener(this, TLEventType.Level);
	            m_exiting = false;
	
	            BattleScene.enableControllers();
	            BattleScene.unfreezeCharacters();
	            LocalAchievements.updateAchievementTrackersAtGamePlayRoundStart();

	            // Both sources share one handler, so a suspension pauses the round exactly as the
	            // back key does.
	            AndroidBackButton.pressedEvent += onBackButtonPress;
				AppSuspension.suspendingAppEvent += onBackButtonPress;
	        }
	
	        public void execute()
	        {
	            // Counts at most one second per frame. With the stamp at 4 and game time 5.3, the
	            // round time rises and the stamp becomes 5. After a long frame at game time 8.2,
	            // only one second is counted and the stamp snaps to 8.2, so the skipped time is
	            // dropped rather than counted in a burst.
	            if (BattleScene.m_gameTime > m_intervalStamp + 1)
	            {
	                BattleScene.m_currentRoundTime++;
	                m_intervalStamp++;
	
	                if (BattleScene.m_gameTime > m_intervalStamp + 1)
	                {
	                    m_intervalStamp = BattleScene.m_gameTime;
	                }
	                // For a 60-second round at current time 45, both clocks show 15.
	                int timeLeft = BattleScene.m_roundLength - BattleScene.m_currentRoundTime;
	                m_pause1.changeLabel1(timeLeft.ToString());
	                m_pause2.changeLabel1(timeLeft.ToString());
	
	                // Exact equality fires each warning once, because the round time grows by
	                // exactly one per counted tick; for a 60-second round the warnings come at 30,
	                // 40 and 50.
	                if (BattleScene.m_currentRoundTime == (BattleScene.m_roundLength - 30))
	                {
	                    AudioManager.playEffect(BattleScene.m_sound_timer_count, 1f);
	                    m_pause1.pulse();
	                    m_pause2.pulse();
	                }
	                if (BattleScene.m_currentRoundTime == (BattleScene.m_roundLength - 20))
	                {
	                    AudioManager.playEffect(BattleScene.m_sound_timer_alarm2, 1f);
	                    m_pause1.pulse();
	                    m_pause2.pulse();
	                }
	                if (BattleScene.m_currentRoundTime == (BattleScene.m_roundLength - 10))
	                {
	                    AudioManager.playEffect(BattleScene.m_sound_timer_alarm, 1f);
	                    m_pause1.pulse();
	                    m_pause2.pulse();
	                }
	                // For a 60-second round this ticks at 55 through 59; 60 itself is excluded
	                // because it plays the end sound below instead.
	                if (BattleScene.m_currentRoundTime >= (BattleScene.m_roundLength - 5) && BattleScene.m_currentRoundTime != BattleScene.m_roundLength)
	                {
	                    AudioManager.playEffect(BattleScene.m_sound_timer_count, 1f);
	                    m_pause1.pulse();
                    	m_pause2.pulse();
	                }
	
	                if (BattleScene.m_currentRoundTime >= BattleScene.m_roundLength)
	                {
	                    AudioManager.playEffect(BattleScene.m_sound_timer_end, 1f);
	                    EventManager.releaseTimedEvents(TLEventType.Effect);
	                    EventManager.removeTimedEvents();
	                    EventManager.dispatchEvent(TLEventType.State, "game ends");
	                }
	            }
	        }
	
			/// <summary>
			/// Unsubscribes from both sources before tapping, so a repeated press or a suspension
			/// during the pause transition cannot tap again.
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
				// Notes are disabled on every exit; resume and start turn them back on.
				BattleScene.m_notesDisabled = true;
	            EventManager.removeTimedEvents(TLEventType.UIEffect);
	
	            // Only a pause exit saves positions and stops audio; other exits, such as after
	            // "game ends", leave players and music as they are.
	            if (m_exiting)
	            {
	                BattleScene.freezePlayers();
	                // The playback times are read before stop is called, so they hold where the
	                // music and chants were when paused.
	                BattleScene.m_musicPauseTime = AudioManager.m_music_channel_1.time;
	                BattleScene.m_chantPauseTime = AudioManager.m_effect_channel_1.time;
	
	                AudioManager.stop("music1");
	                BattleScene.stopChants();
	            }
	        }
	
	        public void resume()
	        {
	            BattleScene.unfreezeCharacters();
	            BattleScene.m_paused = false;
	            if (!BattleParams.LOW_END_SOUND)
	            {
	                BattleScene.resumeMusic();
	            }
	            BattleScene.m_notesDisabled = false;
	        }
	
	        public void start(Vector3 spotlightLocation)
	        {
	            BattleScene.unfreezeCharacters();
	            // Each of the four twist slots is set up with its matching entry in m_activeTwists
	            // for the current round.
	            for (int i = 0; i < 4; i++)
	            {
	                BattleScene.m_twists[i].setupRound(BattleScene.m_activeTwists[i], BattleScene.m_roundNumber);
	            }
	
	            BattleScene.playMusicAtPlayStart();
	            BattleScene.m_notesDisabled = false;
	        }
	
	        public void handleEvent(int _eventIndex)
	        {
	            CEvent cEvent = EventManager.m_events[_eventIndex];
	            switch (cEvent.m_message)
	            {
	                case ("pause"):
	                    {
	                        if (!m_exiting)
	                        {
	                            // Both clocks shrink from 1.1 to zero over 0.1 s at once, and the
	                            // pause state follows 0.25 s later.
	                            BattleScene.m_uiEE.addEntityTween(m_pause1.entityId, TweenProperty.scale, TweenStyle.out_quad, Vector3.one * 1.1f, Vector3.zero, 0.1f, 0f);
	                            BattleScene.m_uiEE.addEntityTween(m_pause2.entityId, TweenProperty.scale, TweenStyle.out_quad, Vector3.one * 1.1f, Vector3.zero, 0.1f, 0f);
	                            EventManager.dispatchDelayedEvent(TLEventType.State, "pause game", -1, -1, Vector3.zero, 0.25f);
	
	                            m_exiting = true;
	                            // m_paused is set immediately, before the delayed "pause game"
	                            // event arrives.
	                            BattleScene.m_paused = true;
	                        }
	                        break;
	                    }
	                case ("middleareahit"):
	                    {
	                        if (!m_exiting)
	                        {
	                            // Null player slots are skipped; the rays are flashed only outside
	                            // LOW_END mode.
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
	                        break;
	                    }
	            }
	        }
	    }
	}
}
