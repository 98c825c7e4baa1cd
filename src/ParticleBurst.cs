using UnityEngine;

/// <summary>
/// A particle effect as an entity: the prefab is instantiated as the entity's GameObject at the
/// given position, and the entity, with its GameObject, is removed once lifetime seconds of
/// engine updates have passed. A lifetime of -1 keeps it until someone removes entityId. Callers
/// may drop the reference; the engine holds it as the entity's logic.
/// </summary>
public class ParticleBurst : BasicLogic {
	private float m_lifeLeft;
	
	public ParticleBurst(FEntityEngine _entityEngine, GameObject _prefab, Vector3 _position, float _lifetime) : base(null) {
		m_lifeLeft = _lifetime;
		
		entityEngine = _entityEngine;
		m_entityId = entityEngine.addEntity(EntityType.Effect, _position, false);
		entityEngine.createEntityGameObject(m_entityId, _prefab, 1f);
		entityEngine.initEntityLogic(m_entityId, this);
	}
	
	/// <summary>
	/// Time is counted from the engine's updates, so a paused engine keeps the effect.
	/// </summary>
	public override void update() {
		if(m_lifeLeft < 0f){
			return;
		}
		
		m_lifeLeft -= Time.deltaTime;
		if(m_lifeLeft <= 0f){
			destroy();
		}
	}
}
