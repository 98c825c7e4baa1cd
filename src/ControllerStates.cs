/// <summary>
/// Three controller states returned by IController.getState; CHARGE rather than IDLE is the default
/// 0.
/// </summary>
public enum ControllerStates {
    CHARGE,
    IDLE,
    UNKNOWN
}
