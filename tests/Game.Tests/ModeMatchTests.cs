using System.Collections.Generic;
using System.IO;
using UnityEngine;

// Inside a namespace, so xunit's Assert comes before the game's own (src/Assert.cs).
namespace GameTests;

using Xunit;
using static Drive;

// Phantom, FatLady and RoyalRumble as a user reaches them: the trial carousel's locked Phantom card
// opens the purchase, the store finds the full game already bought (the billing stand-in answers
// paid by the test's own call) and the game unlocks itself; then the mode's card, the plain play
// style, the lobby's seats and START. Seat 2 sits at the bottom left corner, seat 3 at the bottom
// right; a finger down on a corner charges that tenor, lifting it lets the tenor spin on the spot.
public class ModeMatchTests
{
	// One frame of a player steering a seat's tenor at a point: the finger is down while the tenor
	// faces the point, and lifted while it turns.
	static void steer(UnityPlayer _player, int _seat, Vector3 _point)
	{
		CharacterLogic t = tenor(_seat);
		float heading = BattleScene.m_gameEE.m_entities[t.entityId].rotation.y * Mathf.Deg2Rad;
		Vector3 way = _point - t.getPosition();
		way.y = 0f;
		bool facing = Vector3.Angle(new Vector3(Mathf.Sin(heading), 0f, Mathf.Cos(heading)), way) < 15f;
		if (facing && !t.m_controller.m_pressed)
			UnityHost.TouchDown(_seat, CORNERS[_seat].x, CORNERS[_seat].y);
		else if (!facing && t.m_controller.m_pressed)
			UnityHost.TouchUp(_seat);
		_player.wait(UnityPlayer.FRAME);
	}

	// Steers a seat's tenor into a target from its centre side, so each charge shoves the target
	// towards the stage's edge.
	static void shove(UnityPlayer _player, int _seat, Vector3 _target)
	{
		Vector3 outward = new Vector3(_target.x, 0f, _target.z).normalized;
		Vector3 runUp = _target - outward * 2f;
		Vector3 way = tenor(_seat).getPosition() - runUp;
		way.y = 0f;
		bool lined = way.magnitude < 0.8f || Vector3.Dot((tenor(_seat).getPosition() - _target).normalized, outward) < -0.8f;
		steer(_player, _seat, lined ? _target : runUp);
	}

	static void release(UnityPlayer _player, int _seat)
	{
		if (tenor(_seat).m_controller.m_pressed)
			UnityHost.TouchUp(_seat);
		_player.wait(UnityPlayer.FRAME);
	}

	static int totalPoints()
	{
		int points = 0;
		for (int i = 0; i < 4; i++)
			points += BattleScene.m_players[i].getPoints();
		return points;
	}

	// Runs the acts to the game end, tapping the continue cluster in the middle at each round end.
	static void playToTheEnd(UnityPlayer _player, System.Type _roundEnd, System.Type _gameEnd)
	{
		for (int i = 0; i < 500 && !_gameEnd.IsInstanceOfType(stage()); i++)
		{
			_player.wait(1f);
			if (_roundEnd.IsInstanceOfType(stage()))
			{
				_player.wait(8f);
				_player.tap(512f, 384f);
			}
		}
	}

	[Fact]
	public void PhantomSpotShowsAtPointsAndTheFirstToReachItScoresWhileTheShockwaveTossesTheOthers()
	{
		if (Fresh.elsewhere()) return;
		UnityPlayer player = startPlay(Modes.Phantom, true);
		SpotlightLogic spot = BattleScene.m_mainSpotlight;
		Assert.True(spot.catchable);

		// the human heads for the spot; whoever reaches it first scores
		for (int i = 0; i < 1200 && totalPoints() == 0; i++)
			steer(player, 2, spot.getPosition());
		release(player, 2);
		int scorer = System.Array.FindIndex(BattleScene.m_players, p => p.getPoints() > 0);
		Assert.Equal(1000, totalPoints());
		Assert.False(spot.catchable);
		for (int i = 0; i < 4; i++)
			Assert.Equal(i == scorer ? CharacterStates.SINGINGINPHANTOM : CharacterStates.TOSSED, BattleScene.m_players[i].getState());

		// after the shockwave the spot hides, hops over the stage's fixed points, then stops there
		List<Vector3> shownAt = new List<Vector3>();
		Vector3 foreseen = Vector3.zero;
		for (int i = 0; i < 900 && spot.musicalChairMode != MusicalChairsMode.Stopped; i++)
		{
			player.wait(UnityPlayer.FRAME);
			if (spot.musicalChairMode == MusicalChairsMode.Rotating && foreseen == Vector3.zero)
				foreseen = spot.getNextPhantomCatchableSpotLocation();
			if (spot.musicalChairMode == MusicalChairsMode.Rotating && spot.m_currentState == SpotlightState.On && !shownAt.Contains(spot.getPosition()))
				shownAt.Add(spot.getPosition());
		}
		Assert.Equal(2, shownAt.Count);
		// where respawns were kept away from while it hopped
		Assert.Equal(foreseen.x, spot.getPosition().x, 2);
		Assert.Equal(foreseen.z, spot.getPosition().z, 2);
		Assert.True(spot.catchable);
		Assert.Equal(SpotlightState.On, spot.m_currentState);
		Assert.DoesNotContain(spot.getPosition(), shownAt);

		// the next one to reach it scores again
		for (int i = 0; i < 1200 && totalPoints() == 1000; i++)
			steer(player, 2, spot.getPosition());
		Assert.Equal(2000, totalPoints());
		Assert.Empty(UnityHost.Exceptions);
	}

	[Fact]
	public void PhantomTheFirstOfTwoRunnersScoresAndTheOtherIsTossed()
	{
		if (Fresh.elsewhere()) return;
		UnityPlayer player = startPlay(Modes.Phantom, false);
		SpotlightLogic spot = BattleScene.m_mainSpotlight;
		// seat 3 sets off only when seat 2 is halfway there
		Vector3 target = spot.getPosition();
		float start = (tenor(2).getPosition() - target).magnitude;
		for (int i = 0; i < 1200 && totalPoints() == 0; i++)
		{
			steer(player, 2, target);
			if ((tenor(2).getPosition() - target).magnitude < start * 0.5f)
				steer(player, 3, target);
		}
		Assert.Equal(1000, tenor(2).getPoints());
		Assert.Equal(0, tenor(3).getPoints());
		Assert.Equal(CharacterStates.TOSSED, tenor(3).getState());
		// the caught spot gives nothing to the late one
		for (int i = 0; i < 60; i++)
			steer(player, 3, target);
		Assert.Equal(0, tenor(3).getPoints());
		Assert.Empty(UnityHost.Exceptions);
	}

	[Fact]
	public void FatLadyDropsInTakesTheSpotlightIsPushedOffAndTheMatchRunsThreeActs()
	{
		if (Fresh.elsewhere()) return;
		UnityPlayer player = startPlay(Modes.FatLady, true);
		GameMode.FatLady.InGame inGame = BattleScene.fatLadyGameState;
		// the lady's timer fires within the act's first seconds: her shadow falls, she lands and
		// takes the spotlight
		for (int i = 0; i < 1200 && !inGame.ladyFall.isGoingToSpawn; i++)
			player.wait(UnityPlayer.FRAME);
		Assert.Equal(-1, inGame.lady.entityId);
		for (int i = 0; i < 600 && BattleScene.m_highlightedPlayer != FatLadyLogic.LADY_FAKE_PLAYER_ID; i++)
			player.wait(UnityPlayer.FRAME);
		Assert.IsType<FatLady.AliveState>(inGame.lady.stateMachine.getGlobalState());

		// the robots push her until she falls off
		for (int i = 0; i < 5400 && !(inGame.lady.stateMachine.getGlobalState() is FatLady.DeadState); i++)
			player.wait(UnityPlayer.FRAME);
		Assert.IsType<FatLady.FallingState>(inGame.lady.stateMachine.getCurrentState());
		Assert.NotEqual(FatLadyLogic.LADY_FAKE_PLAYER_ID, BattleScene.m_highlightedPlayer);

		playToTheEnd(player, typeof(GameMode.Original.RoundEnd), typeof(GameMode.FatLady.GameEnd));
		Assert.IsType<GameMode.FatLady.GameEnd>(stage());
		Assert.Equal(3, BattleScene.m_roundNumber);
		Assert.Empty(UnityHost.Exceptions);
	}

	[Fact]
	public void FatLadyPushedOffHandsTheSpotlightToHerPusher()
	{
		if (Fresh.elsewhere()) return;
		UnityPlayer player = startPlay(Modes.FatLady, false);
		FatLadyLogic lady = BattleScene.fatLadyGameState.lady;
		for (int i = 0; i < 1800 && BattleScene.m_highlightedPlayer != FatLadyLogic.LADY_FAKE_PLAYER_ID; i++)
			player.wait(UnityPlayer.FRAME);
		Assert.Equal(FatLadyLogic.LADY_FAKE_PLAYER_ID, BattleScene.m_highlightedPlayer);

		for (int i = 0; i < 3600 && BattleScene.m_highlightedPlayer == FatLadyLogic.LADY_FAKE_PLAYER_ID; i++)
			shove(player, 2, lady.m_gameObject.transform.position);
		release(player, 2);
		Assert.IsType<FatLady.DeadState>(lady.stateMachine.getGlobalState());
		Assert.Equal(2, lady.m_lastCollidedCharacter);
		Assert.Equal(2, BattleScene.m_highlightedPlayer);
		// the act's last second runs out while she is still falling: she is cleared away with it
		Assert.IsType<FatLady.FallingState>(lady.stateMachine.getCurrentState());
		BattleScene.m_currentRoundTime = BattleScene.m_roundLength - 1;
		player.wait(1.2f);
		Assert.IsType<GameMode.Original.RoundEnd>(stage());
		Assert.Equal(-1, lady.entityId);
		Assert.Empty(UnityHost.Exceptions);
	}

	[Fact]
	public void RoyalRumblePushesScoreAndTheMatchRunsThreeRounds()
	{
		if (Fresh.elsewhere()) return;
		UnityPlayer player = startPlay(Modes.RoyalRumble, true);
		// no spotlight to hold: points only come from pushing others off
		for (int i = 0; i < 3600 && totalPoints() == 0; i++)
			player.wait(UnityPlayer.FRAME);
		Assert.Equal(1000, totalPoints());
		Assert.Equal(-1, BattleScene.m_highlightedPlayer);

		playToTheEnd(player, typeof(GameMode.DeathMatch.RoundEnd), typeof(GameMode.DeathMatch.GameEnd));
		Assert.IsType<GameMode.DeathMatch.GameEnd>(stage());
		Assert.Equal(3, BattleScene.m_roundNumber);
		Assert.Empty(UnityHost.Exceptions);
	}

	[Fact]
	public void RoyalRumblePushOffScoresForThePusherAndASelfFallCostsAThousand()
	{
		if (Fresh.elsewhere()) return;
		UnityPlayer player = startPlay(Modes.RoyalRumble, false);
		// seat 2 shoves seat 3 off the stage
		for (int i = 0; i < 3600 && !tenor(3).isDead(); i++)
			shove(player, 2, tenor(3).getPosition());
		release(player, 2);
		Assert.Equal(1000, tenor(2).getPoints());
		Assert.Equal(0, tenor(3).getPoints());

		// then runs off the stage alone
		player.wait(2f);
		for (int i = 0; i < 1200 && !tenor(2).isDead(); i++)
			steer(player, 2, tenor(2).getPosition().normalized * 10f);
		release(player, 2);
		Assert.Equal(0, tenor(2).getPoints());
		Assert.Equal(0, tenor(3).getPoints());
		Assert.Empty(UnityHost.Exceptions);
	}
}
