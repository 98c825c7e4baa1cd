/*
 * Logic for the lady, an enemy entity that players push around the stage. spawn builds her entity,
 * game object and collision sphere, and starts her state machine with aliveState as the global
 * state and entryState as the current one. Each update runs the state machine. Collisions with
 * player characters pick an impact category, play a directional push clip, add push velocity and
 * record who pushed her and when; AliveState reads that record to decide who gets the spotlight.
 * hide removes the entity and sets m_entityId to -1, which guards unspawn and repeated hides.
 */
using UnityEngine;
using FatLady;

public class FatLadyLogic : BasicLogic, IListenerDispatcher, IStatedObject {
    /// <summary>
    /// The player ids 0 to 3 belong to real players. This extra id marks the lady in
    /// BattleScene.m_highlightedPlayer, and StunnedState checks it to decide whether she returns to
    /// performing.
    /// </summary>
    public const int LADY_FAKE_PLAYER_ID = 4;

    public GameObject m_gameObject;
    public int m_id;
    public int m_rotateDirection;

    public const float SHADOW_SCALE = 4.0f;
    public const float SHADOW_HEIGHT = 0.2f;
    /// <summary>
    /// A value of -1 means no shadow sprite exists. addShadow is called from EntryState.exit, so
    /// the shadow only appears after she lands.
    /// </summary>
    private int ladyRealShadow = -1;

    private int m_tween;

    /// <summary>
    /// All state objects are created once here and reused for every spawn; each one re-reads its
    /// parent on enter.
    /// </summary>
    public FatLadyLogic (IScene _scene, FEntityEngine _entityEngine) : base (_scene) {
        entityEngine = _entityEngine;

        stateMachine = new StateMachine(this);

        EventManager.addEventListener(this, TLEventType.Item);

        aliveState = new AliveState();
        deadState = new DeadState();
        fallingState = new FallingState();
        idleState = new IdleState();
        stunnedState = new StunnedState();
        performState = new PerformState();
        entryState = new EntryState();
    }

    public static string chantEffectChannel {
        // This concatenation always yields "effect5".
        get { return "effect" + 5; }
    }
    public StateMachine stateMachine { get; private set; }
    public AliveState aliveState { get; private set; }
    public DeadState deadState { get; private set; }
    public FallingState fallingState { get; private set; }
    public IdleState idleState { get; private set; }
    public StunnedState stunnedState { get; private set; }
    public PerformState performState { get; private set; }
    public EntryState entryState { get; private set; }

    public int m_impactCategory { get; private set; }

    public int m_lastCollidedCharacter { get; private set; }
    public float m_lastCollisionTime { get; private set; }

    /// <summary>
    /// spawn clears the push record and impact category so nothing carries over from a previous
    /// lady. It then creates the entity at the origin, with zero velocity and the lady's mass.
    /// </summary>
    public void spawn () {
        m_lastCollidedCharacter = -1;
        m_lastCollisionTime = 0;

        m_impactCategory = 0;

        m_entityId = entityEngine.addEntity(EntityType.Enemy, Vector3.zero, true);
        entityEngine.m_entities[m_entityId].simplePhysicsData.velocity = Vector3.zero;
        entityEngine.m_entities[m_entityId].simplePhysicsData.weight = BattleParams.MASS_FATLADY;
        const float scale = 0.14f;
        m_gameObject = entityEngine.createEntityGameObject(m_entityId, BattleScene.m_fatladyCharacterPrefab, scale, "FatLady");

        // The helmet and crown are hidden, although enlight still recolours them.
        m_gameObject.transform.Find("Spine/Spine1/Spine2/Neck/Head/helmet").renderer.enabled = false;
        m_gameObject.transform.Find("Spine/Spine1/Spine2/Neck/Head/crown").renderer.enabled = false;

        entityEngine.initEntityLogic(m_entityId, this);

        entityEngine.setEntityPosition(m_entityId, new Vector3(0, 0, 0));
        entityEngine.addEntityCollisionSphere(m_entityId, Vector3.zero, 0.7f);
        entityEngine.setEntityCollisionResponse(m_entityId, CollisionResponse.full);

        // The global alive state is set before the entry state, so friction and the off-stage
        // check are in place while she lands.
        stateMachine.changeGlobalState(aliveState);
        stateMachine.changeState(entryState);

        enlight(1);
    }

    public void addShadow () {
        ladyRealShadow = entityEngine.createEntitySprite(m_entityId, BattleScene.p_gameSE, new Vector3(0,SHADOW_HEIGHT,0.5f), Frames.getFrame(Frames.CharacterShadow));
        BattleScene.p_gameSE.setSpriteRotation(ladyRealShadow, new Vector3(90,0,0));
        BattleScene.p_gameSE.setSpriteScale(ladyRealShadow, SHADOW_SCALE);
    }

    public void unspawn () {
        // If she is already hidden, unspawn does nothing; otherwise it clears her push data and
        // removes her.
        if (entityId == -1) {
            return;
        }

        m_lastCollidedCharacter = -1;
        m_lastCollisionTime = 0;

        m_impactCategory = 0;

        ladyRealShadow = -1;

        hide();

        stateMachine.changeGlobalState(null);

        // particles
        if (BattleParams.LOW_END == false) {
            new ParticleBurst(BattleScene.m_gameEE, BattleScene.m_puffEffectPrefab, m_gameObject.transform.position, 0.9f);
        }
    }

    /// <summary>
    /// l scales all three colour channels equally. For example, 0.5 gives a mid-grey tint on the
    /// body, helmet and crown, and 1 gives plain white.
    /// </summary>
    public void enlight (float l) {
        entityEngine.setGameObjectColor(m_entityId, m_gameObject.transform.Find("Spine").gameObject, new Color(l, l, l, 1));
        entityEngine.setGameObjectColor(m_entityId, m_gameObject.transform.Find("Spine/Spine1/Spine2/Neck/Head/helmet").gameObject, new Color(l, l, l, 1));
        entityEngine.setGameObjectColor(m_entityId, m_gameObject.transform.Find("Spine/Spine1/Spine2/Neck/Head/crown").gameObject, new Color(l, l, l, 1));
    }

    // =================================
    // Update state machine

    public override void update () {
        stateMachine.update();
    }

    /// <summary>
    /// The switch has only a default case, so every item event is ignored.
    /// </summary>
    public void handleEvent (int eventIndex) {
        CEvent e = EventManager.m_events[eventIndex];
        switch (e.m_message) {
            default: break;
        }
    }

    public override void handleCollision (FCollision _collision, int separator) {
        FEntity collider = entityEngine.m_entities[_collision.collidedWithId];
        // Only collisions with player characters push her; contacts with any other entity type do
        // nothing here.
        if (collider.type == EntityType.PlayerCharacter) {
            collideWithCharacter(_collision, separator);
        }
    }

    // Handles collision with player character
    private void collideWithCharacter(FCollision _collision, int separator) {
        ICharacter character = (ICharacter)entityEngine.m_entities[_collision.collidedWithId].logicObject;

        // if the lady barely moves at the moment of the collision then use its rotation instead.
        Vector3 velocityVector = entityEngine.m_entities[m_entityId].simplePhysicsData.velocity;
        // Below a speed of 0.02, a direction derived from her rotation is used instead. If that
        // direction comes out as zero, her forward vector is used.
        if (velocityVector.magnitude < 0.02f) {
            velocityVector = MiscTools.eulerRotationToDirectionVector(m_gameObject.transform.rotation.eulerAngles.normalized, m_gameObject.transform.forward);
            if (velocityVector == Vector3.zero) {
                velocityVector = m_gameObject.transform.forward;
            }
        }

        // The angle between her motion and the collision normal chooses the push clip. The sign of
        // the dot product with the normal's swizzled (z, 0, x) vector chooses between left and
        // right.
        float normalAmountAngle = Vector3.Angle(velocityVector, _collision.normal);
        float normalSide = Vector3.Dot(velocityVector, new Vector3(_collision.normal.z, 0, _collision.normal.x));

        #region IMPACT_CATEGORY
        // The thresholds are 0.18, 0.14, 0.10 and 0.06. For example, an impulse of 0.15 gives
        // category 3, and anything at or below 0.06 stays at 0.
        float div = 0.2f;
        m_impactCategory = 0;
        if (_collision.impulse > (div * 0.9f)) {
            m_impactCategory = 4;
        } else if (_collision.impulse > (div * 0.7f)) {
            m_impactCategory = 3;
        } else if (_collision.impulse > (div * 0.5f)) {
            m_impactCategory = 2;
        } else if (_collision.impulse > (div * 0.3f)) {
            m_impactCategory = 1;
        }
        #endregion

        #region PUSHED_FROM
        // An angle of exactly 90 plays no clip. Up to 45 plays Back, over 135 plays Front, and the
        // band in between plays Left or Right.
        if (Mathf.Abs(normalAmountAngle) == 90) {
        } else if (Mathf.Abs(normalAmountAngle) <= 45) {
            m_gameObject.animation.CrossFade("StagePushed-Back", 0.1f);
        } else if (Mathf.Abs(normalAmountAngle) > 45 && Mathf.Abs(normalAmountAngle) <= 135) {
            if (normalSide < 0) {
                m_gameObject.animation.CrossFade("StagePushed-Left", 0.1f);
            } else {
                m_gameObject.animation.CrossFade("StagePushed-Right", 0.1f);
            }
        } else if (Mathf.Abs(normalAmountAngle) > 135) {
            m_gameObject.animation.CrossFade("StagePushed-Front", 0.1f);
        }
        #endregion
        
        // apply impulse to push
        Vector3 vel = Vector3.zero;
        // The impulse is raised to at least 0.075 after the category is chosen, so light touches
        // still move her. The category itself uses the raw impulse.
        _collision.impulse = Mathf.Max(0.075f, _collision.impulse);
        // A charging character pushes 2.5 times harder. For example, an impulse of 0.1 adds 0.25
        // along the normal instead of 0.1.
        if ( character.getState() == CharacterStates.CHARGE) {
            vel = _collision.normal * _collision.impulse * 2.5f;
        } else {
            vel = _collision.normal * _collision.impulse;
        }
        entityEngine.m_entities[entityId].simplePhysicsData.velocity += vel;

        // Who pushed her and when are stored for AliveState, which gives that player the spotlight
        // if she leaves the stage within 3 seconds.
        m_lastCollidedCharacter = ((ICharacter)entityEngine.m_entities[_collision.collidedWithId].logicObject).getPlayerId();
        m_lastCollisionTime = BattleScene.m_gameTime;

        if (BattleParams.LOW_END == false) {
            new ParticleBurst(entityEngine, BattleScene.m_hurtEffectPrefab, m_gameObject.transform.position + Vector3.up * 1.25f, 0.4f);
        }
        // When separator is 2, both the lady and the pushing character are stunned.
        if (separator == 2) {
            stateMachine.changeState(stunnedState);
            character.setState(CharacterStates.STUNNED);
        }
        // This scene-wide value is updated on every character contact, whatever the separator.
        BattleScene.m_lastCollidedPlayer = character.getPlayerId();
    }

    public void playPushedSound () {
        if (BattleParams.LOW_END_SOUND) {
            return;
        }
        AudioManager.playEffectWithPitch(BattleScene.lady_pushed1, 1);
    }

    // =================================
    // GET/SET

    public void hide () {
        // hide can be called repeatedly: the entity is removed only while m_entityId is valid, and
        // it is always left at -1.
        if (m_entityId != -1) {
            entityEngine.removeEntity(m_entityId);
        }
        m_entityId = -1;
    }
    public int getId () {
        return m_id;
    }

    public bool isOffStage () {
        // She counts as off stage when she is farther from the origin than STAGE_RADIUS and her
        // tweenAmount is 0. The squared distance is compared, so no square root is needed.
        return m_gameObject.transform.position.sqrMagnitude > BattleParams.STAGE_RADIUS * BattleParams.STAGE_RADIUS && entityEngine.m_entities[entityId].tweenAmount == 0;
    }
    public void fallOffStage () {
        // She falls by switching the global state to deadState and the current state to
        // fallingState; DeadState later hides her and allows respawning.
        stateMachine.changeGlobalState(deadState);
        stateMachine.changeState(fallingState);
    }

    public int getImpactCategory () {
        return m_impactCategory;
    }
    /// <summary>
    /// Only idle, stunned and falling map to lady states; every other value is ignored.
    /// </summary>
    public void setState (CharacterStates state) {
        switch (state) {
            case CharacterStates.IDLE: stateMachine.changeState(idleState); break;
            case CharacterStates.STUNNED: stateMachine.changeState(stunnedState); break;
            case CharacterStates.FALLING: stateMachine.changeState(fallingState);break;
            default: break;
        }
    }

    public string getDebugData () {
        return string.Format("Lady state: {0}\nCurrently highlighted: {1}", stateMachine.getCurrentState(), BattleScene.m_highlightedPlayer);
    }

    public void playFallScream () {
        if (BattleParams.LOW_END_SOUND) {
            return;
        }
        AudioManager.playEffectWithPitch(BattleScene.lady_falling1, 1);
    }

    /// <summary>
    /// pauseAnimation stops every clip. resumeAnimation restarts only the looping StageSing clip
    /// while she is performing, so other states resume with no clip.
    /// </summary>
    public void pauseAnimation () {
        if (m_gameObject != null) {
            m_gameObject.animation.Stop();
        }
    }
    public void resumeAnimation () {
        if (m_gameObject != null) {
            // only resume if current state demands it!
            IState currentState = stateMachine.getCurrentState();
            if (currentState == performState) {
                m_gameObject.animation["StageSing"].wrapMode = WrapMode.Loop;
                m_gameObject.animation.CrossFade("StageSing", 0.1f);
            }
        }
    }
}
