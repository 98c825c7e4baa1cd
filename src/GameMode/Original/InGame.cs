/*
 * Wraps one battle in a nested state machine: InGame starts in Countdown and turns State events
 * into switches between its five sub-states, which are built once and reused every time InGame is
 * entered. Round end, game end, pause, resume and the two exits all arrive as State messages. The
 * exits empty the machine before asking for a scene change. Params.ROUND_ON is raised only by
 * "start game" and lowered by the end and exit messages.
 */
using UnityEngine;
using GameMode.Original;

namespace GameMode.Original
{
    public class Params
    {
        public static bool ROUND_ON = false;
    }


    public class InGame : IListenerDispatcher, IState, IStatedObject
    {
        public StateMachine m_stateMachine;

        private IState m_playState = new Play();
        private IState m_pauseState = new Pause();
        private IState m_roundEndState = new RoundEnd();
        private IState m_countdownState = new Countdown();
        private IState m_gameEndState = new GameEnd();

        /// <summary>
        /// The sub-state that was current when "pause game" arrived; "resume game" switches back to
        /// it.
        /// </summary>
        private IState m_pausedState;

        public InGame()
        {
            m_stateMachine = new StateMachine(this);
            m_pausedState = null;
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
            CEvent eEvent = EventManager.m_events[eventIndex];

            switch (eEvent.m_message)
            {
                case "exit game":
                    Params.ROUND_ON = false;
                    // Passing null leaves no sub-state running before the scene change is
                    // requested.
                    m_stateMachine.changeState(null);
                    EventManager.dispatchEvent(TLEventType.Scene, "to setup");

                    break;
                case "exit game to menu":
                    Params.ROUND_ON = false;
                    m_stateMachine.changeState(null);
                    EventManager.dispatchEvent(TLEventType.Scene, "to menu");

                    break;
                case "resume game":
                    // Only Play needs resume(), which unfreezes the characters and restores the
                    // music, chants and notes that its exit froze when pausing.
                    m_stateMachine.changeState(m_pausedState);
                    
                    if(m_pausedState is Play)
                    {
                        ((Play)m_pausedState).resume();
                    }
                    break;
                case "pause game":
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
                    // Play is made current first, then started with the event's vector as the
                    // spotlight position.
                    m_stateMachine.changeState(m_playState);
                    (m_playState as Play).start(eEvent.m_vector3);
                    break;
                // Forwarded as the Level "pause" that Play listens for, so suspending mid-round
                // goes through the normal pause path; resuming needs nothing here.
                case "application pause":
                    EventManager.dispatchEvent(TLEventType.Level, "pause", Vector3.zero);
                    break;
                case "application resume":
                    break;
            }
        }
    }
}
