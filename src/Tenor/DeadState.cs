using UnityEngine;

namespace Tenor
{
	/// <summary>
	/// Describes the dead spinner player object until it is respawned.
	/// </summary>
	internal class DeadState: IState
	{
		CharacterLogic thisCharacter;
		
		float m_stateEntered; //the time at which this state was instantiated.

		bool m_deadHandled;

		/// <summary>
		/// Static, so one throttle covers every character's "game ends" dispatch.
		/// </summary>
		static float gameEndSignaledTime;

		public DeadState()
		{

		}
		
		public void enter(IStatedObject _parent)
		{
			thisCharacter = _parent as CharacterLogic;

			int playerID = thisCharacter.m_playerId;

			m_stateEntered = BattleScene.m_gameTime;

			m_deadHandled = false;

			Modes mode = BattleScene.m_currentMode;

			//When a chant player is dead - make sure the channels volume is reduced to zero.
			AudioManager.setVolume(AudioManager.chantChannels[playerID], 0.0f);
			AudioManager.setVolume(AudioManager.chantChannelsHigh[playerID], 0.0f);
			AudioManager.setVolume(AudioManager.chantChannelsLow[playerID], 0.0f);

			switch(mode)
			{
				case Modes.RoyalRumble:

				break;

				case Modes.LastManStanding:
					
					int playerPoints = thisCharacter.getPoints();

					// Here points act as lives, with each death costing 1000.
					if(playerPoints > 0)
					{
						BattleScene.awardPoints(-1000, playerID);

						BattleScene.m_lastPointsAwarded = BattleScene.m_gameTime;

						playerPoints -= 1000;

					}

					// Out of points marks the death handled, which blocks the respawn in
					// execute().
					if(playerPoints <= 0)
					{
						m_deadHandled = true;
					}

					int playersAlive = 0;

					// Counts every active player with points left, including this one after its
					// deduction.
					for(int i = BattleScene.m_activePlayers.Count - 1; i > -1; i--)
					{
						int playerId = ((int)BattleScene.m_activePlayers[i]);
						
						ICharacter character = BattleScene.m_players[playerId];

						if(character.getPoints() > 0) playersAlive++;
					}

					if(playersAlive < 2)
					{
						AudioManager.playEffect(BattleScene.m_sound_timer_end, 1.0f);
						EventManager.releaseTimedEvents(TLEventType.Effect);
						EventManager.removeTimedEvents();
						// Sends "game ends" at most once every 2 s, even if several players die in
						// the same frame.
						if(BattleScene.m_gameTime - gameEndSignaledTime > 2)
						{ 
							gameEndSignaledTime = BattleScene.m_gameTime;
							EventManager.dispatchEvent(TLEventType.State, "game ends");
						}
					}
					
				break;

			default:
					//if this character was highlighted, highlight the player that killed this
					//character. Don't highlight if the suicide penalty was used.
					if(BattleScene.m_highlightedPlayer == thisCharacter.m_playerId)
					{
						//if the character was pushed by another
						if(thisCharacter.m_lastCollidedCharacter != -1 && BattleScene.m_gameTime < (thisCharacter.m_lastCollisionTime + 3.0f)
						   && !BattleScene.m_players[thisCharacter.m_lastCollidedCharacter].isDead())
						{
							EventManager.dispatchEvent(TLEventType.Scene, "highlight player", thisCharacter.m_lastCollidedCharacter);
						}
						
						//if the character died by suicide or sumo lost, then spawn spotlight and center on phantom.
						else
						{
							EventManager.dispatchEvent(TLEventType.Scene, "spawn spotlight");
						}
					}
					
				break;

			}

		}
		
		public void execute()
		{

			//At a brief amount of time after the player has entered the dead state. Respawn the player.
			if(BattleScene.m_gameTime > (m_stateEntered + BattleParams.DEAD_DURATION) && m_deadHandled == false && BattleScene.isInGame() && !BattleScene.m_paused)
			{
				//reset the character state to null
				thisCharacter.m_stateMachine.changeGlobalState(null);
				
				thisCharacter.m_stateMachine.changeState(null);
				
				//spawn the player.
				BattleScene.spawnPlayer(thisCharacter.m_playerId, thisCharacter.m_performOnSpawn);

                thisCharacter.m_performOnSpawn = false;
				
				m_deadHandled = true;
			}
			
		}
		
		public void exit()
		{
			// A puff marks the spot where the dead character vanishes.
			new ParticleBurst(BattleScene.m_gameEE, BattleScene.m_puffEffectPrefab, thisCharacter.m_networkObject.clientState.position, 0.9f);
		}
	}
}
