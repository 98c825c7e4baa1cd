/// <summary>
/// Three card states; Enabled is 0, so an unset CardState reads as Enabled.
/// </summary>
public enum CardState {
    Enabled,
    Locked,
    TrialEnabled
}
