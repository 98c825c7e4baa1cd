/*
 * Holds a character still while it performs. On entry the state freezes the parent; each execute
 * keeps its velocity updated and, for the standing type, queues idle variations on a timer.
 */
using UnityEngine;

namespace Tenor
{
    /// <summary>
    /// Freezes the character. For the STANDING perform type it plays a random idle variation
    /// every 4 to 8 s.
    /// </summary>
    class PerformState : IState
    {
        private CharacterLogic p_parent;

        private float m_stateEntered;

        private float m_nextAnimation;

        private GameObject p_gameObject;

        public PerformState()
        {
        }

        public void enter(IStatedObject _parent)
        {
            this.p_parent = _parent as CharacterLogic;
            this.p_gameObject = this.p_parent.getGameObject();
            this.m_stateEntered = BattleScene.m_gameTime;
            if (this.p_parent.m_performType == AnimationType.STANDING)
            {
                // Only the standing type sets this timer, and only that type reads it.
                this.m_nextAnimation = this.m_stateEntered + Random.Range(4.0f, 8.0f);
            }

            this.p_parent.freeze();
        }

        public void execute()
        {
            this.p_parent.updateVelocity();
            if (this.p_parent.m_performType == AnimationType.STANDING)
            {
                if (this.m_nextAnimation < BattleScene.m_gameTime)
                {
                    // Random.Range with ints excludes 5, so one of Idle1 to Idle4 plays at once
                    // and Idle0 follows after it completes.
                    int _randInt = Random.Range(1, 5);
                    this.p_gameObject.animation.CrossFadeQueued("Idle" + _randInt, 0.5f, QueueMode.PlayNow);
                    this.p_gameObject.animation.CrossFadeQueued("Idle0", 0.5f, QueueMode.CompleteOthers);
                    this.m_nextAnimation = BattleScene.m_gameTime + Random.Range(4.0f, 8.0f);
                }
            }
        }

        public void exit()
        {
        }
    }
}
