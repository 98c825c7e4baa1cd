/// <summary>
/// Seven controller kinds with NONE as 0, stored through ICharacter.setLastControllerType and read
/// back by getLastControllerType.
/// </summary>
public enum ControllerType {
    NONE,
    IDLE,
    JOINED,
    AI,
    GAME,
    AIGAME,
    VIRTUAL
}
