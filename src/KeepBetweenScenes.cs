/*
 * Marks its object to survive scene loads as soon as it wakes.
 */
using UnityEngine;

public class KeepBetweenScenes : MonoBehaviour {

	public void Awake() {
        DontDestroyOnLoad(this);
    }
}
