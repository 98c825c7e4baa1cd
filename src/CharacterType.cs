/// <summary>
/// Two character kinds with TENOR as 0, returned by ICharacter.getCharacterType.
/// </summary>
public enum CharacterType {
    TENOR,
    FATLADY
}
