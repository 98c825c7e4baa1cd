/*
 * Category loggers, each compiled in only when its own DEBUG_ symbol is defined. A kept call
 * writes a prefixed line to the Unity console and appends the bare message to one static buffer
 * that printCompoundLog dumps.
 */
using UnityEngine;

public class ValvorioDebug : MonoBehaviour {
	private static string allMessages = string.Empty;

	#region Unity API
	#endregion

	#region Print methods
	[System.Diagnostics.Conditional("DEBUG_IAP")]
	public static void IAP(string _message) {
		Debug.Log( "IAP: " + _message );
		allMessages += _message +"\n";
	}
	
	[System.Diagnostics.Conditional("DEBUG_ADS")]
	public static void Ads(string _message) {
		Debug.Log( "ADS: " + _message );
		allMessages += _message +"\n";
	}
	
	[System.Diagnostics.Conditional("DEBUG_MISCELLANEOUS")]
	public static void Misc(string _message) {
		Debug.Log( "MISCELLANEOUS: " + _message );
		allMessages += _message +"\n";
	}
	
	[System.Diagnostics.Conditional("DEBUG_PERFORMANCE")]
	public static void Performance(string _message) {
		Debug.Log( "PERFORMANCE: " + _message );
		allMessages += _message +"\n";
	}
	
	[System.Diagnostics.Conditional("DEBUG_AUDIO")]
	public static void Audio(string _message) {
		Debug.Log( "AUDIO: " + _message );
		allMessages += _message +"\n";
	}
	
	/// <summary>
	/// Shares DEBUG_MISCELLANEOUS with Misc, so the dump exists only in builds with Misc logging,
	/// yet it includes messages from any other category whose symbol was defined.
	/// </summary>
	[System.Diagnostics.Conditional("DEBUG_MISCELLANEOUS")]
	public static void printCompoundLog() {
		if( allMessages != null ) {
			Debug.Log("Compound log:\n"+allMessages);
		}
	}
	#endregion Print methods
}
