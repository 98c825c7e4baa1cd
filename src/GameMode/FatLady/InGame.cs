/*
 * Hosts the lady game mode's own state machine and moves it between countdown, play, pause, round
 * end and game end as State events arrive. It owns the lady, her fall logic and her spawn timer,
 * which the play state reaches through this parent. Pausing saves the running sub-state so that
 * resuming can restore it. Leaving this state hides every player and controller.
 */
using UnityEngine;

namespace GameMode.FatLady
{
	public class InGame : IListenerDispatcher, IState, IStatedObject
    {

        /// <summary>
        /// One instance of each sub-state is reused for the whole game, so their fields persist
        /// between rounds and pauses.
        /// </summary>
        private IState m_playState = new Play();
		private IState m_pauseState = new Pause();
        private IState m_roundEndState = new GameMode.Original.RoundEnd();
        private IState m_countdownState = new Countdown();
		private IState m_gameEndState = new GameEnd();
		public StateMachine m_stateMachine;
		
		/// <summary>
		/// The sub-state that was running when "pause game" arrived; "resume game" switches back to
		/// it.
		/// </summary>
		private IState m_pausedState;

        public FatLadyLogic lady {get; private set; }
        public LadyFallLogic ladyFall { get; private set; }
        public LadyTimer ladySpawnTimer { get; private set; }

        /// <summary>
        /// True while spawning is disabled, which is how isLadyAlive reports a lady in play;
        /// enableLadySpawning clears it and resets the spawn timer.
        /// </summary>
        private bool ladyIsInPlay = false;
        public bool isLadyObjectAlive() { return lady.m_gameObject != null; }
        public bool isLadyAlive() { return ladyIsInPlay; } 

        public InGame()
        {
            m_stateMachine = new StateMachine(this);

			m_pausedState = null;

            lady = new FatLadyLogic(BattleScene.Instance, BattleScene.m_gameEE);
            ladyFall = new LadyFallLogic(BattleScene.Instance, BattleScene.m_gameEE, lady);
            ladySpawnTimer = new LadyTimer(BattleScene.Instance, BattleScene.m_gameEE);
        }
        public void enter(IStatedObject _parent)
        {
			EventManager.addEventListener(this, TLEventType.State);
			
			m_stateMachine.changeState(m_countdownState);
		}
        
		public void execute()
        {
			m_stateMachine.update();
		}

        private static void hidePlayers()
        {
            // hide remaining players:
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
			CEvent e = EventManager.m_events[eventIndex];
			
			if (e.m_message == "exit game")
			{
                Params.ROUND_ON = false;
                m_stateMachine.changeState(null);
                EventManager.dispatchEvent(TLEventType.Scene, "to setup");
			}
			
			else if (e.m_message == "exit game to menu")
			{
                Params.ROUND_ON = false;
				m_stateMachine.changeState(null);
				EventManager.dispatchEvent(TLEventType.Scene, "to menu");
			}
			
			else if (e.m_message == "resume game")
			{
                m_stateMachine.changeState(m_pausedState);
				
                // Only a paused Play needs its characters, music, notes and chant restored,
                // together with the lady's animation.
                if (m_pausedState is Play)
                {
                    (m_pausedState as Play).resume();
                    lady.resumeAnimation();
                }
			}
			
			else if (e.m_message == "pause game")
			{
				m_pausedState = m_stateMachine.getCurrentState();
				m_stateMachine.changeState(m_pauseState);

                lady.pauseAnimation();
			}
			
			else if (e.m_message == "round ends")
			{
                Params.ROUND_ON = false;
				m_stateMachine.changeState(m_roundEndState);
			}
			
			else if (e.m_message == "game ends")
			{
                Params.ROUND_ON = false;
				m_stateMachine.changeState(m_gameEndState);
			}
			
			else if (e.m_message == "continue game")
			{
				m_stateMachine.changeState(m_countdownState);
			}
			
			else if (e.m_message == "start game")
			{
                Params.ROUND_ON = true;
				// Play.start runs after the switch and receives the spotlight location carried in
				// the event's vector.
				m_stateMachine.changeState(m_playState);
                (m_playState as Play).start(e.m_vector3);
			}
			
			else if (e.m_message == "application pause")
			{
				// An app pause becomes a Level "pause" event, which Play handles like a pause
				// request.
				EventManager.dispatchEvent(TLEventType.Level, "pause");
			}
			
			else if (e.m_message == "application resume")
			{
			}
        }

        public void enableLadySpawning() {
            ladySpawnTimer.resetTimer();
            ladyIsInPlay = false;
        }

        public void disableLadySpawning() {
            ladyIsInPlay = true;
        }

        /// <summary>
        /// Clears crack effects, any pending fall and the lady herself, then resets the spawn timer
        /// via enableLadySpawning.
        /// </summary>
        public void removeFatLady() {
            GlassCrackEffect.destroyAllInstances();
            ladyFall.cancelSpawning();
            lady.unspawn();
            enableLadySpawning();
        }
	}
}
