/*
 * Sets up a battle twist played on a smaller stage with its own movement physics. When active,
 * setupStage sets the stage radius to 8, derives the stage scale and spotlight offset from it, and
 * then sizes the camera limit to the radius. setupRound applies friction, force and nitro values
 * together with the round's angular velocities, all written into the static BattleParams shared
 * across the game.
 */
using UnityEngine;

public class TagTwist : IBattleTwist {

	/// <summary>
	/// These hold the same numbers as FastTwist's fields but are kept separately, so changing one
	/// class does not affect the other.
	/// </summary>
	public static float ROUND1_TARGET_ANGULAR_VELOCITY = 6;
	public static float ROUND1_INITIAL_ANGULAR_VELOCITY = 10;
	public static float ROUND2_TARGET_ANGULAR_VELOCITY = 8;
	public static float ROUND2_INITIAL_ANGULAR_VELOCITY = 12;
	public static float ROUND3_TARGET_ANGULAR_VELOCITY = 8;
	public static float ROUND3_INITIAL_ANGULAR_VELOCITY = 12;
	public static float ROUND3_TARGET_ANGULAR_VELOCITY_WITH_HELMET = 10;
	public static float ROUND3_INITIAL_ANGULAR_VELOCITY_WITH_HELMET = 10;		

    public void setupStage(bool active)
    {
        if (active)
        {
            // The order matters: scale is computed from the new radius, and the spotlight offset
            // from the new scale. The offset shrinks as the scale grows.
            BattleParams.STAGE_RADIUS = 8;
            BattleParams.CURRENT_SCALE = (BattleParams.STAGE_RADIUS / BattleParams.ORIGINAL_RADIUS) * BattleParams.ORIGINAL_SCALE;
            BattleParams.SPOTLIGHT_TEXTURE_OFFSET = 0.07425f / BattleParams.CURRENT_SCALE;
        }       
        // This runs even when inactive, so the camera limit follows whatever STAGE_RADIUS is
        // current; after an active setup it is 16.
        BattleScene.m_cameraLogic.m_cameraMax = BattleParams.STAGE_RADIUS * 2;
        AudioManager.setVolume("music2", 1.0f);
    }
	
	/// <summary>
	/// These physics values are applied before the spin rates in every round of an active twist,
	/// whatever the round number.
	/// </summary>
	private void generalSetup() {
		BattleParams.TIMESCALE_ADJUSTMENT = 1.0f;
        BattleParams.FRICTION = 0.05f;
        BattleParams.MAX_FORCE_WITH_HELMET = 0.015f;
        BattleParams.BRAKING_FORCE = 0.02f;
        BattleParams.NITRO_RESTORE = 0.0075f;
        BattleParams.MAX_NITRO = 0.12f;
	}
	
	public void setupRound(bool active, int round) {
		// An inactive twist changes neither the physics values nor the spin rates.
		if (!active) { return; }
		
		generalSetup();
		
		if (round == 1) {			
			BattleParams.TARGET_ANGULAR_VELOCITY = ROUND1_TARGET_ANGULAR_VELOCITY;
			BattleParams.INITIAL_ANGULAR_VELOCITY = ROUND1_INITIAL_ANGULAR_VELOCITY;
			// Equilibrium time is six over the mean of initial and target velocity: (10 + 6) / 2 =
			// 8 gives 0.75, and the initial duration is 6 / 10 = 0.6.
			BattleParams.ANGULAR_VELOCITY_EQUILIBRIUM_TIME = 6 / ((BattleParams.INITIAL_ANGULAR_VELOCITY + BattleParams.TARGET_ANGULAR_VELOCITY) / 2);
			BattleParams.INITIAL_ANGULAR_VELOCITY_DURATION = 6 / BattleParams.INITIAL_ANGULAR_VELOCITY;			
		}
		else if (round == 2) {
			BattleParams.TARGET_ANGULAR_VELOCITY = ROUND2_TARGET_ANGULAR_VELOCITY;
			BattleParams.INITIAL_ANGULAR_VELOCITY = ROUND2_INITIAL_ANGULAR_VELOCITY;
			BattleParams.ANGULAR_VELOCITY_EQUILIBRIUM_TIME = 6 / ((BattleParams.INITIAL_ANGULAR_VELOCITY + BattleParams.TARGET_ANGULAR_VELOCITY) / 2);
			BattleParams.INITIAL_ANGULAR_VELOCITY_DURATION = 6 / BattleParams.INITIAL_ANGULAR_VELOCITY;				
		}
		else {
			// Every round number other than 1 and 2 lands here. Only this branch writes the helmet
			// values, so rounds 1 and 2 keep earlier ones; 10 and 10 give 0.6 for both helmet
			// times.
			BattleParams.TARGET_ANGULAR_VELOCITY = ROUND3_TARGET_ANGULAR_VELOCITY;
			BattleParams.INITIAL_ANGULAR_VELOCITY = ROUND3_INITIAL_ANGULAR_VELOCITY;
			BattleParams.ANGULAR_VELOCITY_EQUILIBRIUM_TIME = 6 / ((BattleParams.INITIAL_ANGULAR_VELOCITY + BattleParams.TARGET_ANGULAR_VELOCITY) / 2);
			BattleParams.INITIAL_ANGULAR_VELOCITY_DURATION = 6 / BattleParams.INITIAL_ANGULAR_VELOCITY;			
			
			BattleParams.TARGET_ANGULAR_VELOCITY_WITH_HELMET = ROUND3_TARGET_ANGULAR_VELOCITY_WITH_HELMET;
			BattleParams.INITIAL_ANGULAR_VELOCITY_WITH_HELMET = ROUND3_INITIAL_ANGULAR_VELOCITY_WITH_HELMET;
			BattleParams.ANGULAR_VELOCITY_EQUILIBRIUM_TIME_WITH_HELMET = 6 / ((BattleParams.INITIAL_ANGULAR_VELOCITY_WITH_HELMET + BattleParams.TARGET_ANGULAR_VELOCITY_WITH_HELMET) / 2);
			BattleParams.INITIAL_ANGULAR_VELOCITY_DURATION_WITH_HELMET = 6 / BattleParams.INITIAL_ANGULAR_VELOCITY_WITH_HELMET;			
		}
	}
}
