/*
 * Plays the end-of-match outro. enter marks the entry time, computes the ranking, stops the lights
 * and controls, and loops the audience murmur. execute then works on fixed offsets from entry:
 * clash sounds near 6.4, 7.7 and 9.3 seconds, and bows near 7.0, 8.3 and 9.6 seconds. Each bow
 * hides one player, working from the end of m_results forward, until the winner stands in a
 * spotlight. The winner's bow queues "create buttons" four seconds later, which builds the quit
 * buttons and the play cluster. "play" or "end" then tears the screen down once and leaves.
 */
using UnityEngine;
using System.Collections;

namespace GameMode.DeathMatch 
{
	public class GameEnd : IListenerDispatcher, IState 
	{

		/// <summary>
		/// Offsets from m_stateEntered. The clash at index k (0 to 2) is due once game time passes
		/// entry plus the k-th value.
		/// </summary>
		private const float FIRST_CLASH = 6.372f;
		private const float SECOND_CLASH = 7.674f;
		private const float THIRD_CLASH = 9.325f;

		/// <summary>
		/// Chosen by m_bowCount as it counts down: 3 uses FIRST_BOW, 2 uses SECOND_BOW and 1 uses
		/// THIRD_BOW.
		/// </summary>
		private const float FIRST_BOW = 7.009f;
		private const float SECOND_BOW = 8.313f;
		private const float THIRD_BOW = 9.641f;

		private float m_stateEntered;
		private BasicButton m_quit1;
		private BasicButton m_quit2;
		private BasicButton everyPlayButton;
		private int m_countAnchor;
		public PlayButtonCluster m_playButtonCluster;
		private ArrayList m_results;
		/// <summary>
		/// Set by the first "play" or "end". After that, repeats of either and a late "create
		/// buttons" do nothing.
		/// </summary>
		private bool m_exiting;

		private int m_bowCount;
		private int m_clashCount;

		public GameEnd () {
		}

		public void enter (IStatedObject _parent) {

			m_stateEntered = BattleScene.m_gameTime;
			BattleScene.m_mainSpotlight.m_active = false;
			EventManager.dispatchEvent(TLEventType.Spotlight, "enlighten room");

			EventManager.addEventListener(this, TLEventType.Level);
			m_results = BattleScene.calculateResults ();

			LocalAchievements.updateAchievementTrackersAtGameEnd(m_results);

			m_playButtonCluster = new PlayButtonCluster (null, BattleScene.m_uiEE, BattleScene.p_uiSE, PlayButtonClusterType.BattleModeGameEnd, BattleScene.m_roundNumber);
			BattleScene.m_cameraLogic.m_cameraState = CameraState.GameEnd;

			// Four players start at bow 3 and clash 0, so every step plays. Three players start at
			// bow 2 and clash 1, which skips the first of each.
			m_bowCount = BattleScene.m_activePlayers.Count - 1;
			m_clashCount = 4 - BattleScene.m_activePlayers.Count;

			// Two players would start at bow 1, so the loser would be hidden and the winner
			// crowned in the same step at 9.641 s; bow 2 hides the loser at 8.313 s instead. One
			// player would start at clash 3 and bow 0, which would play no clash and crown no one.
			if (BattleScene.m_activePlayers.Count == 2) {
				m_clashCount = 1;
				m_bowCount = 2;
			} else if (BattleScene.m_activePlayers.Count == 1) {
				m_clashCount = 1;
				m_bowCount = 1;
			}

			BattleScene.disableControllers();

			for (int i = 0; i < BattleScene.m_players.Length; i++) {
				if( BattleScene.m_players[i] != null && BattleScene.m_players[i].isShown()) {
					BattleScene.m_players[i].perform(AnimationType.STANDING);
				}
			}
			BattleScene.m_mainSpotlight.hide();
			EventManager.dispatchEvent(TLEventType.Item, "hide item");
			EventManager.dispatchEvent(TLEventType.Item, "flicker item");

			BattleScene.playSound(_loop: false, _long: true);
			AudioManager.play("music2", BattleScene.m_sound_audienceMurmur, true);

			if (BattleScene.m_activeTwists[1]) {		// if LONGWINDED is active, don't wait for it (it doesn't come back missing final bells)
			} else {
				EventManager.dispatchDelayedEvent(TLEventType.Level, "stop outro music", 0, 0f, Vector3.zero, BattleParams.OUTRO_LONG_WITHOUT_AUDIENCE_TIME);
			}

			BattleScene.stopChants();

			m_exiting = false;

			BattleScene.m_mainSpotlight.disablePhantomModes();
		}

		/// <summary>
		/// Returns 0 after the third clash. execute tests m_clashCount &lt; 3 first, so that value
		/// is never compared.
		/// </summary>
		private float getNextClashTime () {
			if (m_clashCount == 0) {
				return m_stateEntered + FIRST_CLASH;
			} else if (m_clashCount == 1) {
				return m_stateEntered + SECOND_CLASH;
			} else if (m_clashCount == 2) {
				return m_stateEntered + THIRD_CLASH;
			}

			return 0f;
		}

		private float getNextBowTime () {
			if (m_bowCount == 3) {
				return m_stateEntered + FIRST_BOW;
			} else if (m_bowCount == 2) {
				return m_stateEntered + SECOND_BOW;
			} else if (m_bowCount == 1) {
				return m_stateEntered + THIRD_BOW;
			}

			return 0f;
		}

		public void execute () {

			// Plays at most one clash per frame. The sound is picked by the count before it rises,
			// so three players hear outroCount2 and then outroCount3.
			if (m_clashCount < 3 && BattleScene.m_gameTime > getNextClashTime()) {
				// execute clash
				if (m_clashCount == 0) {
					AudioManager.playEffect (BattleScene.m_sound_outroCount1, 1f);
				} else if (m_clashCount == 1) {
					AudioManager.playEffect (BattleScene.m_sound_outroCount2, 1f);
				} else if (m_clashCount == 2) {
					AudioManager.playEffect (BattleScene.m_sound_outroCount3, 1f);
				}
				m_clashCount++;
			}

			if (m_bowCount > 0 && BattleScene.m_gameTime > getNextBowTime()) {

				ICharacter cachedWinnerPlayer = null;

				// With two players, the loser (m_results[1]) is hidden only on the first bow. The
				// second bow hides no one and only crowns the winner.
				if (BattleScene.m_activePlayers.Count == 2) {
					if (m_bowCount == 2) {
						cachedWinnerPlayer = BattleScene.m_players[(int) m_results[1]];
						cachedWinnerPlayer.setHelmet (false);
						cachedWinnerPlayer.hide ();
						new ParticleBurst (BattleScene.m_gameEE, BattleScene.m_puffEffectPrefab, cachedWinnerPlayer.getPosition() + Vector3.up * 1.25f, 0.9f);
					}
				} else {
					// Hides the player at index m_bowCount, so four players hide m_results[3], [2]
					// and then [1]. The bound skips any index that m_results lacks.
					if (m_bowCount != 0 && m_bowCount < m_results.Count) {
						cachedWinnerPlayer = BattleScene.m_players[(int) m_results[m_bowCount]];
						cachedWinnerPlayer.setHelmet (false);
						cachedWinnerPlayer.hide ();
						new ParticleBurst (BattleScene.m_gameEE, BattleScene.m_puffEffectPrefab, cachedWinnerPlayer.getPosition() + Vector3.up * 1.25f, 0.9f);
					}
				}
				m_bowCount--;

				// After the decrement this is the next player up the ranking; at 0 it is the
				// winner.
				cachedWinnerPlayer = BattleScene.m_players[(int) m_results[m_bowCount]];

				if (!BattleParams.LOW_END) {
					BattleScene.m_rays.pulse(1f, BattleParams.AUDIENCE_BRIGHTNESS);
				}
				// The winner's step sets the camera target from outside, five units above the
				// winner, in place of the camera's own following.
				if (m_bowCount == 0) {
					// spawn spots on the winner player
					BattleScene.spawnSpotlight(cachedWinnerPlayer.getPosition(), (int) m_results[m_bowCount]);
					cachedWinnerPlayer.perform(AnimationType.ARIA);

					BattleScene.m_cameraLogic.isSettingCameraTargetExternally = true;
					Vector3 targetOnPlayer = cachedWinnerPlayer.getPosition();
					BattleScene.m_cameraLogic.m_cameraTargetPosition = targetOnPlayer + 5f * Vector3.up;
					AudioManager.playEffect (cachedWinnerPlayer.getEndingSignature(), 1f);

					EventManager.dispatchDelayedEvent(TLEventType.Level, "create buttons", -1, 0.5f, Vector3.zero, 4f);
				}
			}

			// While bows remain, the camera keeps following. After the winner's bow, the fixed
			// target stays until "create buttons" releases it.
			if (m_bowCount > 0) {
				// Camera follow
				BattleScene.m_cameraLogic.calculateCameraPosition();
			}
		}

		public void exit() {
			AndroidBackButton.pressedEvent -= m_quit1.tapped;
			EventManager.removeEventListeners(this);
			BasicButton.destroyButton(ref m_quit1);
			BasicButton.destroyButton(ref m_quit2);
			BasicButton.destroyButton(ref everyPlayButton);
			BattleScene.m_uiEE.removeEntity(m_playButtonCluster.entityId);
			AudioManager.stop("music1");

			BattleScene.hidePlayerHats();
		}

        public void handleEvent(int eventIndex) {
            CEvent newEvent = EventManager.m_events[eventIndex];

            // "play" and "end" do the same teardown. They differ in the State event sent half a
            // second later ("exit game" or "exit game to menu"), and "end" also hides the
            // controllers.
            if (newEvent.m_message == "play") {

                if (m_exiting) {
                    return;
                }
                m_exiting = true;
                // Unbinds the back button so it cannot tap m_quit1 again while the buttons tween
                // out.
                AndroidBackButton.pressedEvent -= m_quit1.tapped;

                BasicButton.tweenOutButton(ref m_quit1);
                BasicButton.tweenOutButton(ref m_quit2);
                BasicButton.tweenOutButton(ref everyPlayButton);

                BattleScene.lightsOff();

                if (m_playButtonCluster.m_isVisible) {
                    m_playButtonCluster.hide();
                }
                EventManager.dispatchDelayedEvent(TLEventType.State, "exit game", -1, -1f, Vector2.zero, 0.5f);

            }
            if (newEvent.m_message == "end") {

                if (m_exiting) {
                    return;
                }
                m_exiting = true;
                AndroidBackButton.pressedEvent -= m_quit1.tapped;

                BasicButton.tweenOutButton(ref m_quit1);
                BasicButton.tweenOutButton(ref m_quit2);
                BasicButton.tweenOutButton(ref everyPlayButton);

                BattleScene.lightsOff();

                if (m_playButtonCluster.m_isVisible) {
                    m_playButtonCluster.hide();
                }
                EventManager.dispatchDelayedEvent(TLEventType.State, "exit game to menu", -1, -1f, Vector2.zero, 0.5f);
                BattleScene.hideControllers();
            }
            if (newEvent.m_message == "create buttons") {

                if (m_exiting) {
                    return;
                }

                // The two home buttons sit at the left and right, turned -90 and 90 degrees, and
                // bounce in from zero over half a second with no delay.
                m_quit1 = new BasicButton(null, BattleScene.m_uiEE, BattleScene.p_uiSE, Frames.getFrame(Frames.UIHomeButton), "end");
                BattleScene.m_uiEE.setEntityRotation(m_quit1.entityId, new Vector3(0f, 0f, -90f));
                BattleScene.m_uiEE.setEntityPosition(m_quit1.entityId, new Vector3(-BattleParams.SECONDARY_BUTTON_POSITION, 0f, 0f));
                BattleScene.m_uiEE.addEntityTween(m_quit1.entityId, TweenProperty.scale, TweenStyle.out_bounce, Vector3.zero, Vector3.one, 0.5f, 0f);

                m_quit2 = new BasicButton(null, BattleScene.m_uiEE, BattleScene.p_uiSE, Frames.getFrame(Frames.UIHomeButton), "end");

                BattleScene.m_uiEE.setEntityRotation(m_quit2.entityId, new Vector3(0f, 0f, 90f));
                BattleScene.m_uiEE.setEntityPosition(m_quit2.entityId, new Vector3(BattleParams.SECONDARY_BUTTON_POSITION, 0f, 0f));
                BattleScene.m_uiEE.addEntityTween(m_quit2.entityId, TweenProperty.scale, TweenStyle.out_bounce, Vector3.zero, Vector3.one, 0.5f, 0f);

                m_playButtonCluster.show();

                // Winner ids 0 to 3 each tint the play cluster's background; any other id keeps
                // white.
                Color winnerColor = Color.white;
                if ((int) m_results[0] == 0) {
                    winnerColor = new Color(0.5f, 0f, 0f, 1f);
                } else if ((int) m_results[0] == 1) {
                    winnerColor = new Color(0f, 0.4f, 1f, 1f);
                } else if ((int) m_results[0] == 2) {
                    winnerColor = new Color(1f, 0.35f, 0f, 1f);
                } else if ((int) m_results[0] == 3) {
                    winnerColor = new Color(0.25f, 0.4f, 0.1f, 1f);
                }

                AnalyticsManager.playerWins((int) m_results[0]);

                BattleScene.p_splashSE.setSpriteColor(m_playButtonCluster.background, winnerColor, false);
                // Gives the camera back its own control, in the zoomed-in winner view.
                BattleScene.m_cameraLogic.isSettingCameraTargetExternally = false;
                BattleScene.m_cameraLogic.m_cameraState = CameraState.ZoomedIntoWinner;

                // The back button is bound to m_quit1 only once the buttons exist. The "play" and
                // "end" branches and exit unbind it.
                AndroidBackButton.pressedEvent += m_quit1.tapped;
            }
            // Queued by enter unless m_activeTwists[1] is set. It stops music1 while the murmur on
            // music2 goes on.
            if (newEvent.m_message == "stop outro music") {
                AudioManager.stop("music1");
            }
        }
	}
}
