/*
 * Bundles an entity's collision zones with a bounding radius, response, type, layer mask and
 * optional Unity MeshCollider.
 */
using UnityEngine;

public struct FCollisionData {
    public int collisionZoneCount;
    public FCollisionZone[] collisionZones;
	public float bbRad;
	public CollisionResponse collisionResponse;
	public ColType collisionType;
	public int collisionMask;
	public MeshCollider meshCollider;
}
