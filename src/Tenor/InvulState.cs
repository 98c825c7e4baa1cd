using UnityEngine;

namespace Tenor
{
	/// <summary>
	/// invul state only allows the character to be invulernable during which it maintains the alive state.
	/// </summary>
	internal class InvulState: IState
	{
		CharacterLogic p_parent;
		
		public InvulState()
		{
			
		}
		
		public void enter(IStatedObject _parent)
		{
			p_parent = _parent as CharacterLogic;
		}
		
		public void execute()
		{
			// Hands control straight back to the alive state on its first tick.
			p_parent.m_stateMachine.changeGlobalState(p_parent.m_aliveState);
		}
		
		public void exit()
		{
			
		}
		
	}
}
