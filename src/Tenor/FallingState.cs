using System;
using UnityEngine;

namespace Tenor
{
	/// <summary>
	/// Describes the act of the spinner player object falling off the stage.
	/// </summary>
	internal class FallingState: IState
	{
		//This character
		CharacterLogic p_parent;
		
		//This characters gameobject.
		GameObject p_gameObject;
		
		Vector3 m_spin;
		

		public FallingState()
		{
		}
		
		public void enter(IStatedObject _parent)
		{
			p_parent = _parent as CharacterLogic;
			
			p_gameObject = p_parent.getGameObject();

			//In sumo and sumo CTF, the explode particle is locked. so in this state it will be visible.
			if(p_parent.isShown())
			{
				p_gameObject.animation.CrossFade("Pushed", 0.2F);

			}


			// Random tumble of up to 5 degrees per frame on X and Y, with no roll.
			m_spin = new Vector3(UnityEngine.Random.Range(-5.0f, 5.0f), UnityEngine.Random.Range(-5.0f, 5.0f), 0.0f);

			//push the falling spinner further away from the stage center.
			p_parent.entityEngine.m_entities[p_parent.entityId].simplePhysicsData.velocity += p_parent.entityEngine.m_entities[p_parent.entityId].position.normalized * 0.05f;

			// character physical property increaced to combat problems - doesn't feel nice to control a falling ball
			p_parent.entityEngine.m_entities[p_parent.entityId].simplePhysicsData.weight *= 0.3f;
		}
		
		public void execute()
		{
			//NOTE: Implemented separating of the spin with the internal rotation;
			if(p_parent.entityEngine.m_entities[p_parent.entityId].hasVisualData)
			{
				p_parent.entityEngine.m_entities[p_parent.entityId].visualData.gameObject.transform.Rotate(m_spin);
			}
		}
		
		public void exit()
		{
			if(p_parent.entityEngine.m_entities[p_parent.entityId].hasVisualData)
			{
				// Resets the tilt left by the tumble so the next state starts upright.
				p_parent.entityEngine.m_entities[p_parent.entityId].visualData.gameObject.transform.rotation = Quaternion.Euler(Vector3.zero);
			}
		}
	}
}
