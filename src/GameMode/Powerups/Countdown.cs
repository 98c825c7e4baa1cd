/*
 * Drives the countdown before each round. enter() restores and poses the active players and resets
 * the round state. execute() then waits until no touch controller is animating and, once per
 * entry, queues a timed cascade of Level events that ends in a "start game" State event 7 s later.
 * handleEvent reacts to that cascade: it builds the two pause buttons, highlights the controllers,
 * shows the scores and moves the spotlight on each count. A "pause" clears the queued timed events
 * and either leaves the game or pauses it.
 */
using System;
using System.Collections;
using UnityEngine;

namespace GameMode.Powerups
{	
	public class Countdown : IListenerDispatcher, IState
	{
		/// <summary>
		/// Null until "show clock" creates them, and set back to null by exit().
		/// </summary>
		private ClockButton				m_pause1;
		private ClockButton				m_pause2;
		private int						m_countAnchor;
		private ArrayList				m_results;
		/// <summary>
		/// Latch that makes execute() send the cascade only once per entry; enter() clears it.
		/// </summary>
		private bool					isCountdownStartedAlready = false;
		
		public Countdown()
		{
		}

		/// <summary>
		/// Picks a random point in the ±0.7 square of the XZ plane that is at least 0.5 units from
		/// old, drawing again until one qualifies. For example, a draw of (0.3, 0, 0.3) against the
		/// origin has a squared distance of 0.18, which is below 0.25, so it is rejected.
		/// </summary>
		private Vector3 getSpotLocation(Vector3 old)
		{
			Vector3 final;
			
			do
			{
				final = new Vector3(UnityEngine.Random.Range(-0.7f, 0.7f), 0f, UnityEngine.Random.Range(-0.7f, 0.7f));
			} while ((final-old).sqrMagnitude < 0.25f);
			
			return final;
		}
		
		public void enter(IStatedObject _parent)
		{
			BattleScene.m_mainSpotlight.resetSpotlightDefault();
			
			for (int i = 0; i < BattleScene.m_activePlayers.Count; i++) {
				int playerId = (int)BattleScene.m_activePlayers[i];
				// Hidden players go through resetPlayer before they are posed and get their puff
				// effect.
				if (!BattleScene.m_players[playerId].isShown()) {
					BattleScene.resetPlayer(playerId);
				}
				BattleScene.m_players[playerId].perform(AnimationType.AIMING);
				new ParticleBurst(BattleScene.m_gameEE, BattleScene.m_puffEffectPrefab, BattleScene.m_players[playerId].getPosition()+Vector3.up*1.25f, 0.9f);
				if (playerId == BattleScene.m_leadingPlayerID) {
					BattleScene.m_players[playerId].setCrown(true, false);
				}
				// The helmet check runs only in round 3.
				if (BattleScene.m_roundNumber == 3)
				{
					BattleScene.checkHelmet(playerId);
				}
			}
			
			// Clears the highlight and score-note markers to -1 and zeroes the round timer before
			// the countdown.
			BattleScene.m_highlightedPlayer = -1;
			BattleScene.m_scoreNotePlayer = -1;
			BattleScene.m_currentRoundTime = 0;
			BattleScene.m_mainSpotlight.m_active = true;
			BattleScene.m_cameraLogic.m_cameraState = CameraState.Countdown;
			EventManager.addEventListener(this, TLEventType.Level);

			BattleScene.disableControllers();
			
			isCountdownStartedAlready = false;
		    ExtraStatistics.signalCommonRoundStart();
		}
		
		/// <summary>
		/// Returns true as soon as any player with a TouchControllerLogic reports that it is
		/// animating; null slots and other controller types are skipped.
		/// </summary>
		private bool isControllerStillAnimating()
		{
			for (int i = 0; i < BattleScene.m_players.Length; i++) {
				if (BattleScene.m_players[i] != null && BattleScene.m_players[i].getController() is TouchControllerLogic && ((TouchControllerLogic)BattleScene.m_players[i].getController()).isControllerAnimating()) {
					return true;
				}
			}
	
			return false;
		}
		
		/// <summary>
		/// Every event is queued at once with a delay counted from now: highlight at 1 s, score and
		/// clock at 2 s, counts 3, 2 and 1 at 4, 5 and 6 s, and "start game" at 7 s.
		/// </summary>
		private void sendStartUpEventCascade()
		{
			EventManager.dispatchDelayedEvent (TLEventType.Level, "highlight controllers", 3, -1f, Vector3.zero, 1f);
			EventManager.dispatchDelayedEvent (TLEventType.Level, "show score", 3, -1f, Vector3.zero, 2f);
			EventManager.dispatchDelayedEvent (TLEventType.Level, "show clock", 3, -1f, Vector3.zero, 2f);
			
			// Each spot is drawn relative to the previous one, so consecutive spotlight positions
			// are at least 0.5 apart; the first is measured from the origin.
			Vector3 location = getSpotLocation (Vector3.zero);
			
			EventManager.dispatchDelayedEvent (TLEventType.Level, "count", 3, -1.0f, location, 4f);
			
			location = getSpotLocation (location);
			EventManager.dispatchDelayedEvent (TLEventType.Level, "count", 2, -1.0f, location, 5f);
			
			location = getSpotLocation (location);
			EventManager.dispatchDelayedEvent (TLEventType.Level, "count", 1, -1.0f, location, 6f);
			
			location = getSpotLocation (location);
			// This is a State event rather than a Level event, and it carries the last location,
			// which the owner passes to Play.start.
			EventManager.dispatchDelayedEvent (TLEventType.State, "start game", -1, -1f, location, 7f);
			
			for (int i = 0; i < BattleScene.m_activePlayers.Count; i++) {
				var playerId = (int)BattleScene.m_activePlayers[i];
				var controllerLogic = BattleScene.m_players [playerId].getController () as TouchControllerLogic;
				// Humans get the GAME layout. Non-humans get AIGAME only when their active type is
				// already AI; otherwise they are left unchanged.
				if (BattleScene.m_players [playerId].isHuman ()) {
					controllerLogic.showController (ControllerType.GAME);
				} else if (controllerLogic.m_activeControllerType == ControllerType.AI) {
					controllerLogic.showController (ControllerType.AIGAME);
				}
			}
			
			// Slots 0 to MAX_PLAYER_COUNT-1 that are not in m_activePlayers get NONE. The list
			// holds boxed ints, so Contains(i) compares by value.
			for (int i = 0; i < BattleParams.MAX_PLAYER_COUNT; i++) {
				if (!BattleScene.m_activePlayers.Contains (i)) {
					var controllerLogic = BattleScene.m_players [i].getController () as TouchControllerLogic;
					controllerLogic.showController (ControllerType.NONE);
				}
			}
		}
		
		public void execute()
		{
			// While the cascade has already been sent, or while any controller still animates,
			// nothing happens. The next update tries again.
			if(isCountdownStartedAlready)return;
			if(isControllerStillAnimating())return;
			isCountdownStartedAlready = true;
			
			sendStartUpEventCascade();
		}
		
		/// <summary>
		/// The pause buttons exist only once "show clock" has fired.
		/// </summary>
		public void exit()
		{
			
			EventManager.removeEventListeners(this);
			
			// The null checks cover leaving before "show clock" arrived, for example a pause in
			// the first two seconds.
			if (m_pause1 != null) {
				BattleScene.m_uiEE.removeEntity(m_pause1.entityId);
				m_pause1 = null;
			}
			if (m_pause2 != null) {
				BattleScene.m_uiEE.removeEntity(m_pause2.entityId);
				m_pause2 = null;
			}
		}
		
		public void handleEvent(int _eventIndex) 
		{
			CEvent _event = EventManager.m_events[_eventIndex];
			switch (_event.m_message) {
			case "show clock":
				m_pause1 = new ClockButton(null, BattleScene.m_uiEE, BattleScene.p_uiSE, BattleScene.m_fontEngine_Stylish, Frames.getFrame(Frames.ButtonRing));
				// Debug builds place the buttons at the bottom and top, with the second turned 180
				// degrees. Other builds place them at the left and right, turned -90 and 90
				// degrees.
				if (Debug.isDebugBuild)
				{
					BattleScene.m_uiEE.setEntityPosition(m_pause1.entityId, new Vector3(0f, -BattleParams.SECONDARY_BUTTON_POSITION, 0f));
				}
				else
				{
					BattleScene.m_uiEE.setEntityRotation(m_pause1.entityId, new Vector3(0f, 0f, -90f));
					BattleScene.m_uiEE.setEntityPosition(m_pause1.entityId, new Vector3(-BattleParams.SECONDARY_BUTTON_POSITION, 0f, 0f));
				}
				
				BattleScene.m_uiEE.addEntityTween(m_pause1.entityId, TweenProperty.scale, TweenStyle.out_bounce, Vector3.zero, Vector3.one, 0.5f, 0.5f);
				
				m_pause2 = new ClockButton(null, BattleScene.m_uiEE, BattleScene.p_uiSE, BattleScene.m_fontEngine_Stylish, Frames.getFrame(Frames.ButtonRing));
				if (Debug.isDebugBuild)
				{
					BattleScene.m_uiEE.setEntityRotation(m_pause2.entityId, new Vector3(0f, 0f, 180f));
					BattleScene.m_uiEE.setEntityPosition(m_pause2.entityId, new Vector3(0f, BattleParams.SECONDARY_BUTTON_POSITION, 0f));
				}
				else
				{
					BattleScene.m_uiEE.setEntityRotation(m_pause2.entityId, new Vector3(0f, 0f, 90f));
					BattleScene.m_uiEE.setEntityPosition(m_pause2.entityId, new Vector3(BattleParams.SECONDARY_BUTTON_POSITION, 0f, 0f));
				}
				
				BattleScene.m_uiEE.addEntityTween(m_pause2.entityId, TweenProperty.scale, TweenStyle.out_bounce, Vector3.zero, Vector3.one, 0.5f, 0.5f);
				// Stops the audience murmur that the round-end state starts on "music2".
				AudioManager.stop("music2");
				
				 
				// A round number of 0 or below plays no start sound; rounds 3 and above share the
				// third sound.
				if (BattleScene.m_roundNumber == 1)
				{
					AudioManager.playEffect(BattleScene.m_sound_actStart1);
				}
				else if (BattleScene.m_roundNumber == 2)
				{
					AudioManager.playEffect(BattleScene.m_sound_actStart2);
				}
				else if (BattleScene.m_roundNumber >= 3)
				{
					AudioManager.playEffect(BattleScene.m_sound_actStart3);
				}
				
				break;
			case "highlight controllers":
				for (int i = 0; i < BattleScene.m_activePlayers.Count; i++) {
					int playerId = (int)BattleScene.m_activePlayers[i];
					(BattleScene.m_players[playerId].getController() as TouchControllerLogic).highlight();
				}
				break;
			case "show score":
				for (int i = 0; i < BattleScene.m_activePlayers.Count; i++) {
					int playerId = (int)BattleScene.m_activePlayers[i];
					(BattleScene.m_players[playerId].getController() as TouchControllerLogic).showScore();
				}
				break;
			case "pause":
				// Either button may still be null if "show clock" has not fired yet.
				if (m_pause1 != null) BattleScene.m_uiEE.addEntityTween(m_pause1.entityId, TweenProperty.scale, TweenStyle.out_quad, Vector3.one*1.1f, Vector3.zero, 0.1f, 0);
				if (m_pause2 != null) BattleScene.m_uiEE.addEntityTween(m_pause2.entityId, TweenProperty.scale, TweenStyle.out_quad, Vector3.one*1.1f, Vector3.zero, 0.1f, 0);

				// Runs before the delayed event below is queued, so that event is not among those
				// removed.
				EventManager.removeTimedEvents();
				
				// In round 1 a pause leaves the game instead of pausing it; later rounds go to the
				// pause state through "pause game".
				if (BattleScene.m_roundNumber == 1)
				{
					BattleScene.lightsOff();
					EventManager.dispatchDelayedEvent(TLEventType.State, "exit game", -1, -1, Vector2.zero, 1);
				}
				else
				{
					EventManager.dispatchDelayedEvent(TLEventType.State, "pause game", -1, -1, Vector2.zero, 1);
				}
				break;
			case "count":
				int count = _event.m_int;
				// Random.Range with int arguments excludes the maximum, so the angle falls between
				// -180 and 179.
				BattleScene.m_mainSpotlight.spawn(_event.m_vector3, UnityEngine.Random.Range(-180, 180));
				BattleScene.m_mainSpotlight.fade();
				AudioManager.playEffect(BattleScene.m_sound_spotlight_flicker);
				break;
			case "stop outro music":
				AudioManager.stop("music1");
				break;
			default:
				break;
			}
		}
	}
}
