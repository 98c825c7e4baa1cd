/*
 * Wraps a one-button Android alert and raises dialogClosingEvent when the alert is answered or
 * cancelled. show attaches handlers to the static EtceteraAndroidManager events, and close
 * detaches them.
 */
using UnityEngine;

public class ModalDialog
{
	private const string BUTTON_DEFAULT = "OK";

	private string positiveButton = null;

	public event System.Action dialogClosingEvent = null;

	//constructors
	public ModalDialog( string _positiveButton = ModalDialog.BUTTON_DEFAULT )
	{
		positiveButton = _positiveButton;
	}

	public void show( string _title, string _message )
	{
		// Removing before adding keeps one subscription per handler, even if show is called again
		// before the dialog closes.
		EtceteraAndroidManager.alertCancelledEvent -= HandlealertCancelledEvent;
		EtceteraAndroidManager.alertCancelledEvent += HandlealertCancelledEvent;
		EtceteraAndroidManager.alertButtonClickedEvent -= HandlealertButtonClickedEvent;
		EtceteraAndroidManager.alertButtonClickedEvent += HandlealertButtonClickedEvent;
		EtceteraAndroid.showAlert( _title, _message, positiveButton );
	}

	private void close()
	{
		EtceteraAndroidManager.alertCancelledEvent -= HandlealertCancelledEvent;
		EtceteraAndroidManager.alertButtonClickedEvent -= HandlealertButtonClickedEvent;

		if( dialogClosingEvent != null )
		{
			dialogClosingEvent();
		}
	}


	private void HandlealertButtonClickedEvent( string _buttonPressed )
	{
		close();
	}


	private void HandlealertCancelledEvent()
	{
		// Cancelling is treated like pressing the positive button, so both paths end in close.
		HandlealertButtonClickedEvent( positiveButton );
	}




}
