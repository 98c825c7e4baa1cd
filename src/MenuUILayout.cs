/*
 * Holds menu screen positions and scales as static fields. Most are fixed offsets, but a few are
 * computed from screen size and device info when the class is first touched. The three toggle
 * positions stay zero vectors until resolveRelativePositions fills them from the current screen
 * pixels. Other layout classes add scrollableItemStartPosition to their offsets.
 */
using UnityEngine;

internal static class MenuUILayout
{
	public static Vector3 toggleControlContainerPosition;

	public static Vector3 toggleSpeedControlPosition;

	public static Vector3 toggleRobotsControlPosition;

	public static float playButtonPositionX = 0f;

	public static float playButtonPositionY = 0f;

	public static float playButtonPositionZ = 0f;

	public static float playButtonScale = 1f;

	public static float quitButtonPositionX = 0f;

	/// <summary>
	/// Computed once at type initialization as half the screen height in UI units, moved downward,
	/// plus 100. With Screen.height 640 and an inverse factor of 1 this gives -220.
	/// </summary>
	public static float quitButtonPositionY = -Screen.height * 0.5f * PmDeviceInfo.screenInverseScaleFactor + 100f;

	public static float quitButtonPositionZ = 0f;

	public static float quitButtonScale = 1f;

	public static float RaidLogoScale = 0.8f;

	/// <summary>
	/// The Y component is half the scaled UI width minus half the curtain frame width times 0.8;
	/// for example, widths 1024 and 800 give 512 - 320 = 192. This reads MenuUIFrames during type
	/// initialization, so that frame must be set before this class is first used.
	/// </summary>
	public static Vector3 raidLogoPosition = new Vector3(0f, 0.5f * PmDeviceInfo.screenWidthUIScaled - MenuUIFrames.getFrame(MenuUIFrames.BackgroundCurtain).width * 0.5f * RaidLogoScale, 0f);

	public static Vector3 totalRevenuePosition = new Vector3(0f, -0.5f * PmDeviceInfo.screenHeightUIScaled + 50f, 0f);

	public static Vector3 logoPosition = new Vector3(24f, 285f, 0f);

	public static Vector3 curtainPosition = new Vector3(0f, 0f, 2f);

	public static Vector3 curtainTopPosition = new Vector3(0f, 170f, 0f);

	public static Vector3 logoPlus = new Vector3(0f, -48f, 0f);

	public static Vector3 curtainTopPlus = new Vector3(0f, -5f, 0f);

	public static Vector3 footerPosition = new Vector3(0f, -340f, 0f);

	public static Vector3 footerPositionPlus = new Vector3(0f, 60f, 0f);

	public static Vector3 fastButtonPosition = new Vector3(-246f, 301f, -20f);

	public static Vector3 slowButtonPosition = new Vector3(-398f, 301f, -20f);

	public static Vector3 robotsOnButtonPosition = new Vector3(282f, 301f, -20f);

	public static Vector3 robotsOffButtonPosition = new Vector3(410f, 301f, -20f);

	public static Vector3 fastSlowPlus = new Vector3(-10f, 20f, 0f);

	public static Vector3 fastSlowPlus2 = new Vector3(-10f, 50f, 0f);

	public static Vector3 robotsPlus = new Vector3(10f, 20f, 0f);

	public static Vector3 robotsPlus2 = new Vector3(10f, 50f, 0f);

	public static Vector3 facebookButtonPosition = new Vector3(-410f, 290f, -20f);

	public static Vector3 topButtonPosition1 = new Vector3(-410f, 290f, -20f);

	public static Vector3 topButtonPosition2 = new Vector3(-282f, 290f, -20f);

	public static Vector3 topButtonPosition3 = new Vector3(242f, 290f, -20f);

	public static Vector3 topButtonPosition4 = new Vector3(410f, 290f, -20f);

	public static Vector3 topButtonPosition5 = new Vector3(370f, 290f, -20f);

	/// <summary>
	/// Vector3 is a struct, so these three fields copy the button slots once at initialization.
	/// Changing topButtonPosition4, 2 or 3 later does not move them.
	/// </summary>
	public static Vector3 creditsButtonPosition = topButtonPosition4;

	public static Vector3 platformDependentTopButtonPosition = topButtonPosition2;

	public static Vector3 everyPlayButtonPosition = topButtonPosition3;

	public static Vector3 faceCreditsPlus = new Vector3(35f, 60f, 0f);

	public static Vector3 faceCreditsPlus2 = new Vector3(-10f, 60f, 0f);

	public static Vector3 hiddenPosition = new Vector3(0f, -1000f, 0f);

	public static float scrollableItemPositionY = -20f;

	public static float scrollableItemPositionYPlus = 35f;

	public static Vector3 scrollableItemStartPosition = new Vector3(1000f, 0f, 0f);

	public static Vector3 promoCardPosition = new Vector3(10f, -12f, 0f);

	public static Vector3 briefingCardPosition = new Vector3(13f, 0f, 0f); 

	/// <summary>
	/// Uses raw pixel sizes: at 1280x720 the container, speed and robots toggles land at x 896, 960
	/// and 1024, all at y 288.
	/// </summary>
	public static void resolveRelativePositions()
	{
		toggleControlContainerPosition = new Vector3(Screen.width * 0.7f, Screen.height * 0.4f, 0f);
		toggleSpeedControlPosition = new Vector3(Screen.width * 0.75f, Screen.height * 0.4f, 0f);
		toggleRobotsControlPosition = new Vector3(Screen.width * 0.8f, Screen.height * 0.4f, 0f);
	}
}
