// Stand-in for Prime31's Etcetera plug-in for Android (EtceteraAndroid, EtceteraAndroidManager): the
// native alert, text prompt and progress dialogs. Nothing is drawn: a dialog is printed to standard
// output (title, message, buttons) and stays open until the player answers it with answer, type or
// cancel, which send the manager's events as the Java side would.
using System;

public static class EtceteraAndroid {
	/// <summary>
	/// The dialog on screen. A progress dialog has no buttons and cannot be answered.
	/// </summary>
	public class Dialog {
		public string title;
		public string message;
		public string[] buttons;
		public bool isPrompt;
		public string text;
	}

	public static Dialog currentDialog { get; private set; }

	#region Plug-in API
	public static void showAlert( string _title, string _message, string _positiveButton ) {
		open( new Dialog { title = _title, message = _message, buttons = new string[] { _positiveButton } }, "alert" );
	}

	public static void showAlert( string _title, string _message, string _positiveButton, string _negativeButton ) {
		open( new Dialog { title = _title, message = _message, buttons = new string[] { _positiveButton, _negativeButton } }, "alert" );
	}

	public static void showAlertPrompt( string _title, string _message, string _promptHint, string _promptText, string _positiveButton, string _negativeButton ) {
		Dialog dialog = new Dialog { title = _title, message = _message, buttons = new string[] { _positiveButton, _negativeButton }, isPrompt = true, text = _promptText };
		open( dialog, "prompt", "text field: \"" + _promptText + "\" (hint: \"" + _promptHint + "\")" );
	}

	public static void showProgressDialog( string _title, string _message ) {
		open( new Dialog { title = _title, message = _message, buttons = new string[0] }, "progress" );
	}

	public static void hideProgressDialog() {
		if( currentDialog != null && currentDialog.buttons.Length == 0 ) {
			currentDialog = null;
			Console.WriteLine( "[progress dialog closed]" );
		}
	}
	#endregion

	#region Answers from the player
	/// <summary>
	/// Presses the button with that label. On a prompt the first button sends the field's text and
	/// the second one cancels. False when no open dialog has such a button.
	/// </summary>
	public static bool answer( string _buttonLabel ) {
		Dialog dialog = currentDialog;
		if( dialog == null || Array.IndexOf( dialog.buttons, _buttonLabel ) < 0 ) return false;
		currentDialog = null;
		if( !dialog.isPrompt ) {
			EtceteraAndroidManager.alertButtonClicked( _buttonLabel );
		} else if( _buttonLabel == dialog.buttons[0] ) {
			EtceteraAndroidManager.promptFinishedWithText( dialog.text );
		} else {
			EtceteraAndroidManager.promptCancelled();
		}
		return true;
	}

	/// <summary>
	/// Enters the text into the open prompt and confirms it. False when no prompt is open.
	/// </summary>
	public static bool type( string _text ) {
		Dialog dialog = currentDialog;
		if( dialog == null || !dialog.isPrompt ) return false;
		dialog.text = _text;
		return answer( dialog.buttons[0] );
	}

	/// <summary>
	/// Dismisses the open alert or prompt as the back key does. False when none is open.
	/// </summary>
	public static bool cancel() {
		Dialog dialog = currentDialog;
		if( dialog == null || dialog.buttons.Length == 0 ) return false;
		currentDialog = null;
		if( dialog.isPrompt ) {
			EtceteraAndroidManager.promptCancelled();
		} else {
			EtceteraAndroidManager.alertCancelled();
		}
		return true;
	}
	#endregion

	private static void open( Dialog _dialog, string _kind, string _field = null ) {
		currentDialog = _dialog;
		Console.WriteLine( "[" + _kind + " dialog] " + _dialog.title );
		Console.WriteLine( _dialog.message );
		if( _field != null ) {
			Console.WriteLine( _field );
		}
		if( _dialog.buttons.Length > 0 ) {
			Console.WriteLine( "buttons: [" + string.Join( "] [", _dialog.buttons ) + "]" );
		}
	}
}

public static class EtceteraAndroidManager {
	public static event Action<string> alertButtonClickedEvent;
	public static event Action alertCancelledEvent;
	public static event Action<string> promptFinishedWithTextEvent;
	public static event Action promptCancelledEvent;

	internal static void alertButtonClicked( string _positiveButton ) {
		if( alertButtonClickedEvent != null ) alertButtonClickedEvent( _positiveButton );
	}

	internal static void alertCancelled() {
		if( alertCancelledEvent != null ) alertCancelledEvent();
	}

	internal static void promptFinishedWithText( string _text ) {
		if( promptFinishedWithTextEvent != null ) promptFinishedWithTextEvent( _text );
	}

	internal static void promptCancelled() {
		if( promptCancelledEvent != null ) promptCancelledEvent();
	}
}
