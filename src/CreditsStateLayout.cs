/*
 * Credits heading position and an extra offset, both unscaled.
 */
using UnityEngine;

internal static class CreditsStateLayout
{
	public static Vector3 headingPosition = new Vector3(-290f, 197f, 0f);
	public static Vector3 headingPositionPlus = new Vector3(0f, 75f, 0f);
}
