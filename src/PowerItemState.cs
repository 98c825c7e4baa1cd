/// <summary>
/// Explicit values 1, 0 and -1, so an unset field reads as Neutral.
/// </summary>
public enum PowerItemState {
    Positive = 1,
    Neutral = 0,
    Negative = -1
}
