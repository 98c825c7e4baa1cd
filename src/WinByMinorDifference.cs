/*
 * Achievement completed locally when a human winner ends exactly 1000 points ahead of second
 * place. LocalAchievements sends "SecondPlaceScore" before "GameEnded", and each message stores
 * its score and rechecks. The scores are static, so they are shared by every instance, and
 * "NewGameSetup" clears them.
 */
using UnityEngine.SocialPlatforms;

public class WinByMinorDifference :
	Achievement,
	IListenerDispatcher
{
	static int firstPlaceScore;
	static int secondPlaceScore;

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

		case "SecondPlaceScore":
			checkSecondPlace( e.m_int );
			break;

		case "NewGameSetup":
			reset();
			break;
		}
	}

	private void checkHighestScore( int _winnerID )
	{
		if ( _winnerID < 0 )
			return;

		ICharacter winner = BattleScene.m_players[_winnerID];

		if ( winner == null )
			return;

		if ( winner.isHuman() )
		{
			// Only a human winner's score is stored; a computer winner leaves the field unchanged.
			firstPlaceScore = winner.getPoints();
		}

		checkIfComplete();
	}

	private void checkIfComplete()
	{
		// If first place is just 1000 points before the second place.
		if ( firstPlaceScore == secondPlaceScore + 1000 )
		{
			// Example: 45000 against 44000 completes it, while 45001 against 44000 does not, since
			// the gap must be exactly 1000.
			markAsLocalComplete();
		}
	}
	
	private void checkSecondPlace( int _secondPlaceScore )
	{
		secondPlaceScore = _secondPlaceScore;
		checkIfComplete();
	}
	
	private void reset()
	{
		firstPlaceScore = 0;
		secondPlaceScore = 0;
	}
}
