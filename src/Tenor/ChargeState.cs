/*
 * Pushes a character forward while its controller is held in charge. enter plays the running
 * animation and adds one immediate nitro-powered impulse. execute then adds acceleration every
 * frame until the controller leaves CHARGE or the character is frozen, and at that point switches
 * to the idle state. Each change is applied to both the network client state velocity and the
 * entity physics velocity so the two stay in step.
 */
using UnityEngine;

namespace Tenor
{
	internal class ChargeState: IState
	{
		CharacterLogic p_parent;
		
		CharacterNetworkObject p_state;

		GameObject p_gameObject;

		/// <summary>
		/// A charge state plays the animation of running and accelerates.
		/// </summary>
		public ChargeState()
		{
			
		}
		
		public void enter(IStatedObject _parent)
		{
			p_parent = _parent as CharacterLogic;
			
			p_state = p_parent.m_networkObject;

			p_gameObject = p_parent.getGameObject();

			if(p_parent.isShown())
			{
				p_gameObject.animation.CrossFade("Running", 0.2F);
			}

			// do first velocity as insta reaction 
			float force = p_state.clientState.getNitroPoweredForce() * BattleParams.TIMESCALE;

			// Heading from yaw: 0° points along +z and 90° along +x.
			Vector3 direction = new Vector3(Mathf.Sin(p_state.clientState.rotation.y * Mathf.Deg2Rad), 0.0f, Mathf.Cos(p_state.clientState.rotation.y * Mathf.Deg2Rad));

			Vector3 velocity = direction.normalized * force;
			
			p_state.clientState.velocity += velocity;
			
			p_parent.entityEngine.m_entities[p_parent.entityId].simplePhysicsData.velocity += velocity;

			if(MutatorManager.currentMutator == GameModeMutator.SumoDash)
			{
				p_parent.createSmokePuff();
			}
		}
		
		public void execute()
		{
			if(p_parent.isDead() == false)
			{
				if(p_parent.m_controller.getState() == ControllerStates.CHARGE && p_parent.m_frozen == false)
				{
					float acceleration = p_state.clientState.acceleration() * BattleParams.TIMESCALE;

					Vector3 direction = new Vector3(Mathf.Sin(p_state.clientState.rotation.y * Mathf.Deg2Rad), 0.0f, Mathf.Cos(p_state.clientState.rotation.y * Mathf.Deg2Rad));

					//accelerate harder when charging against the current movement.
					float alignment = Vector3.Dot(direction.normalized, p_state.clientState.velocity.normalized);

					// Positive alignment is clamped to zero, so charging with the current motion
					// gets no bonus.
					if(alignment > 0.0f)
					{
						alignment = 0.0f;
					}

					// For example, an alignment of -1 (straight against the motion) gives 1 + 0.8
					// = 1.8 times the acceleration, while sideways or zero velocity gives 1.
					acceleration *= 1.0f - alignment * 0.8f;

					Vector3 velocityChange = direction.normalized * acceleration;
					
					p_state.clientState.velocity += velocityChange;
					
					p_parent.entityEngine.m_entities[p_parent.entityId].simplePhysicsData.velocity += velocityChange;
					
				}
				else
				{
					// Freezing also ends the charge, even while the controller is still held.
					p_parent.m_stateMachine.changeState(p_parent.m_idleState);
				}
			}
		}
		
		public void exit()
		{
			
		}
	}
}
