/*
 * Runs a Death Match as a parent state whose state machine moves between countdown, play, pause,
 * round end and game end. enter listens for State events and starts the countdown, and handleEvent
 * maps each State message to a child state. The static ROUND_ON flag is raised only on "start
 * game" and lowered on both exits, round end and game end.
 */
using UnityEngine;

namespace GameMode.DeathMatch
{
	public class Params
	{
		public Params()
		{
		}

		/// <summary>
		/// This is a shared flag; pausing and resuming leave it unchanged.
		/// </summary>
		public static bool ROUND_ON = false;
	}

	public class InGame : IListenerDispatcher, IState, IStatedObject
	{
		public StateMachine m_stateMachine;
		/// <summary>
		/// Holds the state that was current when the pause began; it is restored on "resume game".
		/// </summary>
		private IState m_pausedState;

		private IState m_playState = new Play();
		private IState m_pauseState = new Pause();
		private IState m_roundEndState = new RoundEnd();
		private IState m_countdownState = new Countdown();
		private IState m_gameEndState = new GameEnd();

		public InGame()
		{
			this.m_stateMachine = new StateMachine(this);
			this.m_pausedState = null;
		}

		public void enter(IStatedObject _parent)
		{
			EventManager.addEventListener(this, TLEventType.State);
			this.m_stateMachine.changeState(this.m_countdownState);
		}

		public void execute()
		{
			this.m_stateMachine.update();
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

		/// <summary>
		/// Players and their controllers are hidden on leaving, whichever message caused it.
		/// </summary>
		public void exit()
		{
			EventManager.removeEventListeners(this);
			InGame.hidePlayers();
			BattleScene.doForAllPlayers(new BattleScene.PlayerMethod(BattleScene.hidePlayerControllers));
		}

		public void handleEvent(int eventIndex)
        {
            CEvent newEvent = EventManager.m_events[eventIndex];

            switch (newEvent.m_message) {

                case "exit game":

                    Params.ROUND_ON = false;

                    // The child state machine is emptied before the scene is asked to go to setup.
                    this.m_stateMachine.changeState(null);
                    EventManager.dispatchEvent(TLEventType.Scene, "to setup");

                    break;

                case "exit game to menu":

                    Params.ROUND_ON = false;

                    this.m_stateMachine.changeState(null);

                    EventManager.dispatchEvent(TLEventType.Scene, "to menu");
                    break;
                case "resume game":
                    this.m_stateMachine.changeState(this.m_pausedState);
                    if (this.m_pausedState is Play)
                    {
                        (this.m_pausedState as Play).resume();
                    }
                    break;
                case "pause game":
                    // Capture comes first because, once changed, the current state is the pause
                    // screen, and resuming would then land back on it.
                    this.m_pausedState = this.m_stateMachine.getCurrentState();
                    this.m_stateMachine.changeState(this.m_pauseState);
                    break;
                case "round ends":
                    Params.ROUND_ON = false;
                    this.m_stateMachine.changeState(this.m_roundEndState);
                    break;
                case "game ends":
                    Params.ROUND_ON = false;
                    this.m_stateMachine.changeState(this.m_gameEndState);
                    break;
                case "continue game":
                    this.m_stateMachine.changeState(this.m_countdownState);
                    break;
                case "start game":
                    Params.ROUND_ON = true;
                    this.m_stateMachine.changeState(this.m_playState);
                    (this.m_playState as Play).start(newEvent.m_vector3);
                    break;
                case "application pause":
                    // A background pause is resent as a Level "pause" message rather than
                    // switching to the pause state here.
                    EventManager.dispatchEvent(TLEventType.Level, "pause", Vector3.zero);
                    break;
                case "application resume":
                    // Returning from background changes nothing in this state.
                    break;
                }
		}
	}
}
