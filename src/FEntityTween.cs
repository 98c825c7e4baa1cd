/// <summary>
/// Ties a tween id to the TweenProperty that tween changes on an entity.
/// </summary>
public struct FEntityTween {
	public int tweenId;
	
	public TweenProperty property;
}
