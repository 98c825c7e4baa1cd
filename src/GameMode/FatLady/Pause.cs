/*
 * Shows the pause menu: two home buttons that send "quit" and a pause-type play cluster, with
 * player animations stopped and the camera in its pause mode. The first "quit" or "play" event
 * shrinks the buttons and either clears the lady and posts "exit game to menu", or posts "resume
 * game" after 1.5 seconds. InGame acts on both events, and exit removes the UI entities and hooks.
 */
using UnityEngine;

namespace GameMode.FatLady
{
	public class Pause : IListenerDispatcher, IState
    {
        /* BUTTONS */
		private BasicButton m_quit1;
		private BasicButton m_quit2;
		private int m_countAnchor;
		public PlayButtonCluster m_playButtonCluster;
		
		/// <summary>
		/// The first quit or play event sets this true, so only the first button press takes effect.
		/// </summary>
		private bool m_exiting;
		
		
		public Pause() {}
		
		/// <summary>
		/// The two home buttons sit mirrored at plus and minus SECONDARY_BUTTON_POSITION and bounce
		/// in from zero scale; the cluster is shown right away.
		/// </summary>
		public void enter(IStatedObject parent)
        {
			m_quit1 = new BasicButton(null, BattleScene.m_uiEE, BattleScene.p_uiSE, Frames.getFrame(Frames.UIHomeButton), "quit");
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

			for (int i=0; i<BattleScene.m_players.Length; i++)
            {
                if (BattleScene.m_players[i] != null)
				{
                    BattleScene.m_players[i].stopAnimation();
                }
            }
			
			BattleScene.m_cameraLogic.m_cameraState = CameraState.Pause;
			
			m_exiting = false;

			// While paused, the Android back button acts as the first quit button; exit or the
			// first handled event removes the hook.
			AndroidBackButton.pressedEvent += m_quit1.tapped;
		}
		
		public void execute() {}
		
		public void exit()
        {
            AndroidBackButton.pressedEvent -= m_quit1.tapped;

			EventManager.removeEventListeners(this);
			
			BattleScene.m_uiEE.removeEntity(m_quit1.entityId);
			BattleScene.m_uiEE.removeEntity(m_quit2.entityId);
			
			BattleScene.m_uiEE.removeEntity(m_playButtonCluster.entityId);
		}
		
		/// <summary>
		/// A quit or play event starts the button tween-out; other messages are ignored.
		/// </summary>
		public void handleEvent(int _eventIndex)
        {	
			if (m_exiting)
			{
				return;
			}

			CEvent e = EventManager.m_events[_eventIndex];
			// Any other Level message is ignored and leaves m_exiting false, so a later quit or
			// play still works.
			if (e.m_message != "quit" && e.m_message != "play")
			{
				return;
			}

            AndroidBackButton.pressedEvent -= m_quit1.tapped;

			m_exiting = true;
			
			// Existing tweens, such as an unfinished bounce-in, are cleared before the shrink to
			// zero is added.
			BattleScene.m_uiEE.removeEntityTweens(m_quit1.entityId);
			BattleScene.m_uiEE.removeEntityTweens(m_quit2.entityId);
			
			BattleScene.m_uiEE.addEntityTween(m_quit1.entityId, TweenProperty.scale, TweenStyle.out_quad, Vector3.one * 1.1f, Vector3.zero, 0.1f, 0.3f);
			BattleScene.m_uiEE.addEntityTween(m_quit2.entityId, TweenProperty.scale, TweenStyle.out_quad, Vector3.one * 1.1f, Vector3.zero, 0.1f, 0.3f);

			switch (e.m_message) {
			case "quit":
				handleQuitEvent ();
				break;
			case "play":
				handlePlayEvent ();
				break;
			}
		}

		private void handleQuitEvent ()
		{
			EventManager.dispatchEvent(TLEventType.Item, "hide item");
			EventManager.dispatchEvent(TLEventType.Item, "flicker item");
			EventManager.dispatchEvent(TLEventType.Spotlight, "enlighten room");

			//Removing the Lady from the scene
			BattleScene.fatLadyGameState.removeFatLady();

			BattleScene.lightsOff();
			
			if (m_playButtonCluster.m_isVisible)
			{
				m_playButtonCluster.hide();
			}
			
			// InGame handles this by clearing its sub-state and dispatching the "to menu" scene
			// event.
			EventManager.dispatchDelayedEvent(TLEventType.State, "exit game to menu", -1, -1f, Vector3.zero, 0.5f);  //waits for the buttons to disappear before exciting.
			
			BattleScene.hideControllers();
		}

		private void handlePlayEvent ()
		{
			AudioManager.playEffect(BattleScene.m_sound_gui1);
			// InGame then switches back to the state saved when the pause began, and calls
			// Play.resume if that state was Play.
			EventManager.dispatchDelayedEvent(TLEventType.State, "resume game", -1, -1f, new Vector2(0, 0), 1.5f);
		}
	}
}
