/*
 * Runs an active round. enter builds the two clock-style pause buttons and a middle-screen sensor,
 * enables control and, unless returning from pause, restarts lady spawning. execute counts whole
 * seconds against the round length, updates the button labels, plays warning sounds, and posts
 * "round ends" or "game ends" when time runs out. It also awards points once per second to the
 * highlighted player. A pause request sets m_exiting so that exit freezes players and saves audio
 * positions, and resume undoes this when InGame returns here.
 */
using UnityEngine;

namespace GameMode.FatLady
{
	public class Play : IListenerDispatcher, IState
    {
        /// <summary>
        /// Seconds that must still remain when "LadySpawnTimer" fires for the lady entrance to
        /// start; with 5 or fewer left the event is ignored.
        /// </summary>
        private const int minimumRoundTimeToSpawnLady = 5;

        private ClockButton m_pause1;
        private ClockButton m_pause2;

		private MiddleScreenPauseSensor m_pauseSensor;

		private int m_countAnchor;
        /// <summary>
        /// Game time of the last one-second tick. It is kept across rounds because the instance is
        /// reused, and the catch-up rule in execute absorbs the gap.
        /// </summary>
        private float m_intervalStamp = 0f;

		/// <summary>
		/// Set when a pause is requested; exit then takes the pause branch.
		/// </summary>
		public bool m_exiting;

        InGame parentState;
		
		public Play() {}

        public void enter(IStatedObject parent)
        {
            parentState = (InGame)parent;
            ////determine how many players were active for that match:
            int activePlayers = 0;
            // Counts human-controlled players among the active ones; the total is reported to
            // analytics only in round 1.
            for (int i = 0; i < BattleScene.m_activePlayers.Count; i++)
            {
                int pNum = (int)BattleScene.m_activePlayers[i];

                if (BattleScene.m_players[pNum].isHuman())    // PlayerController
                {
                    activePlayers++;
                }
            }
            
            int round = BattleScene.m_roundNumber;

            AnalyticsManager.roundStart(round);
            
            if (round == 1)
            {
                AnalyticsManager.playersSelected((activePlayers));
                AnalyticsManager.speedSelected(BattleScene.m_activeTwists[1]);
            }

            m_pause1 = new ClockButton(null, BattleScene.m_uiEE, BattleScene.p_uiSE, BattleScene.m_fontEngine_Stylish, Frames.getFrame(Frames.ButtonRing));
			BattleScene.m_uiEE.setEntityRotation(m_pause1.entityId, new Vector3(0f, 0f, -90f));
			BattleScene.m_uiEE.setEntityPosition(m_pause1.entityId, new Vector3(-BattleParams.SECONDARY_BUTTON_POSITION, 0f, 0f));
			
			m_pause2 = new ClockButton(null, BattleScene.m_uiEE, BattleScene.p_uiSE, BattleScene.m_fontEngine_Stylish, Frames.getFrame(Frames.ButtonRing));
			BattleScene.m_uiEE.setEntityRotation(m_pause2.entityId, new Vector3(0f, 0f, 180f));
			BattleScene.m_uiEE.setEntityRotation(m_pause2.entityId, new Vector3(0f, 0f, 90f));
			BattleScene.m_uiEE.setEntityPosition(m_pause2.entityId, new Vector3(BattleParams.SECONDARY_BUTTON_POSITION, 0f, 0f));

            BattleScene.m_cameraLogic.m_cameraState = CameraState.Ingame;

			m_pauseSensor = new MiddleScreenPauseSensor(null, BattleScene.m_uiEE, "middleareahit");

			EventManager.addEventListener(this, TLEventType.Level);

            m_exiting = false;
            
			BattleScene.enableControllers();
			BattleScene.unfreezeCharacters();

			// Returning from the pause state keeps the running spawn timer; any other entry resets
			// it through enableLadySpawning.
			if (!BattleScene.wasLastStatePause())
			{
				//Enabling LadySpawning
                parentState.enableLadySpawning();
			}
			
			LocalAchievements.updateAchievementTrackersAtGamePlayRoundStart();

			AndroidBackButton.pressedEvent += onBackButtonPress;

			AppSuspension.suspendingAppEvent += onBackButtonPress;
        }
		
		public void execute()
        {
			// Remaining time is read before the tick, so in a 60-second round the first tick shows
			// "60" on the labels and sets the elapsed count to 1.
			int currentSecond = BattleScene.m_roundLength - BattleScene.m_currentRoundTime;
			
			if (BattleScene.m_gameTime > m_intervalStamp + 1.0f)
            {
				BattleScene.m_currentRoundTime ++;
                m_intervalStamp += 1.0f;
                // If the stamp still lags by more than a second after advancing, it jumps to now,
                // so a long frame or a pause gives one tick instead of a burst.
                if (BattleScene.m_gameTime > m_intervalStamp + 1.0f)
                {
                    m_intervalStamp = BattleScene.m_gameTime;
                }

				m_pause1.changeLabel1( currentSecond.ToString() );
				m_pause2.changeLabel1( currentSecond.ToString() );
				
				// Warnings for a 60-second round: a count sound at 30 elapsed, alarm2 at 40, alarm
				// at 50, then a count sound on each tick from 55 to 59.
				if (BattleScene.m_currentRoundTime == BattleScene.m_roundLength - 30)
				{
					AudioManager.playEffect(BattleScene.m_sound_timer_count);
					
					m_pause1.pulse();
					m_pause2.pulse();
				}
				
				if (BattleScene.m_currentRoundTime == BattleScene.m_roundLength - 20)
				{
					AudioManager.playEffect(BattleScene.m_sound_timer_alarm2);
					
					m_pause1.pulse();
					m_pause2.pulse();
				}
				
				if (BattleScene.m_currentRoundTime == BattleScene.m_roundLength - 10)
				{
					AudioManager.playEffect(BattleScene.m_sound_timer_alarm);
					
					m_pause1.pulse();
					m_pause2.pulse();
				}
				
				if (BattleScene.m_currentRoundTime >= BattleScene.m_roundLength - 5
				    && BattleScene.m_currentRoundTime != BattleScene.m_roundLength)
				{
					AudioManager.playEffect(BattleScene.m_sound_timer_count);
					
					m_pause1.pulse();
					m_pause2.pulse();
				}

				// Pending timed events are flushed first; rounds 1 and 2 then end with "round
				// ends", and round 3 or later with "game ends".
				if (BattleScene.m_currentRoundTime >= BattleScene.m_roundLength)
				{
					AudioManager.playEffect(BattleScene.m_sound_timer_end);
					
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
		
		private void scoringUpdate()
		{
			//If there is a winner...
			if (BattleScene.m_highlightedPlayer != -1 && BattleScene.m_highlightedPlayer != FatLadyLogic.LADY_FAKE_PLAYER_ID)
            {                
				//...and its time to award them points...
				if (BattleScene.m_gameTime > BattleScene.m_lastPointsAwarded + 1.0f)
                {
					BattleScene.awardPoints(1000);
					BattleScene.m_lastPointsAwarded ++;
                    if (BattleScene.m_gameTime > BattleScene.m_lastPointsAwarded + 1.0f)
                    {
                        BattleScene.m_lastPointsAwarded = BattleScene.m_gameTime;
                    }
				}
			}
		}
		
		private void onBackButtonPress()
		{
			// Both hooks are removed before tapping, so a back press or app suspension triggers
			// the pause button only once.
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
			
			BattleScene.m_notesDisabled = true;
			
			EventManager.removeTimedEvents(TLEventType.UIEffect);
            
			if (m_exiting)
			{
				// this means we're on our way to the pause state.
				BattleScene.freezePlayers();
				BattleScene.m_musicPauseTime = AudioManager.m_music_channel_1.time;
				BattleScene.m_chantPauseTime = AudioManager.m_effect_channel_1.time;
				AudioManager.stop("music1");
				
				BattleScene.stopChants();
			}
		}
		
		/// <summary>
		/// Counterpart of the pause branch in exit: restores the characters, the music unless
		/// LOW_END_SOUND is set, the notes and the current chant.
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
        /// Called by InGame on "start game" after switching here; sets up all four twists for the
        /// current round before the music starts.
        /// </summary>
        public void start(Vector3 spotlightLocation)
        {
            AudioManager.playEffect(BattleScene.m_sound_spotlight_on);

            BattleScene.spawnSpotlight(spotlightLocation);
			BattleScene.unfreezeCharacters();
			
			for (int i=0; i<4; i++)
			{
				BattleScene.m_twists[i].setupRound(BattleScene.m_activeTwists[i], BattleScene.m_roundNumber);
			}
			
			BattleScene.playMusicAtPlayStart();
			
			BattleScene.playMutedChants();
			
			BattleScene.m_notesDisabled = false;
        }
		
		public void handleEvent(int _eventIndex)
        {
			CEvent e = EventManager.m_events[_eventIndex];

            if (e.m_message == "LadySpawnTimer")
            {
                int currentSecond = BattleScene.m_roundLength - BattleScene.m_currentRoundTime;
                if (currentSecond > minimumRoundTimeToSpawnLady)
                {
                    parentState.ladyFall.startLadyEntrance();
                }
            }

			else if (e.m_message == "pause")
			{
                handlePauseEvent ();
			}
			else if (e.m_message == "middleareahit")
			{
                handleMiddleAreaHitEvent ();
			}
		}

		private void handlePauseEvent ()
		{
			if (m_exiting)
			{
				return;
			}

			BattleScene.m_uiEE.addEntityTween(m_pause1.entityId, TweenProperty.scale, TweenStyle.out_quad, Vector3.one * 1.1f, Vector3.zero, 0.1f, 0.0f);
			BattleScene.m_uiEE.addEntityTween(m_pause2.entityId, TweenProperty.scale, TweenStyle.out_quad, Vector3.one * 1.1f, Vector3.zero, 0.1f, 0.0f);

			// The buttons start shrinking at once and InGame receives "pause game" 0.25 seconds
			// later; m_exiting blocks repeat requests in the meantime.
			EventManager.dispatchDelayedEvent(TLEventType.State, "pause game", -1, -1f, Vector3.zero, 0.25f);
			
			m_exiting = true;
			BattleScene.m_paused = true;
		}

		private void handleMiddleAreaHitEvent ()
		{
			if (m_exiting)
			{
				return;
			}

			// A middle-screen tap dim-flashes every player, the stage and, unless LOW_END is set,
			// the rays.
			for (int i=0; i<BattleScene.m_players.Length; i++)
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
