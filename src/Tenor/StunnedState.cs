/*
 * Keeps a character stunned until a set time passes, then returns it to idle unless it has died.
 */
using UnityEngine;

namespace Tenor
{
    class StunnedState : IState
    {
        private CharacterLogic p_parent;

        private float m_stateEntered;

        public StunnedState()
        {
        }

        public void enter(IStatedObject _parent)
        {
            this.p_parent = _parent as CharacterLogic;
            this.m_stateEntered = BattleScene.m_gameTime;
        }

        public void execute()
        {
            // The duration is divided by TIMESCALE: a duration of 2 at a timescale of 2 ends after
            // 1 s of game time.
            if (!this.p_parent.isDead() && this.m_stateEntered + BattleParams.STUNNED_DURATION / BattleParams.TIMESCALE < BattleScene.m_gameTime)
            {
                this.p_parent.m_stateMachine.changeState(this.p_parent.m_idleState);
            }
        }

        public void exit()
        {
        }
    }
}
