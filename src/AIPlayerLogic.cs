/*
 * Drives one computer-controlled character by choosing a behaviour from time to time and, on every
 * frame in between, deciding when to press or release its charge control. When game time passes
 * m_nextThink, update recomputes m_aiLevel from the players' point spread, rolls a
 * difficulty-scaled random value and passes it to fatLadyModeUpdate or defaultUpdate. Those pick a
 * target and call changeLogicState, which schedules the next think. On every active frame, update
 * refreshes m_targetPosition for the current logic state, computes the heading that faces it, and
 * presses or releases the controller as the spinning character's heading lines up. Scene
 * "highlight player" events and lockTarget move m_nextThink to force an earlier or later rethink.
 */
using UnityEngine;

/// <summary>
/// Whether this AI currently holds the controller's charge press, so update presses only from Idle
/// and releases only from Charge; deactivate resets it to Idle after releasing.
/// </summary>
internal enum AIState
{
    Idle,
	Charge
}

/// <summary>
/// The behaviour chosen at each think; in update it decides where m_targetPosition comes from.
/// Chase states follow a player, ChaseSpotlight follows the spotlight, the Idle states hold the
/// character's own position, and the Run states keep a random point picked at think time.
/// AvoidHighlighted steers away from the target instead of toward it.
/// </summary>
public enum AILogicState
{
	ChaseLeader,
	ChaseRandom,
	ChaseSpotlight,
	Idle,
	IdleWithSpotlight,
	Run,
	RunWithSpotlight,
	ChaseHighlighted,
	AvoidHighlighted
}

/// <summary>
/// Controls the list of player state update formulas for each player.
/// </summary>
public class AIPlayerLogic : BasicLogic, IListenerDispatcher
{
	/// <summary>
	/// While false, update does nothing at all, so no thinking, steering or pressing happens.
	/// </summary>
	public bool m_isActive;

	public ICharacter p_character;

	public IController p_controller;

	/// <summary>
	/// Largest angle difference, in degrees, at which a charge may start; the value -1 switches
	/// update to a branch that uses BattleParams.AI_ACCURACY, steers while charging and never
	/// releases on its own.
	/// </summary>
	public float m_aiAccuracy;

	public UnityEngine.Vector3 m_targetPosition;

	UnityEngine.Vector3 m_originPosition;

	/// <summary>
	/// Game time after which update runs a think; setting it slightly in the past forces a rethink
	/// on the next frame.
	/// </summary>
	public float m_nextThink;
	AIState m_lastState;

	/// <summary>
	/// Index into BattleScene.m_players, FatLadyLogic.LADY_FAKE_PLAYER_ID, or -1 for no player
	/// target.
	/// </summary>
	public int m_targetId = -1;
	/// <summary>
	/// Set by setAILevel to between 0.15 and 0.85, or to 1.0 in phantom mode; a higher level
	/// shortens chase and run durations and lengthens idle ones in changeLogicState.
	/// </summary>
	public float m_aiLevel = 0.5f;

	public float m_aiHigh = 20000f;
	public float m_aiLow = -20000f;

	public AILogicState m_logicState;

	/// <summary>
	/// Angle difference from the previous frame; -1 means there is no history yet, and the next
	/// frame seeds it with its own value.
	/// </summary>
	private float m_prevAngleDiff = -1;

	/// <summary>
	/// m_nextThink starts at zero, so the first update after game time passes zero runs a think.
	/// </summary>
	public AIPlayerLogic(IScene _scene, ICharacter _character, IController _controller) : base(_scene)
	{

		p_character = _character;

		p_controller = _controller;

		m_lastState = AIState.Idle;

		p_scene = _scene as BattleScene;

		m_logicState = AILogicState.Idle;

		m_aiAccuracy = BattleParams.AI_ACCURACY;

		// Registration lets handleEvent see "highlight player" scene events.
		EventManager.addEventListener(this, TLEventType.Scene);
	}
	
	public void activate()
	{
		if(m_isActive == false)
		{
			m_isActive = true;
		}
	}
	
	/// <summary>
	/// Releases the controller even when already inactive, and clears m_lastState so the next
	/// activation does not assume a press is still held.
	/// </summary>
	public void deactivate()
	{
		if(m_isActive == true)
		{
			m_isActive = false;
		}
		
		p_controller.aiRelease();
		
		m_lastState = AIState.Idle;
	}

	public void handleEvent(int index)
	{
		CEvent currentEvent = EventManager.m_events[index];
		
		if(currentEvent.m_message == "highlight player")
		{
			// Set one second back so the strict comparison in update triggers a rethink on the
			// very next frame after any highlight change.
			m_nextThink = BattleScene.m_gameTime - 1.0f;
		}
	}

	public void lockTarget(int _playerId)
	{
		if(_playerId == -1)
		{
			// The think fires on the first frame where game time has advanced past this value.
			m_nextThink = BattleScene.m_gameTime;//next time, ai redecides what to do
		}
		else
		{
			// Sets the state directly instead of through changeLogicState, so m_prevAngleDiff is
			// not reset and the 30 second hold replaces the usual random duration.
			m_targetId = _playerId;
			m_logicState = AILogicState.ChaseHighlighted;
			
			//for how long following exceed ai usual think time
			m_nextThink = BattleScene.m_gameTime + 30.0f;
		}
	}

	/// <summary>
	/// Places this character's points against the midpoint of the highest and lowest active players
	/// and maps the gap to a level. For example, with a highest of 30000 and a lowest of 10000 the
	/// midpoint is 20000, so 8000 points gives a gap of -12 and a level of 0.7. Characters that
	/// lead get low levels (longer chases) and trailing ones get high levels (longer idles).
	/// </summary>
	void setAILevel()
	{
		float highest = 0.0f;
		// Seeded high so the first active player's points replace it.
		float lowest = 268435456.0f;
		
		float value = p_character.getPoints();
		
		for(int i = 0; i < BattleScene.m_activePlayers.Count; i++)
		{
			int playerId = (int)BattleScene.m_activePlayers[i];
			
			int jValue = BattleScene.m_players[playerId].getPoints();
			
			if(jValue > highest)
			{
				highest = jValue;
			}
			
			
			if(jValue < lowest)
			{
				lowest = jValue;
				
			}
			
		}
		
		float kThreshold = 1000.0f;
		
		// Gap is measured in units of 1000 points from the midpoint between the highest and lowest
		// active players, e.g. 12000 points over the midpoint gives 12, so level 0.3.
		float gap = (value - (highest + lowest) * 0.5f)/ kThreshold;
		
		// Bands are open above the midpoint and inclusive below it, so a gap of exactly 5 falls
		// into 0.5 and exactly -5 also gives 0.5.
		if(gap > 15)
		{
			m_aiLevel = 0.15f;
		}
		else if(gap > 10)
		{
			m_aiLevel = 0.3f;
		} else if(gap > 5)
		{
			m_aiLevel = 0.4f;
		} else if(gap >= -5)
		{
			m_aiLevel = 0.5f;
		} else if(gap >= -10)
		{
			m_aiLevel = 0.6f;
		} else if(gap >= -15)
		{
			m_aiLevel = 0.7f;
		}
		else 
		{
			m_aiLevel = 0.85f;
		}
		
		if(BattleScene.isPhantomMode())
		{
			m_aiLevel = 1.0f;
		}
		
	}
	
	/// <summary>
	/// Rolls a duration for the new state and schedules the next think. For example, ChaseLeader at
	/// level 0.5 with a roll of 8 gives 4 seconds. AvoidHighlighted has no case, so its 0 is raised
	/// to the 2 second minimum.
	/// </summary>
	void changeLogicState(AILogicState _state)
	{
		m_logicState = _state;
		
		float duration = 0.0f;
		
		switch(_state)
		{
		case AILogicState.ChaseLeader: 
			duration = UnityEngine.Random.Range(6.0f, 12.0f) * (1.0f - m_aiLevel);
			break;
		case AILogicState.ChaseRandom:
			duration = UnityEngine.Random.Range(4.0f, 8.0f) * (1.0f - m_aiLevel);
			break;
		case AILogicState.ChaseSpotlight: 
			duration = UnityEngine.Random.Range(4.0f, 10.0f) * (1.0f - m_aiLevel);
			break;
		case AILogicState.Idle:
			duration = UnityEngine.Random.Range(2.0f, 4.0f) * m_aiLevel;
			break;
		case AILogicState.IdleWithSpotlight:
			duration = UnityEngine.Random.Range(3.0f, 6.0f) * m_aiLevel;
			break;
		case AILogicState.RunWithSpotlight:
			duration = UnityEngine.Random.Range(3.0f, 6.0f) * (1.0f - m_aiLevel);
			break;
		case AILogicState.Run:
			duration = UnityEngine.Random.Range(4.0f, 8.0f) * (1.0f - m_aiLevel);
			break;
		case AILogicState.ChaseHighlighted:
			duration = UnityEngine.Random.Range(6.0f, 12.0f) * (1.0f - m_aiLevel);
			break;
		}
		
		if(BattleScene.isPhantomMode())
		{
			//quick time
			duration = 0.23f;
		}
		else
		{
			// Floors short results, for example Idle at level 0.15 with a roll of 3 gives 0.45,
			// which becomes 2 seconds.
			duration = Mathf.Max(2.0f, duration);
		}
		
		//apply time scale
		m_nextThink = BattleScene.m_gameTime + ((duration / BattleParams.TIMESCALE_ADJUSTMENT) * BattleParams.TIMESCALE_ADJUSTMENT_2);

		// A new state usually means a new target, so the angle history is cleared to stop a stale
		// comparison from triggering a press.
		m_prevAngleDiff = -1;
	}
	
	/// <summary>
	/// The first pass only proves that a shown opponent exists, so the random rejection loop below
	/// is guaranteed to end; with no candidate the target becomes -1.
	/// </summary>
	void pickNewTarget()
	{
		bool hasCandidate = false;
		for(int i = 0; i < BattleParams.MAX_PLAYER_COUNT; i++)
		{
			if(i != p_character.getPlayerId() && BattleScene.m_players[i] != null && BattleScene.m_players[i].isShown())
			{
				hasCandidate = true;
				break;
			}
		}
		
		if(!hasCandidate)
		{
			m_targetId = -1;
			m_prevAngleDiff = -1;
			return;
		}
		
		// The integer Random.Range excludes its upper bound, so ids run from 0 to MAX_PLAYER_COUNT
		// - 1.
		m_targetId = UnityEngine.Random.Range(0, BattleParams.MAX_PLAYER_COUNT);
		
		// Loops until it finds a shown opponent that is not this player; one is known to exist.
		while(m_targetId == p_character.getPlayerId() || BattleScene.m_players[ m_targetId] == null || !BattleScene.m_players[m_targetId].isShown() )
		{
			m_targetId = UnityEngine.Random.Range(0, BattleParams.MAX_PLAYER_COUNT);
		}

		m_prevAngleDiff = -1;
	}

	//When used with an entity engine. The local character or player record. Loses its reference. However the update is still called.
	//as this local character or player record is attached only to this AI of which the update is only called.
	public override void update()
	{
		if(m_isActive)
		{
			Vector3 position = p_character.getPosition();

			Vector3 rotation = p_character.getRotation();

			int playerId = p_character.getPlayerId();

			// Thinking runs before steering in the same frame, so a new state is steered toward
			// immediately.
			if(BattleScene.m_gameTime > m_nextThink)
			{
				setAILevel();
				
				float v = 0.0f;

				// The integer Random.Range excludes its maximum. Harder difficulty widens the
				// range, so the higher branches (chases above 60) come up more often. Under any
				// other difficulty v stays 0 and the lowest branch is taken.
				if(BattleScene.m_difficulty == Difficulty.EASY)
				{
					v = UnityEngine.Random.Range(0, 66); //[0-65]
				}
				else if(BattleScene.m_difficulty == Difficulty.NORMAL)
				{
					v = UnityEngine.Random.Range(0, 101); //[0-100]
				}
				else if(BattleScene.m_difficulty == Difficulty.HARD)
				{
					v = UnityEngine.Random.Range(0, 151); //[0-150]
				}

				Modes mode = BattleScene.m_currentMode;

                //
                //Mode [Fat Lady]
                //
                if(mode == Modes.FatLady)
                {
                    fatLadyModeUpdate(position, playerId, v);
                }

                //
                //All Modes else
                //
                else
                {
                    defaultUpdate(position, playerId, v);
                }
			}
			{
				// Runs on every active frame, whether or not a think just happened.
				switch(m_logicState)
				{

				case AILogicState.ChaseLeader :
				case AILogicState.ChaseRandom :
				case AILogicState.ChaseHighlighted :
				case AILogicState.AvoidHighlighted :

                    //
                    //Fat Lady special targets
                    //
                    if(BattleScene.m_currentMode == Modes.FatLady)
                    {
                        //If the lady is targeted, and the lady is alive then target the lady.
                        if(m_targetId == FatLadyLogic.LADY_FAKE_PLAYER_ID && BattleScene.fatLadyGameState.isLadyAlive() && BattleScene.fatLadyGameState.isLadyObjectAlive())
                        {
                            m_targetPosition = BattleScene.fatLadyGameState.lady.m_gameObject.transform.position;
                        }

                        //normal targets
                        else if(m_targetId != FatLadyLogic.LADY_FAKE_PLAYER_ID)
                        {
                            // A target that is not shown is ignored and the last position is kept.
                            // A falling target forces a rethink on the next frame so the AI does
                            // not chase someone who is leaving the stage.
                            if(m_targetId > -1 && BattleScene.m_players[m_targetId].isShown())
                            {
                                if(BattleScene.m_players[m_targetId].getState() == CharacterStates.FALLING)
                                {
                                    m_nextThink = BattleScene.m_gameTime - 1.0f;
                                }

                                m_targetPosition = BattleScene.m_players[m_targetId].getPosition();
                            }
                        }
                    }
                    //If not fat lady, normal target handling.
                    else
                    {
                        //pull targetPosition from chaseTarget if chaseTarget is alive and updated
                        if(m_targetId > -1 && m_targetId != FatLadyLogic.LADY_FAKE_PLAYER_ID && BattleScene.m_players[m_targetId].isShown())
                        {
                            if(BattleScene.m_players[m_targetId].getState() == CharacterStates.FALLING)
                            {
                                m_nextThink = BattleScene.m_gameTime - 1.0f;
                            }
                            
                            m_targetPosition = BattleScene.m_players[m_targetId].getPosition();
                        }
                    }
					break;

				case AILogicState.ChaseSpotlight :
					// Reads the spotlight's position from its network client state, so it follows
					// the spotlight as it moves.
					m_targetPosition = BattleScene.m_mainSpotlight.m_networkObject.clientState.position;
					break;

				case AILogicState.IdleWithSpotlight :
				case AILogicState.Idle :
					// Holding the own position makes toDesired zero, and in the normal-accuracy
					// branch the Idle states are also barred from starting a charge.
					m_targetPosition = position;
					break;

				// The Run states keep the random point stored at think time.
				case AILogicState.RunWithSpotlight :
					break;

				case AILogicState.Run :
					break;
				}

				//This algorithm may need to move at one point, but for now it is completely fixed.
				UnityEngine.Vector3 toDesired = m_targetPosition - position;
				if (m_logicState == AILogicState.AvoidHighlighted)
				{
					toDesired = position - m_targetPosition;
				}
				
				float p_desiredAngle = 0;
				
				// Atan2(z, x) measures from +x toward +z; subtracting 90° and then taking 360
				// minus the result gives a heading from +z toward +x. This matches the (sin, 0,
				// cos) direction ChargeState builds from rotation.y. For example, a target along
				// +x gives 0 - 90 = -90, then 270, then 90°, and sin 90° = 1 points along +x.
				p_desiredAngle = (Mathf.Atan2(toDesired.z, toDesired.x) - Mathf.PI/2f) * Mathf.Rad2Deg;
				
				if(p_desiredAngle < 0)
				{
					p_desiredAngle += 360f;
				}
				
				p_desiredAngle = 360f - p_desiredAngle;
				
				// Shortest unsigned gap between the desired heading and the current yaw, from 0 to
				// 180.
				float angleDiff = Mathf.Abs(Mathf.DeltaAngle(p_desiredAngle, rotation.y));
				
				if (m_prevAngleDiff < 0)
				{
					m_prevAngleDiff = angleDiff;
				}
				
				if (m_aiAccuracy == -1)
				{
				    // The press test is the same as in the normal branch below, but it uses the
				    // global accuracy constant.
				    if(m_lastState == AIState.Idle && Mathf.Abs(angleDiff) < BattleParams.AI_ACCURACY)
				    {
						// Simplifies to 2·angleDiff − prev, so the test below holds only when the
						// gap is now larger than last frame.
						float delta = (angleDiff - (m_prevAngleDiff - angleDiff));

						//if the angle is decreasing, the magnitude of a slower rate then the
						//end must be closer. When the angle is increasing, then the difference
						//must be decreasing, thus also slowing down.
						if(delta > angleDiff)
						{
							p_controller.aiPress();
							m_lastState = AIState.Charge;
						}
				    }
					else if(m_lastState == AIState.Charge)
					{
						//steer towards the target while charging.
						p_character.setRotation(new Vector3(0.0f, rotation.y + Mathf.DeltaAngle(rotation.y, p_desiredAngle) * 0.1f, 0.0f));
					}
				}
				else
				{
					// The character spins, so the gap shrinks and then grows; a press waits until
					// the heading has just passed its closest point inside the accuracy cone.
					if(m_lastState == AIState.Idle && Mathf.Abs(angleDiff) < m_aiAccuracy

						//stop the Lady from stuttering
						&& (!(m_logicState == AILogicState.Idle || m_logicState == AILogicState.IdleWithSpotlight)))

					{
						// For example, a previous gap of 10 and a current gap of 12 give a delta
						// of 14, which is more than 12, so the AI presses. A previous 12 and
						// current 10 give 8, so it waits. Right after seeding, delta equals
						// angleDiff, so the AI never presses on that frame.
						float delta = (angleDiff - (m_prevAngleDiff - angleDiff));

						if(delta > angleDiff)
						{
							p_controller.aiPress();
							m_lastState = AIState.Charge;
						}
					}
					else if(m_lastState == AIState.Charge &&
					              Mathf.Abs(angleDiff) >= m_aiAccuracy
					              || (m_lastState == AIState.Charge &&
					              (m_logicState == AILogicState.Idle || m_logicState == AILogicState.IdleWithSpotlight)))
					{
						
						p_controller.aiRelease();
						m_lastState = AIState.Idle;
						// An immediate rethink follows every release.
						m_nextThink = BattleScene.m_gameTime;
					}
				}

				// Stored last so that the next frame's test compares against this frame.
				m_prevAngleDiff = angleDiff;
			}
		}
	}

    /// <summary>
    /// FatLady mode update.
    /// </summary>
    /// <param name="position">Position.</param>
    /// <param name="playerId">current player id.</param>
    /// <param name="v">random value.</param>
    private void fatLadyModeUpdate(Vector3 position, int playerId, float v)
    {
        //There is a player highlighted.
        if(BattleScene.m_highlightedPlayer > -1)
        {
            // Highlighted?
            if(BattleScene.m_highlightedPlayer == playerId)
            {
                // Highlighted!
                if(v > 60)
                {
                    // Chase leader or another player
                    if(BattleScene.m_leadingPlayerID == playerId || BattleScene.m_leadingPlayerID == -1)
                    {
                        // With no other leader to chase (this character leads, or there is none),
                        // it falls back to a random shown opponent.
                        pickNewTarget();
                        changeLogicState(AILogicState.ChaseRandom);
                    }
                    else
                    {
                        m_targetId = BattleScene.m_leadingPlayerID;
                        changeLogicState(AILogicState.ChaseLeader);
                    }
                }
                else if (v > 20)
                {
                    // Run with highlight
                    m_targetId = -1;
                    // Rejection sampling for a point in a 6 by 6 square around the origin that
                    // lies at least one unit from the current position; the squared distance
                    // avoids a square root.
                    m_targetPosition = new Vector3(Random.Range(-3.0f, 3.0f), 0.0f, Random.Range(-3.0f, 3.0f));
                    while (Vector3.SqrMagnitude(m_targetPosition - position) < 1.0f)
                    {
                        m_targetPosition = new Vector3(Random.Range(-3.0f, 3.0f), 0.0f, Random.Range(-3.0f, 3.0f));
                    }
                    // Same decision table as defaultUpdate; the Fat Lady difference lies in how
                    // update resolves the lady target.
                    changeLogicState(AILogicState.RunWithSpotlight);
                }
                else
                {
                    // Don't move
                    changeLogicState(AILogicState.IdleWithSpotlight);
                }
            }
            else
            {
                // Not highlighted!
                if(v > 60)
                {
                    // Chase highlighted
                    m_targetId = BattleScene.m_highlightedPlayer;
                    // In effect chases the highlighted player whenever v is above 60, for example
                    // about 40% of rolls on NORMAL.
                    changeLogicState(AILogicState.ChaseHighlighted);
                }
                else if(v > 35)
                {
                    // Chase someone else
                    pickNewTarget();
                    changeLogicState(AILogicState.ChaseRandom);
                }
                else if(v > 15)
                {
                    //Run with highlight
                    m_targetId = -1;
                    m_targetPosition = new Vector3(Random.Range(-3.0f, 3.0f), 0.0f, Random.Range(-3.0f, 3.0f));
                    while (Vector3.SqrMagnitude(m_targetPosition - position) < 1.0f)
                    {
                        m_targetPosition = new Vector3(Random.Range(-3.0f, 3.0f), 0.0f, Random.Range(-3.0f, 3.0f));
                    }
                    changeLogicState(AILogicState.Run);
                }
                else
                {
                    //Step back (NOT SUPPORTED)
                    changeLogicState(AILogicState.Idle);
                }
            }
        }
        else
        {
            if(v > 60)
            {
                // Chase spotlight
                m_targetId = -1;
                changeLogicState(AILogicState.ChaseSpotlight);
            }
            else if(v > 35)
            {
                // Chase someone else
                pickNewTarget();
                changeLogicState(AILogicState.ChaseRandom);
            }
            else if(v > 15)
            {
                // Run
                m_targetId = -1;
                m_targetPosition = new Vector3(Random.Range(-3.0f, 3.0f), 0.0f, Random.Range(-3.0f, 3.0f));
                while (Vector3.SqrMagnitude(m_targetPosition - position) < 1.0f)
                {
                    m_targetPosition = new Vector3(Random.Range(-3.0f, 3.0f), 0.0f, Random.Range(-3.0f, 3.0f));
                }
                changeLogicState(AILogicState.Run);
            }
            else
            {
                // Step back (NOT SUPPORTED)
                if(m_logicState == AILogicState.Idle)
                {
                    // Alternates on repeated low rolls, so an already idle AI starts a chase
                    // instead of idling again.
                    pickNewTarget();
                    changeLogicState(AILogicState.ChaseRandom);
                }
                else
                {
                    changeLogicState(AILogicState.Idle);
                }
            }
        } 

    }

    /// <summary>
    /// Default mode update.
    /// </summary>
    /// <param name="position">Position.</param>
    /// <param name="playerId">current player id.</param>
    /// <param name="v">random value.</param>
    private void defaultUpdate(Vector3 position, int playerId, float v)
    {
        // With nobody highlighted, a roll above 60 goes after the spotlight; otherwise the
        // thresholds are the same as when another player is highlighted.
        if (BattleScene.m_highlightedPlayer > -1)
        {
            // Highlighted?
            if (BattleScene.m_highlightedPlayer == playerId)
            {
                // Highlighted!
                if (v > 60)
                {
                    // Chase leader or another player
                    if (BattleScene.m_leadingPlayerID == playerId || BattleScene.m_leadingPlayerID == -1)
                    {
                        pickNewTarget();
                        changeLogicState(AILogicState.ChaseRandom);
                    }
                    else
                    {
                        m_targetId = BattleScene.m_leadingPlayerID;
                        changeLogicState(AILogicState.ChaseLeader);
                    }
                }
                else if (v > 20)
                {
                    // Run with highlight
                    m_targetId = -1;
                    m_targetPosition = new Vector3(Random.Range(-3.0f, 3.0f), 0.0f, Random.Range(-3.0f, 3.0f));
                    while (Vector3.SqrMagnitude(m_targetPosition - position) < 1.0f)
                    {
                        m_targetPosition = new Vector3(Random.Range(-3.0f, 3.0f), 0.0f, Random.Range(-3.0f, 3.0f));
                    }
                    changeLogicState(AILogicState.RunWithSpotlight);
                }
                else
                {
                    // Don't move
                    changeLogicState(AILogicState.IdleWithSpotlight);
                }
            }
            else
            {
                // Not highlighted!
                if (v > 60)
                {
                    // Chase highlighted
                    m_targetId = BattleScene.m_highlightedPlayer;
                    changeLogicState(AILogicState.ChaseHighlighted);
                }
                else if (v > 35)
                {
                    // Chase someone else
                    pickNewTarget();
                    changeLogicState(AILogicState.ChaseRandom);
                }
                else if (v > 15)
                {
                    // Run with highlight
                    m_targetId = -1;
                    m_targetPosition = new Vector3(Random.Range(-3.0f, 3.0f), 0.0f, Random.Range(-3.0f, 3.0f));
                    while (Vector3.SqrMagnitude(m_targetPosition - position) < 1.0f)
                    {
                        m_targetPosition = new Vector3(Random.Range(-3.0f, 3.0f), 0.0f, Random.Range(-3.0f, 3.0f));
                    }
                    changeLogicState(AILogicState.Run);
                }
                else
                {
                    // Step back (NOT SUPPORTED)
                    changeLogicState(AILogicState.Idle);
                }
            }
        }
        else
        {
            // Highlight nobody
            if (v > 60)
            {
                // Chase spotlight
                m_targetId = -1;
                changeLogicState(AILogicState.ChaseSpotlight);
            }
            else if (v > 35)
            {
                // Chase someone else
                pickNewTarget();
                changeLogicState(AILogicState.ChaseRandom);
            }
            else if (v > 15)
            {
                // Run
                m_targetId = -1;
                m_targetPosition = new Vector3(Random.Range(-3.0f, 3.0f), 0.0f, Random.Range(-3.0f, 3.0f));
                while (Vector3.SqrMagnitude(m_targetPosition - position) < 1.0f)
                {
                    m_targetPosition = new Vector3(Random.Range(-3.0f, 3.0f), 0.0f, Random.Range(-3.0f, 3.0f));
                }
                changeLogicState(AILogicState.Run);
            }
            else
            {
                // Step back (NOT SUPPORTED)
                if (m_logicState == AILogicState.Idle)
                {
                    // Same alternation as in fatLadyModeUpdate, so consecutive low rolls do not
                    // leave the AI idle twice in a row.
                    pickNewTarget();
                    changeLogicState(AILogicState.ChaseRandom);
                }
                else
                {
                    changeLogicState(AILogicState.Idle);
                }
            }
        } 
    }
}
