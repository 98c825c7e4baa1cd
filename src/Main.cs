/*
 * Sets up the game from its scene object. Awake reads the saved full-game flag, locks the screen
 * to landscape-left, derives the ad and power-up flags, attaches PmDeviceInfo and builds the game
 * and audio objects. Start initializes audio before the game, and each frame updates
 * FTouchManager, EventManager and then the game.
 */
using UnityEngine;
using System;

public class Main : MonoBehaviour {
	public static bool IS_FULL_GAME = false;
	public static bool SHOW_ADS { get; private set; }
	public static bool POWERUPS_UNLOCKED { get; private set; }
	public static string APP_ID { get; private set; }
	public static string CHARTBOOST_ID { get; private set; }
	public static string CHARTBOOST_SIGNATURE { get; private set; }
	#region Expose via inspector
	#endregion

	#region Internals
	BashGame m_game;
	AudioManager m_audioManager;

	public static void saveGameTypeSetting() {
		int isFull = IS_FULL_GAME ? 1 : 0;
		PlayerPrefs.SetInt("IsFullGame",isFull);
	}
	public static void loadGameTypeSetting() {
		// A missing key reads as 0, so a first launch counts as the free game.
		bool isFull = PlayerPrefs.GetInt("IsFullGame") > 0 ? true : false;
		IS_FULL_GAME = isFull;
	}

	/// <summary>
	/// Calls are compiled out unless USE_ADS is defined where they are made.
	/// </summary>
	[System.Diagnostics.Conditional("USE_ADS")]
	public static void removeAds() {
		SHOW_ADS = false;
		PmSaveInterface.saveValue("adRemovalPurchased",true);
	}

	/// <summary>
	/// Parses from the first digit onward, e.g. "iPhone OS 6.1" gives Version 6.1; with no digit
	/// IndexOfAny returns -1 and Substring throws.
	/// </summary>
	public static Version getiOSVersion() {
		string operatingSystem = SystemInfo.operatingSystem;
		char[] numbers = "0123456789".ToCharArray();
		int indexOfFirstMatch = operatingSystem.IndexOfAny(numbers);
		string newVersionStr = operatingSystem.Substring(indexOfFirstMatch);
		Version iosVersion = new Version(newVersionStr);
		return iosVersion;
	}
	public static void unlockPowerups() {
		POWERUPS_UNLOCKED = true;
		PmSaveInterface.saveValue("powerupsPurchased",true);
	}
	#endregion internals
	
	#region MonoBehaviour
	void Awake () {
		loadGameTypeSetting();
		ExtraStatistics.init();
		Screen.orientation = ScreenOrientation.LandscapeLeft;
		Screen.autorotateToLandscapeLeft = false;
		Screen.autorotateToLandscapeRight = false;
		Screen.autorotateToPortrait = false;
		Screen.autorotateToPortraitUpsideDown = false;
		Screen.orientation = ScreenOrientation.LandscapeLeft;

		if( IS_FULL_GAME ) {
			SHOW_ADS = false;
			POWERUPS_UNLOCKED = true;
		} else {
			SHOW_ADS = true;
			POWERUPS_UNLOCKED = false;
		}

		// Unity runs PmDeviceInfo.Awake during AddComponent on an active object, so its screen
		// statics are set before BashGame and AudioManager are constructed.
		gameObject.AddComponent<PmDeviceInfo>();
		m_game = new BashGame(this);
		m_audioManager = new AudioManager(this);
		Application.targetFrameRate = 60;
	}
	
	void Start () {
		useGUILayout = false;
		m_audioManager.initialize();
		m_game.initialize();
		Screen.orientation = ScreenOrientation.LandscapeLeft;
	}

	void Update () {
		FTouchManager.update();
		EventManager.update();
		m_game.update();
	}

	void FixedUpdate () {
		m_game.fixedUpdate();
	}

	void OnApplicationPause(bool pause){
		if (pause)
			EventManager.dispatchEvent(TLEventType.Application, "application pause");
		else
			EventManager.dispatchEvent(TLEventType.Application, "application resume");
	}
	#endregion MonoBehaviour
}
