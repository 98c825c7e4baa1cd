/// <summary>
/// Pairs an integer anchor id with a reference to an FSpriteEngine.
/// </summary>
public struct FEntityAnchorSprite {
	public int anchorId;

	public FSpriteEngine engine;
}
