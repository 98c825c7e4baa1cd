/*
 * Logic object whose constructor only passes the scene to BasicLogic; every method, including the
 * listener, update and touch overrides, has an empty body.
 */
using UnityEngine;

public class ControllerLogic : BasicLogic, IListenerDispatcher
{
	public ControllerLogic(IScene _scene) : base(_scene)
	{
	}

	void initialize(Color _color)
	{
	}

	public void handleEvent(int _eventIndex)
	{
	}
	
	public void activate()
	{
	}
	
	public void deactivate()
	{
	}

	public void press()
	{
	}

	public void release()
	{
	}

	public override void update ()
	{
	}

	public override void handleTouch (TouchEventType _type, bool _started, int _touchId)
	{
	}
}
