/*
 * Turns Unity's focus and pause callbacks into two static events: suspendingAppEvent when the app
 * leaves the foreground and resumingAppEvent when it returns. One instance must be in a scene for
 * either event to fire.
 */
using System;
using UnityEngine;

public class AppSuspension : MonoBehaviour {
	#region Public API
	public static event Action suspendingAppEvent;
	public static event Action resumingAppEvent;
	#endregion

	#region Unity API
	/// <summary>
	/// Starts true, so a focus-gained call at launch raises nothing, and the paired focus and pause
	/// callbacks of one transition raise a single event.
	/// </summary>
	private bool appIsActive = true;
	void OnApplicationFocus( bool _hasFocus ) {
		if( _hasFocus ) {
			backInApp();
		} else {
			leavingApp();
		}
	}
	void OnApplicationPause(bool _paused) {
		if( _paused ) {
			leavingApp();
		} else {
			backInApp();
		}
	}
	#endregion

	#region internals
	private void leavingApp() {
		if( !appIsActive ) {
			return;
		}
		appIsActive = false;
		if( suspendingAppEvent != null ) {
			suspendingAppEvent();
		}
	}
	private void backInApp() {
		if( appIsActive ) {
			return;
		}
		appIsActive = true;
		if( resumingAppEvent != null ) {
			resumingAppEvent();
		}
	}
	#endregion
}
