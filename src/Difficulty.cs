/// <summary>
/// Three difficulty levels numbered 0 to 2, so EASY is the default value.
/// </summary>
public enum Difficulty {
    EASY,
    NORMAL,
    HARD
}
