/*
 * Represents one round obstacle both as an FEntityEngine entity and as a visible model, and pushes
 * player characters toward the stage centre when they touch it. create builds the logic and calls
 * spawn. spawn registers an immovable environment collision sphere, creates the model, turns it to
 * face the origin and links its ObstacleBounceAnimator. handleCollision raises isHitEvent so the
 * model bounces, and destroy removes both the entity and the model.
 */
using UnityEngine;

public class ObstacleLogic : BasicLogic, IListenerDispatcher
{
    public event System.Action isHitEvent;
    /// <summary>
    /// Set in spawn; setPosition and destroy use it, so spawn must run before either of them.
    /// </summary>
    private GameObject gameObject;

    public ObstacleLogic(IScene _scene, FEntityEngine _entityEngine)
        : base(_scene)
    {
        entityEngine = _entityEngine;
    }

    public static ObstacleLogic create(IScene _scene, FEntityEngine _entityEngine, GameObject _prefab, Vector3 _position)
    {
        ObstacleLogic _logic = new ObstacleLogic(_scene, _entityEngine);
        _logic.spawn(_prefab, _position);
        return _logic;
    }

    public void spawn(GameObject _prefab, Vector3 _position)
    {
        entityId = entityEngine.addEntity(EntityType.LevelEntity, _position, true);

        // The collision sphere (0.7) is slightly larger than the model radius (0.6) given below.
        entityEngine.addEntityCollisionSphere(entityId, Vector3.zero, 0.7f);
        entityEngine.setEntityCollisionResponse(entityId, CollisionResponse.immovable);
        entityEngine.setEntityCollisionType(entityId, ColType.environment);

        entityEngine.initEntityLogic(entityId, this);
        float _modelRadius = 0.6f;

        gameObject = entityEngine.createEntityGameObject(entityId, _prefab, _modelRadius);

        setPosition(_position);
        // LookRotation(-position) points the obstacle toward the origin. Zeroing the x and z
        // angles keeps only the yaw, because an obstacle at height 0.5 would otherwise tilt
        // downward toward the origin.
        Vector3 _lookatRotation = Quaternion.LookRotation(Vector3.zero - _position).eulerAngles;
        _lookatRotation.x = 0;
        _lookatRotation.z = 0;
        entityEngine.setEntityRotation(entityId, _lookatRotation);

        // The prefab must carry an ObstacleBounceAnimator for the bounce to be linked.
        ObstacleBounceAnimator animator = gameObject.GetComponent<ObstacleBounceAnimator>();
        animator.setObstacle(this);
    }

    public void setPosition(Vector3 _position)
    {
        entityEngine.setEntityPosition(entityId, _position);
        gameObject.transform.position = _position;
    }

    public override void update()
    {
    }

    public override void destroy()
    {
        base.destroy();
        entityEngine.removeEntity(entityId);
        GameObject.Destroy(gameObject);
        gameObject = null;
    }

    public void handleEvent(int _eventIndex)
    {
        CEvent evt = EventManager.m_events[_eventIndex];
    }

    public override void handleCollision(FCollision _collision, int _separator)
    {
        FEntity _collidedWithEntity = entityEngine.m_entities[_collision.collidedWithId];

        if (_collidedWithEntity.type == EntityType.PlayerCharacter)
        {
            // Only player characters are pushed, toward the world origin. The impulse is raised to
            // at least 0.175 and then doubled, and the result replaces their velocity instead of
            // adding to it; an impulse of 0.1 becomes a speed of 0.35.
            Vector3 _direction = (Vector3.zero - _collidedWithEntity.position).normalized;
            _collision.impulse = Mathf.Max(0.175f, _collision.impulse);
            Vector3 newImpulseVelocity = _direction * _collision.impulse*2f;
            entityEngine.m_entities[_collision.collidedWithId].simplePhysicsData.velocity = newImpulseVelocity;

            if (isHitEvent != null)
            {
                isHitEvent();
            }

            // Random.Range with ints excludes the upper bound, so the clip index is 1, 2 or 3.
            int _rndClip = Random.Range(1, 4);
            AudioManager.playCollisionSound(_rndClip);
        }
    }
}
