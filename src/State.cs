/// <summary>
/// Empty IState base; subclasses override enter, execute or exit.
/// </summary>
public class State : IState {
	
	public State() {
		
	}
	
	public virtual void enter(IStatedObject _parent) {
		
	}
	
	public virtual void execute() {
		
	}
	
	public virtual void exit() {
		
	}
}
