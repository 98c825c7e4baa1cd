/// <summary>
/// Lists nine AI behaviours numbered from ChaseSpotlight at 0 through Idle at 8.
/// </summary>
public enum AILogicState {
    ChaseSpotlight,
    ChaseLeader,
    ChaseRandom,
    RunWithSpotlight,
    IdleWithSpotlight,
    ChaseHighlighted,
    AvoidHighlighted,
    Run,
    Idle
}
