/*
 * Keeps the GameObject it is attached to alive across scene loads.
 */
using UnityEngine;

public class DoNotDestroyOnLoad : MonoBehaviour {
	#region MonoBehaviour
	void Awake() {
		DontDestroyOnLoad(gameObject);
	}
	#endregion MonoBehaviour
}
