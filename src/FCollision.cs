/*
 * Records one contact: the id of the other side, the impulse, the contact normal and the contact
 * position; IEntityLogic.handleCollision receives it.
 */
using UnityEngine;

public struct FCollision {
	public int collidedWithId;
	public float impulse;
	public Vector3 normal;
	public Vector3 position;
}
