/// <summary>
/// Controller contract: AI press and release, activation toggles for the player and the AI, and a
/// state query.
/// </summary>
public interface IController {
	void aiPress();
	void aiRelease();
	void activate();
	void deactivate();
	void activateAI();
	void deactivateAI();
	ControllerStates getState();
}
