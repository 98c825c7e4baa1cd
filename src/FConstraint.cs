/*
 * Links two entities by integer ids ent1 and ent2, each with a local and a rotated offset, and
 * holds rest length, strength and an alive flag.
 */
using UnityEngine;

public struct FConstraint {
	public bool alive;
	
	public float restLength;
    public float strength;
    public float cvx, cvy;

    public int ent1;
    public Vector3 e1Offset;
    public Vector3 e1RotatedOffset;
    
    public int ent2;
    public Vector3 e2Offset;
    public Vector3 e2RotatedOffset;
}
