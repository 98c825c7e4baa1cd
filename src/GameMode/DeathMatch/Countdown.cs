/*
 * Runs the countdown before a death-match round. enter readies each active player, hides the
 * controls and starts listening for Level events. execute then waits each frame until no touch
 * controller is still animating, and sends a chain of delayed events once. Those events come back
 * through handleEvent, which highlights the controllers, shows scores, builds the two clock
 * buttons with the round's start sound and plays a flicker on each count. A State event "start
 * game" closes the chain at seven seconds, and a "pause" before then ends the round one second
 * later. exit drops the listener and any clock buttons.
 */
using UnityEngine;
using System.Collections;

namespace GameMode.DeathMatch 
{
	public class Countdown : IListenerDispatcher, IState 
	{
		private ClockButton m_pause1;
		private ClockButton m_pause2;
		private int m_countAnchor;
		private ArrayList m_results;
		/// <summary>
		/// Cleared in enter and set by execute when the chain is sent, so each entry into this
		/// state sends the delayed events only once.
		/// </summary>
		private bool isCountdownStartedAlready;

		public Countdown () {
		}

		/// <summary>
		/// Draws points in the ±0.7 square on the x-z plane until one lies at least 0.5 from old
		/// (squared distance 0.25). With old at the origin, (0.3, 0, 0.3) has a squared distance of
		/// 0.18 and is drawn again.
		/// </summary>
		private Vector3 getSpotLocation (Vector3 old) {
			Vector3 location;
			Vector3 sub;
			do {
				location = new Vector3(Random.Range(-0.7f, 0.7f), 0f, Random.Range(-0.7f, 0.7f));
				sub = location - old;
			} while (sub.sqrMagnitude < 0.25f);

			return location;
		}

		public void enter (IStatedObject _parent) {

			if (BattleScene.isPhantomMode()) {
				BattleScene.m_mainSpotlight.resetPhantom();
			} else {
				BattleScene.m_mainSpotlight.resetSpotlightDefault();
			}

			for (int i = 0; i < BattleScene.m_activePlayers.Count; i++) {

				int playerId = (int) BattleScene.m_activePlayers[i];

                if (!BattleScene.m_players[playerId].isShown()) {
                    BattleScene.resetPlayer(playerId);
                }

				BattleScene.m_players[playerId].perform(AnimationType.AIMING);

				// The puff sits 1.25 units above the player and lasts 0.9 seconds. The engine
				// keeps it as entity logic, so the reference is not stored.
				new ParticleBurst (BattleScene.m_gameEE, BattleScene.m_puffEffectPrefab, 
					BattleScene.m_players[playerId].getPosition() + Vector3.up * 1.25f, 0.9f);

				if (playerId == BattleScene.m_leadingPlayerID) {
					BattleScene.m_players[playerId].setCrown(true, false);
				}

				if (BattleScene.m_roundNumber == 3) {
					BattleScene.checkHelmet(playerId);	// To be sure
				}
			}

			BattleScene.m_highlightedPlayer = -1;
			BattleScene.m_scoreNotePlayer = -1;

			// Wait out until the lights come on
			BattleScene.m_currentRoundTime = 0;
			BattleScene.m_mainSpotlight.m_active = true;
			BattleScene.m_cameraLogic.m_cameraState = CameraState.Countdown;

			// The delayed Level events sent below reach handleEvent only through this listener,
			// which exit removes.
			EventManager.addEventListener(this, TLEventType.Level);

			// always hide all the controls at first
			BattleScene.disableControllers();

			isCountdownStartedAlready = false;

            ExtraStatistics.signalCommonRoundStart();
		}

		/// <summary>
		/// Looks at every player slot, active or not, and stops at the first touch controller still
		/// animating. Null slots and other controller types count as settled.
		/// </summary>
		private bool isControllerStillAnimating () {
			bool result = false;
			for (int i = 0; i < BattleScene.m_players.Length; i++) {
				if( BattleScene.m_players[i] != null && BattleScene.m_players[i].getController() is TouchControllerLogic  
					&& ((TouchControllerLogic) BattleScene.m_players[i].getController()).isControllerAnimating () ) 
				{
					result = true;
					break;
				}
			}

			return result;
		}

		private void sendStartUpEventCascade () {
			float offset = 0f;
			// Times in seconds after the controllers settle: highlight at 1, score and clock at 2,
			// counts 3, 2 and 1 at 4, 5 and 6, and "start game" at 7. offset shifts the whole
			// chain.
			EventManager.dispatchDelayedEvent(TLEventType.Level, "highlight controllers", 3, -1f, Vector3.zero, 1f + offset);
			EventManager.dispatchDelayedEvent(TLEventType.Level, "show score", 3, -1f, Vector3.zero, 2f + offset);
			EventManager.dispatchDelayedEvent(TLEventType.Level, "show clock", 3, -1f, Vector3.zero, 2f + offset);
			EventManager.dispatchDelayedEvent(TLEventType.Level, "count", 3, -1f, Vector3.zero, 4f + offset);
			EventManager.dispatchDelayedEvent(TLEventType.Level, "count", 2, -1f, Vector3.zero, 5f + offset);
			EventManager.dispatchDelayedEvent(TLEventType.Level, "count", 1, -1f, Vector3.zero, 6f + offset);
			EventManager.dispatchDelayedEvent(TLEventType.State, "start game", -1, -1f, Vector3.zero, 7f + offset);

			for (int i = 0; i < BattleScene.m_activePlayers.Count; i++) {
				int playerId = (int) BattleScene.m_activePlayers[i];
				TouchControllerLogic logic = BattleScene.m_players[playerId].getController() as TouchControllerLogic;

				// Humans get the game controls. A computer player gets the AI game view only when
				// its controller is already in AI mode, and the current view is not hidden.
				if (BattleScene.m_players[playerId].isHuman ()) {
					logic.showController(ControllerType.GAME);
				} else if (logic.m_activeControllerType == ControllerType.AI) {
					logic.showController(ControllerType.AIGAME, hides: false);
				}
			}

			// Hide for the rest anyway
			for (int i = 0; i < BattleParams.MAX_PLAYER_COUNT; i++) {
				// Inactive slots are looked up in m_players by index, so every index below
				// MAX_PLAYER_COUNT needs a player object here.
				if (!BattleScene.m_activePlayers.Contains(i)) {
					TouchControllerLogic logic = BattleScene.m_players[i].getController() as TouchControllerLogic;
					logic.showController(ControllerType.NONE);
				}
			}
		}

		public void execute () {

			// Once the chain is sent, the rest of the countdown runs on the delayed events.
			if (isCountdownStartedAlready) {
				return;
			}

			// when all players are shown, then do everything in order
			if ( isControllerStillAnimating () ) {
				return;
			}

			// be sure that only once the startup cascade is sent to everywhere
			isCountdownStartedAlready = true;

			// Start cascade
			sendStartUpEventCascade();
		}

		/// <summary>
		/// The clock buttons are created only by the "show clock" event, which may not have fired
		/// before exit.
		/// </summary>
		public void exit() {
			EventManager.removeEventListeners(this);
			if (m_pause1 != null) {
				BattleScene.m_uiEE.removeEntity(m_pause1.entityId);
				m_pause1 = null;
			}
			if (m_pause2 != null) {
				BattleScene.m_uiEE.removeEntity(m_pause2.entityId);
				m_pause2 = null;
			}
		}

		public void handleEvent (int _eventIndex) {

			CEvent newEvent = EventManager.m_events[_eventIndex];

			switch (newEvent.m_message) {

				case "show clock":
					m_pause1 = new ClockButton (null, BattleScene.m_uiEE, BattleScene.p_uiSE, BattleScene.m_fontEngine_Stylish, Frames.getFrame(Frames.ButtonRing));
					// Debug builds place the buttons below and above the centre, at 0 and 180
					// degrees. Release builds place them left and right, turned -90 and 90
					// degrees.
					if (Debug.isDebugBuild) {
						BattleScene.m_uiEE.setEntityPosition(m_pause1.entityId, new Vector3(0f, -BattleParams.SECONDARY_BUTTON_POSITION, 0f));
					} else {
						BattleScene.m_uiEE.setEntityRotation(m_pause1.entityId, new Vector3(0f, 0f, -90f));
						BattleScene.m_uiEE.setEntityPosition(m_pause1.entityId, new Vector3(-BattleParams.SECONDARY_BUTTON_POSITION, 0f, 0f));
					}
					// Bounces in from zero to full scale over 0.5 seconds, after a 0.5 second
					// delay.
					BattleScene.m_uiEE.addEntityTween(m_pause1.entityId, TweenProperty.scale, TweenStyle.out_bounce, Vector3.zero, Vector3.one, 0.5f, 0.5f);

					m_pause2 = new ClockButton (null, BattleScene.m_uiEE, BattleScene.p_uiSE, BattleScene.m_fontEngine_Stylish, Frames.getFrame(Frames.ButtonRing));
					if (Debug.isDebugBuild) {
						BattleScene.m_uiEE.setEntityRotation(m_pause2.entityId, new Vector3(0f, 0f, 180f));
						BattleScene.m_uiEE.setEntityPosition(m_pause2.entityId, new Vector3(0f, BattleParams.SECONDARY_BUTTON_POSITION, 0f));
					} else {
						BattleScene.m_uiEE.setEntityRotation(m_pause2.entityId, new Vector3(0f, 0f, 90f));
						BattleScene.m_uiEE.setEntityPosition(m_pause2.entityId, new Vector3(BattleParams.SECONDARY_BUTTON_POSITION, 0f, 0f));
					}
					BattleScene.m_uiEE.addEntityTween(m_pause2.entityId, TweenProperty.scale, TweenStyle.out_bounce, Vector3.zero, Vector3.one, 0.5f, 0.5f);

					// Play start signature
					AudioManager.stop ("music2");
					if (BattleScene.m_roundNumber == 1) {
						AudioManager.playEffect (BattleScene.m_sound_actStart1, 1f);
					} else if (BattleScene.m_roundNumber == 2) {
						AudioManager.playEffect (BattleScene.m_sound_actStart2, 1f);
					} else if (BattleScene.m_roundNumber >= 3) {
						AudioManager.playEffect (BattleScene.m_sound_actStart3, 1f);
					}
					break;

				case "highlight controllers":
					for (int i = 0; i < BattleScene.m_activePlayers.Count; i++) {
						int playerId = (int)BattleScene.m_activePlayers[i];
						TouchControllerLogic controllerLogic = (TouchControllerLogic)BattleScene.m_players[playerId].getController ();
						controllerLogic.highlight ();
					}
					break;

				case "show score":
					for (int i = 0; i < BattleScene.m_activePlayers.Count; i++) {
						int playerId = (int)BattleScene.m_activePlayers[i];
						TouchControllerLogic controllerLogic = (TouchControllerLogic)BattleScene.m_players[playerId].getController ();
						controllerLogic.showScore();
					}
					break;

				case "pause":
					// The buttons shrink from 1.1 to zero in 0.1 seconds. The null checks cover a
					// pause that comes before "show clock".
					if (m_pause1 != null) BattleScene.m_uiEE.addEntityTween(m_pause1.entityId, TweenProperty.scale, TweenStyle.out_quad, Vector3.one * 1.1f, Vector3.zero, 0.1f, 0f);
					if (m_pause2 != null) BattleScene.m_uiEE.addEntityTween(m_pause2.entityId, TweenProperty.scale, TweenStyle.out_quad, Vector3.one * 1.1f, Vector3.zero, 0.1f, 0f);
					EventManager.removeTimedEvents ();
					if (BattleScene.m_roundNumber == 1) {
						BattleScene.lightsOff ();
						EventManager.dispatchDelayedEvent (TLEventType.State, "exit game", -1, -1f, Vector2.zero, 1f);
					} else {
						EventManager.dispatchDelayedEvent (TLEventType.State, "pause game", -1, -1f, Vector2.zero, 1f);
					}
					break;
				
				case "count":
					// Every count plays the same flicker; the 3, 2 or 1 sent with the event is not
					// read.
					AudioManager.playEffect (BattleScene.m_sound_spotlight_flicker, 1f);
					break;

				case "stop outro music":
					AudioManager.stop("music1");
					break;
			}
		}
	}
}
