/*
 * Shows the pause screen: two mirrored home buttons and a pause-type button cluster appear,
 * players stop animating and the camera switches to its pause state. The screen waits for one
 * "quit" or "play" Level event. Either one shrinks the home buttons away; quit then dims the scene
 * and schedules "exit game to menu", while play schedules "resume game", and InGame acts on both.
 * exit() removes the buttons, the cluster and the listeners.
 */
using UnityEngine;

namespace GameMode.Original
{
    public class Pause: IListenerDispatcher, IState
    {
        BasicButton m_quit1 = null;
        BasicButton m_quit2 = null;
        private int m_countAnchor;
        public PlayButtonCluster m_playButtonCluster;

        private bool m_exiting;

        public Pause()
        {
       
        }

        public void enter(IStatedObject parent)
        {
            m_quit1 = new BasicButton(null, BattleScene.m_uiEE, BattleScene.p_uiSE, Frames.getFrame(Frames.UIHomeButton), "quit");
            BattleScene.m_uiEE.setEntityRotation(m_quit1.entityId, new Vector3(0, 0, -90));
            BattleScene.m_uiEE.setEntityPosition(m_quit1.entityId, new Vector3(-BattleParams.SECONDARY_BUTTON_POSITION, 0, 0));
            BattleScene.m_uiEE.addEntityTween(m_quit1.entityId, TweenProperty.scale, TweenStyle.out_bounce, Vector3.zero, Vector3.one, .5f, 0);

            m_quit2 = new BasicButton(null, BattleScene.m_uiEE, BattleScene.p_uiSE, Frames.getFrame(Frames.UIHomeButton), "quit");
            BattleScene.m_uiEE.setEntityRotation(m_quit2.entityId, new Vector3(0, 0, 180));
            BattleScene.m_uiEE.setEntityRotation(m_quit2.entityId, new Vector3(0, 0, 90));
            BattleScene.m_uiEE.setEntityPosition(m_quit2.entityId, new Vector3(BattleParams.SECONDARY_BUTTON_POSITION, 0, 0));
            BattleScene.m_uiEE.addEntityTween(m_quit2.entityId, TweenProperty.scale, TweenStyle.out_bounce, Vector3.zero, Vector3.one, .5f, 0);

            m_playButtonCluster = new PlayButtonCluster(null, BattleScene.m_uiEE, BattleScene.p_uiSE, PlayButtonClusterType.BattleModePause,BattleScene.m_roundNumber);
            m_playButtonCluster.show();

            EventManager.addEventListener(this, TLEventType.Level);

            for (int i = 0; i < BattleScene.m_players.Length; i++)
            {
                if (BattleScene.m_players[i] != null)
                {
                    BattleScene.m_players[i].stopAnimation();
                }
            }

            BattleScene.m_cameraLogic.m_cameraState = CameraState.Pause;
            m_exiting = false;
            // The Android back button behaves as the first home button, that is, as quit.
            AndroidBackButton.pressedEvent += m_quit1.tapped;
        }

        public void execute()
        {
            
        }

        public void exit()
        {
            AndroidBackButton.pressedEvent -= m_quit1.tapped;
            EventManager.removeEventListeners(this);
            BattleScene.m_uiEE.removeEntity(m_quit1.entityId);
            BattleScene.m_uiEE.removeEntity(m_quit2.entityId);
            // A new cluster is created in each enter, so each pause removes its own instance.
            BattleScene.m_uiEE.removeEntity(m_playButtonCluster.entityId);
        }

        public void handleEvent(int _eventIndex)
        {
            // Only a quit or play Level event counts as the choice; after the first one, the rest are dropped.
            if (m_exiting) return;

            CEvent eEvent = EventManager.m_events[_eventIndex];
            if (eEvent.m_message != "quit" && eEvent.m_message != "play") return;

            // Detached at once so the back button cannot repeat the quit while the buttons leave.
            AndroidBackButton.pressedEvent -= m_quit1.tapped;

            m_exiting = true;

            // Clears the bounce-in tweens from enter, which may still be running, before the
            // shrink from 1.1 to zero is added.
            BattleScene.m_uiEE.removeEntityTweens(m_quit1.entityId);
            BattleScene.m_uiEE.removeEntityTweens(m_quit2.entityId);

            BattleScene.m_uiEE.addEntityTween(m_quit1.entityId, TweenProperty.scale, TweenStyle.out_quad, Vector3.one * 1.1f, Vector3.zero, .1f, 0.3f);
            BattleScene.m_uiEE.addEntityTween(m_quit2.entityId, TweenProperty.scale, TweenStyle.out_quad, Vector3.one * 1.1f, Vector3.zero, .1f, 0.3f);



            switch ( eEvent.m_message )
            {
                case "quit":
                handleQuitEvent();
                break;

                case "play":
                handlePlayEvent();
                break;
            }
        }

        /// <summary>
        /// Follows the same path as GameEnd's home button: items are hidden, the room is relit and
        /// then the lights go off, the cluster hides if still up, and after the delay InGame turns
        /// "exit game to menu" into a "to menu" scene change.
        /// </summary>
        private void handleQuitEvent()
        {
            EventManager.dispatchEvent(TLEventType.Item, "hide item");
            EventManager.dispatchEvent(TLEventType.Item, "flicker item");
            EventManager.dispatchEvent(TLEventType.Spotlight, "enlighten room");

            BattleScene.lightsOff();

            if (m_playButtonCluster.m_isVisible)
            {
          
                m_playButtonCluster.hide();
            }

            EventManager.dispatchDelayedEvent(TLEventType.State, "exit game to menu", -1, -1f, Vector3.zero, .5f);
            BattleScene.hideControllers();
            BattleScene.m_mainSpotlight.disablePhantomModes();
        }

        /// <summary>
        /// Plays the click and queues "resume game". When that arrives, InGame switches back to the
        /// state stored on pause and calls Play.resume() if that state was Play. Vector2.zero
        /// converts implicitly to Vector3.
        /// </summary>
        private void handlePlayEvent()
        {
            AudioManager.playEffect(BattleScene.m_sound_gui1, 1f);
            EventManager.dispatchDelayedEvent(TLEventType.State, "resume game", -1, -1f, Vector2.zero, 1.5f);
        }
    }
}
