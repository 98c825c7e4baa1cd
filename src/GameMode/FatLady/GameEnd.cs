/*
 * Runs the end-of-game sequence after the last round. On entry it fixes the results, disables
 * control, clears the lady and items, and starts the outro audio. Each execute call then plays
 * timed clash sounds and hides losers one by one, until the winner in m_results[0] gets the
 * spotlight and aria. All timings are offsets from m_stateEntered, and m_clashCount and m_bowCount
 * pick the next step. The reveal posts a delayed "create buttons" event back to this listener,
 * which builds the home buttons and the play cluster; "play" or "end" then tweens them out and
 * posts the exit event.
 */
using UnityEngine;
using System.Collections;

namespace GameMode.FatLady
{
	public class GameEnd : IListenerDispatcher, IState
    {
		/// <summary>
		/// Seconds after entry at which each clash sound plays; they interleave with the bow times:
		/// clash 6.372, bow 7.009, clash 7.674, bow 8.313, clash 9.325, bow 9.641.
		/// </summary>
		private const float FIRST_CLASH = 6.372f;
		private const float SECOND_CLASH = 7.674f;
		private const float THIRD_CLASH = 9.325f;
		/// <summary>
		/// Bow times are chosen by the number of bows remaining: FIRST_BOW when three remain,
		/// THIRD_BOW when one remains, so with one to four players the winner is revealed 9.641
		/// seconds after entry.
		/// </summary>
		private const float FIRST_BOW = 7.009f;
		private const float SECOND_BOW = 8.313f;
		private const float THIRD_BOW = 9.641f;
		
		/* GAME STATE */
		private float m_stateEntered;
		
		/* BUTTONS */
		private BasicButton m_quit1;
		private BasicButton m_quit2;
        private BasicButton everyPlayButton;
		private int m_countAnchor;
		public PlayButtonCluster m_playButtonCluster;
		
        /// <summary>
        /// Player indices boxed as ints; index 0 is the winner, and the bow sequence hides the
        /// others from the highest index down.
        /// </summary>
        private ArrayList m_results;
		
		/// <summary>
		/// Set by the first "play" or "end" event so later presses, and a "create buttons" event
		/// arriving after that, are ignored.
		/// </summary>
		private bool m_exiting;

		private int m_bowCount;
		private int m_clashCount;
		
		public GameEnd() {}
		
		public void enter(IStatedObject _parent)
        {
            m_stateEntered = BattleScene.m_gameTime;
			
			BattleScene.m_mainSpotlight.m_active = false;
			
			EventManager.dispatchEvent(TLEventType.Spotlight, "enlighten room");
			EventManager.addEventListener(this, TLEventType.Level);
			
			m_results = BattleScene.calculateResults(); //determines winner and shuffles in a random order loosers
			LocalAchievements.updateAchievementTrackersAtGameEnd(m_results);

			m_playButtonCluster = new PlayButtonCluster(null, BattleScene.m_uiEE, BattleScene.p_uiSE, PlayButtonClusterType.BattleModeGameEnd, BattleScene.m_roundNumber);
			
            BattleScene.m_cameraLogic.m_cameraState = CameraState.GameEnd;

			
			//handle battles with different number of battles - additional dramaturgical clashes and bows - duplicate Player 1 if one player and player 2 in two player rounds.
			m_bowCount = BattleScene.m_activePlayers.Count - 1;
			// Worked values: four players give 3 bows and clash count 0, so all three clashes
			// play; three players give 2 bows and count 1. Two players are forced to 2 bows and
			// count 1, one player to 1 bow and count 1.
			m_clashCount = 4 - BattleScene.m_activePlayers.Count;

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
			
            // set states for player characters
			for (int i=0; i<BattleScene.m_players.Length; i++)
            {
                if (BattleScene.m_players[i] != null && BattleScene.m_players[i].isShown())
				{
                    BattleScene.m_players[i].perform(AnimationType.STANDING);   // no setFrozen(false) because resetting the walk animation also hides the trails. too hard to tell who won.
                }
            }
			
			BattleScene.m_mainSpotlight.hide();
            BattleScene.fatLadyGameState.removeFatLady(); // kills any living fatlady animations (play into a hit.)

			EventManager.dispatchEvent(TLEventType.Item, "hide item");
			EventManager.dispatchEvent(TLEventType.Item, "flicker item");
			
			BattleScene.playSound(false, true);
			
			AudioManager.play("music2", BattleScene.m_sound_audienceMurmur, true);
            // When twist 1 is active, "stop outro music" is not scheduled here; otherwise it
            // arrives after OUTRO_LONG_WITHOUT_AUDIENCE_TIME.
            if (BattleScene.m_activeTwists[1]) {
                // Event is posted at game start
            } else {
                EventManager.dispatchDelayedEvent(TLEventType.Level, "stop outro music", 0, 0f, Vector3.zero, BattleParams.OUTRO_LONG_WITHOUT_AUDIENCE_TIME);
            }
			
			BattleScene.stopChants();
			
			m_exiting = false;

			BattleScene.m_mainSpotlight.disablePhantomModes();
		}
		
		/// <summary>
		/// Maps clashes already played to the next clash time: 0 gives +6.372, 1 gives +7.674, 2
		/// gives +9.325; execute only calls it while m_clashCount &lt; 3.
		/// </summary>
		private float getNextClashTime()
		{
			if (m_clashCount == 0)
				return m_stateEntered + FIRST_CLASH;
			else if (m_clashCount == 1)
				return m_stateEntered + SECOND_CLASH;
			else if (m_clashCount == 2)
				return m_stateEntered + THIRD_CLASH;
			else
				return 0f;
		}
		
		/// <summary>
		/// Maps remaining bows to the next bow time: 3 gives +7.009, 2 gives +8.313, 1 gives
		/// +9.641; any other count returns 0f, which the current game time already exceeds.
		/// </summary>
		private float getNextBowTime()
		{
			if (m_bowCount == 3)
				return m_stateEntered + FIRST_BOW;
			else if (m_bowCount == 2)
				return m_stateEntered + SECOND_BOW;
			else if (m_bowCount == 1)
				return m_stateEntered + THIRD_BOW;
			else
				return 0f;
		}
		
		/// <summary>
		/// Runs every frame in this state. Each call advances at most one clash and one bow, so
		/// steps that fall due in the same frame run on consecutive frames.
		/// </summary>
		public void execute()
		{
		
			//============================================================================
			// DRAMATVRGHERY CLASHES (play all three if you lose or tie)
			//============================================================================
			
			//play a clash effect - up to three total - only which ones depends on if you won or not
			if (m_clashCount < 3 && BattleScene.m_gameTime > getNextClashTime())
			{
				if (m_clashCount == 0)
					AudioManager.playEffect(BattleScene.m_sound_outroCount1);
				else if (m_clashCount == 1)
					AudioManager.playEffect(BattleScene.m_sound_outroCount2);
				else if (m_clashCount == 2)
					AudioManager.playEffect(BattleScene.m_sound_outroCount3);
				
				m_clashCount++;
			}
			
			
			//============================================================================
			// SORTING WINNER AND BOW SEQUENCES  (side note - she doesnt bow to the winner if you tie)
			//============================================================================

			
			//picks the right time to play the loser boos
			if (m_bowCount > 0 && BattleScene.m_gameTime > getNextBowTime())
			{
				ICharacter p = null;
				// With two players, the first bow step (count 2) hides the loser at m_results[1].
				// The second step (count 1) only moves down to the winner, so the loser is not
				// hidden twice. With one player nobody is hidden.
				if (BattleScene.m_activePlayers.Count <= 2)
				{
					if (m_bowCount == 2)
					{
						p = BattleScene.m_players[(int)m_results[1]];
                        p.setHelmet(false);
						p.hide();
						new ParticleBurst(BattleScene.m_gameEE, BattleScene.m_puffEffectPrefab, p.getPosition() + Vector3.up * 1.25f, 0.9f);
					}
				}
				else
				{
					// With three or four players, the player at m_results[m_bowCount] is hidden in
					// a puff. With four players, the bows at 7.009, 8.313 and 9.641 hide
					// m_results[3], [2] and [1] in turn.
					p = BattleScene.m_players[(int)m_results[m_bowCount]];
                    p.setHelmet(false);
					p.hide();
					new ParticleBurst(BattleScene.m_gameEE, BattleScene.m_puffEffectPrefab, p.getPosition() + Vector3.up * 1.25f, 0.9f);
				}
				
				m_bowCount--;
				// After the decrement, p is the next entry; it is used only when the count reaches
				// 0, as the winner m_results[0].
				p = BattleScene.m_players[(int)m_results[m_bowCount]];
				
				// don't pulse on low-end because it does a weird glitch
				if (!BattleParams.LOW_END) {
					BattleScene.m_rays.pulse(1f, BattleParams.AUDIENCE_BRIGHTNESS);
				}
				
                // At the winner reveal the camera is aimed 5 units above the winner and steered
                // externally until "create buttons" hands it back.
                if (m_bowCount == 0)
                {
                    BattleScene.spawnSpotlight(p.getPosition(), (int)m_results[m_bowCount]);
                    p.perform(AnimationType.ARIA);
					BattleScene.m_cameraLogic.isSettingCameraTargetExternally = true;
					Vector3 winnerPosition = p.getPosition();
					BattleScene.m_cameraLogic.m_cameraTargetPosition = winnerPosition + 5.0f * Vector3.up;
					AudioManager.playEffect(p.getEndingSignature());
					
					EventManager.dispatchDelayedEvent(TLEventType.Level, "create buttons", -1, 0.5f, Vector3.zero, 4.0f);
                }
			}
			
			
			// The camera is recalculated only until the reveal; afterwards the externally set
			// target holds.
			if (m_bowCount > 0)
				BattleScene.m_cameraLogic.calculateCameraPosition();
		}
		
        public void exit()
        {
            AndroidBackButton.pressedEvent -= m_quit1.tapped;
			
			EventManager.removeEventListeners(this);
			
			BasicButton.destroyButton(ref m_quit1);
			BasicButton.destroyButton(ref m_quit2);
            BasicButton.destroyButton(ref everyPlayButton);
			
			BattleScene.m_uiEE.removeEntity(m_playButtonCluster.entityId);
			
			AudioManager.stop("music1");
			
			BattleScene.hidePlayerHats();
		}
		
		public void handleEvent(int eventIndex)
        {	
			CEvent e = EventManager.m_events[eventIndex];
			
			if (e.m_message == "play" && !m_exiting)
            {
                this.m_exiting = true;

                // The hook is removed first so the back button cannot tap m_quit1 again during the
                // tween-out.
                AndroidBackButton.pressedEvent -= m_quit1.tapped;
			
				BasicButton.tweenOutButton(ref m_quit1);
				BasicButton.tweenOutButton(ref m_quit2);
                BasicButton.tweenOutButton(ref everyPlayButton);
				
				BattleScene.lightsOff();
				
				if (m_playButtonCluster.m_isVisible)
				{
					m_playButtonCluster.hide();
				}
				
				EventManager.dispatchDelayedEvent(TLEventType.State, "exit game", -1, -1f, Vector3.zero, 0.5f);  //waits for the buttons to disappear before exciting.
			}
			
			// "end" is the message both home buttons send; it exits to the menu rather than to
			// setup, and also hides the controllers.
			if (e.m_message == "end" && !m_exiting)
			{
				m_exiting = true;
				
				AndroidBackButton.pressedEvent -= m_quit1.tapped;

				BasicButton.tweenOutButton(ref m_quit1);
				BasicButton.tweenOutButton(ref m_quit2);
                BasicButton.tweenOutButton(ref everyPlayButton);
				
				BattleScene.lightsOff();
				
				if (m_playButtonCluster.m_isVisible)
				{
					m_playButtonCluster.hide();
				}
				
				EventManager.dispatchDelayedEvent(TLEventType.State, "exit game to menu", -1, -1f, Vector3.zero, 0.5f);  //waits for the buttons to disappear before exciting.
				
				BattleScene.hideControllers();
				
			}
			
			// Comes from the delayed event posted at the winner reveal; skipped if an exit has
			// already started.
			if (e.m_message == "create buttons" && !m_exiting)
			{
                m_quit1 = new BasicButton(null, BattleScene.m_uiEE, BattleScene.p_uiSE, Frames.getFrame(Frames.UIHomeButton), "end");
				BattleScene.m_uiEE.setEntityRotation(m_quit1.entityId, new Vector3(0f, 0f, -90f));
				BattleScene.m_uiEE.setEntityPosition(m_quit1.entityId, new Vector3(-BattleParams.SECONDARY_BUTTON_POSITION, 0f, 0f));
				BattleScene.m_uiEE.addEntityTween(m_quit1.entityId,  TweenProperty.scale, TweenStyle.out_bounce, Vector3.zero, Vector3.one, 0.5f, 0f);
				
                m_quit2 = new BasicButton(null, BattleScene.m_uiEE, BattleScene.p_uiSE, Frames.getFrame(Frames.UIHomeButton), "end");
				BattleScene.m_uiEE.setEntityRotation(m_quit2.entityId, new Vector3(0f, 0f, 90f));
				BattleScene.m_uiEE.setEntityPosition(m_quit2.entityId, new Vector3(BattleParams.SECONDARY_BUTTON_POSITION, 0f, 0f));
				BattleScene.m_uiEE.addEntityTween(m_quit2.entityId,  TweenProperty.scale, TweenStyle.out_bounce, Vector3.zero, Vector3.one, 0.5f, 0f);

				m_playButtonCluster.show();
                Color col = Color.white;
                // Tints the cluster background by the winner's index 0 to 3; any other index keeps
                // white.
                if ((int)m_results[0] == 0)
                {
                    col = new Color(.5f, 0f, 0f, 1f);
                }
                else if ((int)m_results[0] == 1)
                {
                    col = new Color(0f, .4f, 1f, 1f);
                }
                else if ((int)m_results[0] == 2)
                {
                    col = new Color(1f, .35f, 0f, 1f);
                }
                else if ((int)m_results[0] == 3)
                {
                    col = new Color(.25f, .4f, .1f, 1f);
                }

				AnalyticsManager.playerWins((int)m_results[0]);

                BattleScene.p_splashSE.setSpriteColor(m_playButtonCluster.background, col, false);

				BattleScene.m_cameraLogic.isSettingCameraTargetExternally = false;
				BattleScene.m_cameraLogic.m_cameraState = CameraState.ZoomedIntoWinner;
				
				// From here until an exit event or exit(), the back button acts as the first home
				// button.
				AndroidBackButton.pressedEvent += m_quit1.tapped;
			}

			if (e.m_message == "stop outro music")
			{
				AudioManager.stop("music1");
				
			}
		}
	}
}
