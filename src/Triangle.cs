/*
 * Three integer vertex indices forming one triangle.
 */
using UnityEngine;

public struct Triangle {
    public int v1;
    public int v2;
    public int v3;
}
