using UnityEngine;

namespace Tenor
{
	/// <summary>
	/// In this state the phantom will sing for a set amount of time before returning to the idle state.
	/// </summary>
	internal class PhantomSingState : IState
	{
		//parent
		CharacterLogic p_parent;
		
		//game object pointer
		GameObject p_gameObject;

		//the phantom will sing the first part of the animation during which it
		//can be cancelled by pressing a button.
		float allowCancelingSingTime;

		//if he hasn't cancelled out after the allowCancelingTime; the phantom will stop singing at the asigned time.
		float stopSingingTime;

		//The exiting state pertains to any given state exit routine. if left out it is possible for the exit routine of the given state to be called more than once,
		//resulting in instances which any given exit routine was called, to be left out therefore leaving the state in a presistent state. This happens when the
		//state machine cannot guarrantee that a state is NOT both an execution and exit state at the same time.
		bool exitingState;

		public PhantomSingState()
		{

		}
		
		public void enter(IStatedObject _parent)
		{
			exitingState = false;
			
			p_parent = _parent as CharacterLogic;	
			
			p_gameObject = p_parent.getGameObject();
			
			// Cancelling is allowed only after 70% of the clip, e.g. a 2 s "Singing2" locks input
			// for 1.4 s.
			allowCancelingSingTime = BattleScene.m_gameTime + 0.7f * p_gameObject.animation["Singing2"].length;
			
			// Freeze before the timers run; exit() is the only place in this state that clears
			// m_frozen.
			p_parent.freeze();
			
			stopSingingTime = BattleScene.m_gameTime + p_gameObject.animation["Singing2"].length;
			
			p_gameObject.animation.CrossFade("Singing2", 0.25f);


		}
		
		public void execute()
		{
			// Velocity is still updated every frame, even after exit has been requested, so
			// physics keeps running.
			p_parent.updateVelocity();
			
			//post exit state, return signing;
			if(exitingState) return;
			
			//while we are still allowing the singing to be terminated, do nothing
			if(BattleScene.m_gameTime < allowCancelingSingTime)
			{
				return;
			}
			
			//After we allow the static sing state to be canceled a button is pushed
			if(p_parent.m_controller.getState () == ControllerStates.CHARGE)
			{
				// Set before changing state so a later execute() call in the same transition
				// cannot start a second exit.
				exitingState = true;
				
				//set state to chargeState.
				p_parent.m_stateMachine.changeState(p_parent.m_chargeState);
				
				return;
			}
			
			//after a certain time has passed, go back to idle state.
			if(BattleScene.m_gameTime >= stopSingingTime)
			{
				exitingState = true;
				
				// Returns to whichever state the controller implies rather than forcing idle.
				p_parent.setCharacterStateByController();
				
				return;
			}
			
		}
		
		public void exit()
		{
			// Unfreezes on every exit path, whether cancelled into charge or timed out.
			p_parent.m_frozen = false;
		}
		
	}
}
