using UnityEngine;

// Inside a namespace, so xunit's Assert comes before the game's own (src/Assert.cs).
namespace GameTests;

using Xunit;

// The mode states as the game runs them: the full game restored through the store's purchase path,
// the mode picked on the carousel, two humans seated in the lobby (no computer singers) and START
// (Drive.startMatch).
public class GameModeTests
{
	[Fact]
	public void FatLadyGoesFromPlayThroughARoundEndIntoTheNextCountdown()
	{
		if (Fresh.elsewhere()) return;
		UnityPlayer player = Drive.startMatch(Modes.FatLady, false);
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
