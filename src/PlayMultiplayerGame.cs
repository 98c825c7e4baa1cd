/*
 * Achievement completed locally when a game ends with exactly requiredPlayers human players in the
 * battle scene; progress is all or nothing.
 */
using System;
using System.Linq;
using UnityEngine;

public class PlayMultiplayerGame :
	Achievement,
	IListenerDispatcher
{
	public int requiredPlayers = 2;
	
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
			gameEnded();
			break;
		}
	}
	
	private void gameEnded()
	{
		// Counts every human at game end, whoever won, so with the default of 2 a three-human game
		// does not count.
		int humanPlayerCount = BattleScene.m_players.Where( character => character.isHuman() ).Count();
		
		if ( humanPlayerCount == requiredPlayers )
		{
			markAsLocalComplete();
		}
	}
}
