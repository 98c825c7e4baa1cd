/// <summary>
/// Ten tweenable properties named in FEntityTween and FSpriteTween; position is 0.
/// </summary>
public enum TweenProperty {
	position,
	additivePosition,
	scale,
	child_rot,
    rgb,
    alpha,
    child_scale,
    local_rot,
    child_and_local_rot,
    child_and_local_scale
}
