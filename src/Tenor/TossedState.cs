using System;
using UnityEngine;

namespace Tenor
{
	/// <summary>
	/// applies the blast to the falling character.
	/// </summary>
	internal class TossedState: IState
	{
		//parent
		CharacterLogic p_parent;
		
		//game object pointer
		GameObject p_gameObject;
		
		Vector3 m_spin;
		
		//Blast point position;
		Vector3 shockwaveBlastPoint;
		
		public TossedState()
		{

		}
		
		public void enter(IStatedObject _parent)
		{
			p_parent = _parent as CharacterLogic;
			
			p_gameObject = p_parent.getGameObject();
			
			if(p_parent.isShown())
			{
				p_gameObject.animation.CrossFade("Pushed", 0.2F);
			}
			
			// Frozen for the whole toss; exit() unfreezes.
			p_parent.freeze();
			
			m_spin = new Vector3(UnityEngine.Random.Range(-5.0f, 5.0f), UnityEngine.Random.Range(-5.0f, 5.0f), 0.0f);
			
			//receive the single point source that knocked the character, so that it does not blast in opposite direction
			//of other emenating shockwaves objects nearby
			shockwaveBlastPoint = Shockwave.shockwaveBlastPoint;
			
		}
		
		public void execute()
		{
			p_parent.entityEngine.m_entities[p_parent.entityId].visualData.gameObject.transform.Rotate(m_spin);

			//apply the displacement away from the point of blast.
			Vector3 characterPosition = Vector3.MoveTowards(p_parent.getPosition(), shockwaveBlastPoint, -1.0f);

			// Flattened so the toss never lifts the character off the stage plane.
			characterPosition = new Vector3(characterPosition.x, 0.0f, characterPosition.z);
			
			p_parent.setPosition(characterPosition);
		}
		
		public void exit()
		{
			p_parent.m_frozen = false;
			
			// The entity may already be gone, so skip the rotation reset.
			if(p_parent.entityId == -1) return;
			
			GameObject entityGameObject = p_parent.getGameObject();
			
			if(entityGameObject == null) return;
			
			entityGameObject.transform.rotation = Quaternion.Euler(Vector3.zero);
		}
		
	}
}
