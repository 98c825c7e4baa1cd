/*
 * Offsets for the briefing screen's boss, banner and briefing panel. Only briefingPosition is
 * multiplied by BattleParams.SCREENSIZE_MULTIPLIER; the other values are unscaled.
 */
using UnityEngine;

internal static class BriefingStateLayout
{
	public static Vector3 bossStartPosition = new Vector3(0f, -716f, 0f);
	public static Vector3 bossStartPositionPlus = new Vector3(-5f, -17f, -20f);
	public static Vector3 bossStartPositionPlus2 = new Vector3(-5f, -37f, 0f);
	public static Vector3 banderollPositionAdd = new Vector3(115f, 89f, 0f);
	public static Vector3 banderollPositionAddPlus = new Vector3(0f, -12f, 0f);
	public static Vector3 bossTweenBonus = new Vector3(0f, 635f, 0f);
	public static Vector3 briefingPosition = new Vector3(232f, 70f, 0f) * BattleParams.SCREENSIZE_MULTIPLIER;
	public static Vector3 briefingPositionPlus = new Vector3(-17f, 10f, 0f);
	public static Vector3 briefingPositionPlus2 = new Vector3(-1f, 15f, 0f);
}
