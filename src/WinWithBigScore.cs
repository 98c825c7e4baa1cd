/*
 * Achievement completed locally when a human winner ends a game with at least 100000 points. The
 * score is kept in a static field, shared by every instance and reset to 0 by "NewGameSetup".
 */
using UnityEngine.SocialPlatforms;
public class WinWithBigScore :
	Achievement,
	IListenerDispatcher
{
	private static int highestScoreLastMatch;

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
		case "GameEnded":
			checkHighestScore( e.m_int );
			break;
			
		case "NewGameSetup":
			highestScoreLastMatch = 0;
			break;
		}
	}

	private void checkHighestScore( int _winnerID )
	{
		if ( _winnerID < 0 )
			return;
		
		ICharacter player = BattleScene.m_players[_winnerID];

		if ( player == null )
			return;
		
		if ( player.isHuman() )
		{
			highestScoreLastMatch = player.getPoints();
			
			// Example: 99999 points leaves it open, while 100000 completes it.
			if( highestScoreLastMatch >= 100000 )
			{
				markAsLocalComplete();
			}
		}		
	}
}
