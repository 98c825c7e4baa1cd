/// <summary>
/// Six button cluster kinds numbered 0 to 5, starting at BattleModePause.
/// </summary>
public enum PlayButtonClusterType {
    BattleModePause,
    BattleModeStart,
    BattleModeRound2,
    BattleModeRound3,
    BattleModeTag,
    BattleModeGameEnd
}
