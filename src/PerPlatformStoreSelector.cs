using UnityEngine;

public class PerPlatformStoreSelector : MonoBehaviour {
	#region MonoBehaviour
	void Awake() {
		// Added on every platform; StoreGooglePlay removes itself when not on an Android device.
		gameObject.AddComponent<StoreGooglePlay>();
	}
	#endregion
}
