using System.IO;
using UnityEngine;

namespace GameTests;

using Xunit;

public class PowerupsLastManRobotsTests
{
	static void dump(string _label, FEntityEngine _ee, TextWriter _w)
	{
		_w.WriteLine("== " + _label);
		for (int i = 0; i < _ee.m_maxEntities; i++)
		{
			FEntity e = _ee.m_entities[i];
			if (!e.alive || !e.hasTouchData) continue;
			Vector3 s = _ee.m_camera.WorldToScreenPoint(e.position);
			_w.WriteLine(i + " " + (e.logicObject == null ? "-" : e.logicObject.GetType().Name) + " screen " + s + " r " + e.touchData.radius + " d " + e.touchData.dimensions);
		}
	}

	static object field(object _o, string _name)
	{
		return _o.GetType().GetField(_name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public).GetValue(_o);
	}

	static object ui()
	{
		return ((StateMachine)field(BattleScene.m_menuScene, "m_UIstateMachine")).getCurrentState();
	}

	[Fact]
	public void Explore()
	{
		if (Fresh.elsewhere()) return;
		StreamWriter w = new StreamWriter("/tmp/run-match3/explore.txt");
		string prefs = Path.GetTempFileName();
		File.WriteAllText(prefs, "i EverLaunchedVersion15\t1\n");
		UnityPlayer player = Fresh.boot(prefs, w);
		player.wait(8f);
		w.WriteLine("ui state " + ui());
		dump("menu", BattleScene.m_menuScene.entityEngine, w);
		player.swipe(700, 384, 300, 384);
		player.wait(1f);
		player.tap(512, 384);
		player.wait(3f);
		dump("mutators", BattleScene.m_menuScene.entityEngine, w);
		w.WriteLine("ui state " + ui());
		player.tap(160, 422);
		player.wait(8f);
		w.WriteLine("battle state " + BattleScene.m_stateMachine.getCurrentState());
		dump("lobby ui", BattleScene.m_uiEE, w);
		dump("lobby game", BattleScene.m_gameEE, w);
		w.WriteLine("twists " + string.Join(",", BattleScene.m_activeTwists));
		player.tap(512, 384);
		player.wait(3f);
		dump("after info", BattleScene.m_uiEE, w);
		player.tap(60, 60);
		player.wait(1f);
		player.tap(964, 60);
		player.wait(2f);
		dump("after joins", BattleScene.m_uiEE, w);
		for (int i = 0; i < 4; i++) w.WriteLine("player " + i + " " + BattleScene.m_players[i] + " " + BattleScene.m_players[i].isHuman());
		w.WriteLine("active " + string.Join(",", BattleScene.m_activePlayers.ToArray()));
		w.Flush();
		w.Close();
	}

	[Fact]
	public void Explore2()
	{
		if (Fresh.elsewhere()) return;
		StreamWriter w = new StreamWriter("/tmp/run-match3/explore2.txt");
		string prefs = Path.GetTempFileName();
		File.WriteAllText(prefs, "i EverLaunchedVersion15\t1\n");
		GoogleIAB.ownedSkus.Add("valvorio.opera.fullgame");
		UnityPlayer player = Fresh.boot(prefs, w);
		player.wait(8f);
		for (int i = 0; i < 4; i++) { player.swipe(700, 384, 300, 384); player.wait(1f); }
		w.WriteLine("current " + field(((SlidingMenuState)ui()).m_levelList, "m_currentItem"));
		player.tap(512, 384);
		player.wait(1f);
		w.WriteLine("ui state " + ui());
		player.wait(10f);
		w.WriteLine("ui state " + ui() + " full " + Main.IS_FULL_GAME);
		player.tap(512, 384);
		player.wait(3f);
		w.WriteLine("ui state " + ui() + " full " + Main.IS_FULL_GAME + " battle " + BattleScene.m_stateMachine.getCurrentState());
		if (ui() is SlidingMenuState) w.WriteLine("current " + field(((SlidingMenuState)ui()).m_levelList, "m_currentItem"));
		foreach (object o in (System.Array)field(((SlidingMenuState)ui()).m_levelList, "m_items")) w.WriteLine("card " + o + " " + (o is LevelCard ? field(o, "gameMode") + " " + ((LevelCard)o).cardState : ""));
		w.WriteLine("exceptions " + UnityHost.Exceptions.Count);
		foreach (var e in UnityHost.Exceptions) w.WriteLine(e);
		w.Flush();
		w.Close();
		GoogleIAB.ownedSkus.Clear();
	}

	// From the start as a user: the locked card's purchase (the billing stand-in answers paid), the
	// mode's card, the plain play style, the lobby with the given seats, START.
	static UnityPlayer reach(Modes _mode, bool _robots, int _humans, TextWriter _w)
	{
		string prefs = Path.GetTempFileName();
		File.WriteAllText(prefs, "i EverLaunchedVersion15\t1\n");
		GoogleIAB.ownedSkus.Add("valvorio.opera.fullgame");
		UnityPlayer player = Fresh.boot(prefs, _w);
		player.wait(8f);
		// trial carousel: briefing, Original, Phantom, RoyalRumble, Powerups (locked), ...
		for (int i = 0; i < 4; i++) { player.swipe(700, 384, 300, 384); player.wait(1f); }
		player.tap(512, 384);
		player.wait(10f);
		player.tap(512, 384);
		player.wait(3f);
		// full carousel, back on card 4: ..., RoyalRumble, Powerups, LastManStanding
		for (int i = 0; i < (_mode == Modes.Powerups ? 1 : 2); i++) { player.swipe(700, 384, 300, 384); player.wait(1f); }
		player.tap(512, 384);
		player.wait(3f);
		player.tap(160, 422);
		player.wait(8f);
		player.tap(512, 384);
		player.wait(3f);
		player.tap(60, 60);
		player.wait(1f);
		if (_humans > 1) { player.tap(964, 60); player.wait(1f); }
		if (!_robots) { player.tap(968, 384); player.wait(1f); }
		player.tap(512, 384);
		player.wait(3f);
		return player;
	}

	[Fact]
	public void Explore3()
	{
		if (Fresh.elsewhere()) return;
		StreamWriter w = new StreamWriter("/tmp/run-match3/explore3.txt");
		UnityPlayer player = reach(Modes.Powerups, false, 2, w);
		w.WriteLine("twists " + string.Join(",", BattleScene.m_activeTwists));
		w.WriteLine("battle " + BattleScene.m_stateMachine.getCurrentState() + " mode " + BattleScene.m_currentMode);
		for (int i = 0; i < 4; i++) w.WriteLine("player " + i + " " + BattleScene.m_players[i].isHuman());
		w.WriteLine("active " + string.Join(",", BattleScene.m_activePlayers.ToArray()));
		GameMode.Powerups.InGame g = BattleScene.m_stateMachine.getCurrentState() as GameMode.Powerups.InGame;
		for (int i = 0; i < 4; i++) { TouchControllerLogic c = (TouchControllerLogic)BattleScene.m_players[i].getController(); w.WriteLine("ctrl " + i + " " + BattleScene.m_uiEE.m_camera.WorldToScreenPoint(BattleScene.m_uiEE.m_entities[c.entityId].position)); }
		PowerupItem.itemSpawned += delegate(Powerups k) { w.WriteLine("  spawned " + k + " at " + Time.time); };
		for (int t = 0; t < 20; t++) {
			player.wait(1f);
			w.WriteLine("t " + t + " " + (g == null ? "" : "" + g.m_stateMachine.getCurrentState()));
			foreach (PowerupItem it in Object.FindObjectsOfType(typeof(PowerupItem))) w.WriteLine("  item " + it.effectWhenTriggered + " " + it.transform.position);
			for (int i = 2; i < 4; i++) { CharacterLogic c = (CharacterLogic)BattleScene.m_players[i]; w.WriteLine("  p" + i + " " + (c.getPosition()*1000) + " rot " + c.getRotation() + " go " + c.p_gameObject.transform.position + " scale " + (c.p_gameObject.transform.localScale*1000) + " pts " + c.getPoints()); }
			w.Flush(); }
		w.WriteLine("exceptions " + UnityHost.Exceptions.Count);
		foreach (var e in UnityHost.Exceptions) w.WriteLine(e);
		w.Flush();
		w.Close();
		GoogleIAB.ownedSkus.Clear();
	}
}
