using System.IO;
using UnityEngine;

// Inside a namespace, so xunit's Assert comes before the game's own (src/Assert.cs).
namespace GameTests;

using Xunit;
using static Drive;

// Powerups, Last Man Standing and the robots twist, run from the start as a user would: the locked
// mode's card opens the purchase, which the store restores (the billing stand-in is set paid by the
// test), then the mode's card, the plain play style, the lobby's seats and START. A tenor is driven by
// its corner controller: a finger down charges it, lifting the finger lets it spin on the spot.
public class PowerupsLastManRobotsTests
{
	static Object find(System.Type _type)
	{
		Object[] found = Object.FindObjectsOfType(_type);
		return found.Length > 0 ? found[0] : null;
	}

	static GameObject drop(string _item, int _atId)
	{
		GameObject prefab = (GameObject)Resources.Load("Powerups/" + _item);
		return (GameObject)Object.Instantiate(prefab, tenor(_atId).getPosition(), prefab.transform.rotation);
	}

	[Fact]
	public void PowerupsDropItemsAtTheSpawnPointsAndATenorRunOntoOnePicksItUp()
	{
		if (Fresh.elsewhere()) return;
		UnityPlayer player = startPlay(Modes.Powerups, false);
		player.wait(5f);
		Assert.IsType<GameMode.Powerups.Play>(stage());

		PowerupItem item = null;
		for (float t = 0; t < 30f && item == null; t += 0.5f)
		{
			player.wait(0.5f);
			item = (PowerupItem)find(typeof(PowerupItem));
		}
		Assert.NotNull(item);
		Vector3[] spawnPoints = { new Vector3(-0.95f, 0.55f, 3.05f), new Vector3(2.6f, 0.55f, 1.8f), new Vector3(1.85f, 0.55f, -2.78f), new Vector3(-2.6f, 0.55f, -1.7f) };
		Assert.Contains(spawnPoints, p => (p * (BattleParams.STAGE_RADIUS / 4.5f) - item.transform.position).magnitude < 0.01f);

		Powerups kind = item.effectWhenTriggered;
		Vector3 at = item.transform.position;
		Assert.True(steer(player, 2, () => at, () => item == null, 20f));
		switch (kind)
		{
			case Powerups.MegaSize: Assert.Equal(PowerItemState.Positive, tenor(2).sizeItemState); break;
			case Powerups.MiniSize: Assert.Equal(PowerItemState.Negative, tenor(2).sizeItemState); break;
			case Powerups.Shout: Assert.Equal(CharacterStates.SINGINGINPHANTOM, tenor(2).getState()); break;
			case Powerups.Bomb: Assert.Same(tenor(2), ((CarriedTransferrable)find(typeof(CarriedTransferrable))).carrier); break;
		}
		Assert.Empty(UnityHost.Exceptions);
	}

	[Fact]
	public void PickingUpGrowOrShrinkResizesATenorForTenSecondsAndAShoutTossesTheOthersOff()
	{
		if (Fresh.elsewhere()) return;
		UnityPlayer player = startPlay(Modes.Powerups, false);
		player.wait(5f);
		float size = tenor(2).p_gameObject.transform.localScale.x;

		drop("MegaMushroom", 2);
		player.wait(0.1f);
		Assert.Equal(PowerItemState.Positive, tenor(2).sizeItemState);
		Assert.True(tenor(2).p_gameObject.transform.localScale.x > size);
		Assert.Null(find(typeof(PowerupItem)));

		// a pause keeps the grown tenor's low chant
		player.tap(60, 384);
		player.wait(2f);
		Assert.IsType<GameMode.Powerups.Pause>(stage());
		player.tap(512, 384);
		player.wait(2f);
		Assert.IsType<GameMode.Powerups.Play>(stage());
		Assert.Same(tenor(2).getLowChant(), AudioManager.chantChannelsLow[2].clip);
		Assert.Same(tenor(2).getHighChant(), AudioManager.chantChannelsHigh[2].clip);

		// a shrink ends the grow
		drop("MiniMushroom", 2);
		player.wait(0.1f);
		Assert.Equal(PowerItemState.Negative, tenor(2).sizeItemState);
		Assert.True(tenor(2).p_gameObject.transform.localScale.x < size);
		player.wait(10f);
		Assert.Equal(PowerItemState.Neutral, tenor(2).sizeItemState);
		Assert.Equal(size, tenor(2).p_gameObject.transform.localScale.x);

		// the shouter sings and the blast tosses the other off the stage
		drop("Shout", 3);
		player.wait(0.5f);
		Assert.Equal(CharacterStates.SINGINGINPHANTOM, tenor(3).getState());
		Assert.Equal(CharacterStates.FALLING, tenor(2).getState());
		Assert.Empty(UnityHost.Exceptions);
	}

	[Fact]
	public void TheBombPassesOnTouchAndKnocksOutWhoeverCarriesItAfterSevenSeconds()
	{
		if (Fresh.elsewhere()) return;
		UnityPlayer player = startPlay(Modes.Powerups, false);
		player.wait(5f);

		drop("Bomb", 2);
		player.wait(0.1f);
		CarriedTransferrable bomb = (CarriedTransferrable)find(typeof(CarriedTransferrable));
		Assert.Same(tenor(2), bomb.carrier);

		// player 3 runs into the carrier
		Assert.True(steer(player, 3, () => tenor(2).getPosition(), () => bomb.carrier == tenor(3), 5f));
		CharacterLogic last = null;
		for (float t = 0; t < 8f && bomb != null; t += UnityPlayer.FRAME)
		{
			last = bomb.carrier;
			player.wait(UnityPlayer.FRAME);
		}
		Assert.True(bomb == null);
		Assert.True(last.isDead());
		Assert.False(tenor(last.m_playerId == 2 ? 3 : 2).isDead());
		Assert.Empty(UnityHost.Exceptions);
	}

	[Fact]
	public void LastManTakesALifeAFallAndEndsTheGameInOneActWhenOneIsLeft()
	{
		if (Fresh.elsewhere()) return;
		UnityPlayer player = startPlay(Modes.LastManStanding, false);
		Assert.Equal(9000, tenor(2).getPoints());
		Assert.Equal(9000, tenor(3).getPoints());
		player.wait(5f);
		Assert.IsType<GameMode.LastMan.Play>(stage());

		// a held finger runs player 2 off the stage after every respawn
		player.command("down 2 60 60");
		int lives = 9000;
		for (float t = 0; t < 60f && stage() is GameMode.LastMan.Play; t += 0.1f)
		{
			player.wait(0.1f);
			Assert.True(tenor(2).getPoints() == lives || tenor(2).getPoints() == lives - 1000);
			lives = tenor(2).getPoints();
		}
		player.command("up 2");
		Assert.Equal(0, lives);
		Assert.IsType<GameMode.DeathMatch.GameEnd>(stage());
		Assert.Equal(1, BattleScene.m_roundNumber);
		Assert.True(tenor(3).getPoints() > 0);
		// the controller reads OUT and stays dark
		Assert.True((bool)typeof(TouchControllerLogic).GetField("killFlashes", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(tenor(2).getController()));

		// the winner bows in the spotlight, then "play" goes back to the lobby
		player.wait(16f);
		Assert.Equal(3, (int)BattleScene.calculateResults()[0]);
		Assert.True(tenor(3).isShown());
		Assert.False(tenor(2).isShown());
		player.tap(512, 384);
		player.wait(2f);
		Assert.IsType<BattleSetupState>(BattleScene.m_stateMachine.getCurrentState());
		Assert.Empty(UnityHost.Exceptions);
	}

	[Fact]
	public void RobotsFillTheEmptySeatsChargeAndTurnOnTheirOwnAndPlayOnAfterTheHumanIsOut()
	{
		if (Fresh.elsewhere()) return;
		UnityPlayer player = startMatch(Modes.LastManStanding, true);
		Assert.Equal(4, BattleScene.m_activePlayers.Count);
		for (int i = 0; i < 4; i++)
		{
			Assert.Equal(i == 2, tenor(i).isHuman());
			Assert.Equal(9000, tenor(i).getPoints());
		}
		player.wait(5f);

		float[] turned = new float[4];
		bool[] charged = new bool[4];
		for (float t = 0; t < 15f; t += UnityPlayer.FRAME)
		{
			float[] yaw = new float[4];
			for (int i = 0; i < 4; i++)
				yaw[i] = tenor(i).getRotation().y;
			player.wait(UnityPlayer.FRAME);
			for (int i = 0; i < 4; i++)
			{
				turned[i] += Mathf.Abs(tenor(i).getRotation().y - yaw[i]);
				charged[i] |= tenor(i).getState() == CharacterStates.CHARGE;
			}
		}
		Assert.Equal(new[] { true, true, false, true }, charged);
		Assert.All(new[] { 0, 1, 3 }, i => Assert.True(turned[i] > 90f));

		// the human runs off the stage until out; three robots are left and play on
		player.command("down 2 60 60");
		for (float t = 0; t < 50f && tenor(2).getPoints() > 0; t += 0.5f)
			player.wait(0.5f);
		player.command("up 2");
		Assert.Equal(0, tenor(2).getPoints());
		player.wait(3f);
		Assert.IsType<GameMode.LastMan.Play>(stage());
		Assert.True(tenor(2).isDead());

		// time runs out: the game ends in one act
		for (float t = 0; t < 90f && stage() is GameMode.LastMan.Play; t += 0.5f)
			player.wait(0.5f);
		Assert.IsType<GameMode.DeathMatch.GameEnd>(stage());
		Assert.Equal(1, BattleScene.m_roundNumber);
		Assert.Empty(UnityHost.Exceptions);
	}
}
