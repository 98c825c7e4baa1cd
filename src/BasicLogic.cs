/// <summary>
/// Base of the entity logic classes. The scene may be null. entityId stays -1 until an entity is
/// added for this logic; initEntityLogic sets entityId and entityEngine.
/// </summary>
public class BasicLogic : IEntityLogic {
	public IScene p_scene;
	protected FEntityEngine p_entityEngine;
	protected int m_entityId = -1;
	
	public BasicLogic(IScene _scene) {
		p_scene = _scene;
	}
	
	public int entityId {
		get {
			return m_entityId;
		}
		set {
			m_entityId = value;
		}
	}
	
	public FEntityEngine entityEngine {
		get {
			return p_entityEngine;
		}
		set {
			p_entityEngine = value;
		}
	}
	
	public virtual void init() {
		
	}
	
	public virtual void update() {
		
	}
	
	/// <summary>
	/// Removes the entity, as BasicEntity.destroy does, so entityEngine and entityId must be set.
	/// </summary>
	public virtual void destroy() {
		p_entityEngine.removeEntity(m_entityId);
	}
	
	public virtual void handleCollision(FCollision collision, int separator) {
		
	}
	
	public virtual void handleTouch(TouchEventType eventType, bool touchStartedFromInside, int touchId) {
		
	}
}
