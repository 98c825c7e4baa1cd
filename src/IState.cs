/// <summary>
/// State contract where enter receives an IStatedObject parent, while execute and exit take no
/// arguments.
/// </summary>
public interface IState {
	void enter(IStatedObject _parent);
	void execute();
	void exit();
}
