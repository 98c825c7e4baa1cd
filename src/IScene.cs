/// <summary>
/// Named scene contract with load, initialize, separate logic and visual updates, and destroy.
/// </summary>
public interface IScene {
	string name { get; set; }
	void load();
	void initialize();
	void updateLogic();
	void updateVisuals();
	void destroy();
}
