/// <summary>
/// Two collision categories, stored in FCollisionData.collisionType, with basic as the default.
/// </summary>
public enum ColType {
	basic,
	environment
}
