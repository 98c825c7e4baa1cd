/*
 * While enabled, the Android back button opens a Quit/Cancel alert. The handler removes itself on
 * each press, so only one dialog opens at a time. Quit exits, and any other result re-subscribes
 * through the stored action, which disabling clears, so a dialog open during disabling leaves the
 * button unarmed.
 */
using System;
using UnityEngine;

public static class QuitConfirmation {
	private static bool isQuittingEnabled;
	private static Action resetButtonListenerAction = null;
	#region public API
	public static void enableQuittingWithBackButton() {
		// Repeated enables return here, so the handler is never subscribed twice.
		if( isQuittingEnabled ) return;
		isQuittingEnabled = true;
		resetButtonListenerAction = () => {
			AndroidBackButton.pressedEvent += onBackButtonPress;
		};
		resetButtonListenerAction();
	}
	
	public static void disableQuittingWithBackButton() {
		isQuittingEnabled = false;
		resetButtonListenerAction = null;
		AndroidBackButton.pressedEvent -= onBackButtonPress;
	}
	
	#endregion
	
	#region internals
	private static void onBackButtonPress() {
		AndroidBackButton.pressedEvent -= onBackButtonPress;
		EtceteraAndroidManager.alertButtonClickedEvent += quitDialogHandling;
		EtceteraAndroidManager.alertCancelledEvent += quitDialogCancelHandling;
		EtceteraAndroid.showAlert("Quit the game", "Are you sure?", "Quit", "Cancel");
	}
	/// <summary>
	/// Routed as a "Cancel" click; the second round of removals there does nothing, since removing
	/// an absent handler has no effect.
	/// </summary>
	private static void quitDialogCancelHandling() {
		EtceteraAndroidManager.alertButtonClickedEvent -= quitDialogHandling;
		EtceteraAndroidManager.alertCancelledEvent -= quitDialogCancelHandling;
		quitDialogHandling("Cancel");
	}
	private static void quitDialogHandling(string _dialogButtonSelected) {
		EtceteraAndroidManager.alertButtonClickedEvent -= quitDialogHandling;
		EtceteraAndroidManager.alertCancelledEvent -= quitDialogCancelHandling;
		if( _dialogButtonSelected == "Quit" ) {
			Application.Quit();
		} else if( resetButtonListenerAction != null ) {
			resetButtonListenerAction();
		}
	}
	#endregion
}
