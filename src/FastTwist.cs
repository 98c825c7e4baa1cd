/*
 * Sets up a battle twist that changes the arena's look and each round's spin rates, but no
 * movement physics other than the time scale. setupStage picks the auditorium texture and sets the
 * music2 volume. setupRound resets the time scale, writes the round's target and initial angular
 * velocities into the static BattleParams, and derives two timing values from them. All of this is
 * shared global state, so whichever setup call runs last decides the values.
 */
using UnityEngine;

public class FastTwist : IBattleTwist {
	
	/// <summary>
	/// These are public static fields rather than constants, so they can be changed at run time,
	/// and setupRound reads them afresh on every call.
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
        // On low-end settings the texture swap is skipped entirely, but the volume below is still
        // set.
        if (!BattleParams.LOW_END)
        {
            // Phantom mode and the Penguin mutator share one pair of textures; active picks the
            // full auditorium and inactive the empty one.
            if (BattleScene.isPhantomMode() || MutatorManager.currentMutator == GameModeMutator.Penguin)
            {
                BattleScene.m_gameEE.m_entities[BattleScene.m_rays.entityId].visualData.gameObject.renderer.material.mainTexture = active ? BattleScene.m_auditorium_full_phantom : BattleScene.m_auditorium_empty_phantom;
            }
            else
            {
                BattleScene.m_gameEE.m_entities[BattleScene.m_rays.entityId].visualData.gameObject.renderer.material.mainTexture = active ? BattleScene.m_auditorium_full : BattleScene.m_auditorium_empty;
            }
        }       
        AudioManager.setVolume("music2", 1.0f);
    }
	
	private void generalSetup() {
		BattleParams.TIMESCALE_ADJUSTMENT = 1.0f;
	}
	
	public void setupRound(bool active, int round) {
		// An inactive twist leaves every BattleParams value untouched, including the time scale.
		if (!active) { return; }
		
		generalSetup();
        if (round == 1)
        {
			BattleParams.TARGET_ANGULAR_VELOCITY = ROUND1_TARGET_ANGULAR_VELOCITY;
			BattleParams.INITIAL_ANGULAR_VELOCITY = ROUND1_INITIAL_ANGULAR_VELOCITY;
			// This is six divided by the mean of initial and target velocity: for round 1, (10 +
			// 6) / 2 = 8, so 6 / 8 = 0.75, and the duration below is 6 / 10 = 0.6. A zero velocity
			// would give float infinity, not an exception.
			BattleParams.ANGULAR_VELOCITY_EQUILIBRIUM_TIME = 6 / ((BattleParams.INITIAL_ANGULAR_VELOCITY + BattleParams.TARGET_ANGULAR_VELOCITY) / 2);
			BattleParams.INITIAL_ANGULAR_VELOCITY_DURATION = 6 / BattleParams.INITIAL_ANGULAR_VELOCITY;	
        }
        else if (round == 2)
        {
			BattleParams.TARGET_ANGULAR_VELOCITY = ROUND2_TARGET_ANGULAR_VELOCITY;
			BattleParams.INITIAL_ANGULAR_VELOCITY = ROUND2_INITIAL_ANGULAR_VELOCITY;
			BattleParams.ANGULAR_VELOCITY_EQUILIBRIUM_TIME = 6 / ((BattleParams.INITIAL_ANGULAR_VELOCITY + BattleParams.TARGET_ANGULAR_VELOCITY) / 2);
			BattleParams.INITIAL_ANGULAR_VELOCITY_DURATION = 6 / BattleParams.INITIAL_ANGULAR_VELOCITY;	        	
        }
		else {
			BattleParams.TARGET_ANGULAR_VELOCITY = ROUND3_TARGET_ANGULAR_VELOCITY;
			BattleParams.INITIAL_ANGULAR_VELOCITY = ROUND3_INITIAL_ANGULAR_VELOCITY;
			BattleParams.ANGULAR_VELOCITY_EQUILIBRIUM_TIME = 6 / ((BattleParams.INITIAL_ANGULAR_VELOCITY + BattleParams.TARGET_ANGULAR_VELOCITY) / 2);
			BattleParams.INITIAL_ANGULAR_VELOCITY_DURATION = 6 / BattleParams.INITIAL_ANGULAR_VELOCITY;						
			
			// The helmet values are written only in this branch, so rounds 1 and 2 keep whatever
			// an earlier call left. With 10 and 10, both helmet times come to 0.6.
			BattleParams.TARGET_ANGULAR_VELOCITY_WITH_HELMET = ROUND3_TARGET_ANGULAR_VELOCITY_WITH_HELMET;
			BattleParams.INITIAL_ANGULAR_VELOCITY_WITH_HELMET = ROUND3_INITIAL_ANGULAR_VELOCITY_WITH_HELMET;
			BattleParams.ANGULAR_VELOCITY_EQUILIBRIUM_TIME_WITH_HELMET = 6 / ((BattleParams.INITIAL_ANGULAR_VELOCITY_WITH_HELMET + BattleParams.TARGET_ANGULAR_VELOCITY_WITH_HELMET) / 2);
			BattleParams.INITIAL_ANGULAR_VELOCITY_DURATION_WITH_HELMET = 6 / BattleParams.INITIAL_ANGULAR_VELOCITY_WITH_HELMET;						
		}
    }
}
