/*
 * Holds seven integer fields for one glyph: a source rectangle (x, y, width, height), an offset
 * pair and the horizontal advance.
 */
using UnityEngine;

public struct FCharacter {
	public int x;
	public int y;
	public int width;
	public int height;
	public int offsetX;
	public int offsetY;
	public int xAdvance;
}
