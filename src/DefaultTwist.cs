/// <summary>
/// Round speed table; the active flag is ignored, so it always applies.
/// </summary>
public class DefaultTwist : IBattleTwist
{
    // Default values
    public static float ROUND1_TARGET_ANGULAR_VELOCITY = 6f;
    public static float ROUND1_INITIAL_ANGULAR_VELOCITY = 10f;
    public static float ROUND2_TARGET_ANGULAR_VELOCITY = 8f;
    public static float ROUND2_INITIAL_ANGULAR_VELOCITY = 12f;
    public static float ROUND3_TARGET_ANGULAR_VELOCITY = 8f;
    public static float ROUND3_INITIAL_ANGULAR_VELOCITY = 12f;

    public static float ROUND3_TARGET_ANGULAR_VELOCITY_WITH_HELMET = 10f;
    public static float ROUND3_INITIAL_ANGULAR_VELOCITY_WITH_HELMET = 10f;

    private void generalSetup()
    {
        BattleParams.TIMESCALE_ADJUSTMENT = 0.7f;
    }

    public void setupStage(bool active)
    {
        BattleScene.defaultStageScaling();
        BattleScene.m_mainSpotlight.updatePath();
    }
    public void setupRound(bool active, int round)
    {
        generalSetup();
        if (round == 1)
        {
            BattleParams.TARGET_ANGULAR_VELOCITY = ROUND1_TARGET_ANGULAR_VELOCITY;
            BattleParams.INITIAL_ANGULAR_VELOCITY = ROUND1_INITIAL_ANGULAR_VELOCITY;
            // Six divided by the mean of initial and target speed; round 1: 6 / ((10 + 6) / 2) =
            // 0.75.
            BattleParams.ANGULAR_VELOCITY_EQUILIBRIUM_TIME = 6f / ((BattleParams.INITIAL_ANGULAR_VELOCITY + BattleParams.TARGET_ANGULAR_VELOCITY) / 2);
            // Round 1: 6 / 10 = 0.6.
            BattleParams.INITIAL_ANGULAR_VELOCITY_DURATION = 6f / BattleParams.INITIAL_ANGULAR_VELOCITY;
        }
        else if (round == 2)
        {
            BattleParams.TARGET_ANGULAR_VELOCITY = ROUND2_TARGET_ANGULAR_VELOCITY;
            BattleParams.INITIAL_ANGULAR_VELOCITY = ROUND2_INITIAL_ANGULAR_VELOCITY;
            BattleParams.ANGULAR_VELOCITY_EQUILIBRIUM_TIME = 6f / ((BattleParams.INITIAL_ANGULAR_VELOCITY + BattleParams.TARGET_ANGULAR_VELOCITY) / 2);
            BattleParams.INITIAL_ANGULAR_VELOCITY_DURATION = 6f / BattleParams.INITIAL_ANGULAR_VELOCITY;
        }
        else
        {
            BattleParams.TARGET_ANGULAR_VELOCITY = ROUND3_TARGET_ANGULAR_VELOCITY;
            BattleParams.INITIAL_ANGULAR_VELOCITY = ROUND3_INITIAL_ANGULAR_VELOCITY;
            BattleParams.ANGULAR_VELOCITY_EQUILIBRIUM_TIME = 6f / ((BattleParams.INITIAL_ANGULAR_VELOCITY + BattleParams.TARGET_ANGULAR_VELOCITY) / 2);
            BattleParams.INITIAL_ANGULAR_VELOCITY_DURATION = 6f / BattleParams.INITIAL_ANGULAR_VELOCITY;
            // The helmet values are set only in round 3 and later; earlier rounds keep whatever
            // was set before. Round 3: 6 / 10 = 0.6 for both.
            BattleParams.TARGET_ANGULAR_VELOCITY_WITH_HELMET = ROUND3_TARGET_ANGULAR_VELOCITY_WITH_HELMET;
            BattleParams.INITIAL_ANGULAR_VELOCITY_WITH_HELMET = ROUND3_INITIAL_ANGULAR_VELOCITY_WITH_HELMET;
            BattleParams.ANGULAR_VELOCITY_EQUILIBRIUM_TIME_WITH_HELMET = 6f / ((BattleParams.INITIAL_ANGULAR_VELOCITY_WITH_HELMET + BattleParams.TARGET_ANGULAR_VELOCITY_WITH_HELMET) / 2);
            BattleParams.INITIAL_ANGULAR_VELOCITY_DURATION_WITH_HELMET = 6f / BattleParams.INITIAL_ANGULAR_VELOCITY_WITH_HELMET;
        }
    }
}
