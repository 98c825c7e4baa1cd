/// <summary>
/// LAST_TWIST_ENUM has value 4, which equals the number of twist values declared before it.
/// </summary>
public enum TwistType {
    DEFAULT,
    FAST,
    AI,
	BULL_ENABLED,
	LAST_TWIST_ENUM
}
