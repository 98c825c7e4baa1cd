/*
 * Offsets for the parts of a level card. The name, top-wave text, high-score text and both
 * requirement positions include MenuUILayout.scrollableItemStartPosition, so they start 1000 units
 * to the right. The other values are plain offsets, and the three stars sit 47 units apart around
 * the centre.
 */
using UnityEngine;

internal static class LevelCardLayout
{
	public static Vector3 allCardsPos = new Vector3(0f, -70f, -0.2f);

	public static Vector3 allCardsPlus = new Vector3(0f, -25f, 0f);

	public static Vector3 allCardsPlus2 = new Vector3(0f, 20f, 0f);

	/// <summary>
	/// Reads MenuUILayout while this class initializes its static fields.
	/// </summary>
	public static Vector3 namePos = new Vector3(-2f, 200f, 0f) + MenuUILayout.scrollableItemStartPosition;

	public static Vector3 picturePos = new Vector3(-5f, 111f, 0f);

	public static Vector3 lockPos = new Vector3(-5f, 91f, 0f);

	public static Vector3 backgroundPos = new Vector3(0f, 0, 0f);

	public static Vector3 starFirst = new Vector3(-47f, 5f, 0f);

	public static Vector3 starSecond = new Vector3(0f, 5f, 0f);

	public static Vector3 starThird = new Vector3(47f, 5f, 0f);

	public static Vector3 starBackground = new Vector3(-7f, 5f, 0f);

	public static Vector3 topWaveStarPos = new Vector3(-35f, 5f, 0f);

	public static Vector3 topWaveTextPos = new Vector3(3f, 6f, 0f) + MenuUILayout.scrollableItemStartPosition;

	public static Vector3 highScoreTextPos = new Vector3(0f, -44f, 0f) + MenuUILayout.scrollableItemStartPosition;

	public static Vector3 scoreListPos = new Vector3(-125f, -89f, 0f);

	public static Vector3 req1Pos = new Vector3(0f, -90f, 0f) + MenuUILayout.scrollableItemStartPosition;

	public static Vector3 req2Pos = new Vector3(0f, -130f, 0f) + MenuUILayout.scrollableItemStartPosition;
}
