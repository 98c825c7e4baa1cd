//this class is a state machine, which uses a state pattern to allow easy state changes and revertions. it provides an extra state, globalState, which is handled parallel to normal states;
public class StateMachine {	
	
	//parent of this state
	private IStatedObject m_parent;
	
	//states
	private IState m_currentState, m_previousState, m_globalState;
	
	//////////////////////////////////////////////
	#region construct
	//////////////////////////////////////////////
	//constructor,
	public StateMachine(IStatedObject _parent) {
		m_parent = _parent;
	}
	
	/// <summary>
	/// Without a parent, states receive null in enter().
	/// </summary>
	public StateMachine() {
		
	}
	#endregion
	
	//////////////////////////////////////////////
	#region const / setget
	//////////////////////////////////////////////
	private void setCurrentState(IState _s) {
		m_currentState = _s;
	}
	
	private void setPreviousState(IState _s) {
		m_previousState = _s;
	}
	
	private void setGlobalState(IState _s) {
		m_globalState = _s;
	}
	
	public IState getCurrentState() {
		return m_currentState;	
	}
	
	public IState getPreviousState() {
		return m_previousState;	
	}
	
	public IState getGlobalState() {
		return m_globalState;	
	}
	#endregion
	
	//////////////////////////////////////////////
	#region state management
	//////////////////////////////////////////////
	//execute state
	public void update() {
		if(m_globalState != null) {
			m_globalState.execute();
		}

		if(m_currentState != null) {
			m_currentState.execute();	
		}
	}
	
	//changes state, gives the state a reference to it's owner
	public void changeState(IState newState) {       
        // Order matters: previous is recorded and the old state exits before the new one enters.
        if(m_currentState != null && newState != null) {
	       	m_previousState = m_currentState;
            m_currentState.exit(); 
            m_currentState = newState;
            m_currentState.enter(m_parent);
        } else if(newState != null) {
        	m_currentState = newState;
            m_currentState.enter(m_parent);
        } else if(m_currentState != null) {
	       	m_previousState = m_currentState;
            m_currentState.exit(); 
            m_currentState = newState;       	
        }
	}
	
	//changes global state, gives the state a reference to it's owner
	public void changeGlobalState(IState newState) { 
		if(m_globalState != null && newState != null) {
        	m_globalState.exit(); 
            m_globalState = newState;
            m_globalState.enter(m_parent);
        } else if(newState != null) {
            m_globalState = newState;
            m_globalState.enter(m_parent);
        } else if(m_globalState != null) {
            m_globalState.exit(); 
            m_globalState = newState;
        }
	}
	
	//revert to previous state    
	public void revertToPreviousState() {
		// Reverting makes the reverted-from state the new previous one, so two reverts toggle
		// between two states.
		if(m_previousState != null) {
			changeState(m_previousState);
		}
	}
	#endregion		
	
	//////////////////////////////////////////////
	#region destruction
	//////////////////////////////////////////////
	public void destroy() {
		// Only exits states; references are kept, so a later update still executes them.
		if(m_currentState != null) {
	        m_currentState.exit();
		}
        
		if(m_globalState != null) {
	        m_globalState.exit();
		}
	}
	#endregion
}
