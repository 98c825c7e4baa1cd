using UnityEngine;

// Inside a namespace, so xunit's Assert comes before the game's own (src/Assert.cs).
namespace GameTests;

using Xunit;

// The mode states as the game runs them: the full game restored through the store's purchase path,
// the mode picked on the carousel, two humans seated in the lobby (no computer singers) and START
// (ModeMatchTests.startMatch).
public class GameModeTests
{
	[Fact]
	public void LastManSeedsNineLivesAndEndsTheGameWhenOnePlayerIsLeft()
	{
		if (Fresh.elsewhere()) return;
		UnityPlayer player = ModeMatchTests.startMatch(Modes.LastManStanding, false);
		GameMode.LastMan.InGame inGame = BattleScene.lastManStandingGameState;
		Assert.Same(inGame, BattleScene.m_stateMachine.getCurrentState());
		Assert.Equal(9000, BattleScene.m_players[2].getPoints());
		Assert.Equal(9000, BattleScene.m_players[3].getPoints());

		player.wait(10f);
		CharacterLogic loser = (CharacterLogic)BattleScene.m_players[3];
		// eight deaths leave one life; the ninth leaves player 2 alone on stage
		for (int death = 1; death <= 9; death++)
		{
			Assert.IsType<GameMode.LastMan.Play>(inGame.m_stateMachine.getCurrentState());
			loser.dieInstantly();
			player.wait(0.5f);
			Assert.Equal(9000 - death * 1000, loser.getPoints());
		}
		Assert.IsType<GameMode.DeathMatch.GameEnd>(inGame.m_stateMachine.getCurrentState());
		Assert.False(BattleScene.isRoundOn());
		Assert.Equal(9000, BattleScene.m_players[2].getPoints());
	}

	[Fact]
	public void FatLadyGoesFromPlayThroughARoundEndIntoTheNextCountdown()
	{
		if (Fresh.elsewhere()) return;
		UnityPlayer player = ModeMatchTests.startMatch(Modes.FatLady, false);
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
