using UnityEngine;

namespace Tenor
{
	/// <summary>
	/// An idle state for the spinner player object. 
	/// </summary>
	internal class IdleState: IState
	{
		CharacterLogic p_parent;
		
		CharacterNetworkObject p_state;
		
		GameObject p_gameObject;

		/// <summary>
		/// An idle state is usually where tenor tests for player input.
		/// </summary>
		public IdleState()
		{

		}
		
		public void enter(IStatedObject _parent)
		{
			p_parent = _parent as CharacterLogic;

			p_state = p_parent.m_networkObject;
			
			p_gameObject = p_parent.getGameObject();

			if(p_parent.isShown())
			{
				//In sumo and sumo CTF. The player begins the game idle, and therefore to save on assets we can use the signature animation here.
				if(BattleScene.m_highlightedPlayer == p_parent.m_playerId)
				{
					p_gameObject.animation.CrossFade("Singing2", 0.25f);
				}
				//otherwise the prepins has different idle.
				else
				{
					p_gameObject.animation.CrossFade("Aiming", 0.25f);
				}
			}
		}
		
		public void execute()
		{
			float angularVelocity;
			
			if(p_parent.isDead() == false && p_parent.m_frozen == false )
			{
				p_parent.updateVelocity();

				// Spin speed depends on how long the character has been idle, measured from
				// m_idleEntered.
				float accumulatedTime = BattleScene.m_gameTime - p_parent.m_idleEntered;
				
				angularVelocity = p_state.clientState.angularVelocity(accumulatedTime);
				
				// Any negative direction mirrors the spin; zero or positive spins the other way.
				if(p_parent.m_rotateDirection < 0) //-1 is the code for left
				{
					angularVelocity *= -1;
				}

				// No spin while the global state is not AliveState or during the post-spawn pause.
				if (canRotate())
				{
					Vector3 entityRotation = p_state.clientState.rotation;
					// Only the Y axis turns; the angle is not wrapped here and can grow past 360.
					entityRotation.y += angularVelocity * BattleParams.TIMESCALE;
					p_parent.entityEngine.setEntityRotation(p_parent.entityId, entityRotation); 
				}

				if(p_parent.m_controller.getState() == ControllerStates.CHARGE)
				{
					// Pressing charges straight from idle, while dead or frozen characters ignore
					// input.
					p_parent.m_stateMachine.changeState(p_parent.m_chargeState);
				}
			}
			
		}
		
		public void exit()
		{
			
		}

		//the character may only spin while alive and not paused after spawning.
		bool canRotate()
		{
			IState globalState = p_parent.m_stateMachine.getGlobalState();

			if(globalState is AliveState)
			{
				return !((AliveState)globalState).isSpinPaused;
			}

			return false;
		}
	}
}
