/// <summary>
/// Controller whose state is set through calls instead of touch: aiPress sets CHARGE, aiRelease
/// sets IDLE, and getState reports the current value. It passes itself to the FatLadyAILogic it
/// creates, forwards update to that AI, and switches the AI through activateAI and deactivateAI.
/// Touch, events, activate and deactivate do nothing, and playerId is not used.
/// </summary>
public class VirtualControllerLogic : BasicLogic, IListenerDispatcher, IController
{
    
	public FatLadyAILogic m_aiLogic;
    
    private ControllerStates m_state;

    public VirtualControllerLogic(IScene _scene, ICharacter _parent, int playerId) : base(_scene)
    {            
        m_aiLogic = new FatLadyAILogic(_scene, _parent, this);
        
        m_state = ControllerStates.IDLE;
    }

    public void aiPress()
    {
        m_state = ControllerStates.CHARGE;
    }

    public void aiRelease()
    {
        m_state = ControllerStates.IDLE;
    }

    public ControllerStates getState()
    {        
      return m_state;
    }

    public override void update()
    {
        m_aiLogic.update();
    }

    public void activate()
    {
    }

    public void deactivate()
    {
    }

    public void activateAI()
    {
        m_aiLogic.activate();
    }

    public void deactivateAI()
    {
        m_aiLogic.deactivate();
    }

    public void handleEvent(int _eventIndex)
    {
    }

   

    public override void handleTouch(TouchEventType _type, bool _started, int _touchId)
    {
    }
}
