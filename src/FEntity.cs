/*
 * Describes one game entity as a value type: kind, transform, an optional IEntityLogic object, and
 * visual, physics, collision and touch sub-records, each paired with a has-flag, plus a tween
 * list.
 */
using UnityEngine;

public struct FEntity {
	public bool alive;
	
	public EntityType type;

	// Generic transform variables
	public Vector3 position;
	public Vector3 rotation;
	public float scale;
	public float zValue;

	public IEntityLogic logicObject;
	
	public FVisualData visualData;

	public FPhysicsData simplePhysicsData;

	public FCollisionData collisionData;

    public FTouchData touchData;

	/// <summary>
	/// The struct members visualData, simplePhysicsData, collisionData and touchData always exist
	/// as values, so these flags record which of them apply.
	/// </summary>
	public bool hasLogicObject;

	public bool hasSimplePhysicsData;
	public bool hasSimpleCollisionData;
	public bool hasVisualData;
	public bool hasTouchData;

	public FEntityTween[] tweens;
    /// <summary>
    /// Kept apart from tweens, so the count and the array must be updated together.
    /// </summary>
    public int tweenAmount;
}
