/*
 * Empty MonoBehaviour with no members, so attaching it does nothing.
 */
using UnityEngine;

public class StoreAmazon : MonoBehaviour {
	#region MonoBehaviour
	#endregion
}
