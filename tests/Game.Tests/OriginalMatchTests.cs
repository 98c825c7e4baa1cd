using System;
using UnityEngine;
using GameMode.Original;

// Inside a namespace, so xunit's Assert comes before the game's own (src/Assert.cs).
namespace GameTests;

using Xunit;
using static Drive;

// Original matches as players play them: from the lobby (LobbyTests.toLobby), seats taken by corner
// taps, START, and the tenors driven by fingers on their corner controllers. Rounds run their full
// length (30 s in Original; the debug round length is only for debug builds).
public class OriginalMatchTests
{
	const float CLOCK_X = 60f, END_X = 60f, QUIT_X = 60f, BUTTONS_Y = 384f;

	/// <summary>From the boot to the first act's Play: seat 0 and 1 humans, robots off unless _robots
	/// (then seat 0 alone).</summary>
	static UnityPlayer startMatch(bool _robots)
	{
		UnityPlayer player = LobbyTests.toLobby();
		player.tap(LobbyTests.MIDDLE_X, LobbyTests.MIDDLE_Y); // the controls card of the first visit
		player.wait(2f);
		player.tap(LobbyTests.CORNER0_X, LobbyTests.CORNER0_Y);
		player.wait(1f);
		if (!_robots)
		{
			player.tap(LobbyTests.CORNER1_X, LobbyTests.CORNER1_Y);
			player.wait(1f);
			player.tap(LobbyTests.ROBOTS_X, LobbyTests.TWISTS_Y);
			player.wait(1f);
		}
		player.tap(LobbyTests.MIDDLE_X, LobbyTests.MIDDLE_Y); // START
		player.wait(2f);
		Assert.IsType<Countdown>(current());
		waitFor<Play>(player, 15f);
		return player;
	}

	static IState current()
	{
		return BattleScene.multiModeGameState.m_stateMachine.getCurrentState();
	}

	static void waitFor<T>(UnityPlayer _player, float _seconds)
	{
		for (float t = 0; t < _seconds && !(current() is T); t += 0.1f)
			_player.wait(0.1f);
		Assert.IsType<T>(current());
	}

	static void takeTheSpotlight(UnityPlayer _player, int _seat)
	{
		steer(_player, _seat, () => BattleScene.m_mainSpotlight.getPosition(), () => BattleScene.m_highlightedPlayer == _seat, 15f);
		Assert.Equal(_seat, BattleScene.m_highlightedPlayer);
	}

	// The round end's continue cluster comes up in the middle after the bows; a tap goes on.
	static void continueFromTheRoundEnd(UnityPlayer _player)
	{
		RoundEnd roundEnd = (RoundEnd)current();
		for (float t = 0; t < 10f && !roundEnd.m_playButtonCluster.m_isVisible; t += 0.1f)
			_player.wait(0.1f);
		_player.wait(1f);
		_player.tap(LobbyTests.MIDDLE_X, LobbyTests.MIDDLE_Y);
		_player.wait(1f);
		Assert.IsType<Countdown>(current());
		waitFor<Play>(_player, 15f);
	}

	static GameEnd waitForTheWinner(UnityPlayer _player)
	{
		waitFor<GameEnd>(_player, 35f);
		GameEnd gameEnd = (GameEnd)current();
		for (float t = 0; t < 20f && !gameEnd.m_playButtonCluster.m_isVisible; t += 0.1f)
			_player.wait(0.1f);
		Assert.True(gameEnd.m_playButtonCluster.m_isVisible);
		return gameEnd;
	}

	[Fact]
	public void TheSpotlightHolderScoresAThousandEverySecondAndNobodyElseScores()
	{
		if (Fresh.elsewhere()) return;
		UnityPlayer player = startMatch(false);
		takeTheSpotlight(player, 0);
		int points = tenor(0).getPoints();
		player.wait(3.05f);
		Assert.InRange(tenor(0).getPoints() - points, 2000, 3000);
		Assert.Equal(0, tenor(1).getPoints());
		Assert.Empty(UnityHost.Exceptions);
	}

	[Fact]
	public void APushKnocksATenorOffTheStageAndItComesBack()
	{
		if (Fresh.elsewhere()) return;
		UnityPlayer player = startMatch(false);
		steer(player, 1, () => tenor(0).getPosition(), () => tenor(0).getState() == CharacterStates.FALLING, 20f);
		Assert.Equal(CharacterStates.FALLING, tenor(0).getState());
		player.wait(3f);
		Assert.True(tenor(0).isShown());
		Assert.Contains(tenor(0).getState(), new[] { CharacterStates.IDLE, CharacterStates.CHARGE });
		Assert.InRange(tenor(0).getPosition().magnitude, 0f, BattleParams.STAGE_RADIUS);
		Assert.Empty(UnityHost.Exceptions);
	}

	[Fact]
	public void TwoHumansPlayThreeActsWithRoundEndsBetweenAndTheWinnerTakesTheSpotlight()
	{
		if (Fresh.elsewhere()) return;
		UnityPlayer player = startMatch(false);
		Assert.Equal(1, BattleScene.m_roundNumber);
		takeTheSpotlight(player, 0);
		// act one's time runs out: a round end, then act two
		waitFor<RoundEnd>(player, 35f);
		Assert.Equal(2, BattleScene.m_roundNumber);
		continueFromTheRoundEnd(player);
		takeTheSpotlight(player, 1);
		waitFor<RoundEnd>(player, 35f);
		Assert.Equal(3, BattleScene.m_roundNumber);
		continueFromTheRoundEnd(player);
		takeTheSpotlight(player, 0);
		// the third act ends the game
		waitForTheWinner(player);
		Assert.Equal(3, BattleScene.m_roundNumber);
		Assert.NotEqual(tenor(0).getPoints(), tenor(1).getPoints());
		int winner = tenor(0).getPoints() > tenor(1).getPoints() ? 0 : 1;
		Assert.True(tenor(winner).isShown());
		Assert.False(tenor(1 - winner).isShown());
		Vector3 offSpot = BattleScene.m_mainSpotlight.getPosition() - tenor(winner).getPosition();
		Assert.InRange(new Vector2(offSpot.x, offSpot.z).magnitude, 0f, 0.01f);

		// "play" goes back to the lobby
		player.tap(LobbyTests.MIDDLE_X, LobbyTests.MIDDLE_Y);
		player.wait(3f);
		Assert.IsType<BattleSetupState>(BattleScene.m_stateMachine.getCurrentState());
		Assert.Empty(UnityHost.Exceptions);
	}

	[Fact]
	public void OneHumanWithRobotsPlaysToTheGameEndAndEndGoesToTheMenu()
	{
		if (Fresh.elsewhere()) return;
		UnityPlayer player = startMatch(true);
		// START filled the empty seats with computer singers
		Assert.Equal(3, BattleScene.m_aiPlayers.Count);
		for (int seat = 1; seat < 4; seat++)
			Assert.Equal(ControllerType.AIGAME, ((TouchControllerLogic)tenor(seat).getController()).m_activeControllerType);
		waitFor<RoundEnd>(player, 35f);
		continueFromTheRoundEnd(player);
		waitFor<RoundEnd>(player, 35f);
		continueFromTheRoundEnd(player);
		waitForTheWinner(player);
		Assert.True(tenor(1).getPoints() + tenor(2).getPoints() + tenor(3).getPoints() > 0);

		player.tap(END_X, BUTTONS_Y);
		player.wait(3f);
		Assert.True(BattleScene.m_menuMode);
		Assert.True(SlidingMenuState.isActiveState);
		Assert.Empty(UnityHost.Exceptions);
	}

	[Fact]
	public void TheClockOrTheAppGoingAwayPausesAndThePauseScreenResumesOrQuitsToTheMenu()
	{
		if (Fresh.elsewhere()) return;
		UnityPlayer player = startMatch(false);
		player.tap(CLOCK_X, BUTTONS_Y);
		player.wait(1f);
		Assert.IsType<Pause>(current());
		int roundTime = BattleScene.m_currentRoundTime;
		player.wait(3f);
		Assert.Equal(roundTime, BattleScene.m_currentRoundTime);
		// RESUME in the middle; a second tap while it leaves does not stop it shrinking away
		PlayButtonCluster resume = ((Pause)current()).m_playButtonCluster;
		player.tap(LobbyTests.MIDDLE_X, LobbyTests.MIDDLE_Y);
		player.wait(0.1f);
		player.tap(LobbyTests.MIDDLE_X, LobbyTests.MIDDLE_Y);
		player.wait(0.5f);
		Assert.IsType<Pause>(current());
		Assert.Equal(0f, BattleScene.m_uiEE.m_entities[resume.entityId].visualData.scale);
		player.wait(1.4f);
		Assert.IsType<Play>(current());
		player.wait(2f);
		Assert.True(BattleScene.m_currentRoundTime > roundTime);

		// the app goes to the background and comes back: paused
		player.command("pause");
		player.command("resume");
		player.wait(1f);
		Assert.IsType<Pause>(current());
		player.tap(QUIT_X, BUTTONS_Y);
		player.wait(3f);
		Assert.True(BattleScene.m_menuMode);
		Assert.True(SlidingMenuState.isActiveState);
		Assert.Empty(UnityHost.Exceptions);
	}
}
