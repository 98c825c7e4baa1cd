/*
 * Shows the in-game pause screen: two quit buttons on opposite sides and a play cluster, with
 * player animation stopped and the camera in pause mode. Picking quit or play, by touch or the
 * Android back key, starts the buttons' exit animation and sends a delayed State event. InGame
 * turns that event into a return to the menu or a resume, and exit removes the buttons and the
 * listener.
 */
using UnityEngine;

namespace GameMode.DeathMatch
{
	/// <summary>
	/// Pause menu. The first "quit" or "play" event it receives locks it, and every later event is ignored.
	/// </summary>
	public class Pause : IListenerDispatcher, IState {
        private BasicButton m_quit1;
        private BasicButton m_quit2;
        private int m_countAnchor;
        public PlayButtonCluster m_playButtonCluster;
        /// <summary>
        /// Set once a quit or play choice is made; enter clears it each time the pause screen
        /// opens.
        /// </summary>
        private bool m_exiting;

        public Pause() {
        }

		public void enter(IStatedObject parent) {
            m_quit1 = new BasicButton(null, BattleScene.m_uiEE, BattleScene.p_uiSE, Frames.getFrame(Frames.UIHomeButton), "quit");
            // The two quit buttons mirror each other, rotated -90 and 90 degrees and placed at
            // minus and plus SECONDARY_BUTTON_POSITION on x. Both pop in with a 0.5 s bounce.
            BattleScene.m_uiEE.setEntityRotation(m_quit1.entityId, new Vector3(0f, 0f, -90f));
            BattleScene.m_uiEE.setEntityPosition(m_quit1.entityId, new Vector3(-BattleParams.SECONDARY_BUTTON_POSITION, 0f, 0f));
            BattleScene.m_uiEE.addEntityTween(m_quit1.entityId, TweenProperty.scale, TweenStyle.out_bounce, Vector3.zero, Vector3.one, 0.5f, 0f);

            m_quit2 = new BasicButton(null, BattleScene.m_uiEE, BattleScene.p_uiSE, Frames.getFrame(Frames.UIHomeButton), "quit");
            BattleScene.m_uiEE.setEntityRotation(m_quit2.entityId, new Vector3(0f, 0f, 180f));

            BattleScene.m_uiEE.setEntityRotation(m_quit2.entityId, new Vector3(0f, 0f, 90f));
            BattleScene.m_uiEE.setEntityPosition(m_quit2.entityId, new Vector3(BattleParams.SECONDARY_BUTTON_POSITION, 0f, 0f));
            BattleScene.m_uiEE.addEntityTween(m_quit2.entityId, TweenProperty.scale, TweenStyle.out_bounce, Vector3.zero, Vector3.one, 0.5f, 0f);

            m_playButtonCluster = new PlayButtonCluster(null, BattleScene.m_uiEE, BattleScene.p_uiSE, PlayButtonClusterType.BattleModePause, BattleScene.m_roundNumber);
            m_playButtonCluster.show();

            EventManager.addEventListener(this, TLEventType.Level);

            for (int i = 0; i < BattleScene.m_players.Length; i++) {
                if (BattleScene.m_players[i] != null) {
                    BattleScene.m_players[i].stopAnimation();
                }
            }

            BattleScene.m_cameraLogic.m_cameraState = CameraState.Pause;

            m_exiting = false;

            // The back key taps the first quit button, so it takes the same "quit" path as a
            // touch.
            AndroidBackButton.pressedEvent += m_quit1.tapped;
		}

		public void execute () {
			
		}

		public void exit() {
            // Removing a handler that is no longer attached leaves the event unchanged, so this is
            // harmless if handleEvent already unhooked it.
            AndroidBackButton.pressedEvent -= m_quit1.tapped;
			EventManager.removeEventListeners(this);
            BattleScene.m_uiEE.removeEntity(m_quit1.entityId);
            BattleScene.m_uiEE.removeEntity(m_quit2.entityId);
            BattleScene.m_uiEE.removeEntity(m_playButtonCluster.entityId);
		}

		public void handleEvent(int _eventIndex) {
            // Only "quit" or "play" sets the lock; other Level events are ignored.
            // Both buttons then shrink away after 0.3 s.
            if (m_exiting) {
              return;
            }
            CEvent newEvent = EventManager.m_events[_eventIndex];
            if (newEvent.m_message != "quit" && newEvent.m_message != "play") {
              return;
            }
            // Unhooked at once, so the back key stops tapping the button after the choice is made.
            AndroidBackButton.pressedEvent -= m_quit1.tapped;
            m_exiting = true;

            // The bounce-in tweens are removed before the exit tweens are added. Each exit tween
            // scales from 1.1 to 0 in 0.1 s after a 0.3 s delay, ending at 0.4 s.
            BattleScene.m_uiEE.removeEntityTweens(m_quit1.entityId);
            BattleScene.m_uiEE.removeEntityTweens(m_quit2.entityId);
            BattleScene.m_uiEE.addEntityTween(m_quit1.entityId, TweenProperty.scale, TweenStyle.out_quad, Vector3.one * 1.1f, Vector3.zero, 0.1f, 0.3f);
            BattleScene.m_uiEE.addEntityTween(m_quit2.entityId, TweenProperty.scale, TweenStyle.out_quad, Vector3.one * 1.1f, Vector3.zero, 0.1f, 0.3f);

            switch (newEvent.m_message) {

                case "quit":
                    handleQuitEvent();
                    break;

                case "play":
                    handlePlayEvent();
                    break;
            }
		}

        private void handleQuitEvent() {
            EventManager.dispatchEvent(TLEventType.Item, "hide item");
            EventManager.dispatchEvent(TLEventType.Item, "flicker item");
            EventManager.dispatchEvent(TLEventType.Spotlight, "enlighten room");

            BattleScene.lightsOff();

            if (m_playButtonCluster.m_isVisible) {
                m_playButtonCluster.hide();
            }

            // The menu request fires after 0.5 s, once the quit buttons' shrink has ended at 0.4
            // s. InGame then clears ROUND_ON and asks the scene for the menu.
            EventManager.dispatchDelayedEvent(TLEventType.State, "exit game to menu", -1, -1f, Vector3.zero, 0.5f);

            BattleScene.hideControllers();
            BattleScene.m_mainSpotlight.disablePhantomModes();
        }

        private void handlePlayEvent() {
            AudioManager.playEffect(BattleScene.m_sound_gui1, 1f);

            // After 1.5 s InGame restores the state saved at pause and calls resume if that state
            // was Play. This state's exit then removes the buttons and the cluster.
            EventManager.dispatchDelayedEvent(TLEventType.State, "resume game", -1, -1f, Vector2.zero, 1.5f);

        }
    }
}
