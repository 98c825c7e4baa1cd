/*
 * Runs the break between death-match rounds. enter advances the round number, computes results,
 * builds the play cluster and starts the audience sound. execute then makes the characters vanish
 * one at a time, half a second apart. After the last one, a "create buttons" event shows the
 * cluster and two quit buttons, and handleEvent answers "quit" or "play" with a delayed state
 * change. The m_exiting flag lets only the first of those choices count.
 */
using System.Collections;
using UnityEngine;

namespace GameMode.DeathMatch
{
	public class RoundEnd : IListenerDispatcher, IState
	{
		float m_stateEntered;
		
		FullScreenSensor m_fullScreenSensor;
		
		BasicButton m_quit1;
		BasicButton m_quit2;
		
		int m_touchToResumeSprite;
		
		public PlayButtonCluster m_playButtonCluster;
		
		int m_countAnchor;

		/// <summary>
		/// Player ids from calculateResults. execute reads them from the highest bow index down to
		/// zero.
		/// </summary>
		ArrayList m_results;
		
		bool m_exiting;
		
		/// <summary>
		/// Game time of the next disappearance; it grows by 0.5 s after each one.
		/// </summary>
		float m_nextBow;
		/// <summary>
		/// Counts down from the number of active players minus one; below zero, every disappearance
		/// is done.
		/// </summary>
		int m_bowCount;

		/// <summary>
		/// Toggles between 0 and 1 so the two disappear sounds alternate.
		/// </summary>
		int m_disappearLoop = 0;
		
		#region IState implementation
		
		
		#endregion
		#region construction
		#endregion
		#region IState
		
		public void enter (IStatedObject _parent) {
			m_stateEntered = BattleScene.m_gameTime;
			
			BattleScene.m_mainSpotlight.m_active = false;
			
			EventManager.dispatchEvent(TLEventType.Spotlight, "enlighten room");
			
			EventManager.addEventListener(this, TLEventType.Level);
			
			// The round number goes up here, before the cluster is built, so it already names the
			// next round. Round 2 means round 1 just ended and gets the BattleModeRound2 cluster;
			// later rounds get BattleModeRound3.
			BattleScene.m_roundNumber++;
			
			m_results = BattleScene.calculateResults();
			
			m_playButtonCluster = new PlayButtonCluster(null,
			                                            BattleScene.m_uiEE,
			                                            BattleScene.p_uiSE,
			                                            BattleScene.m_roundNumber == 2 ? PlayButtonClusterType.BattleModeRound2 : PlayButtonClusterType.BattleModeRound3,
			                                            BattleScene.m_roundNumber);
			
			BattleScene.m_cameraLogic.m_cameraState = CameraState.RoundEnd;
			
			m_bowCount = BattleScene.m_activePlayers.Count - 1;
			// The start moves 0.5 s earlier per extra player, so the last disappearance lands 4.5
			// s after entry. Four players give bow count 3 and times 3.0, 3.5, 4.0 and 4.5; two
			// players give 4.0 and 4.5.
			m_nextBow = m_stateEntered + 3.0f + 1.5f - m_bowCount * 0.5f;
			
			
			BattleScene.disableControllers();
			
			for (int i = 0; i < BattleScene.m_players.Length; i++) {
				if (BattleScene.m_players[i] != null) {
					if (BattleScene.m_players[i].isShown()) {
						BattleScene.m_players[i].perform(AnimationType.STANDING);
					}
				}
			}
			
			BattleScene.m_mainSpotlight.hide();

			EventManager.dispatchEvent(TLEventType.Item, "hide item");
			EventManager.dispatchEvent(TLEventType.Item, "flicker item");

			BattleScene.playSound();
			
			// The audience murmur plays on the music2 channel, which Countdown stops when it shows
			// the clock.
			AudioManager.play("music2", BattleScene.m_sound_audienceMurmur, true, 1f);
			
			// With the twist at index 1 on, no stop is scheduled and music1 plays on. Otherwise
			// "stop outro music" stops it after OUTRO_SHORT_WITHOUT_AUDIENCE_TIME.
			if (BattleScene.m_activeTwists[1]) {
				// Speed mode - let the music continue past the intermission
			} else {
				EventManager.dispatchDelayedEvent(TLEventType.Level, "stop outro music", 0, 0, Vector3.zero, BattleParams.OUTRO_SHORT_WITHOUT_AUDIENCE_TIME);
			}
			
			BattleScene.stopChants();
			
			m_exiting = false;
			
			BattleScene.m_mainSpotlight.disablePhantomModes();
		}

		
		public void execute () {
			// Each call handles at most one character, so even a late frame moves the sequence on
			// by one step only.
			if (BattleScene.m_gameTime > m_nextBow) {
				if (m_bowCount >= 0) {
					if (m_bowCount < 4) {
						// The bow count indexes the results list. If the list is too short, the
						// character is skipped but the step still counts.
						if (m_results.Count > m_bowCount) {
							
							int puffID = (int)m_results[m_bowCount];
							
							ICharacter puffee = BattleScene.m_players[puffID];
							
							if (puffee != null) {

								//don't care if the particle burst is scaled depending on the platform
								new ParticleBurst(BattleScene.m_gameEE, BattleScene.m_puffEffectPrefab,
								                  puffee.getPosition() + UnityEngine.Vector3.up * 1.25f, 0.9f);

								puffee.hide();
								puffee.setCrown(false, false);
							}
						}
					} else {
						
						// Bow counts of 4 or more use player slot 4 directly, without the results
						// list or a crown change.
						ICharacter puffee = BattleScene.m_players[4];
						
						if (puffee != null) {

							//don't care if the particle burst is scaled depending on the platform
							new ParticleBurst(BattleScene.m_gameEE, BattleScene.m_puffEffectPrefab,
							                  puffee.getPosition() + UnityEngine.Vector3.up * 1.25f, 0.9f);
							
							puffee.hide();
						}
					}
					m_bowCount--;
					
					if (!BattleParams.LOW_END) {
						BattleScene.m_rays.pulse(1.0f, BattleParams.AUDIENCE_BRIGHTNESS);
					}
					
					if (m_disappearLoop == 0) {
						AudioManager.playEffect(BattleScene.m_sound_tenor_disappear1, 1);
						m_disappearLoop++;
					}
					else {
						AudioManager.playEffect(BattleScene.m_sound_tenor_disappear2, 1);
						m_disappearLoop = 0;
					}
					
					m_nextBow += 0.5f;
					
					// After the last step the bow count is negative, so the outer check stops
					// execute from doing anything more.
					if (m_bowCount < 0) {
						EventManager.dispatchEvent(TLEventType.Level, "create buttons", -1, 0.5f);
					}
				}
			}
		}
		
		public void exit () {
			AndroidBackButton.pressedEvent -= m_quit1.tapped;

			EventManager.removeEventListeners(this);
			
			BattleScene.m_uiEE.removeEntity(m_quit1.entityId);
			BattleScene.m_uiEE.removeEntity(m_quit2.entityId);
			BattleScene.m_uiEE.removeEntity(m_playButtonCluster.entityId);

			
		}
		#endregion
		#region logic
		#endregion
		
		public void handleEvent (int _eventIndex) {
			var ev = EventManager.m_events[_eventIndex];

			// The m_exiting check makes quit and play exclusive: whichever arrives first wins, and
			// later taps are ignored.
			if (ev.m_message == "quit" && !m_exiting) {
				m_exiting = true;

				AndroidBackButton.pressedEvent -= m_quit1.tapped;

				// Running tweens, such as the bounce-in from "create buttons", are removed before
				// the shrink tween is added.
				BattleScene.m_uiEE.removeEntityTweens(m_quit1.entityId);
				BattleScene.m_uiEE.removeEntityTweens(m_quit2.entityId);

				BattleScene.m_uiEE.addEntityTween(m_quit1.entityId, TweenProperty.scale, TweenStyle.out_quad,
				                                  Vector3.one * 1.1f, Vector3.zero, 0.1f, 0.3f);
				BattleScene.m_uiEE.addEntityTween(m_quit2.entityId, TweenProperty.scale, TweenStyle.out_quad,
				                                  Vector3.one * 1.1f, Vector3.zero, 0.1f, 0.3f);
				
				BattleScene.lightsOff();

				if (m_playButtonCluster.m_isVisible) {
					m_playButtonCluster.hide();
				}

				// The 0.5 s delay lets the buttons shrink before the state changes to the menu.
				EventManager.dispatchDelayedEvent(TLEventType.State, "exit game to menu", -1, -1, Vector3.zero, 0.5f);

				BattleScene.hideControllers();
			}
			
			// Play shrinks both quit buttons too, then moves on through "continue game" after 0.5
			// s.
			if (ev.m_message == "play" && !m_exiting) {
				m_exiting = true;
				
				AndroidBackButton.pressedEvent -= m_quit1.tapped;

				AudioManager.playEffect(BattleScene.m_sound_gui1);

				BattleScene.m_uiEE.addEntityTween(m_quit1.entityId, TweenProperty.scale, TweenStyle.out_quad,
				                                  Vector3.one * 1.1f, Vector3.zero, 0.1f, 0);
				BattleScene.m_uiEE.addEntityTween(m_quit2.entityId, TweenProperty.scale, TweenStyle.out_quad,
				                                  Vector3.one * 1.1f, Vector3.zero, 0.1f, 0);
				
				EventManager.dispatchDelayedEvent(TLEventType.State, "continue game", -1, -1, Vector3.zero, 0.5f);
			}
			
			// Ignored once a choice has been made, so a late event cannot bring the buttons back.
			if (ev.m_message == "create buttons" && !m_exiting) {
				ExtraStatistics.signalCommonRoundEnd();
				
				m_playButtonCluster.show();
				
				m_quit1 = new BasicButton(null, BattleScene.m_uiEE, BattleScene.p_uiSE, Frames.getFrame(Frames.UIHomeButton), "quit");
				BattleScene.m_uiEE.setEntityPosition(m_quit1.entityId, new UnityEngine.Vector3(0.0f, -BattleParams.SECONDARY_BUTTON_POSITION, 0.0f));
				
				BattleScene.m_uiEE.addEntityTween(m_quit1.entityId, TweenProperty.scale, TweenStyle.out_bounce,
				                                  UnityEngine.Vector3.zero, UnityEngine.Vector3.one, 0.5f, 0);
				
				// The second quit button is turned 180 degrees and placed at the top edge,
				// opposite the first at the bottom.
				m_quit2 = new BasicButton(null, BattleScene.m_uiEE, BattleScene.p_uiSE, Frames.getFrame(Frames.UIHomeButton), "quit");
				BattleScene.m_uiEE.setEntityRotation(m_quit2.entityId, new UnityEngine.Vector3(0.0f, 0.0f, 180.0f));
				BattleScene.m_uiEE.setEntityPosition(m_quit2.entityId, new UnityEngine.Vector3(0.0f, BattleParams.SECONDARY_BUTTON_POSITION, 0.0f));;

				BattleScene.m_uiEE.addEntityTween(m_quit2.entityId, TweenProperty.scale, TweenStyle.out_bounce,
				                                  UnityEngine.Vector3.zero, UnityEngine.Vector3.one, 0.5f, 0);

				
				
				// The back button now acts as a tap on the first quit button; quit, play and exit
				// each remove this subscription.
				AndroidBackButton.pressedEvent += m_quit1.tapped;
			}
			
			// Not guarded by m_exiting, so the delayed stop still works after a choice is made.
			if (ev.m_message == "stop outro music") {
				AudioManager.stop("music1");
			}
		}
	}
}
