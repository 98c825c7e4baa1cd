/*
 * Resets the shared BattleParams tuning values for a new match and then rebuilds the battle scene.
 * resetMode first restores the base values, then applies overrides for the current mode, then
 * overrides for the current mutator, and finally changes the stage and resets the scene, so each
 * later step wins over the earlier ones.
 */
using UnityEngine;
using GameMode.FatLady;
using GameMode.DeathMatch;

public class BattleMode 
{
	public BattleMode ()
	{
	}

	/// <summary>
	/// These are the base values every mode starts from. MASS_FATLADY, the lady friction modifier
	/// and the phantom fade time are not set here, so they keep whatever value the last mode or
	/// mutator gave them.
	/// </summary>
	private static void defaultAllValues () {
		BattleParams.ROUND_START = 1;
		BattleParams.ROUND_START_NUMBER_WITH_DEBUG = 1;
		BattleParams.ROUND_LENGTH = 90;
		BattleParams.ROUND_LENGTH_WITH_DEBUG = 90;
		BattleParams.MASS = 1000f;
        BattleParams.MASS_WITH_HELMET = 4000f;
        BattleParams.MAX_FORCE_WITH_HELMET = 0.015f;
        BattleParams.MAX_FORCE = 0.015f;
		BattleParams.STUNNED_DURATION = 0.25f;
		BattleParams.FRICTION = 0.05f;
		BattleParams.DEAD_DURATION = 1f;
		BattleParams.BRAKING_FORCE_WITH_HELMET = 0.02f;
		BattleParams.BRAKING_FORCE = 0.02f;
		BattleParams.NITRO_RESTORE = 0.0075f;
		BattleParams.MAX_NITRO = 0.12f;
	}

	public void resetMode () {
        defaultAllValues();

        // Non-full builds cut Original, Phantom and FatLady rounds from 90 to 30 seconds. Royal
        // Rumble and Powerups get 60 and Last Man Standing gets 90, full game or not.
        switch (BattleScene.m_currentMode) {
            case Modes.Original:
                if( !Main.IS_FULL_GAME ){
                	BattleParams.ROUND_LENGTH = 30;
                	BattleParams.ROUND_LENGTH_WITH_DEBUG = 30;
                }
                break;
            case Modes.Phantom:
            	if( !Main.IS_FULL_GAME ){
                	BattleParams.ROUND_LENGTH = 30;
                	BattleParams.ROUND_LENGTH_WITH_DEBUG = 30;
                }
            	BattleParams.PHANTOM_SPOT_FADE_TIME = 10f;
                // The scene holds its own copy of the float, so later changes to
                // PHANTOM_SPOT_FADE_TIME will not reach it.
                BattleScene.m_phantomSpotFadeTime = BattleParams.PHANTOM_SPOT_FADE_TIME;
                BattleParams.FRICTION = 0.04f;
                BattleParams.DEAD_DURATION = 2f;
                break;
            case Modes.FatLady:
            	if( !Main.IS_FULL_GAME ){
            		BattleParams.ROUND_LENGTH = 30;
                	BattleParams.ROUND_LENGTH_WITH_DEBUG = 30;
                }
				BattleParams.MASS_FATLADY = 6900f;
                GameMode.FatLady.Params.LADY_FRICTION_MODIFIER = 2.7f;
                break;
            case Modes.RoyalRumble:
            	BattleParams.ROUND_LENGTH = 60;
        		BattleParams.ROUND_LENGTH_WITH_DEBUG = 60;
                break;
            case Modes.LastManStanding:
            	BattleParams.ROUND_LENGTH = 90;
        		BattleParams.ROUND_LENGTH_WITH_DEBUG = 90;
                break;
            case Modes.Powerups:
            	BattleParams.ROUND_LENGTH = 60;
        		BattleParams.ROUND_LENGTH_WITH_DEBUG = 60;
                break;

            default:
                break;
        }

        // This runs after the mode switch, so mutator values win. With Phantom and Penguin, for
        // example, friction goes to 0.04 and then to 0.
        switch (MutatorManager.currentMutator) {
            case GameModeMutator.Penguin:
                // There used to be little force input to have something close to the
                // control we wanted, but we don't do that anymore
                BattleParams.FRICTION = -0f;
                break;

            case GameModeMutator.SumoDash:
                BattleParams.MASS = 1000f;
                BattleParams.MASS_WITH_HELMET = 4000f;
                BattleParams.MAX_FORCE = 0.25f;
                BattleParams.MAX_FORCE_WITH_HELMET = 0.15f;
                BattleParams.MASS_FATLADY = 6900f;
                GameMode.FatLady.Params.LADY_FRICTION_MODIFIER = 0.35f;
                BattleParams.FRICTION = 0.35f;
                BattleParams.STUNNED_DURATION = 0.15f;
                break;
        }

		BattleScene.changeStage();
        BattleScene.resetScene(false);
    }

}
