/// <summary>
/// A sprite tween: its id, the property it drives, and whether the sprite is removed after it ends.
/// </summary>
public struct FSpriteTween {
	public int tweenId;
	
	public TweenProperty property;
	
	public bool removeSpriteAfterTween;
}
