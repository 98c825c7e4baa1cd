/*
 * States for the stage lady's state machine. EntryState plays her landing clip, then hands over to
 * PerformState, where she spins, sings and spawns glass cracks on a timer. StunnedState follows a
 * hard push and returns to performing or to idle, depending on who holds the spotlight. AliveState
 * runs as the global state, applying friction and detecting when she leaves the stage. The
 * off-stage path goes through FallingState and DeadState, which hides her and re-enables spawning.
 * Each state takes its FatLadyLogic parent from the object passed to enter, so enter must run
 * before execute or exit.
 */
using UnityEngine;

namespace FatLady {
    public class StunnedState : IState {
        /// <summary>
        /// This constant only sets how long the active chant fades out and back in; the stun itself
        /// lasts BattleParams.STUNNED_DURATION.
        /// </summary>
        private const float LADY_STUNNED_DURATION = 0.4f;

        FatLadyLogic p_parent;

        float m_stateEntered;

        public StunnedState() {

        }

        public void enter (IStatedObject _parent) {
            p_parent = (FatLadyLogic)_parent;
            m_stateEntered = BattleScene.m_gameTime;

            BattleScene.fadeOutActiveChant(LADY_STUNNED_DURATION);
            p_parent.playPushedSound();
        }

        public void execute () {
            // The stun length is scaled down by TIMESCALE. For example, a duration of 1 with
            // TIMESCALE 2 ends the stun 0.5 game seconds after enter.
            if((m_stateEntered + BattleParams.STUNNED_DURATION / BattleParams.TIMESCALE) < BattleScene.m_gameTime) {
                
                // If the spotlight still points at the lady's fake player id, she goes back to
                // singing; otherwise she drops to idle.
                if (BattleScene.m_highlightedPlayer == FatLadyLogic.LADY_FAKE_PLAYER_ID) {
                    p_parent.stateMachine.changeState(p_parent.performState);
                } else {
                    p_parent.stateMachine.changeState(p_parent.idleState);
                }
            }
        }

        /// <summary>
        /// Exit fades the chant back in with the same duration enter used to fade it out, so every
        /// way out of the stun restores the chant.
        /// </summary>
        public void exit () {
            BattleScene.fadeInActiveChant(LADY_STUNNED_DURATION);
        }
    }

    public class PerformState : IState {
        private const float MIN_CRACK_TIME = 0.8f;
        private const float MAX_CRACK_TIME = 1.35f;

        FatLadyLogic p_parent;
        Vector3 m_spin;
        float nextGlassCrackTime;
        /// <summary>
        /// speed is kept between entries and negated on each enter. It starts at 4, so the first
        /// performance spins at -4 degrees per execute about the y axis, the next at +4, and so on
        /// alternately.
        /// </summary>
        float speed = 4;

        public PerformState () {

        }

        public void enter (IStatedObject _parent) {
            p_parent = (FatLadyLogic)_parent;

            speed *= -1;
            m_spin = new Vector3(0, speed, 0);

            p_parent.m_gameObject.animation["StageSing"].wrapMode = WrapMode.Loop;
            p_parent.m_gameObject.animation.CrossFade("StageSing", 0.1f);

            // The first crack comes a random 0.8 to 1.35 game seconds after enter, and each later
            // crack is rescheduled with the same range.
            nextGlassCrackTime = BattleScene.m_gameTime + Random.Range(MIN_CRACK_TIME, MAX_CRACK_TIME);
        }

        public void execute () {
            p_parent.m_gameObject.transform.Rotate(m_spin);

            if (BattleScene.m_gameTime >= nextGlassCrackTime) {
                GlassCrackEffect.spawnNew(Vector3.zero);
                nextGlassCrackTime = BattleScene.m_gameTime + Random.Range(MIN_CRACK_TIME, MAX_CRACK_TIME);
            }
        }

        public void exit () {

        }
    }

    public class EntryState : IListenerDispatcher, IState {
        FatLadyLogic p_parent;
        float exitStateTime;
        float animationSpeedAtPause; // keep track of the animation speed for when game pauses

        public EntryState () {

        }

        public void enter (IStatedObject _parent) {
            p_parent = (FatLadyLogic)_parent;

            // Exit is scheduled one clip length of game time after enter, and execute compares the
            // game clock against it.
            exitStateTime = BattleScene.m_gameTime + p_parent.m_gameObject.animation["FatLadyEntry"].length;
            p_parent.m_gameObject.animation["FatLadyEntry"].speed = 1 * BattleParams.TIMESCALE;
            p_parent.m_gameObject.animation["FatLadyEntry"].wrapMode = WrapMode.Once;
            p_parent.m_gameObject.animation.Play("FatLadyEntry");

            // EntryState registers for game events so that pause and resume can freeze and restart
            // the entry clip.
            EventManager.addEventListener(this, TLEventType.Game);
        }

        public void execute () {
            // time-based
            if (BattleScene.m_gameTime >= exitStateTime) {
                p_parent.stateMachine.changeState(p_parent.performState);
                return;
            }
        }

        public void handleEvent (int _eventIndex) {
            CEvent e = EventManager.m_events[_eventIndex];
            switch (e.m_message) {
                case "pause game": pauseEntry(); break;
                case "resume game": resumeEntry(); break;
            }
        }

        /// <summary>
        /// Exit marks her landing: an optional puff, a centre shockwave, her ground shadow, an
        /// optional smash sound, and then the "highlight lady" scene event.
        /// </summary>
        public void exit () {
            if (BattleParams.LOW_END == false) {
                new ParticleBurst(BattleScene.m_gameEE, BattleScene.m_puffEffectPrefab, p_parent.m_gameObject.transform.position, 1.65f);
            }

            Shockwave.centerShockwave();
            p_parent.addShadow();

            if (BattleParams.LOW_END_SOUND == false) {
                AudioManager.playEffect(BattleScene.lady_entry_smash, 1);
            }

            EventManager.dispatchEvent(TLEventType.Scene, "highlight lady");
        }

        private void pauseEntry () {
            // The current speed is saved before it is zeroed, so resume restores the
            // TIMESCALE-scaled speed rather than 1.
            animationSpeedAtPause = p_parent.m_gameObject.animation["FatLadyEntry"].speed;
            p_parent.m_gameObject.animation["FatLadyEntry"].speed = 0;
        }
        private void resumeEntry () {
            p_parent.m_gameObject.animation["FatLadyEntry"].speed = animationSpeedAtPause;
        }
    }

    public class IdleState : IState {
        FatLadyLogic p_parent;

        CharacterNetworkObject p_state; // referencing the buffered update state

        public IdleState () {

        }

        public void enter (IStatedObject _parent) {
            p_parent = _parent as FatLadyLogic;
        }

        public void execute () {
            // Idle1 is only started once no clip is playing, so a push or other clip still running
            // finishes first.
            if (p_parent.m_gameObject.animation.isPlaying == false) {
                p_parent.m_gameObject.animation.CrossFade("Idle1", 0.1f);
            }
        }

        public void exit () {

        }
    }

    public class AliveState : IState {
        /// <summary>
        /// For 1.8 game seconds after AliveState is entered, being off stage does not kill her.
        /// </summary>
        private const float LADY_SPAWN_PROTECTION_TIME = 1.8f;

        FatLadyLogic p_parent;

        float spawnCompleteTime;

        BattleScene m_scene;

        public AliveState () {

        }

        public void enter (IStatedObject _parent) {
            p_parent = (FatLadyLogic)_parent;

            spawnCompleteTime = BattleScene.m_gameTime + LADY_SPAWN_PROTECTION_TIME;
        }

        public void execute () {

            // Velocity decays by a factor each execute. For example, FRICTION 0.1, modifier 0.5
            // and TIMESCALE 1 give 0.95, which removes 5% of her speed per update.
            float friction = 1 - BattleParams.FRICTION * GameMode.FatLady.Params.LADY_FRICTION_MODIFIER * BattleParams.TIMESCALE;
            p_parent.entityEngine.m_entities[p_parent.entityId].simplePhysicsData.velocity *= friction;

            // kill fat lady when she's outside of stage
            if (p_parent.isOffStage() && BattleScene.m_gameTime >= spawnCompleteTime) {
                p_parent.fallOffStage();
            }
        }

        public void exit () {
            // The spotlight is handed on only while a round is running; after the round ends,
            // nobody is highlighted here.
            if (BattleScene.isRoundOn()) {
                releaseSpotlight();
            }

            // this causes a fade out effect for the glass cracks
            if (BattleParams.LOW_END == false) {
                GlassCrackEffect.destroyAllInstances();
            }
        }

        private void releaseSpotlight () {
            BattleScene.m_highlightedPlayer = -1;
            BattleScene.playMutedChants();
            // The -1 check comes first, so the player array is never indexed with -1. The
            // spotlight goes to the last character who pushed her within 3 seconds if that player
            // is alive; otherwise a new spotlight is requested.
            if (p_parent.m_lastCollidedCharacter != -1 && BattleScene.m_gameTime < p_parent.m_lastCollisionTime + 3f && BattleScene.m_players[p_parent.m_lastCollidedCharacter].isDead() == false) {
                EventManager.dispatchEvent(TLEventType.Scene, "highlight player", p_parent.m_lastCollidedCharacter);
            } else {
                EventManager.dispatchEvent(TLEventType.Scene, "spawn spotlight");
            }
        }
    }

    public class DeadState : IState {
        private const float PERFORM_DELAY_DURATION = 1.5f;

        FatLadyLogic p_parent;
        float m_stateEntered; // for checking duration
        /// <summary>
        /// m_deadHandled is reset in enter, so each death is handled at most once, however many
        /// times execute runs afterwards.
        /// </summary>
        bool m_deadHandled; // for avoiding assumptions running several times

        public DeadState () {

        }

        public void enter (IStatedObject _parent) {
            p_parent = (FatLadyLogic)_parent;

            m_stateEntered = BattleScene.m_gameTime;

            m_deadHandled = false;
        }

        public void execute () {
            if (m_deadHandled) {
                return;
            }

            // clean up for gameOver
            if (BattleScene.isRoundOn() == false) {
                // When the round is over, she is hidden and set idle without re-enabling spawning.
                p_parent.hide();
                p_parent.stateMachine.changeState(p_parent.idleState);
                m_deadHandled = true;
            }

            // go idle and allow a new lady to spawn
            if (( BattleScene.m_gameTime > m_stateEntered + PERFORM_DELAY_DURATION )
                && ( BattleScene.isInGame() == true )
                && ( BattleScene.m_paused == false ))
            {
                // Once 1.5 seconds have passed, she is in game and the game is not paused, she is
                // hidden and set idle, and a new lady may spawn.
                p_parent.hide();
                p_parent.stateMachine.changeState(p_parent.idleState);
                BattleScene.fatLadyGameState.enableLadySpawning();
                m_deadHandled = true;
            }
        }

        public void exit () {

        }
    }

    public class FallingState : IState {
        FatLadyLogic p_parent;
        Vector3 m_spin;

        public FallingState () {

        }

        public void enter (IStatedObject _parent) {
            // Enter adds a kick of 0.05 along her position direction, pushing her further away
            // from the origin that isOffStage measures from. It also picks a random spin of up to
            // 5 degrees per execute on the x and y axes.
            p_parent = _parent as FatLadyLogic;

            m_spin = new Vector3(Random.Range(-5f, 5f),
                                 Random.Range(-5f, 5f),
                                 0);

            // rudimentary force
            p_parent.entityEngine.m_entities[p_parent.entityId].simplePhysicsData.velocity +=
                (p_parent.entityEngine.m_entities[p_parent.entityId].position.normalized * 0.05f);

            p_parent.playFallScream();
        }

        public void execute () {
            p_parent.entityEngine.m_entities[p_parent.entityId].visualData.gameObject.transform.Rotate(m_spin);
        }

        public void exit () {

        }
    }
}
