/*
 * Inactive static facade: isAudioEnabled returns false, and each other method is empty, with its
 * calls removed at compile time unless VALVORIO_USE_APPINGTON is defined.
 */
using UnityEngine;

public static class ValvorioAppington {
	private const string KEY_APPINGTON_ONETIME_CONVERSION_BASE = "OneTimeConversion";

	#region Getters
	public static bool isAudioEnabled() {
		return false;
	}
	#endregion

	#region API
	[System.Diagnostics.Conditional("VALVORIO_USE_APPINGTON")]
	public static void init() {
	}
	[System.Diagnostics.Conditional("VALVORIO_USE_APPINGTON")]
	public static void disableAudio() {
	}
	[System.Diagnostics.Conditional("VALVORIO_USE_APPINGTON")]
	public static void enableAudio() {
	}
	[System.Diagnostics.Conditional("VALVORIO_USE_APPINGTON")]
	public static void playAppingtonPlacementID(string _placementID) {
	}
	/// <summary>
	/// Because the attribute strips the whole call, argument expressions at call sites are not
	/// evaluated either.
	/// </summary>
	[System.Diagnostics.Conditional("VALVORIO_USE_APPINGTON")]
	public static void sendAppingtonOneTimeConversionForPlacementID(string _placementID) {
	}
	#endregion API
}
