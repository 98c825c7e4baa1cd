using UnityEngine;

/// <summary>
/// Sits on the scaled part of the carried bomb prefab and holds the scale its animation starts
/// from; PowerupItem fills it from the transform when the bomb is spawned.
/// </summary>
public class AnimateableScale : MonoBehaviour
{
	public Vector3 origLocalScale;
}
