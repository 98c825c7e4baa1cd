/*
 * One circular collision zone: a local offset, that offset after rotation, and a radius.
 */
using UnityEngine;

public struct FCollisionZone {
    public Vector3 localPos;
    public Vector3 rotatedLocalPos;
    public float radius;
}
