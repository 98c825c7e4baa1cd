using UnityEngine;

namespace Tenor
{
	/// <summary>
	/// Controls the alive state of the player Character.
	/// </summary>
	internal class AliveState: IState
	{
		/// <summary>
		/// Seconds after spawning during which idle spinning is held.
		/// </summary>
		private const float spinPauseDuration = 0.4f;

		CharacterLogic thisCharacter;
		
		CharacterNetworkObject p_state;
		
		BattleScene m_scene;

		float spinPauseEndTime;

		public bool isSpinPaused { get; private set; }
		
		public AliveState()
		{
			
		}

        public void enter(IStatedObject _parent)
        {
            thisCharacter = _parent as CharacterLogic;
            p_state = thisCharacter.m_networkObject;

            // spin down when coming out of the void
            isSpinPaused = true;
            // IdleState.canRotate reads isSpinPaused, so the pause must start on every entry.
            spinPauseEndTime = BattleScene.m_gameTime + spinPauseDuration;

            // if we had spawned until first damaged
            if (!thisCharacter.isVisible())
            {
                thisCharacter.visible(true);
            }
        }
		
		public void suicidePenalty(int _loserID)
		{
			int points = BattleScene.m_players[_loserID].getPoints();
			// A player below 1000 points loses nothing, so a self-fall can never take a score
			// below zero.
			if(points >= 1000)
			{
				BattleScene.awardPoints(-1000, _loserID);
				BattleScene.m_lastPointsAwarded = BattleScene.m_gameTime;
			}
		}
		
		public void scoreForPushing(int _winnerID)
		{
			BattleScene.awardPoints(1000, _winnerID);
			BattleScene.m_lastPointsAwarded = BattleScene.m_gameTime;
			
			CharacterLogic pusher = (CharacterLogic)BattleScene.m_players[_winnerID];
			
			pusher.playCrownSignature();
		}
		
		public void execute()
		{
			if (isSpinPaused && BattleScene.m_gameTime >= spinPauseEndTime)
			{
				isSpinPaused = false;
			}

			//Determine if the character is off stage.
			if(thisCharacter.isCharacterOffStage())
			{
				// Push and self-fall scoring applies only in Royal Rumble while a round is on;
				// falling off happens in every mode.
				if(BattleScene.m_currentMode == Modes.RoyalRumble && BattleScene.isRoundOn())
				{
					int playerID = thisCharacter.m_playerId;
					
					float elapsed = BattleScene.m_gameTime - thisCharacter.m_lastCollisionTime;
					CharacterStates chrState = thisCharacter.getState();
					
					//suicide if the last collision is greater then a 1 second threshold and the character is not stunned.
					if(elapsed > 1.1f && chrState != CharacterStates.STUNNED)
					{
						suicidePenalty(playerID);
					}
					else
					{
						int opponent = thisCharacter.m_lastCollidedCharacter;
						
						//suicide if no opponent was found.
						if(opponent == -1)
						{
							suicidePenalty(playerID);
						}
						else
						{
							CharacterLogic pusher = (CharacterLogic)BattleScene.m_players[opponent];
							
							ImpactFromDirection suspectDir = thisCharacter.lastImpactDirection;
							
							ImpactFromDirection accuserDir = pusher.lastImpactDirection;
							
							// Hit from the front by a pusher also hit from the front means pusher
							// wins; a front hit on the victim with the pusher struck elsewhere is
							// a self-fall.
							if(suspectDir == ImpactFromDirection.Front)
							{
								if(accuserDir == ImpactFromDirection.Front)
								{
									int ic1 = thisCharacter.m_impactCategory;
									int ic2 = pusher.m_impactCategory;
									
									// Both branches award the pusher, so impact category does not
									// change the result.
									if(ic2 > ic1) scoreForPushing(opponent);
									else scoreForPushing(opponent); // both had same power, which ever last impacted the victim must be the offender
								}
								else
								{
									suicidePenalty(playerID);
								}
							}
							else scoreForPushing(opponent); //score for pushing
							
						}
					}
				}
				
				// Runs after scoring so the points are settled before the character leaves the
				// stage.
				thisCharacter.fallOffStage();
			}
			
			if(!thisCharacter.m_frozen)
			{
				p_state.clientState.restoreNitro();
				
				// Friction decays velocity each frame, e.g. FRICTION 0.05 at TIMESCALE 1 keeps
				// 95%.
				float reverseFriction = 1.0f - (BattleParams.FRICTION * BattleParams.TIMESCALE);
				thisCharacter.entityEngine.m_entities[thisCharacter.entityId].simplePhysicsData.velocity *= reverseFriction;
				thisCharacter.m_networkObject.clientState.velocity *= reverseFriction;
			}
			else
			{
				// Frozen characters are pinned in place on both velocity copies.
				thisCharacter.entityEngine.m_entities[thisCharacter.entityId].simplePhysicsData.velocity = Vector3.zero;

				thisCharacter.m_networkObject.clientState.velocity = Vector3.zero;
			}


		}
		
		public void exit()
		{
			// Clears the pause so a new spawn does not inherit a stale flag.
			isSpinPaused = false;
		}
	}
}
