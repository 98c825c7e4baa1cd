/*
 * Holds the whole state of one sprite as a value type: update and visibility flags, global and
 * local position, angles, rotations, size, scale, colour, frame, vertex-data id, sort value, a
 * parent and child index hierarchy, inheritance switches and tweens. Most transform values come in
 * pairs of an own value and an inherited one, so that parent and child values stay separate.
 * Because the struct is copied on assignment, changes made through a copy do not reach the stored
 * sprite.
 */
using UnityEngine;

public struct FSprite {
	// Generic setup
	public bool alive;
	public bool updateGeometry;
	public bool updateRotations;
	public bool invisible;
	public bool billboard;

	// Transform
	public Vector3 globalPos;
	public Vector3 localPos;

	public float angle;
	public float inheritedAngle;

	public float angleToParent;
	public float distToParent;

	public Quaternion rotation;
	public Quaternion inheritedRotation;
	
	public Vector3 relUp;
	public Vector3 relRight;

	public float width;
	public float height;

	public float scale;
	public float inheritedScale;

	// Rendering Data
	public Color color;
	public FFrame frame;
	public int vertDataId;

	// Layering
	public float sortValue;

	// Hierarchy
	public int firstParent;
	public int parent;
	public int[] children;
	/// <summary>
	/// Stored apart from the children array, so adding or removing a child must update both.
	/// </summary>
	public int childAmount;

	public Quaternion childRotation;
	public Quaternion inheritedChildRotation;
	public float childScale;
	public float inheritedChildScale;
	
	/// <summary>
	/// These four switches choose which of the parent's rotation, scale, colour and alpha the
	/// sprite takes on.
	/// </summary>
	public bool p_inheritParentRotation;
	public bool p_inheritParentScale;
	public bool p_inheritParentColor;
	public bool p_inheritParentAlpha;

	public float childAngle;
	public float inheritedChildAngle;

	// Tweens
	public FSpriteTween[] tweens;
    /// <summary>
    /// Counts tweens separately from the array length, as childAmount does for children.
    /// </summary>
    public int tweenAmount;
}
