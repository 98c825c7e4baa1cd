/*
 * AI that steers a character by holding or releasing its controller's button, charging while the
 * character faces its current target to within m_aiAccuracy degrees. Each update recomputes the
 * target position. What to chase is decided only when the game clock passes m_nextThink: the
 * highlighted player, the main spotlight, or a random nearby point when this character is the
 * highlighted one. changeLogicState, lockTarget and the "highlight player" Scene event all act by
 * moving m_nextThink. Nothing happens in update until activate has been called.
 */
using System;
using UnityEngine;

public class FatLadyAILogic : BasicLogic, IListenerDispatcher
{
	public float m_aiLevel = 0.5f;
	public bool m_isActive;
	public ICharacter p_character;
	public IController p_controller;
	public bool m_charging;
	public float m_aiAccuracy;
	public float m_aiHigh = 20000, m_aiLow = -20000;
	Vector3 m_targetPosition;
	Vector3 m_originPosition;
	int m_targetId = -1;
	public float m_nextThink;
	
	AIState m_lastState;
	AILogicState m_logicState;

	public FatLadyAILogic(IScene _scene, ICharacter _character, IController _controller) : base(_scene)
	{
		p_character = _character;
		p_controller = _controller;
		m_lastState = AIState.Idle;
		p_scene = _scene as BattleScene;
		m_logicState = AILogicState.Idle;
		m_aiAccuracy = BattleParams.AI_ACCURACY;
		
		EventManager.addEventListener(this, TLEventType.Scene);
	}
	
	public void activate()
	{
		if(!m_isActive)
		{
			m_isActive = true;
		}
	}
	
	public void deactivate()
	{
		if(m_isActive)
		{
			m_isActive = false;
		}
		// The controller is released even if the AI was already inactive, and the reset state
		// means the next activation starts from the press check.
		p_controller.aiRelease();
		m_lastState = AIState.Idle;
	}
	
	public void handleEvent (int index)
	{
		CEvent newEvent = EventManager.m_events[index];
		
		if(newEvent.m_message == "highlight player")
		{
			// Moving the think time into the past makes the next update decide again at once.
			m_nextThink = BattleScene.m_gameTime - 1;
		}
	}
	
	public void lockTarget(int _playerId)
	{
		// With no player id the AI thinks again on the next update in which game time has
		// advanced; otherwise it keeps chasing the given player for 30 s.
		if(_playerId == -1)
			m_nextThink = BattleScene.m_gameTime;
		else
		{
			m_targetId = _playerId;
			m_logicState = AILogicState.ChaseHighlighted;
			m_nextThink = BattleScene.m_gameTime + 30;
		}
	}
	
	void setAILevel()
	{
		m_aiLevel = 0.5f;
	}
	
	/// <summary>
	/// Each state is held for a random time before the next decision: 4 to 10 s for both chase
	/// states, 1 to 2 s for the idle ones and 2 to 4 s for running with the spotlight.
	/// </summary>
	void changeLogicState(AILogicState _state)
	{
		m_logicState = _state;
		switch (_state)
		{
		case AILogicState.ChaseSpotlight:
			m_nextThink = BattleScene.m_gameTime + UnityEngine.Random.Range(4f,10f);
			break;
		case AILogicState.Idle:
			m_nextThink = BattleScene.m_gameTime + UnityEngine.Random.Range(1f,2f);
			break;
		case AILogicState.IdleWithSpotlight:
			m_nextThink = BattleScene.m_gameTime + UnityEngine.Random.Range(1f,2f);
			break;
		case AILogicState.RunWithSpotlight:
			m_nextThink = BattleScene.m_gameTime + UnityEngine.Random.Range(2f,4f);
			break;
		case AILogicState.ChaseHighlighted:
			m_nextThink = BattleScene.m_gameTime + UnityEngine.Random.Range(4f,10f);
			break;
		}
	}
	
	public override void update()
	{
		if(m_isActive)
		{
			Vector3 myPos = p_character.getPosition();
			Vector3 myRot = p_character.getRotation();
			int myPlayerId = p_character.getPlayerId();
			
			if(BattleScene.m_gameTime > m_nextThink)
			{
				if(BattleScene.m_highlightedPlayer > -1)
				{
					if(BattleScene.m_highlightedPlayer == myPlayerId)
					{
						if(m_logicState == AILogicState.IdleWithSpotlight || m_logicState == AILogicState.Idle)
						{
							m_targetId = -1;
							m_targetPosition = new Vector3(UnityEngine.Random.Range(-2f,2f), 0,
								UnityEngine.Random.Range(-2f,2f));
							// Resamples until the point, inside the 4 by 4 square around the
							// origin, lies at least 1 unit from the character.
							while((m_targetPosition - myPos).sqrMagnitude < 1f)
							{
							    m_targetPosition = new Vector3(UnityEngine.Random.Range(-2f,2f), 0,
									UnityEngine.Random.Range(-2f,2f));
							}
							changeLogicState(AILogicState.RunWithSpotlight);
						}
						else changeLogicState(AILogicState.IdleWithSpotlight);
					}
					else if(BattleScene.m_highlightedPlayer >= BattleScene.m_players.Length)
					{
						m_targetId = -1;
						changeLogicState(AILogicState.ChaseSpotlight);
					}
					else
					{
						m_targetId = BattleScene.m_highlightedPlayer;
						changeLogicState(AILogicState.ChaseHighlighted);
					}
				}
				else
				{
					m_targetId = -1;
					changeLogicState(AILogicState.ChaseSpotlight);
				}
			}
			
			switch (m_logicState)
			{
			case AILogicState.ChaseHighlighted:
			    // Relies on m_targetId being a valid player index, which is set whenever this
			    // state is chosen.
			    m_targetPosition = BattleScene.m_players[m_targetId].getPosition();
				break;
			case AILogicState.ChaseSpotlight:
			    m_targetPosition = BattleScene.m_mainSpotlight.m_networkObject.clientState.position;
				break;
			case AILogicState.Idle:
				m_targetPosition = myPos;
				break;
			case AILogicState.IdleWithSpotlight:
				m_targetPosition = myPos; 
				break;
			case AILogicState.RunWithSpotlight:
				// RunWithSpotlight keeps the random point picked when the state was entered.
				break;
			case AILogicState.Run:
				break;
			}
			
			Vector3 distance = m_targetPosition - myPos;
			
			float correctWay = 0;
			
			// correctWay is the heading to the target in degrees, measured from +z toward +x. For
			// an offset of (1, 0, 1) the second branch gives atan2(1, -1) = 135, plus 90 and 180 =
			// 405, wrapped to 45. For an offset of (1, 0, -1) the first branch gives |45 - 180| =
			// 135.
			if(m_targetPosition.z < myPos.z)
				correctWay = Mathf.Abs(((Mathf.Atan2(distance.z, distance.x) + Mathf.PI/2) /
				  (Mathf.PI/180)) - 180);
			else
				correctWay = (Mathf.Atan2(distance.z, -distance.x) + Mathf.PI/2) / (Mathf.PI/180) + 180;
			// Both angles are wrapped into 0..360 before comparing, but the difference itself is
			// not, so headings of 359 and 1 count as 358 degrees apart.
			for(; correctWay > 360;)
		    	correctWay -= 360;
			for(; correctWay < 0;)
				correctWay += 360;
			
			while(myRot.y > 360)
				myRot.y -= 360;
			while(myRot.y < 0)
				myRot.y += 360;
			
			// Charging starts only from the released state and never while an idle state wants the
			// character to stay put.
			if(m_lastState == AIState.Idle && Mathf.Abs(correctWay - myRot.y) < m_aiAccuracy
				 && m_logicState != AILogicState.Idle &&
				 m_logicState != AILogicState.IdleWithSpotlight)
			{
				p_controller.aiPress();
				m_lastState = AIState.Charge;
			}
			else if((m_lastState == AIState.Charge && Mathf.Abs(correctWay - myRot.y) >= m_aiAccuracy) ||
				(m_lastState == AIState.Charge && (m_logicState == AILogicState.Idle || m_logicState == AILogicState.IdleWithSpotlight)))
			{
				p_controller.aiRelease();
				m_lastState = AIState.Idle;
			}
		}
	}
}
