/*
 * Screen positions for an info page, each multiplied by BattleParams.SCREENSIZE_MULTIPLIER. There
 * is a title with an offset, three texts 240 apart at y -155, and a two-text variant at x ±120.
 */
using UnityEngine;

internal static class InfoTextLayout
{
	public static Vector3 titlePosition = new Vector3(-340f, 222f, 0f) * BattleParams.SCREENSIZE_MULTIPLIER;

	public static Vector3 titlePositionPlus = new Vector3(0f, 30f, 0f) * BattleParams.SCREENSIZE_MULTIPLIER;

	public static Vector3 text1Position = new Vector3(-240f, -155f, 0f) * BattleParams.SCREENSIZE_MULTIPLIER;

	public static Vector3 text2Position = new Vector3(0f, -155f, 0f) * BattleParams.SCREENSIZE_MULTIPLIER;

	public static Vector3 text3Position = new Vector3(240f, -155f, 0f) * BattleParams.SCREENSIZE_MULTIPLIER;

	public static Vector3 text1PositionPhantom = new Vector3(-120f, -155f, 0f) * BattleParams.SCREENSIZE_MULTIPLIER;

	public static Vector3 text2PositionPhantom = new Vector3(120f, -155f, 0f) * BattleParams.SCREENSIZE_MULTIPLIER;
}
