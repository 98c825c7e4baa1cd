/*
 * Achievement completed locally when a human who wore a helmet at the start of the last round wins
 * the game. "GamePlayStarted" records the ids of the helmeted humans, "GameEnded" records a human
 * winner and runs the check, and "NewGameSetup" clears both. The helmet list used is therefore the
 * one from the latest round.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class WinAsUnderdog :
Achievement,
IListenerDispatcher
{
	/// <summary>
	/// Null before the first round of a game, and empty when no human wore a helmet; either case
	/// stops the check.
	/// </summary>
	private int[] lastRoundStartBullTenorIDs;
	/// <summary>
	/// -1 until a human wins a game, and again after reset.
	/// </summary>
	private int humanWinnerID = -1;
	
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
		case "GamePlayStarted":
			roundStarted();
			break;
			
		case "GameEnded":
			gameEnded( e.m_int );
			break;

		case "NewGameSetup":
			reset();
			break;
		}
	}
	
	private void roundStarted()
	{
		lastRoundStartBullTenorIDs =
			BattleScene.m_players.Where( character => character.isHuman() && character.getHelmet() )
					 .Select( character => character.getPlayerId() )
					 .ToArray();
	}

	private void gameEnded( int _winnerID )
	{
		if ( _winnerID < 0 )
			return;

		if ( BattleScene.m_players[_winnerID].isHuman() )
		{
			humanWinnerID = _winnerID;
		}
		
		checkIfCompleted();
	}
	
	private void checkIfCompleted()
	{
		if ( lastRoundStartBullTenorIDs == null ||
		     lastRoundStartBullTenorIDs.Length == 0 )
		{
			return;
		}
		
		if ( humanWinnerID == -1 )
		{
			return;
		}
		
		for ( int i = 0; i < lastRoundStartBullTenorIDs.Length; i++ )
		{
			// Example: with helmet ids {2, 3}, winner 3 completes the achievement and winner 1
			// does not.
			if ( lastRoundStartBullTenorIDs[i] == humanWinnerID )
			{
				markAsLocalComplete();
			}
		}
	}
	
	private void reset()
	{
		lastRoundStartBullTenorIDs = null;
		humanWinnerID = -1;
	}
}
