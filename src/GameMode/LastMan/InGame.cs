using UnityEngine;

namespace GameMode.LastMan
{
	/// <summary>
	/// Parent state for a Last Man Standing match; it routes State events to its child states.
	/// Points are lives in this mode: each active player starts with nine of them, a death takes
	/// 1000 points (see Tenor.DeadState) and the game ends when fewer than two players have any
	/// left. Like Royal Rumble the mode has no spotlight, so it uses that mode's countdown and game
	/// end.
	/// </summary>
	public class InGame : IListenerDispatcher, IState, IStatedObject
	{
		public StateMachine m_stateMachine;

		/// <summary>
		/// The state that was active when pausing began. "resume game" returns to it.
		/// </summary>
		private IState m_pausedState;

		private IState m_playState = new Play();
		private IState m_pauseState = new Pause();
		private IState m_roundEndState = new RoundEnd();
		private IState m_countdownState = new GameMode.DeathMatch.Countdown();
		private IState m_gameEndState = new GameMode.DeathMatch.GameEnd();

		public InGame()
		{
			m_stateMachine = new StateMachine(this);
			m_pausedState = null;
		}

		public void enter(IStatedObject _parent)
		{
			EventManager.addEventListener(this, TLEventType.State);

			// Nine lives of 1000 points each; the score label shows them as "&9". Seeded once per
			// match, so lives carry over a round end.
			for (int i = 0; i < BattleScene.m_activePlayers.Count; i++)
			{
				BattleScene.m_players[(int)BattleScene.m_activePlayers[i]].setPoints(9000);
			}

			m_stateMachine.changeState(m_countdownState);
		}

		public void execute()
		{
			m_stateMachine.update();
		}

		private static void hidePlayers()
		{
			for (int i = 0; i < BattleScene.m_players.Length; i++)
			{
				if (BattleScene.m_players[i] != null)
				{
					BattleScene.m_players[i].hide();
				}
			}
		}

		public void exit()
		{
			EventManager.removeEventListeners(this);
			hidePlayers();
			BattleScene.doForAllPlayers(BattleScene.hidePlayerControllers);
		}

		public void handleEvent(int eventIndex)
		{
			CEvent cEvent = EventManager.m_events[eventIndex];

			switch (cEvent.m_message)
			{
				case "exit game":
					Params.ROUND_ON = false;
					m_stateMachine.changeState(null);
					EventManager.dispatchEvent(TLEventType.Scene, "to setup");
					break;
				case "exit game to menu":
					Params.ROUND_ON = false;
					m_stateMachine.changeState(null);
					EventManager.dispatchEvent(TLEventType.Scene, "to menu");
					break;
				case "resume game":
					// Only Play needs resume() to restart music and characters; other paused
					// states just re-enter.
					m_stateMachine.changeState(m_pausedState);
					if (m_pausedState is Play)
					{
						(m_pausedState as Play).resume();
					}
					break;
				case "pause game":
					// Read before switching, or the pause state itself would be remembered.
					m_pausedState = m_stateMachine.getCurrentState();
					m_stateMachine.changeState(m_pauseState);
					break;
				case "round ends":
					Params.ROUND_ON = false;
					m_stateMachine.changeState(m_roundEndState);
					break;
				case "game ends":
					Params.ROUND_ON = false;
					m_stateMachine.changeState(m_gameEndState);
					break;
				case "continue game":
					m_stateMachine.changeState(m_countdownState);
					break;
				case "start game":
					Params.ROUND_ON = true;
					m_stateMachine.changeState(m_playState);
					(m_playState as Play).start(cEvent.m_vector3);
					break;
				// The app going to background becomes the in-game pause request that Play and the
				// countdown handle.
				case "application pause":
					EventManager.dispatchEvent(TLEventType.Level, "pause", Vector3.zero);
					break;
				case "application resume":
					break;
			}
		}
	}
}
