/*
 * Shows the LastMan pause screen: two mirrored quit buttons on opposite sides and a play button
 * cluster, all scaled in with a bounce. While paused it listens for Level events. The first "quit"
 * or "play" message locks the state, shrinks the quit buttons away and dispatches a delayed State
 * event, either to exit to the menu or to resume. The Android back button is wired to the first
 * quit button's tap between enter and the first accepted choice or exit. exit removes the listener
 * and all three UI entities.
 */
using UnityEngine;

namespace GameMode
{
	namespace LastMan
	{
	    public class Pause : IListenerDispatcher, IState
	    {
	        private BasicButton m_quit1;
	        private BasicButton m_quit2;
	        private int m_countAnchor;
	        public PlayButtonCluster m_playButtonCluster;
	        /// <summary>
	        /// Set by the first accepted quit or play message so that later events, such as a tap
	        /// on the other quit button while the exit tween runs, are ignored.
	        /// </summary>
	        private bool m_exiting;
	
	        public void enter(IStatedObject parent)
	        {
	            // Both buttons are built with the same "quit" string that handleEvent matches, so
	            // either side acts as quit.
	            m_quit1 = new BasicButton(null, BattleScene.m_uiEE, BattleScene.p_uiSE, Frames.getFrame(Frames.UIHomeButton), "quit");
	            BattleScene.m_uiEE.setEntityRotation(m_quit1.entityId, new Vector3(0, 0, -90));
	            // This button sits at negative x turned -90 degrees; the second mirrors it at
	            // positive x, so each side of the screen has one within reach.
	            BattleScene.m_uiEE.setEntityPosition(m_quit1.entityId, new Vector3(-BattleParams.SECONDARY_BUTTON_POSITION, 0, 0));
	            BattleScene.m_uiEE.addEntityTween(m_quit1.entityId, TweenProperty.scale, TweenStyle.out_bounce, Vector3.zero, Vector3.one, 0.5f, 0f);
	
	            m_quit2 = new BasicButton(null, BattleScene.m_uiEE, BattleScene.p_uiSE, Frames.getFrame(Frames.UIHomeButton), "quit");
	            BattleScene.m_uiEE.setEntityRotation(m_quit2.entityId, new Vector3(0, 0, 180));
	            BattleScene.m_uiEE.setEntityRotation(m_quit2.entityId, new Vector3(0, 0, 90));
	            BattleScene.m_uiEE.setEntityPosition(m_quit2.entityId, new Vector3(BattleParams.SECONDARY_BUTTON_POSITION, 0, 0));
	            BattleScene.m_uiEE.addEntityTween(m_quit2.entityId, TweenProperty.scale, TweenStyle.out_bounce, Vector3.zero, Vector3.one, 0.5f, 0f);
	
	            m_playButtonCluster = new PlayButtonCluster(null, BattleScene.m_uiEE, BattleScene.p_uiSE, PlayButtonClusterType.BattleModePause, BattleScene.m_roundNumber);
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
	            // Routing back to the first quit button's tap makes the back key take the same
	            // path as a tap on that button.
	            AndroidBackButton.pressedEvent += m_quit1.tapped;
	        }
	
	        public void execute()
	        {
	            //no per-frame execution here.
	        }
	
	        public void exit()
	        {
	            // Removing a handler that handleEvent already removed does nothing, so exit can
	            // unsubscribe unconditionally.
	            AndroidBackButton.pressedEvent -= m_quit1.tapped;
	            EventManager.removeEventListeners(this);
	            BattleScene.m_uiEE.removeEntity(m_quit1.entityId);
	            BattleScene.m_uiEE.removeEntity(m_quit2.entityId);
	            BattleScene.m_uiEE.removeEntity(m_playButtonCluster.entityId);
	        }
	
	        public void handleEvent(int _eventIndex)
	        {
	            if (m_exiting)
	            {
	                return;
	            }
	            CEvent cEvent = EventManager.m_events[_eventIndex];
	            // Only "quit" or "play" is the choice; other Level events are ignored.
	            if (cEvent.m_message != "quit" && cEvent.m_message != "play")
	            {
	                return;
	            }
	            // Unsubscribed at once rather than in exit, so back cannot trigger a second choice
	            // during the delayed transition.
	            AndroidBackButton.pressedEvent -= m_quit1.tapped;
	            m_exiting = true;
	
	            // The entry bounce tweens are dropped first so they cannot fight the exit tween,
	            // which scales from 1.1 to zero over 0.1 s after a 0.3 s delay.
	            BattleScene.m_uiEE.removeEntityTweens(m_quit1.entityId);
	            BattleScene.m_uiEE.removeEntityTweens(m_quit2.entityId);
	            BattleScene.m_uiEE.addEntityTween(m_quit1.entityId, TweenProperty.scale, TweenStyle.out_quad, Vector3.one * 1.1f, Vector3.zero, 0.1f, 0.3f);
	            BattleScene.m_uiEE.addEntityTween(m_quit2.entityId, TweenProperty.scale, TweenStyle.out_quad, Vector3.one * 1.1f, Vector3.zero, 0.1f, 0.3f);
	
	            switch (cEvent.m_message)
	            {
	                case ("quit"):
	                    {
	                        handleQuitEvent();
	                        break;
	                    }
	                case ("play"):
	                    {
	                        handlePlayEvent();
	                        break;
	                    }
	            }
	        }
	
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
	            // The 0.5 s delay lets the quit buttons finish shrinking, which ends at 0.3 + 0.1
	            // = 0.4 s, before the state changes.
	            EventManager.dispatchDelayedEvent(TLEventType.State, "exit game to menu", -1, -1, Vector3.zero, 0.5f);
	            BattleScene.hideControllers();
	            BattleScene.m_mainSpotlight.disablePhantomModes();
	        }	
	
	        private void handlePlayEvent()
	        {
	            AudioManager.playEffect(BattleScene.m_sound_gui1, 1f);
	            // The play cluster is not removed here; it stays on screen until exit runs after
	            // "resume game".
	            EventManager.dispatchDelayedEvent(TLEventType.State, "resume game", -1, -1, Vector2.zero, 1.5f);
	        }
	    }
	}
}
