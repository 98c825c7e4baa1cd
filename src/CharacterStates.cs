/// <summary>
/// Eight character states, read and written through ICharacter.getState and setState and passed to
/// stopSing.
/// </summary>
public enum CharacterStates {
    IDLE,
    PERFORM,
    STUNNED,
    FALLING,
    CHARGE,
    UNKNOWN,
    TOSSED,
    SINGINGINPHANTOM
}
