/// <summary>
/// Three spotlight levels ordered Off (0), Dimmed (1), On (2).
/// </summary>
public enum SpotlightState {
    Off,
    Dimmed,
    On
}
