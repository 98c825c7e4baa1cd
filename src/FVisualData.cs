/*
 * Visual settings for an entity: scale, colour, anchor sprites with their count, and an optional
 * Unity GameObject with its initial scale.
 */
using UnityEngine;

public struct FVisualData {
	public float scale;
	public Color color;

	public int anchorCount;
	public FEntityAnchorSprite[] anchorList;

	public bool hasGameObject;
	public float gameObjectInitialScale;
	public GameObject gameObject;
}
