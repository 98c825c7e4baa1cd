/*
 * Plays the end of the game: on entry it ranks the players, updates the achievement trackers,
 * stands everyone still and starts the audience audio. execute() then fires up to three timed
 * clash sounds and hides the ranked players from the back until only index 0 of m_results is left.
 * That player gets a spotlight, an aria animation and the camera. Four seconds later a "create
 * buttons" Level event builds the end buttons and tints the cluster background by that player's
 * id. "play" and "end" lead to the two delayed exit State events, guarded by m_exiting.
 */
using System;
using System.Collections;
using UnityEngine;

namespace GameMode.Powerups
{
	public class GameEnd : IListenerDispatcher, IState
	{
		/// <summary>
		/// Offsets in seconds from m_stateEntered; each clash time comes shortly before the
		/// matching bow time below.
		/// </summary>
		private const float				FIRST_CLASH = 6.372f;
		private const float				SECOND_CLASH = 7.674f;
		private const float				THIRD_CLASH = 9.325f;
		private const float				FIRST_BOW = 7.009f;
		private const float				SECOND_BOW = 8.313f;
		private const float				THIRD_BOW = 9.641f;
		private float					m_stateEntered;
		private BasicButton				m_quit1;
		private BasicButton				m_quit2;
		private BasicButton				everyPlayButton;
		private int						m_countAnchor;
		public PlayButtonCluster		m_playButtonCluster;
		private ArrayList				m_results;
		private bool					m_exiting;
		/// <summary>
		/// Counts down. While it is above 0 a hide is pending at getNextBowTime(), and reaching 0
		/// is the winner reveal.
		/// </summary>
		private int						m_bowCount;
		/// <summary>
		/// Counts up from its start value; each value below 3 has its own clash time and sound.
		/// </summary>
		private int						m_clashCount;
		
		public GameEnd()
		{
		}
		
		public void enter(IStatedObject _parent)
		{			
			m_stateEntered = BattleScene.m_gameTime;
			BattleScene.m_mainSpotlight.m_active = false;
			EventManager.dispatchEvent(TLEventType.Spotlight, "enlighten room");
			EventManager.addEventListener(this, TLEventType.Level);
			
			m_results = BattleScene.calculateResults();
			LocalAchievements.updateAchievementTrackersAtGameEnd(m_results);
			
			m_playButtonCluster = new PlayButtonCluster(null, BattleScene.m_uiEE, BattleScene.p_uiSE, PlayButtonClusterType.BattleModeGameEnd, BattleScene.m_roundNumber);
			
			BattleScene.m_cameraLogic.m_cameraState = CameraState.GameEnd;
			m_bowCount = BattleScene.m_activePlayers.Count-1;	
			// With fewer players the clash sequence starts later: 4 players hear all three clashes
			// and 3 players skip the first, while 2 players and 1 player are set to start at the
			// second just below.
			m_clashCount = 4-BattleScene.m_activePlayers.Count;
			// With 4 players the count starts at 3 and with 3 players at 2; 2 players are forced
			// to 2 and 1 player to 1. For any of these counts the reveal lands at THIRD_BOW.
			if (BattleScene.m_activePlayers.Count == 2)
			{
				m_clashCount = 1;
				m_bowCount = 2;
			}
			else if (BattleScene.m_activePlayers.Count == 1)
			{
				m_clashCount = 1;
				m_bowCount = 1;
			}
			
			BattleScene.disableControllers();
			for (int i=0; i<BattleScene.m_players.Length; i++) {
				if (BattleScene.m_players[i] != null && BattleScene.m_players[i].isShown()) {
					BattleScene.m_players[i].perform(AnimationType.STANDING);
				}
			}
			
			BattleScene.m_mainSpotlight.hide();
			EventManager.dispatchEvent(TLEventType.Item, "hide item");
			EventManager.dispatchEvent(TLEventType.Item, "flicker item");
			BattleScene.playSound(false, true);
			AudioManager.play("music2", BattleScene.m_sound_audienceMurmur, true);
			
			// When this twist flag is set, no stop is scheduled; otherwise the stop uses the long
			// outro time.
			if (BattleScene.m_activeTwists[1])
			{
			}
			else
			{
				EventManager.dispatchDelayedEvent(TLEventType.Level, "stop outro music", 0, 0, Vector3.zero, BattleParams.OUTRO_LONG_WITHOUT_AUDIENCE_TIME);
			}
			
			BattleScene.stopChants();
			m_exiting = false;
			BattleScene.m_mainSpotlight.disablePhantomModes();
		}
		
		/// <summary>
		/// Maps clash index 0, 1 or 2 to its absolute time and returns 0 for any other value; for 3
		/// or more, execute() stops before calling it.
		/// </summary>
		private float getNextClashTime()
		{
			if (m_clashCount == 0)
			{
				return m_stateEntered + FIRST_CLASH;
			}
			else if (m_clashCount == 1)
			{
				return m_stateEntered + SECOND_CLASH;
			}
			else if (m_clashCount == 2)
			{
				return m_stateEntered + THIRD_CLASH;
			}
			return 0f;
		}
		
		/// <summary>
		/// Maps bow count 3, 2 or 1 to its absolute time and returns 0 for any other value;
		/// execute() calls it only while the count is above 0.
		/// </summary>
		private float getNextBowTime()
		{
			if (m_bowCount == 3)
			{
				return m_stateEntered + FIRST_BOW;
			}
			else if (m_bowCount == 2)
			{
				return m_stateEntered + SECOND_BOW;
			}
			else if (m_bowCount == 1)
			{
				return m_stateEntered + THIRD_BOW;
			}
			return 0f;
		}
		
		public void execute()
		{
			// At most one clash fires per frame; raising m_clashCount moves getNextClashTime() on
			// to the next slot.
			if (m_clashCount < 3 && BattleScene.m_gameTime > getNextClashTime())
			{
				if (m_clashCount == 0)
				{
					AudioManager.playEffect(BattleScene.m_sound_outroCount1);
				}
				else if (m_clashCount == 1)
				{
					AudioManager.playEffect(BattleScene.m_sound_outroCount2);
				}
				else if (m_clashCount == 2)
				{
					AudioManager.playEffect(BattleScene.m_sound_outroCount3);
				}
				
				
				m_clashCount ++;
			}
			
			// With 4 players, results[3] is hidden at 7.009 s, results[2] at 8.313 s and
			// results[1] at 9.641 s. The count then reaches 0, so results[0] is revealed in that
			// same frame.
			if (m_bowCount > 0 && BattleScene.m_gameTime > getNextBowTime())
			{	
				ICharacter thisplayer = null;
				
				// With 2 players the count starts at 2. The first pass hides results[1]; the
				// second hides nobody and only reveals results[0].
				if (BattleScene.m_activePlayers.Count == 2) {
					if (m_bowCount == 2) {
						thisplayer = BattleScene.m_players[(int)m_results[1]];
						thisplayer.setHelmet(false);
						thisplayer.hide();
						new ParticleBurst(BattleScene.m_gameEE, BattleScene.m_puffEffectPrefab, thisplayer.getPosition() + Vector3.up * 1.25f, 0.9f);
					}
				} else if (BattleScene.m_activePlayers.Count != 1 && m_bowCount != 0) {
					thisplayer = BattleScene.m_players[(int)m_results[m_bowCount]];
					thisplayer.setHelmet(false);
					thisplayer.hide();
					new ParticleBurst (BattleScene.m_gameEE, BattleScene.m_puffEffectPrefab, thisplayer.getPosition () + Vector3.up * 1.25f, 0.9f);
				}
				
				m_bowCount --;
				
				// Read after the decrement, so it names the next player in the ranking; it is used
				// only once the count has reached 0.
				thisplayer = BattleScene.m_players[(int)m_results[m_bowCount]];
				
				if (!BattleParams.LOW_END)
				{
					BattleScene.m_rays.pulse(1, BattleParams.AUDIENCE_BRIGHTNESS);
				}
				if (m_bowCount == 0)
				{
					BattleScene.spawnSpotlight(thisplayer.getPosition(), (int)m_results[m_bowCount]);
					
					thisplayer.perform(AnimationType.ARIA);
					
					// Takes over the camera target at 5 units above the winner; "create buttons"
					// later hands it back and switches to ZoomedIntoWinner.
					BattleScene.m_cameraLogic.isSettingCameraTargetExternally = true;
					Vector3 thisPlayerPosition = thisplayer.getPosition();
					BattleScene.m_cameraLogic.m_cameraTargetPosition = thisPlayerPosition + 5f*Vector3.up;

					AudioManager.playEffect(thisplayer.getEndingSignature());
					
					EventManager.dispatchDelayedEvent(TLEventType.Level, "create buttons", -1, 0.5f, Vector3.zero, 4.0f);
				}
			}
			
			// The camera position is recalculated each frame only until the reveal; after that,
			// execute() leaves the externally set target alone.
			if (m_bowCount > 0) {
				BattleScene.m_cameraLogic.calculateCameraPosition();
			}
		}
		
		public void exit()
		{
			AndroidBackButton.pressedEvent -= new System.Action (m_quit1.tapped);
			
			EventManager.removeEventListeners(this);

			BasicButton.destroyButton(ref m_quit1);
			BasicButton.destroyButton(ref m_quit2);
			
			BasicButton.destroyButton(ref everyPlayButton);

			BattleScene.m_uiEE.removeEntity(m_playButtonCluster.entityId);
			// Stops "music1" directly, which also covers the case where the delayed stop was never
			// scheduled.
			AudioManager.stop("music1");
			
			BattleScene.hidePlayerHats();
		}
		
		//
		// handleEvent: This function is necessary for any class that is an event listener
		//
		public void handleEvent(int eventIndex) 
		{
			CEvent _event = EventManager.m_events[eventIndex];
			
			// "play" leaves through "exit game", which the owning state maps to the setup scene;
			// "end" uses "exit game to menu" and also hides the controllers.
			if (_event.m_message == "play" && !m_exiting)
			{
				m_exiting = true;
				AndroidBackButton.pressedEvent -= new System.Action (m_quit1.tapped);
				BasicButton.tweenOutButton(ref m_quit1);
				BasicButton.tweenOutButton(ref m_quit2);
				BasicButton.tweenOutButton(ref everyPlayButton);
				
				BattleScene.lightsOff();
				if (m_playButtonCluster.m_isVisible)
				{
					m_playButtonCluster.hide();
				}
				EventManager.dispatchDelayedEvent(TLEventType.State, "exit game", -1, -1, Vector3.zero, 0.5f);
			}
			
			if (_event.m_message == "end" && !m_exiting)
			{
				m_exiting = true;
				AndroidBackButton.pressedEvent -= new System.Action (m_quit1.tapped);
				
				BasicButton.tweenOutButton(ref m_quit1);
				BasicButton.tweenOutButton(ref m_quit2);
				BasicButton.tweenOutButton(ref everyPlayButton);

				BattleScene.lightsOff();
				if (m_playButtonCluster.m_isVisible)
				{
					m_playButtonCluster.hide();
				}
				EventManager.dispatchDelayedEvent(TLEventType.State, "exit game to menu", -1, -1, Vector3.zero, 0.5f);
				BattleScene.hideControllers();
			}
			
			// Both buttons send "end"; they sit at the left and right, turned -90 and 90 degrees.
			if (_event.m_message == "create buttons" && !m_exiting)
			{
				m_quit1 = new BasicButton(null, BattleScene.m_uiEE, BattleScene.p_uiSE, Frames.getFrame(Frames.UIHomeButton), "end");
				BattleScene.m_uiEE.setEntityRotation(m_quit1.entityId, new Vector3(0f, 0f, -90f));
				BattleScene.m_uiEE.setEntityPosition(m_quit1.entityId, new Vector3(-BattleParams.SECONDARY_BUTTON_POSITION, 0f, 0f));
				BattleScene.m_uiEE.addEntityTween(m_quit1.entityId, TweenProperty.scale, TweenStyle.out_bounce, Vector3.zero, Vector3.one, 0.5f, 0);
				
				m_quit2 = new BasicButton(null, BattleScene.m_uiEE, BattleScene.p_uiSE, Frames.getFrame(Frames.UIHomeButton), "end");
				BattleScene.m_uiEE.setEntityRotation(m_quit2.entityId, new Vector3(0f, 0f, 90f));
				BattleScene.m_uiEE.setEntityPosition(m_quit2.entityId, new Vector3(BattleParams.SECONDARY_BUTTON_POSITION, 0f, 0f));
				BattleScene.m_uiEE.addEntityTween(m_quit2.entityId, TweenProperty.scale, TweenStyle.out_bounce, Vector3.zero, Vector3.one, 0.5f, 0);
				
				m_playButtonCluster.show();
				
				Color color = Color.white;
				
				// Winner ids 0 to 3 each get a fixed background tint; any other id keeps white.
				if ((int)m_results[0] == 0)
				{
					color = new Color(0.5f,0f,0f,1f);
				}
				else if ((int)m_results[0] == 1)
				{
					color = new Color(0f,0.4f,1f,1f);
				}
				else if ((int)m_results[0] == 2)
				{
					color = new Color(1f,0.35f,0f,1f);
				}
				else if ((int)m_results[0] == 3)
				{
					color = new Color(0.25f,0.4f,0.1f,1f);
				}
				
				AnalyticsManager.playerWins((int)m_results[0]);
				BattleScene.p_splashSE.setSpriteColor(m_playButtonCluster.background, color, false);
				
				// Hands the camera back from execute() and zooms in on the winner.
				BattleScene.m_cameraLogic.isSettingCameraTargetExternally = false;
				BattleScene.m_cameraLogic.m_cameraState = CameraState.ZoomedIntoWinner;

				// The back button acts as the left end button; exit() and both exit branches
				// remove this binding.
				AndroidBackButton.pressedEvent += new System.Action (m_quit1.tapped);
			}
			
			if (_event.m_message == "stop outro music")
			{
				AudioManager.stop("music1");
			}
		}
	}
}
