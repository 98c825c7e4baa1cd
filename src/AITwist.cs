/// <summary>
/// Twist that sets helmet mass from the player count, only when the twist is inactive.
/// </summary>
public class AITwist : IBattleTwist 
{
    private const float MASS_WITH_HELMET_3_PLAYERS = 3000f;
    private const float MASS_WITH_HELMET_2_PLAYERS = 2000f;

    public void setupStage(bool active)
    {
    }
    public void setupRound(bool active, int round)
    {
        if (active)
        {
            return;
        }
        // Counts other than 2 or 3 keep the previous MASS_WITH_HELMET.
        if (BattleScene.m_activePlayers.Count == 3)
        {
            BattleParams.MASS_WITH_HELMET = MASS_WITH_HELMET_3_PLAYERS;
        }
        else if (BattleScene.m_activePlayers.Count == 2)
        {
            BattleParams.MASS_WITH_HELMET = MASS_WITH_HELMET_2_PLAYERS;
        }
    }
}
