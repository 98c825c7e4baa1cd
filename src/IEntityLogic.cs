/// <summary>
/// Per-entity behaviour contract held in FEntity.logicObject; it carries its entity id and
/// FEntityEngine and gets lifecycle, collision and TouchEventType touch callbacks.
/// </summary>
public interface IEntityLogic {
	int entityId {
		get;
		set;
	}
	
	FEntityEngine entityEngine {
		get;
		set;
	}

	void init();
	void update();
	void destroy();
	void handleCollision(FCollision collision, int separator);
	void handleTouch(TouchEventType eventType, bool touchStartedFromInside, int touchId);
}
