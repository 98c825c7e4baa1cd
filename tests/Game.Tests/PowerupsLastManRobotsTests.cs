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
		int card = System.Array.IndexOf(new Modes[] { Modes.EMPTY, Modes.Original, Modes.Phantom, Modes.FatLady, Modes.RoyalRumble, Modes.Powerups, Modes.LastManStanding }, _mode);
		for (int i = 4; i < card; i++) { player.swipe(700, 384, 300, 384); player.wait(1f); }
		for (int i = 4; i > card; i--) { player.swipe(300, 384, 700, 384); player.wait(1f); }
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
			w.WriteLine("t " + t + " " + Time.time + " " + (g == null ? "" : "" + g.m_stateMachine.getCurrentState()));
			foreach (PowerupItem it in Object.FindObjectsOfType(typeof(PowerupItem))) w.WriteLine("  item " + it.effectWhenTriggered + " " + it.transform.position);
			for (int i = 2; i < 4; i++) { CharacterLogic c = (CharacterLogic)BattleScene.m_players[i]; w.WriteLine("  p" + i + " " + (c.getPosition()*1000) + " rot " + c.getRotation() + " go " + c.p_gameObject.transform.position + " scale " + (c.p_gameObject.transform.localScale*1000) + " pts " + c.getPoints() + " size " + c.sizeItemState); }
			w.Flush(); }
		w.WriteLine("exceptions " + UnityHost.Exceptions.Count);
		foreach (var e in UnityHost.Exceptions) w.WriteLine(e);
		w.Flush();
		w.Close();
		GoogleIAB.ownedSkus.Clear();
	}

	static void run(string _name, Modes _mode, bool _robots, int _humans, float _secs, System.Action<UnityPlayer> _pre = null)
	{
		StreamWriter w = new StreamWriter("/tmp/run-match3/" + _name + ".txt");
		UnityPlayer player = reach(_mode, _robots, _humans, w);
		if (_pre != null) _pre(player);
		w.WriteLine("twists " + string.Join(",", BattleScene.m_activeTwists));
		w.WriteLine("battle " + BattleScene.m_stateMachine.getCurrentState() + " mode " + BattleScene.m_currentMode);
		for (int i = 0; i < 4; i++) w.WriteLine("player " + i + " " + BattleScene.m_players[i].isHuman() + " " + ((TouchControllerLogic)BattleScene.m_players[i].getController()).m_activeControllerType);
		w.WriteLine("active " + string.Join(",", BattleScene.m_activePlayers.ToArray()));
		int ex = 0;
		object last = null; int inState = 0;
		for (int t = 0; t < _secs; t++) {
			player.wait(1f);
			{
				object g0 = BattleScene.m_stateMachine.getCurrentState();
				object s0 = g0 == null || g0.GetType().GetField("m_stateMachine") == null ? null : ((StateMachine)g0.GetType().GetField("m_stateMachine").GetValue(g0)).getCurrentState();
				if (s0 != last) { last = s0; inState = 0; } else inState++; if (g0 != null && !(g0 is IStatedObject)) w.WriteLine("  battle " + g0);
				if (s0 != null && (s0.GetType().Name == "RoundEnd" && inState == 12 || s0.GetType().Name == "GameEnd" && inState == 16)) { w.WriteLine("  TAP center"); player.tap(512, 384); }
			}
			while (ex < UnityHost.Exceptions.Count) w.WriteLine("  EXCEPTION " + UnityHost.Exceptions[ex++].ToString().Split('\n')[1]);
			object g = BattleScene.m_stateMachine.getCurrentState();
			object sub = g == null ? null : g.GetType().GetField("m_stateMachine") == null ? null : ((StateMachine)g.GetType().GetField("m_stateMachine").GetValue(g)).getCurrentState();
			string ps = "";
			for (int i = 0; i < 4; i++) { CharacterLogic c = (CharacterLogic)BattleScene.m_players[i]; ps += " | p" + i + " " + c.getPosition() + " r" + (int)c.getRotation().y + " pts " + c.getPoints() + " " + c.m_stateMachine.getCurrentState(); }
			foreach (PowerupItem it in Object.FindObjectsOfType(typeof(PowerupItem))) w.WriteLine("  item " + it.effectWhenTriggered + " " + it.transform.position);
			foreach (CarriedTransferrable ct in Object.FindObjectsOfType(typeof(CarriedTransferrable))) w.WriteLine("  bomb carrier " + (ct.carrier == null ? "none" : "" + ct.carrier.m_playerId) + " parent " + ct.transform.parent);
			w.WriteLine("t " + t + " " + g + " / " + sub + " round " + BattleScene.m_currentRoundTime + "/" + BattleScene.m_roundLength + ps);
			w.Flush(); }
		w.WriteLine("exceptions " + UnityHost.Exceptions.Count);
		foreach (var e in UnityHost.Exceptions) w.WriteLine(e);
		w.Flush();
		w.Close();
		GoogleIAB.ownedSkus.Clear();
	}

	[Fact] public void ExLastMan2() { if (Fresh.elsewhere()) return; run("lastman2", Modes.LastManStanding, false, 2, 120); }
	[Fact] public void ExLastManAI() { if (Fresh.elsewhere()) return; run("lastmanai", Modes.LastManStanding, true, 1, 120); }
	[Fact] public void ExBomb()
	{
		if (Fresh.elsewhere()) return;
		StreamWriter w = new StreamWriter("/tmp/run-match3/bomb.txt");
		UnityPlayer player = reach(Modes.Powerups, true, 1, w);
		UnityEngine.Random.seed = 6;
		int ex = 0;
		for (int f = 0; f < 60 * 240; f++) {
			player.wait(UnityPlayer.FRAME);
			if (ex < UnityHost.Exceptions.Count) {
				while (ex < UnityHost.Exceptions.Count) w.WriteLine("  EXCEPTION " + UnityHost.Exceptions[ex++].ToString().Split('\n')[1]);
				foreach (PowerupItem it in Object.FindObjectsOfType(typeof(PowerupItem))) w.WriteLine("  item " + it.effectWhenTriggered + " " + it.transform.position + " scale " + it.transform.localScale);
				foreach (Collider c in Object.FindObjectsOfType(typeof(Collider))) w.WriteLine("  collider " + c.gameObject.name + " " + c.GetType().Name + " pos " + c.transform.position + " trig " + c.isTrigger + " parent " + c.transform.parent);
				for (int i = 0; i < 4; i++) w.WriteLine("  p" + i + " " + ((CharacterLogic)BattleScene.m_players[i]).sizeItemState + " " + BattleScene.m_players[i].getPosition() + " " + ((CharacterLogic)BattleScene.m_players[i]).m_stateMachine.getCurrentState());
				foreach (CarriedTransferrable ct in Object.FindObjectsOfType(typeof(CarriedTransferrable))) w.WriteLine("  bomb carrier " + (ct.carrier == null ? "none" : "" + ct.carrier.m_playerId) + " parent " + ct.transform.parent + " pos " + ct.transform.position + " scale " + ct.transform.localScale + " ppos " + (ct.transform.parent == null ? Vector3.zero : ct.transform.parent.position) + " prot " + (ct.transform.parent == null ? Vector3.zero : ct.transform.parent.eulerAngles));
			}
		}
		w.Close();
		GoogleIAB.ownedSkus.Clear();
	}

	[Fact] public void ExLastManFall() { if (Fresh.elsewhere()) return; run("lastmanfall", Modes.LastManStanding, false, 2, 100, p => { p.wait(6f); p.command("down 0 60 60"); }); }
	[Fact] public void ExPowerupsFull() { if (Fresh.elsewhere()) return; run("powerupsfull", Modes.Powerups, true, 1, 260); }
	[Fact] public void ExPowerupsFull2() { if (Fresh.elsewhere()) return; run("powerupsfull2", Modes.Powerups, false, 2, 260); }
	[Fact] public void ExChant()
	{
		if (Fresh.elsewhere()) return;
		StreamWriter w = new StreamWriter("/tmp/run-match3/chant.txt");
		UnityPlayer player = reach(Modes.Powerups, false, 2, w);
		player.wait(10f);
		for (int i = 0; i < 4; i++) w.WriteLine("before p" + i + " high " + AudioManager.chantChannelsHigh[i].clip + " low " + AudioManager.chantChannelsLow[i].clip + " chant " + BattleScene.m_players[i].getChant() + " H " + BattleScene.m_players[i].getHighChant() + " L " + BattleScene.m_players[i].getLowChant());
		player.tap(60, 384);
		player.wait(2f);
		GameMode.Powerups.InGame g = (GameMode.Powerups.InGame)BattleScene.m_stateMachine.getCurrentState();
		w.WriteLine("state " + g.m_stateMachine.getCurrentState());
		player.tap(512, 384);
		player.wait(3f);
		w.WriteLine("state " + g.m_stateMachine.getCurrentState());
		for (int i = 0; i < 4; i++) w.WriteLine("after p" + i + " high " + AudioManager.chantChannelsHigh[i].clip + " low " + AudioManager.chantChannelsLow[i].clip);
		w.WriteLine("exceptions " + UnityHost.Exceptions.Count);
		w.Close();
		GoogleIAB.ownedSkus.Clear();
	}
	[Fact] public void ExBombSeed1() { if (Fresh.elsewhere()) return; run("bombseed1", Modes.Powerups, true, 1, 240, p => { UnityEngine.Random.seed = 1; }); }
	[Fact] public void ExBombSeed2() { if (Fresh.elsewhere()) return; run("bombseed2", Modes.Powerups, true, 1, 240, p => { UnityEngine.Random.seed = 2; }); }
	[Fact] public void ExBombSeed3() { if (Fresh.elsewhere()) return; run("bombseed3", Modes.Powerups, true, 1, 240, p => { UnityEngine.Random.seed = 3; }); }
	[Fact] public void ExBombSeed4() { if (Fresh.elsewhere()) return; run("bombseed4", Modes.Powerups, true, 1, 240, p => { UnityEngine.Random.seed = 4; }); }
	[Fact] public void ExBombSeed5() { if (Fresh.elsewhere()) return; run("bombseed5", Modes.Powerups, true, 1, 240, p => { UnityEngine.Random.seed = 5; }); }
	[Fact] public void ExBombSeed6() { if (Fresh.elsewhere()) return; run("bombseed6", Modes.Powerups, true, 1, 240, p => { UnityEngine.Random.seed = 6; }); }
	[Fact] public void ExOriginalAI() { if (Fresh.elsewhere()) return; run("originalai", Modes.Original, true, 1, 60); }
	[Fact] public void ExPhantomAI() { if (Fresh.elsewhere()) return; run("phantomai", Modes.Phantom, true, 1, 60); }
	[Fact] public void ExFatLadyAI() { if (Fresh.elsewhere()) return; run("fatladyai", Modes.FatLady, true, 1, 60); }
	[Fact] public void ExRumbleAI() { if (Fresh.elsewhere()) return; run("rumbleai", Modes.RoyalRumble, true, 1, 60); }
	[Fact] public void ExPowerupsAI() { if (Fresh.elsewhere()) return; run("powerupsai", Modes.Powerups, true, 1, 120); }
}
