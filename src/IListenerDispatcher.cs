/// <summary>
/// Single-method contract that handles an event identified by an integer index.
/// </summary>
public interface IListenerDispatcher {
	void handleEvent(int _index);
}
