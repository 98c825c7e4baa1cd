/*
 * Measures the device once in Awake and publishes static sizing values. These are a scale factor
 * mapping the screen's longer side to 1024 units, a virtual UI resolution, and a half-height for
 * the UI camera. Screens wider than 1.6:1 use a 960x640 virtual resolution and shrink the scale
 * factor to match. calculateWorldPixelsAfterCameraOrthoSizeIsSetup must be called separately once
 * a camera's orthographic size is final.
 */
using UnityEngine;

public class PmDeviceInfo : MonoBehaviour {
	public const int QUALITY_LOW_MEM_LIMIT = 720;
	public const int QUALITY_LOWEST_MEM_LIMIT = 512;
	public iPhoneGeneration simulateDevice;

	public static int memoryCapacity = 1024;
	public static float screenScaleFactor = Mathf.Max(Screen.width, Screen.height) / 1024f;
	public static float screenInverseScaleFactor = 1f / screenScaleFactor;
	public static float screenPixelInWorldPixels { get; private set; }

	private float uiHeight = Screen.height;
	private float uiWidth = Screen.width;
	private float aspectFixIphone5 = 1f;

	public static float uiOrthographicSize;
	public static int screenWidthUI;
	public static int screenHeightUI;
	public static float screenWidthUIScaled;
	public static float screenHeightUIScaled;
	public static float uiScale;

	public void Awake() {
		int memorySize = SystemInfo.systemMemorySize;
		memoryCapacity = memorySize;
		
		uiWidth = Screen.width;
		uiHeight = Screen.height;
		// E.g. 1136x640 (1.775): proper = 320*1024/1136 ≈ 288.5, modified = 320*1024/960 ≈ 341.3,
		// so the fix is ≈0.845 and the scale factor becomes 1.109*0.845 = 0.9375.
		if (uiWidth / uiHeight > 1.6f) {
			uiHeight = 640f;
			uiWidth = 960f;
			screenWidthUI = (int)uiWidth;
			screenHeightUI = (int)uiHeight;
			float proper = (Screen.height * 0.5f) * (1f / (Mathf.Max (Screen.width, Screen.height) / 1024f));
			float modified = (uiHeight * 0.5f) * (1f / (Mathf.Max (uiWidth, uiHeight) / 1024f));
			if (modified < proper) {
				aspectFixIphone5 = modified / proper;
			} else {
				aspectFixIphone5 = proper / modified;
			}
		}

		
		screenScaleFactor = Mathf.Max(Screen.width, Screen.height) / 1024f;
		screenScaleFactor *= aspectFixIphone5;
		screenInverseScaleFactor = 1f / screenScaleFactor;

		uiOrthographicSize = (uiHeight * 0.5f) * (1f / (Mathf.Max (uiWidth, uiHeight) / 1024f));
		screenWidthUI = (int)uiWidth;
		screenHeightUI = (int)uiHeight;
		
		// Camera.main must exist when the screen is over 1024 wide or 768 high; an aspect above
		// 1.65 picks 960/640 instead of 1024/768.
		if (Screen.width > 1024) {
			if (Camera.main.aspect > 1.65f) {
				screenWidthUI = 960;
			} else {
				screenWidthUI = 1024;
			}
		}
		if (Screen.height > 768) {
			if (Camera.main.aspect > 1.65f) {
				screenHeightUI = 640;
			} else {
				screenHeightUI = 768;
			}
		}
		
		uiScale = 1f;
		screenWidthUIScaled = (float)Screen.width * screenInverseScaleFactor;
		screenHeightUIScaled = (float)Screen.height * screenInverseScaleFactor;
	}

	/// <summary>
	/// World distance between screen pixels (0,0) and (1,0); e.g. orthographic size 384 on a
	/// 768-pixel-high screen gives 1.0.
	/// </summary>
	public static void calculateWorldPixelsAfterCameraOrthoSizeIsSetup(Camera _camera) {
		Vector3 testA = new Vector3(0f,0f,0f);
		Vector3 testB = new Vector3(1f,0f,0f);
		Camera cameraPx = _camera;
		Vector3 result0 = cameraPx.ScreenToWorldPoint(testA);
		Vector3 result1 = cameraPx.ScreenToWorldPoint(testB);
		screenPixelInWorldPixels = Vector3.Distance( result0, result1 );
	}
}
