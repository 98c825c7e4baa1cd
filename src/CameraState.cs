/// <summary>
/// Eleven camera states numbered 0 to 10; Pause (5) and PausedState (10) are separate values.
/// </summary>
public enum CameraState {
    Attract,
    Setup,
    Countdown,
    Ingame,
    RoundEnd,
    Pause,
    GameEnd,
    ZoomedIntoWinner,
    BlastZoomingIn,
    BlastZoomingOut,
    PausedState
}
