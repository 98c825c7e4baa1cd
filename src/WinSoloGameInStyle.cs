/*
 * Achievement completed locally when a game ends with a human winner, exactly one human in the
 * battle, and the active mutator equal to requiredPlayStyle. requiredPlayStyle is a public field,
 * so each achievement object can target its own play style.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class WinSoloGameInStyle : Achievement, IListenerDispatcher
{
	public GameModeMutator requiredPlayStyle;
	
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
	
	public void handleEvent( int _eventIndex ) {
		CEvent e = EventManager.m_events[_eventIndex];
		
		switch ( e.m_message ) {
		case "GameEnded":
			gameEnded( e.m_int );
			break;
		}
	}
	
	private void gameEnded( int _winningPlayerID )
	{
		int humanPlayerCount = BattleScene.m_players.Where( character => character.isHuman() ).Count();

		if ( _winningPlayerID < 0 )
			return;

		// With two humans in the game, even a human win does not count, because humanPlayerCount
		// must be 1.
		if ( BattleScene.m_players[_winningPlayerID].isHuman() &&
		     humanPlayerCount == 1 &&
		     MutatorManager.currentMutator == requiredPlayStyle ) {
			markAsLocalComplete();
		}
	}
}
