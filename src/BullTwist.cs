/// <summary>
/// Turns bull tenors on or off each round to match the twist flag.
/// </summary>
public class BullTwist : IBattleTwist
{
    #region Methods

    public void setupStage(bool _isActive)
    {
    }

    public void setupRound(bool _isActive, int _currentRound)
    {
        if (_isActive)
        {
            CharacterLogic.enableBullTenors();
        }
        else
        {
            CharacterLogic.disableBullTenors();
        }
    }
    #endregion
}
