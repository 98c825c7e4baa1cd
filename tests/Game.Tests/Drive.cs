using System;
using System.IO;
using System.Reflection;
using UnityEngine;

// Inside a namespace, so xunit's Assert comes before the game's own (src/Assert.cs).
namespace GameTests;

using Xunit;

// What several tests do as a player would: reach a mode's lobby and start the match, steer a tenor by
// its corner controller; and the game's private fields they read.
static class Drive
{
	public const string FULL_GAME_SKU = "valvorio.opera.fullgame";
	// the seats' corner controllers: a finger down charges that tenor, a lifted one lets it spin
	public static readonly Vector2[] CORNERS = { new Vector2(40f, 728f), new Vector2(984f, 728f), new Vector2(40f, 40f), new Vector2(984f, 40f) };

	public static object field(object _o, string _name)
	{
		return _o.GetType().GetField(_name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(_o);
	}

	public static CharacterLogic tenor(int _seat)
	{
		return (CharacterLogic)BattleScene.m_players[_seat];
	}

	/// <summary>
	/// A mode as a user reaches it: the trial carousel's locked Phantom card opens the purchase, the
	/// store finds the full game already bought (the billing stand-in answers paid by the test's own
	/// call) and the game unlocks itself; then the mode's card, the plain play style, the lobby's
	/// bottom seats (2, and 3 unless _robots) and START.
	/// </summary>
	public static UnityPlayer startMatch(Modes _mode, bool _robots)
	{
		string prefs = Path.GetTempFileName();
		File.WriteAllText(prefs, "i EverLaunchedVersion15\t1\n");
		GoogleIAB.ownedSkus.Add(FULL_GAME_SKU);
		UnityPlayer player = Fresh.boot(prefs);
		player.wait(8f);
		// trial carousel: briefing, Original, Phantom (locked)
		player.swipe(700f, 384f, 300f, 384f);
		player.wait(2f);
		player.swipe(700f, 384f, 300f, 384f);
		player.wait(2f);
		player.tap(512f, 384f);
		player.wait(3f);
		Assert.True(Main.IS_FULL_GAME);
		player.tap(512f, 384f);
		player.wait(3f);
		// full carousel, back on card 2: briefing, Original, Phantom, FatLady, RoyalRumble, Powerups,
		// LastManStanding
		Modes[] cards = { Modes.Phantom, Modes.FatLady, Modes.RoyalRumble, Modes.Powerups, Modes.LastManStanding };
		for (int i = 0; i < Array.IndexOf(cards, _mode); i++)
		{
			player.swipe(700f, 384f, 300f, 384f);
			player.wait(2f);
		}
		player.tap(512f, 384f);
		player.wait(3f);
		// the plain play style, first of the row
		player.tap(160f, 422f);
		player.wait(6f);
		Assert.Equal(_mode, BattleScene.m_currentMode);
		Assert.IsType<BattleSetupState>(BattleScene.m_stateMachine.getCurrentState());
		// the first visit opens the info card; a tap closes it
		player.tap(512f, 384f);
		player.wait(3f);
		player.tap(CORNERS[2].x, CORNERS[2].y);
		player.wait(1f);
		if (!_robots)
		{
			player.tap(CORNERS[3].x, CORNERS[3].y);
			player.wait(1f);
			// the robots toggle, rightmost on the twist panel
			player.tap(968f, 384f);
		}
		player.wait(2f);
		Assert.Equal(_robots, BattleScene.m_activeTwists[2]);
		// START
		player.tap(512f, 384f);
		for (int i = 0; i < 40 && BattleScene.m_stateMachine.getCurrentState() is BattleSetupState; i++)
			player.wait(0.5f);
		Assert.Empty(UnityHost.Exceptions);
		Assert.Equal(_robots ? 4 : 2, BattleScene.m_activePlayers.Count);
		return player;
	}

	/// <summary>The match from the start, run through its countdown into the first act's play.</summary>
	public static UnityPlayer startPlay(Modes _mode, bool _robots)
	{
		UnityPlayer player = startMatch(_mode, _robots);
		for (int i = 0; i < 30 && stage().GetType().Name != "Play"; i++)
			player.wait(0.5f);
		return player;
	}

	/// <summary>The state of the mode's own machine (InGame's m_stateMachine) in the match.</summary>
	public static IState stage()
	{
		object inGame = BattleScene.m_stateMachine.getCurrentState();
		return ((StateMachine)inGame.GetType().GetField("m_stateMachine").GetValue(inGame)).getCurrentState();
	}

	/// <summary>
	/// Plays a seat by touch: the finger stays down on its corner while the tenor faces the goal (it
	/// charges ahead) and lifts otherwise (it spins on the spot), until _done or the time is up.
	/// True when _done came true.
	/// </summary>
	public static bool steer(UnityPlayer _player, int _seat, Func<Vector3> _goal, Func<bool> _done, float _seconds)
	{
		bool down = false;
		for (float t = 0; t < _seconds && !_done(); t += UnityPlayer.FRAME)
		{
			Vector3 toGoal = _goal() - tenor(_seat).getPosition();
			toGoal.y = 0f;
			float yaw = tenor(_seat).m_networkObject.clientState.rotation.y * Mathf.Deg2Rad;
			bool facing = toGoal.magnitude > 0.4f && Vector3.Angle(new Vector3(Mathf.Sin(yaw), 0f, Mathf.Cos(yaw)), toGoal) < (down ? 70f : 25f);
			if (facing && !down)
				_player.command("down " + _seat + " " + CORNERS[_seat].x + " " + CORNERS[_seat].y);
			else if (!facing && down)
				_player.command("up " + _seat);
			else
				_player.wait(UnityPlayer.FRAME);
			down = facing;
		}
		if (down)
			_player.command("up " + _seat);
		return _done();
	}
}
