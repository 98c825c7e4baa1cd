/*
 * One touch sample: finger id, position, movement delta, Unity TouchPhase and a consumed flag.
 */
using UnityEngine;

public struct FTouch {
    public int fingerId;
    public Vector2 position;
    public Vector2 deltaPosition;
    public TouchPhase phase;
    public bool wasConsumed;
}
