/*
 * Empty MonoBehaviour with no members, so attaching it adds no behavior.
 */
using UnityEngine;

public class BootUpAdvertisement : MonoBehaviour {
	#region Exposed inspector
	#endregion

	#region Unity API
	#endregion
}
