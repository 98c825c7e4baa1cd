using System.Collections;
using System.IO;
using UnityEngine;

// Inside a namespace, so xunit's Assert comes before the game's own (src/Assert.cs).
namespace GameTests;

using Xunit;
using static Drive;

// Achievements as a new user earns them: boot, Original with play style None, one human against the
// robots, a whole match won by holding the spotlight; the completions end up in the PlayerPrefs file.
// The game end's trackers judge the winner against the second place's score.
public class AchievementTests
{
	// From the first launch to Original's lobby with play style None, seat 2 joined by one human.
	static UnityPlayer joinOriginal(string _prefs)
	{
		UnityPlayer player = Fresh.boot(_prefs);
		player.wait(8f);
		player.tap(512, 384);         // the first launch's briefing
		player.wait(3f);
		player.swipe(700, 300, 400, 300);
		player.wait(1f);
		player.tap(512, 400);         // Original
		player.wait(3f);
		player.tap(160, 422);         // play style None
		player.wait(6f);
		player.tap(512, 384);         // the setup's info card
		player.wait(2f);
		player.tap(40, 40);           // one human joins, the robots take the other seats
		player.wait(2f);
		return player;
	}

	[Fact]
	public void ASoloWinAgainstRobotsSavesTheModeAndPlayStyleAchievements()
	{
		if (Fresh.elsewhere()) return;
		string prefs = Path.GetTempFileName();
		UnityPlayer player = joinOriginal(prefs);
		player.tap(512, 384);         // play
		for (int round = 1; round <= 3; round++)
		{
			player.wait(6f);
			steer(player, 2, () => BattleScene.m_mainSpotlight.getPosition(), () => false, 35f);
			player.wait(8f);
			if (round < 3)
				player.tap(512, 384); // continue
		}
		Assert.IsType<GameMode.Original.GameEnd>(BattleScene.multiModeGameState.m_stateMachine.getCurrentState());
		player.command("quit");

		Assert.Empty(UnityHost.Exceptions);
		string saved = File.ReadAllText(prefs);
		Assert.Contains("i achievement_WinSoloOriginal\t1\n", saved);
		Assert.Contains("i achievement_WinSoloNone\t1\n", saved);
		Assert.DoesNotContain("achievement_WinSoloFatLady", saved);
		Assert.DoesNotContain("achievement_PlayMultiplayerGame2", saved);
	}

	[Fact]
	public void AWinByExactlyOneThousandOverTheSecondPlaceCompletesWinByMinorDifference()
	{
		if (Fresh.elsewhere()) return;
		joinOriginal(Path.GetTempFileName());
		Achievement minor = LocalAchievements.Instance.activeAchievements.Find(a => a is WinByMinorDifference);
		tenor(2).setPoints(1000);
		tenor(0).setPoints(1000);
		LocalAchievements.updateAchievementTrackersAtGameEnd(new ArrayList { 2, 0 });
		Assert.Equal(AchievementState.Available, minor.localState);
		tenor(2).setPoints(2000);
		LocalAchievements.updateAchievementTrackersAtGameEnd(new ArrayList { 2, 0 });
		Assert.Equal(AchievementState.CompletedLocal, minor.localState);
	}
}
