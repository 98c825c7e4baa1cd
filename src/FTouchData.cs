/*
 * Touch state for an entity: tracked finger, inside/outside flags, consume flag, current and
 * previous radius, and dimensions.
 */
using UnityEngine;

public struct FTouchData {
	public int fingerId;
	public bool contactStartedInside;
	public bool wasInside;
	public bool consumeTouches;
    public float radius;
    public float oldRadius;
    public Vector2 dimensions;
}
