using System.IO;
using UnityEngine;

// Inside a namespace, so xunit's Assert comes before the game's own (src/Assert.cs).
namespace GameTests;

using Xunit;

// The mode states as the game runs them: boot through the player, pick a mode as the menu's level
// card does, seat two humans in the setup (no computer singers) and press play.
public class GameModeTests
{
	static UnityPlayer startMatch(Modes mode)
	{
		UnityPlayer player = Fresh.boot();
		player.wait(3f);
		// not the first visit: the setup shows its controls instead of the info card
		PmSaveInterface.saveValue(BattleSetupState.IS_INFO_SHOWN_BEFORE, true);
		BattleScene.m_menuScene.levelSelected(mode);
		player.wait(7f);
		BattleScene.m_activeTwists[2] = false;
		EventManager.dispatchEvent(TLEventType.State, "toggle player", 0);
		EventManager.dispatchEvent(TLEventType.State, "toggle player", 1);
		player.wait(1f);
		EventManager.dispatchEvent(TLEventType.State, "play");
		player.wait(1f);
		return player;
	}

	[Fact]
	public void LastManSeedsNineLivesAndEndsTheGameWhenOnePlayerIsLeft()
	{
		if (Fresh.elsewhere()) return;
		UnityPlayer player = startMatch(Modes.LastManStanding);
		GameMode.LastMan.InGame inGame = BattleScene.lastManStandingGameState;
		Assert.Same(inGame, BattleScene.m_stateMachine.getCurrentState());
		Assert.Equal(9000, BattleScene.m_players[0].getPoints());
		Assert.Equal(9000, BattleScene.m_players[1].getPoints());

		player.wait(10f);
		CharacterLogic loser = (CharacterLogic)BattleScene.m_players[1];
		// eight deaths leave one life; the ninth leaves player 0 alone on stage
		for (int death = 1; death <= 9; death++)
		{
			Assert.IsType<GameMode.LastMan.Play>(inGame.m_stateMachine.getCurrentState());
			loser.dieInstantly();
			player.wait(0.5f);
			Assert.Equal(9000 - death * 1000, loser.getPoints());
		}
		Assert.IsType<GameMode.DeathMatch.GameEnd>(inGame.m_stateMachine.getCurrentState());
		Assert.False(BattleScene.isRoundOn());
		Assert.Equal(9000, BattleScene.m_players[0].getPoints());
	}

	[Fact]
	public void FatLadyGoesFromPlayThroughARoundEndIntoTheNextCountdown()
	{
		if (Fresh.elsewhere()) return;
		UnityPlayer player = startMatch(Modes.FatLady);
		GameMode.FatLady.InGame inGame = BattleScene.fatLadyGameState;
		player.wait(10f);
		Assert.IsType<GameMode.FatLady.Play>(inGame.m_stateMachine.getCurrentState());

		// the round's last second runs out
		BattleScene.m_currentRoundTime = BattleScene.m_roundLength - 1;
		player.wait(2f);
		Assert.IsType<GameMode.Original.RoundEnd>(inGame.m_stateMachine.getCurrentState());
		Assert.Equal(2, BattleScene.m_roundNumber);

		// the players bow out, then the continue cluster comes up in the middle; tap it
		player.wait(7f);
		player.tap(512f, 384f);
		player.wait(1f);
		Assert.IsType<GameMode.FatLady.Countdown>(inGame.m_stateMachine.getCurrentState());
		player.wait(10f);
		Assert.IsType<GameMode.FatLady.Play>(inGame.m_stateMachine.getCurrentState());
	}
}
