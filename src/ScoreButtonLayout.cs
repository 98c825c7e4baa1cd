/*
 * Unscaled offsets for a score button's text, widget, wave info, three stars 47 apart and a stamp,
 * plus a float font size for the wave info.
 */
using UnityEngine;

internal static class ScoreButtonLayout
{
	public static Vector3 scoreTextPos = new Vector3(0f, 115f, 0f);

	public static Vector3 scoreWidgetPos = new Vector3(-118f, 65f, 0f);

	public static Vector3 waveInfoPos = new Vector3(0f, -145f, 0f);

	public static float waveInfoFontSize = 0.5f;

	public static Vector3 starFirst = new Vector3(-47f, -147f, 0f);

	public static Vector3 starSecond = new Vector3(0f, -147f, 0f);

	public static Vector3 starThird = new Vector3(47f, -147f, 0f);

	public static Vector3 stamp = new Vector3(100f, -132f, 0f);
}
