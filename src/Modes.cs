/// <summary>
/// Values are explicit and not contiguous (0, 1, 5, 11 to 14), so casting other ints gives unnamed
/// Modes values.
/// </summary>
public enum Modes {
    EMPTY = 0,
    Original = 1,
    Phantom = 5,
    FatLady = 11,
    RoyalRumble = 12,
    LastManStanding = 13,
    Powerups = 14
}
