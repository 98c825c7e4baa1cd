/// <summary>
/// Four service states numbered 0 to 3, so Uninitialized is the default.
/// </summary>
public enum GameCircleStatus {
	Uninitialized,
    Initializing,
    Unavailable,
    Ready
}
