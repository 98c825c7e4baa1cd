/*
 * Keeps a spotlight's synced state as a client copy and a server copy, each built by the flagged
 * constructor with the current game time, zero position and velocity, and the light off.
 */
using UnityEngine;

public class SpotlightNetworkObject : INetworkObject
{
	public SpotlightNetworkState clientState;
	public SpotlightNetworkState serverState;
	
	public SpotlightNetworkObject()
	{
		clientState = new SpotlightNetworkState(true);
		serverState = new SpotlightNetworkState(true);
	}	
}

public struct SpotlightNetworkState
{
    public float timeStamp;
	public Vector3 position;
	public Vector3 velocity;
	public SpotlightState spotlightState;
    
    public SpotlightNetworkState(bool _void)
    {
        timeStamp = BattleScene.m_gameTime;
        position = Vector3.zero;
        velocity = Vector3.zero;
		spotlightState = SpotlightState.Off;
    }
}
