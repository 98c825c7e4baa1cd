/*
 * Loads the next scene in build order once at startup. It waits 0.2 seconds, or, below 200 MB of
 * system memory, it waits until the player dismisses an Android warning alert.
 */
using UnityEngine;
using System.Collections;

public class LoadNextSceneOnStart : MonoBehaviour {
	private const int CRITICAL_MEMORY_LIMIT = 200;
	void Start() {
		int memorySize = SystemInfo.systemMemorySize;
		if( memorySize < CRITICAL_MEMORY_LIMIT ) {
			EtceteraAndroidManager.alertButtonClickedEvent += releaseWait;
			EtceteraAndroidManager.alertCancelledEvent += releaseWait;
			EtceteraAndroid.showAlert("Warning!", "Device memory very low; game might not start - " + memorySize.ToString(), "OK");
		} else {
			StartCoroutine( delayedLoad() );
		}
	}

	private void releaseWait(string _buttonName) {
		releaseWait();
	}
	/// <summary>
	/// Both alert events lead here; unsubscribing both first stops a second event from loading
	/// another scene, and StopAllCoroutines cancels any pending delayed load.
	/// </summary>
	private void releaseWait() {
		EtceteraAndroidManager.alertButtonClickedEvent -= releaseWait;
		EtceteraAndroidManager.alertCancelledEvent -= releaseWait;
		StopAllCoroutines();
		Application.LoadLevel( Application.loadedLevel + 1 );
	}

	private IEnumerator delayedLoad() {
		yield return new WaitForSeconds(0.2f);
		Application.LoadLevel( Application.loadedLevel + 1 );
	}
}
