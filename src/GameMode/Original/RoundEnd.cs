/*
 * Runs the interval between rounds: on entry it raises the round number, ranks the players, stands
 * everyone still and starts the audience audio. execute() then makes the ranked players vanish one
 * by one on a half-second beat. When the last one is gone it raises a "create buttons" Level
 * event, which handleEvent answers by building the two quit buttons and showing the play cluster.
 * A "play" or "quit" tap then sets m_exiting and schedules a delayed State event, and m_exiting
 * stops a second tap from scheduling a second transition.
 */
using System;
using System.Collections;
using UnityEngine;

namespace GameMode.Original
{	
	public class RoundEnd : IListenerDispatcher, IState
	{
		/// <summary>
		/// Game time at entry, used as the base of the hide schedule.
		/// </summary>
		private float						m_stateEntered;
		private FullScreenSensor			m_fullScreenSensor;
		private BasicButton					m_quit1;
		private BasicButton					m_quit2;
		private int							m_touchToResumeSprite;
		public PlayButtonCluster			m_playButtonCluster;
		private int							m_countAnchor;
		/// <summary>
		/// Player ids from BattleScene.calculateResults, read by index in execute() and unboxed
		/// with (int) casts.
		/// </summary>
		private ArrayList					m_results;
		private bool						m_exiting;
		/// <summary>
		/// Game time after which the next player is hidden; it advances by 0.5 for each hide.
		/// </summary>
		private float						m_nextBow;
		/// <summary>
		/// Index into m_results of the next player to hide, counting down; below zero means every
		/// player has been hidden.
		/// </summary>
		private int							m_bowCount;
		/// <summary>
		/// Toggles between 0 and 1 so the two disappear sounds alternate.
		/// </summary>
		private int							m_disappearLoop;
		
		public RoundEnd()
		{
		}
		
		public void enter(IStatedObject _parent)
		{			
			m_stateEntered = BattleScene.m_gameTime;
			BattleScene.m_mainSpotlight.m_active = false;
			EventManager.dispatchEvent(TLEventType.Spotlight, "enlighten room");
			EventManager.addEventListener(this, TLEventType.Level);
			// Raised before the cluster below is built, so the check sees the new value: 2 selects
			// the Round2 cluster and any other value selects Round3.
			BattleScene.m_roundNumber ++;
			m_results = BattleScene.calculateResults();
			
			m_playButtonCluster = new PlayButtonCluster(null, BattleScene.m_uiEE, BattleScene.p_uiSE, (BattleScene.m_roundNumber != 2? PlayButtonClusterType.BattleModeRound3 : PlayButtonClusterType.BattleModeRound2), BattleScene.m_roundNumber);
			
			BattleScene.m_cameraLogic.m_cameraState = CameraState.RoundEnd;
			m_bowCount = BattleScene.m_activePlayers.Count-1;	
			// The schedule is set so the last hide always lands 4.5 s after entry. With 4 active
			// players m_bowCount is 3 and hides fall at 3.0, 3.5, 4.0 and 4.5 s; with 2 players
			// they fall at 4.0 and 4.5 s.
			m_nextBow = m_stateEntered + 3f + 1.5f - m_bowCount*0.5f;
			
			BattleScene.disableControllers();
			for (int i=0; i<BattleScene.m_players.Length; i++) {
				if (BattleScene.m_players[i] != null && BattleScene.m_players[i].isShown()) {
					BattleScene.m_players[i].perform(AnimationType.STANDING);
				}
			}
			
			BattleScene.m_mainSpotlight.hide();
			EventManager.dispatchEvent(TLEventType.Item, "hide item");
			EventManager.dispatchEvent(TLEventType.Item, "flicker item");
			BattleScene.playSound();
			AudioManager.play("music2", BattleScene.m_sound_audienceMurmur, true);
			
			// When this twist flag is set, no "stop outro music" event is scheduled here.
			if (BattleScene.m_activeTwists[1])
			{
			}
			else
			{
				EventManager.dispatchDelayedEvent(TLEventType.Level, "stop outro music", 0, 0, Vector3.zero, BattleParams.OUTRO_SHORT_WITHOUT_AUDIENCE_TIME);
			}

			BattleScene.stopChants();
			m_exiting = false;
			BattleScene.m_mainSpotlight.disablePhantomModes();
		}
		
		public void execute()
		{
			// At most one hide runs per frame. The 0.5 s step is added to m_nextBow rather than to
			// the current time, so a late frame shortens the next gap.
			if (BattleScene.m_gameTime > m_nextBow && m_bowCount >= 0)
			{
				// Indices 0 to 3 are looked up in m_results. An index of 4 or more, which needs
				// five or more active players, hides slot 4 of m_players instead.
				if (m_bowCount < 4)
				{
					// If m_results is shorter than the index, nobody is hidden, but the count and
					// the sound still advance.
					if (m_results.Count > m_bowCount)
					{
						int thisplayerId = (int)m_results[m_bowCount];
						ICharacter thisplayer = BattleScene.m_players[thisplayerId];
						if (thisplayer != null) {
							new ParticleBurst(BattleScene.m_gameEE, BattleScene.m_puffEffectPrefab, thisplayer.getPosition()+Vector3.up*1.25f, 0.9f);
							thisplayer.hide();
							thisplayer.setCrown(false, false);
						}
					}
				}
				else
				{
					ICharacter lostPressPlayer = BattleScene.m_players[4];
					if (lostPressPlayer != null)
					{
						new ParticleBurst(BattleScene.m_gameEE, BattleScene.m_puffEffectPrefab, lostPressPlayer.getPosition()+Vector3.up*1.25f, 0.9f);
						lostPressPlayer.hide();
					}
				}
				m_bowCount --;
				if (!BattleParams.LOW_END)
				{
					BattleScene.m_rays.pulse(1, BattleParams.AUDIENCE_BRIGHTNESS);
				}
				
				if (m_disappearLoop == 0)
				{
					AudioManager.playEffect(BattleScene.m_sound_tenor_disappear1);
					m_disappearLoop ++;
				}
				else
				{
					AudioManager.playEffect(BattleScene.m_sound_tenor_disappear2);
					m_disappearLoop = 0;
				}
				m_nextBow += 0.5f;
				
				// After index 0 is hidden the count reaches -1, so this fires once and the outer
				// check stops any further hides.
				if (m_bowCount < 0)
				{
					// Sent as an event rather than a direct call; this state listens for Level
					// events and builds its buttons in handleEvent.
					EventManager.dispatchEvent(TLEventType.Level, "create buttons", -1, 0.5f, Vector3.zero);
				}
			}
		}
		
		public void exit()
		{
			// C# delegate removal matches on target and method, so a fresh delegate for
			// m_quit1.tapped removes the one added in "create buttons".
			AndroidBackButton.pressedEvent -= new System.Action (m_quit1.tapped);
			
			EventManager.removeEventListeners(this);

			BattleScene.m_uiEE.removeEntity(m_quit1.entityId);
			BattleScene.m_uiEE.removeEntity(m_quit2.entityId);
			BattleScene.m_uiEE.removeEntity(m_playButtonCluster.entityId);
		}
		
		public void handleEvent(int _eventIndex) 
		{
			CEvent _event = EventManager.m_events[_eventIndex];
			// m_exiting lets only the first of "quit" or "play" act; later taps are ignored.
			if (_event.m_message == "quit" && !m_exiting)
			{	
				m_exiting = true;		
				
				AndroidBackButton.pressedEvent -= new System.Action (m_quit1.tapped);
				
				
				// Running tweens such as the bounce-in are cleared before the shrink tween is
				// added.
				BattleScene.m_uiEE.removeEntityTweens(m_quit1.entityId);
				BattleScene.m_uiEE.removeEntityTweens(m_quit2.entityId);
				BattleScene.m_uiEE.addEntityTween(m_quit1.entityId, TweenProperty.scale, TweenStyle.out_quad, Vector3.one*1.1f, Vector3.zero, 0.1f, 0.3f);
				BattleScene.m_uiEE.addEntityTween(m_quit2.entityId, TweenProperty.scale, TweenStyle.out_quad, Vector3.one*1.1f, Vector3.zero, 0.1f, 0.3f);

				BattleScene.lightsOff();
				if (m_playButtonCluster.m_isVisible)
				{
					m_playButtonCluster.hide();
				}
				
				// The 0.5 s delay lets the shrink tweens play before the State event is delivered.
				EventManager.dispatchDelayedEvent(TLEventType.State, "exit game to menu", -1, -1, Vector3.zero, 0.5f);
				BattleScene.hideControllers();
			}
			
			if (_event.m_message == "play" && !m_exiting) // transitions to next round as soon as tapped
			{
				AndroidBackButton.pressedEvent -= new System.Action (m_quit1.tapped);
				m_exiting = true;
				AudioManager.playEffect(BattleScene.m_sound_gui1);
				BattleScene.m_uiEE.addEntityTween(m_quit1.entityId, TweenProperty.scale, TweenStyle.out_quad, Vector3.one*1.1f, Vector3.zero, 0.1f, 0f);
				BattleScene.m_uiEE.addEntityTween(m_quit2.entityId, TweenProperty.scale, TweenStyle.out_quad, Vector3.one*1.1f, Vector3.zero, 0.1f, 0f);
				EventManager.dispatchDelayedEvent(TLEventType.State, "continue game", -1, -1, Vector3.zero, 0.5f);
			}
			
			// Skipped once an exit has begun, so no buttons appear during a transition.
			if (_event.m_message == "create buttons" && !m_exiting)
			{
				ExtraStatistics.signalCommonRoundEnd();
				m_playButtonCluster.show();
				
				m_quit1 = new BasicButton(null, BattleScene.m_uiEE, BattleScene.p_uiSE, Frames.getFrame(Frames.UIHomeButton), "quit");
				BattleScene.m_uiEE.setEntityPosition(m_quit1.entityId, new Vector3(0f, -BattleParams.SECONDARY_BUTTON_POSITION, 0f));
				BattleScene.m_uiEE.addEntityTween(m_quit1.entityId, TweenProperty.scale, TweenStyle.out_bounce, Vector3.zero, Vector3.one, 0.5f, 0);
				
				m_quit2 = new BasicButton(null, BattleScene.m_uiEE, BattleScene.p_uiSE, Frames.getFrame(Frames.UIHomeButton), "quit");
				// The second button sits at the opposite vertical offset and is turned 180
				// degrees.
				BattleScene.m_uiEE.setEntityRotation(m_quit2.entityId, new Vector3(0f, 0f, 180f));
				BattleScene.m_uiEE.setEntityPosition(m_quit2.entityId, new Vector3(0f, BattleParams.SECONDARY_BUTTON_POSITION, 0f));
				BattleScene.m_uiEE.addEntityTween(m_quit2.entityId, TweenProperty.scale, TweenStyle.out_bounce, Vector3.zero, Vector3.one, 0.5f, 0);

				// Binds the platform back button to the bottom quit button; exit() and both exit
				// branches above remove this binding.
				AndroidBackButton.pressedEvent += new System.Action (m_quit1.tapped);
			}
			
			// Handled even while exiting, since it only stops the music that enter() scheduled to
			// stop.
			if (_event.m_message == "stop outro music")
			{
				AudioManager.stop("music1");
			}
		}
	}
}
