/// <summary>
/// Four collision responses stored in FCollisionData.collisionResponse; full is 0 and so the
/// default.
/// </summary>
public enum CollisionResponse {
	full,
	sensor,
	disabled,
	immovable
}
