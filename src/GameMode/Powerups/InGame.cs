/*
 * Hosts a match as a nested state machine: entering registers for State events, prepares the
 * powerup spawner and starts in Countdown. Later changes arrive as State events handled here, such
 * as "start game", "round ends", "game ends", "pause game" and the two exit events. Spawning and
 * Params.ROUND_ON are switched on only at "start game" and switched off on each round end, game
 * end and exit.
 */
using UnityEngine;


namespace GameMode.Powerups
{	
	public class InGame : IListenerDispatcher, IState, IStatedObject
	{		
		#region attributes
		
		/// <summary>
		/// One instance of each child state is kept for the life of this object, so re-entering a
		/// state reuses its fields.
		/// </summary>
		private IState m_playState = new Play();
		private IState m_pauseState = new Pause();
		private IState m_roundEndState = new RoundEnd();
		private IState m_countdownState = new Countdown();
		private IState m_gameEndState = new GameEnd();
		
		public StateMachine m_stateMachine;
		/// <summary>
		/// The state that was current when "pause game" arrived; "resume game" returns to it.
		/// </summary>
		private IState m_pausedState;
		
		#endregion
		
		public InGame()
		{
			m_stateMachine = new StateMachine(this);
			m_pausedState = null;
		}
		
		public void enter(IStatedObject _parent)
		{			
			EventManager.addEventListener(this, TLEventType.State);
			PowerupSpawner.prepareSpawner();
			
			m_stateMachine.changeState(m_countdownState);
		}
		
		public void execute()
		{						
			m_stateMachine.update();
		}
		
		static void hidePlayers()
		{
			for (int i=0; i<BattleScene.m_players.Length; i++)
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
			CEvent _event = EventManager.m_events[eventIndex];
			switch(_event.m_message)
			{
			case "exit game":
				PowerupSpawner.Instance.stopSpawning();
				Params.ROUND_ON = false;
				// Passing null leaves the child state without entering another one before the
				// scene event is raised.
				m_stateMachine.changeState(null);
				EventManager.dispatchEvent(TLEventType.Scene, "to setup");
				break;
			case "exit game to menu":
				PowerupSpawner.Instance.stopSpawning();
				Params.ROUND_ON = false;
				m_stateMachine.changeState(null);
				EventManager.dispatchEvent(TLEventType.Scene, "to menu");
				break;
			case "resume game":
				// The remembered state is re-entered before Play.resume runs, and the global timer
				// resumes last.
				m_stateMachine.changeState(m_pausedState);
				if (m_pausedState is Play)
				{
					(m_pausedState as Play).resume();
				}
				Timer.globalResume();
				break;
			case "pause game":
				Timer.globalPause();
				// The timer is paused before the current state is captured, and then the pause
				// state replaces it.
				m_pausedState = m_stateMachine.getCurrentState();
				m_stateMachine.changeState(m_pauseState);
				break;
			case "round ends":
				PowerupSpawner.Instance.stopSpawning();
				Params.ROUND_ON = false;
				m_stateMachine.changeState(m_roundEndState);
				break;
			case "game ends":
				PowerupSpawner.Instance.stopSpawning();
				Params.ROUND_ON = false;
				m_stateMachine.changeState(m_gameEndState);
				break;
			case "continue game":
				m_stateMachine.changeState(m_countdownState);
				break;
			case "start game":
				Params.ROUND_ON = true;
				// The Play instance is entered first and then started with the spotlight location
				// carried by the countdown's event.
				m_stateMachine.changeState(m_playState);
				(m_playState as Play).start(_event.m_vector3);
				PowerupSpawner.Instance.startSpawnCycle();
				break;
			case "application pause":
				// A platform pause becomes the Level "pause" event that in-round states such as
				// Countdown answer.
				EventManager.dispatchEvent(TLEventType.Level, "pause", Vector3.zero);
				break;
			case "application resume":
				break;
			default:
				break;
			}
		}
	}
}
