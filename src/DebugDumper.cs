/*
 * An empty MonoBehaviour with only an empty public constructor.
 */
using UnityEngine;

public class DebugDumper : MonoBehaviour
{
    public DebugDumper()
    {
    }

}
