/*
 * One timed message: its text, a float time and a flag for whether it was displayed.
 */
using UnityEngine;

public struct FMessage {
	public string message;
	public float messageTime;
	public bool displayed;
}
