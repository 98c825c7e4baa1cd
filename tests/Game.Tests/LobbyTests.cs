using System.IO;
using System.Runtime.CompilerServices;
using UnityEngine;

// Inside a namespace, so xunit's Assert comes before the game's own (src/Assert.cs).
namespace GameTests;

using Xunit;

// The lobby (BattleSetupState) as a player reaches it: the menu's program picture, the carousel's
// Original card, play style None; then taps on the seat corners, the twist toggles, info and back.
public class LobbyTests
{
	// Screen pixels of the lobby's parts on the 1024x768 screen (a UI entity at (x, y) sits at
	// (512 + x, 384 + y)): the seat corners, the twist toggles, the info and back buttons, START.
	public const float CORNER0_X = 60f, CORNER0_Y = 708f, CORNER1_X = 964f, CORNER1_Y = 708f;
	public const float ROBOTS_X = 968f, FAST_X = 884f, BULLS_X = 801f, TWISTS_Y = 384f;
	public const float INFO_X = 964f, BACK_X = 60f, BUTTONS_Y = 384f;
	public const float MIDDLE_X = 512f, MIDDLE_Y = 384f;

	/// <summary>Boots and goes from the menu to the Original lobby with taps, as a user does.</summary>
	public static UnityPlayer toLobby(string _prefs = null)
	{
		UnityPlayer player = Fresh.boot(_prefs);
		player.wait(8f);
		player.tap(512f, 384f);              // the program picture opens the carousel
		player.wait(3f);
		// on to the Original card, the one after the briefing card; a later launch may open the
		// carousel at the buy card to remind of the purchase
		for (int i = 0; i < 10 && BattleScene.m_menuScene.p_game.m_menuPosition != 1; i++)
		{
			if (BattleScene.m_menuScene.p_game.m_menuPosition < 1)
				player.swipe(700f, 300f, 400f, 300f);
			else
				player.swipe(400f, 300f, 700f, 300f);
			player.wait(1f);
		}
		player.tap(512f, 400f);              // the Original card opens the play styles
		player.wait(3f);
		player.tap(160f, 422f);              // play style None, the leftmost card
		player.wait(6f);
		Assert.IsType<BattleSetupState>(BattleScene.m_stateMachine.getCurrentState());
		Assert.Equal(Modes.Original, BattleScene.m_currentMode);
		return player;
	}

	static BattleSetupState lobby()
	{
		return (BattleSetupState)BattleScene.m_stateMachine.getCurrentState();
	}

	static ControllerType seat(int _id)
	{
		return ((TouchControllerLogic)BattleScene.m_players[_id].getController()).m_activeControllerType;
	}

	[Fact]
	public void CornerTapsJoinAndLeaveSeatsAndStartShowsForTwoOrForOneWithRobots()
	{
		if (Fresh.elsewhere()) return;
		UnityPlayer player = toLobby();
		// the first visit opens the controls card by itself; a tap puts it away
		Assert.True(lobby().m_infoCard.m_isVisible);
		player.tap(MIDDLE_X, MIDDLE_Y);
		player.wait(2f);
		Assert.False(lobby().m_infoCard.m_isVisible);
		Assert.Equal(ControllerType.IDLE, seat(0));

		// one human with the robots twist on (its default) may start
		player.tap(CORNER0_X, CORNER0_Y);
		player.wait(1f);
		Assert.Equal(ControllerType.JOINED, seat(0));
		Assert.True(BattleScene.m_activeTwists[2]);
		Assert.True(lobby().m_playButtonCluster.m_isVisible);
		// robots off: one is not enough
		player.tap(ROBOTS_X, TWISTS_Y);
		player.wait(1f);
		Assert.False(BattleScene.m_activeTwists[2]);
		Assert.False(lobby().m_playButtonCluster.m_isVisible);
		// a second human: START; the second leaves again: no START
		player.tap(CORNER1_X, CORNER1_Y);
		player.wait(1f);
		Assert.True(lobby().m_playButtonCluster.m_isVisible);
		player.tap(CORNER1_X, CORNER1_Y);
		player.wait(1f);
		Assert.Equal(ControllerType.IDLE, seat(1));
		Assert.False(lobby().m_playButtonCluster.m_isVisible);

		player.tap(CORNER1_X, CORNER1_Y);
		player.wait(1f);
		player.tap(MIDDLE_X, MIDDLE_Y);
		player.wait(2f);
		Assert.Same(BattleScene.multiModeGameState, BattleScene.m_stateMachine.getCurrentState());
		Assert.IsType<GameMode.Original.Countdown>(BattleScene.multiModeGameState.m_stateMachine.getCurrentState());
		Assert.Equal(new[] { ControllerType.GAME, ControllerType.GAME, ControllerType.NONE, ControllerType.NONE },
			new[] { seat(0), seat(1), seat(2), seat(3) });
		Assert.Empty(UnityHost.Exceptions);
	}

	[Fact]
	public void TheInfoButtonShowsTheControlsCardAndBackGoesToTheMenu()
	{
		if (Fresh.elsewhere()) return;
		UnityPlayer player = toLobby();
		player.tap(MIDDLE_X, MIDDLE_Y);
		player.wait(2f);

		player.tap(INFO_X, BUTTONS_Y);
		player.wait(2f);
		Assert.True(lobby().m_infoCard.m_isVisible);
		player.tap(MIDDLE_X, MIDDLE_Y);
		player.wait(2f);
		Assert.False(lobby().m_infoCard.m_isVisible);

		player.tap(BACK_X, BUTTONS_Y);
		player.wait(3f);
		Assert.True(BattleScene.m_menuMode);
		Assert.True(SlidingMenuState.isActiveState);
		Assert.Empty(UnityHost.Exceptions);
	}

	static readonly string TWIST_PREFS = Path.Combine(Path.GetTempPath(), "GameTests-lobby-twists.txt");

	// Two launches on one PlayerPrefs file, each in a fresh context as a new process would be.
	[Fact]
	public void TheTwistTogglesAreSavedEachUnderItsOwnKeyForTheNextLaunch()
	{
		File.Delete(TWIST_PREFS);
		switchEveryTwistAndQuit();
		launchAgainAndSeeTheTwistsAsLeft();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void switchEveryTwistAndQuit()
	{
		if (Fresh.elsewhere()) return;
		UnityPlayer player = toLobby(TWIST_PREFS);
		player.tap(MIDDLE_X, MIDDLE_Y);
		player.wait(2f);
		// the twist toggles come out once a seat is taken
		player.tap(CORNER0_X, CORNER0_Y);
		player.wait(1f);
		// the defaults: slow, robots, bulls
		Assert.Equal(new[] { false, true, true }, new[] { BattleScene.m_activeTwists[1], BattleScene.m_activeTwists[2], BattleScene.m_activeTwists[3] });
		player.tap(FAST_X, TWISTS_Y);
		player.wait(1f);
		player.tap(BULLS_X, TWISTS_Y);
		player.wait(1f);
		player.tap(ROBOTS_X, TWISTS_Y);
		player.wait(1f);
		Assert.Equal(new[] { true, false, false }, new[] { BattleScene.m_activeTwists[1], BattleScene.m_activeTwists[2], BattleScene.m_activeTwists[3] });
		player.command("quit");
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void launchAgainAndSeeTheTwistsAsLeft()
	{
		if (Fresh.elsewhere()) return;
		UnityPlayer player = toLobby(TWIST_PREFS);
		player.tap(CORNER0_X, CORNER0_Y);
		player.wait(1f);
		Assert.Equal(new[] { true, false, false }, new[] { BattleScene.m_activeTwists[1], BattleScene.m_activeTwists[2], BattleScene.m_activeTwists[3] });
		Assert.Empty(UnityHost.Exceptions);
	}
}
