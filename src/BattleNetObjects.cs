/*
 * Keeps a character's synced physics state as a client copy and a server copy, and derives its
 * handling from whether a helmet is worn. angularVelocity, brakingForce and acceleration each
 * choose one of two BattleParams sets based on hasHelmet. Nitro works as a charge: restoreNitro
 * tops it up on each call, and getNitroPoweredForce spends it once and clears nitroAvailable, so
 * later calls return 0 until the flag is set again.
 */
using UnityEngine;

public class CharacterNetworkObject : INetworkObject
{
	public CharacterNetworkState clientState;
	public CharacterNetworkState serverState;
	
	public CharacterNetworkObject()
	{
		clientState = new CharacterNetworkState(true);
		serverState = new CharacterNetworkState(true);
	}	
}

public struct CharacterNetworkState
{
	public float timeStamp;
	public Vector3 position;
	public Vector3 rotation;
	public Vector3 velocity;
	public float m_nitro;
	public bool nitroAvailable;
	public bool hasHelmet;
	
	/// <summary>
	/// The argument is never read. This constructor stamps the current game time and sets
	/// nitroAvailable to true, which default(CharacterNetworkState) would not do.
	/// </summary>
	public CharacterNetworkState(bool _void)
    {
        timeStamp = BattleScene.m_gameTime;
        position = Vector3.zero;
        rotation = Vector3.zero;
        velocity = Vector3.zero;		
		m_nitro = 0.0f;
		hasHelmet = false;
		nitroAvailable = true;
    }
	
	public void setHelmet(bool helmet) {
		hasHelmet = helmet;
	}
	
	/// <summary>
	/// Returns vel until t passes delay, then blends linearly to target over equilTime, then holds
	/// target. When equilTime is 0 the middle branch is never taken, so nothing divides by zero.
	/// </summary>
	public float angularVelocity(float t) {
		float angVel;
		float vel;
		float equilTime;
		float target;
		float delay;
		if (hasHelmet) {
			vel = BattleParams.INITIAL_ANGULAR_VELOCITY_WITH_HELMET;
			equilTime = BattleParams.ANGULAR_VELOCITY_EQUILIBRIUM_TIME_WITH_HELMET;
			target	= BattleParams.TARGET_ANGULAR_VELOCITY_WITH_HELMET;
			delay	= BattleParams.INITIAL_ANGULAR_VELOCITY_DURATION_WITH_HELMET;
		} else {
			vel = BattleParams.INITIAL_ANGULAR_VELOCITY;
			equilTime = BattleParams.ANGULAR_VELOCITY_EQUILIBRIUM_TIME;
			target	= BattleParams.TARGET_ANGULAR_VELOCITY;
			delay	= BattleParams.INITIAL_ANGULAR_VELOCITY_DURATION;
		}

		
		// ANGULAR DRAG
		if (t > delay+equilTime)
		{
			angVel = target;
		} else if (t > delay)
		{
			// t becomes the fraction of the blend still left. Example: delay 1, equilTime 4, vel
			// 10, target 2 and t 3 give t = 0.5 and a result of 2 + 8 * 0.5 = 6.
			t = 1.0f - ((t-delay)/equilTime);
			angVel = target;
			angVel += (vel-target)*t;
		} else {
			angVel = vel;
		}
		return angVel;
	}
	
	public float brakingForce() {
		float force;
		if (hasHelmet) {
			force = BattleParams.BRAKING_FORCE_WITH_HELMET;
		} else {
			force = BattleParams.BRAKING_FORCE;
		}
		return force;
	}
	
	public float acceleration() {
		float acc;
		if (hasHelmet) {
			acc = BattleParams.MAX_FORCE_WITH_HELMET;
		} else {
			acc = BattleParams.MAX_FORCE;
		}
		return acc;
	}
	
	public bool restoreNitro() {
		bool bReturn = false;
		m_nitro += BattleParams.NITRO_RESTORE * BattleParams.TIMESCALE;
		m_nitro  = Mathf.Min(BattleParams.MAX_NITRO,m_nitro);
		if (m_nitro >= BattleParams.MAX_NITRO) {
			bReturn = true;
		}
		
		return bReturn;
	}
	
	public float getNitroPoweredForce() {
		
		if (!nitroAvailable) {
			return 0;
		}
		
        // Returns the stored charge with negatives treated as 0, then lowers the charge by a full
        // MAX_NITRO, floored at -MAX_NITRO. Example: with MAX_NITRO 100 and 40 stored, this
        // returns 40 and leaves -60, which restoreNitro must climb back from.
        float dForce = m_nitro;
        if (dForce < 0)
        {
            dForce = 0;
        }

        m_nitro -= BattleParams.MAX_NITRO;
        m_nitro = Mathf.Max(-BattleParams.MAX_NITRO, m_nitro);
		
		nitroAvailable = false;
		
        return dForce;
		
	}
}
