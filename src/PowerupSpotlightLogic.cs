/*
 * Runs a spotlight tied to a powerup owner. The constructor tints the light and its cone by owner,
 * places it at a random spot, and uses an event to schedule its own removal after the given
 * duration. Each update raises the entity to spotlight height, scrolls the light texture with
 * position, and turns the cone to face away from the stage origin. The dimm, show and hide calls
 * do nothing, and destroy removes only the cone.
 */
using System;
using UnityEngine;

public class PowerupSpotlightLogic : SpotlightLogic
{
	/// <summary>
	/// Owners 0 to 3 get a red, blue, yellow or green tint. Any other value leaves the colour
	/// unchanged.
	/// </summary>
	public int m_owner;
	public float m_started;
	public float m_duration;

	public PowerupSpotlightLogic( IScene _scene, FEntityEngine _entityEngine, int _owner, float _duration)
		: base (_scene, _entityEngine)
	{
		m_owner = _owner;
		m_duration = _duration;
		m_started = BattleScene.m_gameTime;
		// The owner's own channel stays at 1 and the others drop to this value, which gives a
		// half-saturated tint.
		float tintness = .5f;
		if ( m_owner == 0 )
		{
			entityEngine.setGameObjectColor(entityId, p_gameObject, new Color(1, tintness, tintness, 1));
			entityEngine.setGameObjectColor(entityId, m_cone, new Color(1, tintness, tintness, 1));
		}
		else if ( m_owner == 1 )
		{
			entityEngine.setGameObjectColor(entityId, p_gameObject, new Color(tintness, tintness, 1, 1));
			entityEngine.setGameObjectColor(entityId, m_cone, new Color(tintness, tintness, 1, 1));
		}
		else if ( m_owner == 2 )
		{
			entityEngine.setGameObjectColor(entityId, p_gameObject, new Color(1,1,tintness,1));
			entityEngine.setGameObjectColor(entityId, m_cone, new Color(1, 1, tintness, 1));
		}
		else if ( m_owner == 3 )
		{
			entityEngine.setGameObjectColor(entityId, p_gameObject, new Color(tintness, 1, tintness, 1));
			entityEngine.setGameObjectColor(entityId, m_cone, new Color(tintness, 1, tintness, 1));
		}

		entityEngine.setEntityPhysicalScale(m_entityId, 1);
		m_cone.transform.localScale = Vector3.one * 1;

		// The start position is uniform in a 6 by 6 square around the origin, 0.1 above the floor.
		entityEngine.setEntityPosition(entityId, new Vector3(UnityEngine.Random.Range(-3f, 3f), 0.1f, UnityEngine.Random.Range(-3f, 3f)));

		// The removal is not timed locally. The scene receives the entity id and duration through
		// the event system.
		EventManager.dispatchEvent(TLEventType.Scene, "remove game entity", entityId, _duration);
	}
	

	public override void dimm(){}
	public override void show(){}
	public override void hide(){}

	public override void destroy()
	{
		GameObject.Destroy(m_cone);
	}

	public override void update()
	{
		Vector3 heightOnly = Vector3.zero;
		heightOnly.y = SPOT_HEIGHT;
		entityEngine.moveEntity(m_entityId, heightOnly);

		Vector3 pos = entityEngine.m_entities[entityId].position;

		// The texture scrolls against the movement. For example, position (2, y, -1) gives (-0.11,
		// 0.055) plus m_offset.
		Vector2 offSet = new Vector2(-pos.x, -pos.z) * .055f + m_offset;
		p_gameObject.renderer.material.SetTextureOffset("_MainTex", offSet);

		m_cone.transform.position = pos;
		Vector3 dir = entityEngine.m_entities[entityId].position;
		// The angle is measured from the origin to the spotlight on the XZ plane. A spotlight at
		// (0, y, 1) gives 90, which yields a yaw of 0.
		float angle = Mathf.Atan2(dir.z, dir.x) * Mathf.Rad2Deg;
		m_cone.transform.rotation = Quaternion.Euler(new Vector3(0, -angle + 90, 0));
	}
	
	public override void handleCollision( FCollision _collision, int separator )
	{
		if (entityEngine.m_entities[_collision.collidedWithId].type == EntityType.PlayerCharacter )
		{

		}
	}
}
