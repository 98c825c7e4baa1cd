/*
 * Empty marker component added to whichever character currently holds a CarriedTransferrable.
 */
using UnityEngine;

public class CarryTag : MonoBehaviour
{
}
