/// <summary>
/// Seven one-time event keys numbered 0 to 6, from Briefing to GameEnd.
/// </summary>
public enum OneTimeEvents {
    Briefing,
    Menu,
    Lobby,
    Round_1,
    Round_2,
    Round_3,
    GameEnd
}
