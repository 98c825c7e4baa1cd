/*
 * Achievement completed locally when a "WilhelmScreamed" message arrives on the achievement
 * channel; progress reads 100 once completed locally or reported, otherwise 0.
 */
using UnityEngine;

public class HearWilhelmScream :
	Achievement,
	IListenerDispatcher
{
	public void Awake()
	{
		EventManager.addEventListener( this, TLEventType.Achievement );
	}

	public override double getCurrentPercentage()
	{
		if ( localState == AchievementState.CompletedLocal ||
			 localState == AchievementState.CompletedRemoteReported )
		{
			return 100.0;
		}		

		return 0.0;
	}
	
	public void handleEvent( int _eventIndex )
	{
		CEvent e = EventManager.m_events[_eventIndex];
		
		switch ( e.m_message )
		{
		case "WilhelmScreamed":
			markAsLocalComplete();
			break;
		}
	}
}
