/**
 * Common Interface to use by Phantom Battlemode Twists.
 */
public interface IBattleTwist {
    /// <summary>
    /// setupStage and setupRound both take an active flag. setupRound also receives the round
    /// number.
    /// </summary>
    void setupStage(bool active);
    void setupRound(bool active, int round);
}
