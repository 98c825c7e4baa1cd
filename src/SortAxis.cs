/*
 * Three axes x, y and z numbered 0 to 2.
 */
using UnityEngine;

public enum SortAxis {
	x,
	y,
	z
}
