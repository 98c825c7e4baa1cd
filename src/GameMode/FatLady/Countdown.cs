/*
 * Runs the countdown before a round in this mode. enter brings back hidden characters with a puff,
 * marks the leader and removes the fat lady. execute then waits until no touch controller is still
 * animating and, once, schedules a timed chain: highlight controllers, show score and clock, three
 * spotlight counts and finally "start game". handleEvent carries out each event as it fires, and a
 * "pause" during the chain cancels whatever is left of it.
 */
using System;
using System.Collections;
using UnityEngine;
using Random = UnityEngine.Random;

namespace GameMode.FatLady
{
	public class Countdown : IListenerDispatcher, IState
	{
		#region members
		ClockButton m_pause1;
		ClockButton m_pause2;
		int m_countAnchor;
		ArrayList m_results;
		/// <summary>
		/// Set once the chain is scheduled, so execute does nothing further; enter clears it.
		/// </summary>
		private bool isCountdownStartedAlready;

		#region IState implementation

		#endregion

		#endregion
		#region construction

		#endregion
		
		/// <summary>
		/// Rejection sampling on the floor plane: it draws x and z from -0.7 to 0.7 until the point
		/// is at least 0.5 from old (squared distance 0.25). From old at the origin, (0.3, 0, 0.3)
		/// has squared distance 0.18 and is redrawn; (0.6, 0, 0.1) gives 0.37 and is kept.
		/// </summary>
		static UnityEngine.Vector3 getSpotLocation(UnityEngine.Vector3 old) {
			UnityEngine.Vector3 result;
			UnityEngine.Vector3 diff;
			do {
				result = new UnityEngine.Vector3(UnityEngine.Random.Range(-0.7f, 0.7f), 0f, UnityEngine.Random.Range(-0.7f, 0.7f));
				diff = result - old;
			} while (diff.sqrMagnitude < 0.25f);

			return result;
		}

		#region IState
		public void enter (IStatedObject _parent) {
			BattleScene.m_mainSpotlight.resetSpotlightDefault();

			for (int i = 0; i < BattleScene.m_activePlayers.Count; i++) {
				int activePlayerIdMap = (int)BattleScene.m_activePlayers[i];

				// Characters hidden at the previous round end are reset before they take their
				// pose.
				if (!BattleScene.m_players[activePlayerIdMap].isShown()) {
					BattleScene.resetPlayer(activePlayerIdMap);
				}
				BattleScene.m_players[activePlayerIdMap].perform(AnimationType.AIMING);

				new ParticleBurst(BattleScene.m_gameEE, BattleScene.m_puffEffectPrefab,
				                  BattleScene.m_players[activePlayerIdMap].getPosition() + UnityEngine.Vector3.up * 1.25f, 0.9f);

				if (activePlayerIdMap == BattleScene.m_leadingPlayerID) {
					BattleScene.m_players[activePlayerIdMap].setCrown(true, false);
				}

				// This is more or less a last minute hack, to display at the start, which character got the speciality
				if (BattleScene.m_roundNumber == 3) {
					BattleScene.checkHelmet(activePlayerIdMap);
				}
			}

			BattleScene.m_highlightedPlayer = -1;
			BattleScene.m_scoreNotePlayer = -1;

			// Round time restarts at zero here; Play counts it up and shows roundLength minus it.
			BattleScene.m_currentRoundTime = 0;
			
			BattleScene.m_mainSpotlight.m_active = true;
			BattleScene.m_cameraLogic.m_cameraState = CameraState.Countdown;
			
			EventManager.addEventListener(this, TLEventType.Level);

			BattleScene.disableControllers();

			isCountdownStartedAlready = false;
			
			BattleScene.fatLadyGameState.removeFatLady();
			
			
			ExtraStatistics.signalCommonRoundStart();
		}

		private bool isControllerStillAnimating() {
			for (int i = 0; i < BattleScene.m_players.Length; i++) {
				// Only controllers that are TouchControllerLogic are checked; empty slots and
				// other controllers never hold the countdown back.
				if (BattleScene.m_players[i] != null
				    && ((BattleScene.m_players[i].getController() as TouchControllerLogic) is TouchControllerLogic)
				    && ((TouchControllerLogic) BattleScene.m_players[i].getController()).isControllerAnimating()) {
					return true;
				}
			}
			return false;
		}

		private void sendStartUpEventCascade() {
			// Delays count from the call where execute first finds the controllers idle. With a
			// zero offset, the chain fires at 1, 2, 4, 5, 6 and 7 seconds.
			float extraWaitBeforeRunCascade = 0.0f;
			EventManager.dispatchDelayedEvent(TLEventType.Level, "highlight controllers", 3, -1, Vector3.zero, 1.0f + extraWaitBeforeRunCascade);
			EventManager.dispatchDelayedEvent(TLEventType.Level, "show score", 3, -1, Vector3.zero, 2.0f + extraWaitBeforeRunCascade);
			EventManager.dispatchDelayedEvent(TLEventType.Level, "show clock", 3, -1, Vector3.zero, 2.0f + extraWaitBeforeRunCascade);
			
			// Each spot is drawn relative to the previous one, so consecutive counts place the
			// spotlight at least 0.5 apart.
			Vector3 spotLoc = getSpotLocation(Vector3.zero);
			EventManager.dispatchDelayedEvent(TLEventType.Level, "count", 3, -1, spotLoc, 4.0f + extraWaitBeforeRunCascade);
			
			spotLoc = getSpotLocation(spotLoc);
			EventManager.dispatchDelayedEvent(TLEventType.Level, "count", 2, -1, spotLoc, 5.0f + extraWaitBeforeRunCascade);
			
			spotLoc = getSpotLocation(spotLoc);
			EventManager.dispatchDelayedEvent(TLEventType.Level, "count", 1, -1, spotLoc, 6.0f + extraWaitBeforeRunCascade);
			
			spotLoc = getSpotLocation(spotLoc);
			// The last spot location travels with the "start game" state event rather than with a
			// count.
			EventManager.dispatchDelayedEvent(TLEventType.State, "start game", -1, -1, spotLoc, 7.0f + extraWaitBeforeRunCascade);
			
			for (int i = 0; i < BattleScene.m_activePlayers.Count; i++) {
				int activePlayerIdMap = (int)BattleScene.m_activePlayers[i];
				TouchControllerLogic activePlayerController = (BattleScene.m_players[activePlayerIdMap].getController() as TouchControllerLogic);
				if (BattleScene.m_players[activePlayerIdMap].isHuman()) {
					activePlayerController.showController(ControllerType.GAME);
				} else {
					// Computer players switch to the AIGAME controller only when their current
					// type is AI.
					if (activePlayerController.m_activeControllerType == ControllerType.AI) {
						activePlayerController.showController(ControllerType.AIGAME, false);
					}
				}
			}
			// Every slot from 0 to MAX_PLAYER_COUNT - 1 that is not active gets no controller.
			// This indexes m_players for each slot, so each slot must hold a character.
			for (int i = 0; i < BattleParams.MAX_PLAYER_COUNT; i++) {
				if (!BattleScene.m_activePlayers.Contains(i)) {
					TouchControllerLogic inactivePlayerController = (BattleScene.m_players[i].getController() as TouchControllerLogic);
					inactivePlayerController.showController(ControllerType.NONE);
				}
			}
		}
		
		public void execute () {
			if (isCountdownStartedAlready) {
				return;
			}

			// Execution stops here while any controller animation is still running, until a later
			// call finds them all idle.
			if (isControllerStillAnimating()) {
				return;
			}
			isCountdownStartedAlready = true;
			
			sendStartUpEventCascade();
		}
		
		public void exit () {
			EventManager.removeEventListeners(this);
			
			// The buttons exist only after "show clock" at 2 s.
			if (m_pause1 != null) {
				BattleScene.m_uiEE.removeEntity(m_pause1.entityId);
				// Nulling the fields keeps a later pause or exit from touching entities that were
				// already removed.
				m_pause1 = null;
			}
			if (m_pause2 != null) {
				BattleScene.m_uiEE.removeEntity(m_pause2.entityId);
				m_pause2 = null;
			}
		}

		public void handleEvent (int _eventIndex) {
			var ev = EventManager.m_events[_eventIndex];

			switch (ev.m_message) {
			case "show clock":
				//create the pause button.
				m_pause1 = new ClockButton(null, BattleScene.m_uiEE, BattleScene.p_uiSE,
				                           BattleScene.m_fontEngine_Stylish, Frames.getFrame(Frames.ButtonRing));
				// Debug builds put the buttons at the bottom and top edges, with the second turned
				// 180 degrees. Other builds put them at the left and right edges, turned -90 and
				// +90, the same layout Play uses.
				if (UnityEngine.Debug.isDebugBuild) {
					BattleScene.m_uiEE.setEntityPosition(m_pause1.entityId, new UnityEngine.Vector3(0.0f, -BattleParams.SECONDARY_BUTTON_POSITION, 0.0f));
				} else {
					BattleScene.m_uiEE.setEntityRotation(m_pause1.entityId, new UnityEngine.Vector3(0.0f, 0.0f, -90.0f));
					BattleScene.m_uiEE.setEntityPosition(m_pause1.entityId, new UnityEngine.Vector3(-BattleParams.SECONDARY_BUTTON_POSITION, 0.0f, 0.0f));
				}
				
				BattleScene.m_uiEE.addEntityTween(m_pause1.entityId, TweenProperty.scale, TweenStyle.out_bounce,
				                                  UnityEngine.Vector3.zero, UnityEngine.Vector3.one, 0.5f, 0.5f);
				
				//don't care if the label is initially set to something different than the screens time counter, as the update fix it soon
				m_pause2 = new ClockButton(null, BattleScene.m_uiEE, BattleScene.p_uiSE,
				                           BattleScene.m_fontEngine_Stylish, Frames.getFrame(Frames.ButtonRing));

				if (UnityEngine.Debug.isDebugBuild) {
					BattleScene.m_uiEE.setEntityRotation(m_pause2.entityId, new UnityEngine.Vector3(0.0f, 0.0f, 180.0f));
					BattleScene.m_uiEE.setEntityPosition(m_pause2.entityId, new UnityEngine.Vector3(0.0f, BattleParams.SECONDARY_BUTTON_POSITION, 0.0f));;
				} else {
					BattleScene.m_uiEE.setEntityRotation(m_pause2.entityId, new UnityEngine.Vector3(0.0f, 0.0f, 90.0f));
					BattleScene.m_uiEE.setEntityPosition(m_pause2.entityId, new UnityEngine.Vector3(BattleParams.SECONDARY_BUTTON_POSITION, 0.0f, 0.0f));
				}
				
				BattleScene.m_uiEE.addEntityTween(m_pause2.entityId, TweenProperty.scale, TweenStyle.out_bounce,
				                                  UnityEngine.Vector3.zero, UnityEngine.Vector3.one, 0.5f, 0.5f);
				
				// Stops the audience murmur that RoundEnd started on music2.
				AudioManager.stop("music2");
				
				// Round 3 and later share the third act sound; a round number below 1 plays none.
				if (BattleScene.m_roundNumber == 1) {
					AudioManager.playEffect(BattleScene.m_sound_actStart1);
				} else if (BattleScene.m_roundNumber == 2) {
					AudioManager.playEffect(BattleScene.m_sound_actStart2);
				} else if (BattleScene.m_roundNumber >= 3) {
					AudioManager.playEffect(BattleScene.m_sound_actStart3);
				}
				break;
			case "highlight controllers":
				for (int i = 0; i < BattleScene.m_activePlayers.Count; i++) {
					int activePlayerIdMap = (int)BattleScene.m_activePlayers[i];
					(BattleScene.m_players[activePlayerIdMap].getController() as TouchControllerLogic).highlight();
				}
				break;
			case "show score":
				for (int i = 0; i < BattleScene.m_activePlayers.Count; i++) {
					int activePlayerIdMap = (int)BattleScene.m_activePlayers[i];
					(BattleScene.m_players[activePlayerIdMap].getController() as TouchControllerLogic).showScore();
				}
				break;
			case "pause":
				if (m_pause1 != null) BattleScene.m_uiEE.addEntityTween(m_pause1.entityId, TweenProperty.scale, TweenStyle.out_quad,
				                                  UnityEngine.Vector3.one * 1.1f, UnityEngine.Vector3.zero, 0.1f, 0);
				if (m_pause2 != null) BattleScene.m_uiEE.addEntityTween(m_pause2.entityId, TweenProperty.scale, TweenStyle.out_quad,
				                                  UnityEngine.Vector3.one * 1.1f, UnityEngine.Vector3.zero, 0.1f, 0);

				// Drops every pending timed event, which cancels the rest of the countdown,
				// including "start game".
				EventManager.removeTimedEvents();
				
				// In the first round a pause turns the lights off and leaves the game after 1 s;
				// later rounds go to the pause state instead.
				if (BattleScene.m_roundNumber == 1) {
					BattleScene.lightsOff();

					EventManager.dispatchDelayedEvent(TLEventType.State, "exit game", -1, -1, UnityEngine.Vector2.zero, 1f);
				} else {
					EventManager.dispatchDelayedEvent(TLEventType.State, "pause game", -1, -1, UnityEngine.Vector2.zero, 1f);
				}
				break;
			case "count":
				// Moves the spotlight to the location carried by the event, with a whole-number
				// rotation from -180 to 179, since the integer Random.Range excludes its upper
				// bound.
				BattleScene.m_mainSpotlight.spawn(ev.m_vector3, UnityEngine.Random.Range(-180, 180));
				BattleScene.m_mainSpotlight.fade();

				AudioManager.playEffect(BattleScene.m_sound_spotlight_flicker);
				break;
			// Also handles the delayed stop that RoundEnd may schedule, in case it fires while the
			// countdown runs.
			case "stop outro music":
				AudioManager.stop("music1");
				break;
			}
		}
		#endregion
	}

}
