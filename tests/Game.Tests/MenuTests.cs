using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;

// Inside a namespace, so xunit's Assert comes before the game's own (src/Assert.cs).
namespace GameTests;

using Xunit;
using static Drive;

// The menu as a user works it in the trial game: taps at the buttons' screen positions (a UI entity at
// (x, y) is at pixel (512 + x, 384 + y)), swipes over the carousel and the Android back key.
public class MenuTests
{
	// MenuUILayout's top buttons, the centred carousel card and MutatorSelectState's back sprite
	const float TOP_Y = 674, FACEBOOK_X = 102, REDEEM_X = 230, CREDITS_X = 922;
	const float CENTRE_X = 512, CENTRE_Y = 384;
	const float MUTATOR_BACK_X = 60, MUTATOR_BACK_Y = 708;
	// MutatorSelectState's play-style cards, in MutatorManager.availableMutators order
	static readonly float[] PLAY_STYLE_X = { 160, 338, 515, 693, 871 };
	const float PLAY_STYLE_Y = 422;

	// The first launch's prefs file, read again by the next launch (each launch a new process).
	static readonly string LAUNCH_PREFS = Path.Combine(Path.GetTempPath(), "MenuTests-launches-" + Environment.ProcessId + ".txt");

	static IState menuState()
	{
		return ((StateMachine)field(BattleScene.m_menuScene, "m_UIstateMachine")).getCurrentState();
	}

	static ScrollableList carousel()
	{
		return ((SlidingMenuState)field(BattleScene.m_menuScene, "m_slidingState")).m_levelList;
	}

	static ScrollableItem[] cards()
	{
		return (ScrollableItem[])field(carousel(), "m_items");
	}

	// The action a tap on CustomBriefingState (the nag, purchase and message screen) takes now.
	static string briefingTapAction()
	{
		Delegate action = (Delegate)field(field(BattleScene.m_menuScene, "customBriefingState"), "tapAction");
		return action == null ? null : action.Method.Name;
	}

	static IState battleState()
	{
		return ((StateMachine)typeof(BattleScene).GetField("m_stateMachine", BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public).GetValue(null)).getCurrentState();
	}

	// Not the first launch, so the menu opens on the carousel (the briefing card centred).
	static UnityPlayer bootIntoTheCarousel(string _prefs = null)
	{
		_prefs = _prefs ?? Path.GetTempFileName();
		File.WriteAllText(_prefs, "i EverLaunchedVersion15\t1\n");
		UnityPlayer player = Fresh.boot(_prefs);
		player.wait(8f);
		Assert.IsType<SlidingMenuState>(menuState());
		return player;
	}

	static void swipeToCard(UnityPlayer _player, int _card)
	{
		while (carousel().getCurrentItem() != _card)
		{
			if (carousel().getCurrentItem() < _card)
				_player.swipe(700, CENTRE_Y, 300, CENTRE_Y);
			else
				_player.swipe(300, CENTRE_Y, 700, CENTRE_Y);
			_player.wait(0.5f);
		}
	}

	// The rules computed here from today's date, as SlidingMenuState and MutatorSelectState compute them.
	static Modes todaysTrialMode()
	{
		switch (DateTime.Now.DayOfWeek)
		{
		case DayOfWeek.Tuesday: return Modes.Phantom;
		case DayOfWeek.Wednesday: return Modes.RoyalRumble;
		case DayOfWeek.Thursday: return Modes.Powerups;
		case DayOfWeek.Friday: return Modes.LastManStanding;
		case DayOfWeek.Saturday:
		case DayOfWeek.Sunday: return Modes.FatLady;
		default: return Modes.Original;
		}
	}

	static GameModeMutator thisWeeksPlayStyle()
	{
		int weeks = (DateTime.Now - new DateTime(2014, 1, 4, 0, 0, 0, DateTimeKind.Local)).Days / 7;
		return new[] { GameModeMutator.BounceBowl, GameModeMutator.Santa, GameModeMutator.Penguin, GameModeMutator.SumoDash }[weeks % 4];
	}

	static bool isPlayStyleFree(GameModeMutator _style)
	{
		return _style == GameModeMutator.None || _style == thisWeeksPlayStyle() || (_style == GameModeMutator.Santa && DateTime.Now.Month == 12);
	}

	[Fact]
	public void TheTrialOpensTodaysModeAndThisWeeksPlayStyleOnly()
	{
		if (Fresh.elsewhere()) return;
		UnityPlayer player = bootIntoTheCarousel();

		// the briefing card, the six modes, the buy card
		ScrollableItem[] all = cards();
		Assert.IsType<BriefingCard>(all[0]);
		Assert.IsType<BuyFullGameCard>(all[7]);
		for (int i = 1; i < 7; i++)
		{
			LevelCard card = (LevelCard)all[i];
			Modes mode = (Modes)field(card, "gameMode");
			CardState expected = mode == Modes.Original ? CardState.Enabled : mode == todaysTrialMode() ? CardState.TrialEnabled : CardState.Locked;
			Assert.Equal(expected, card.cardState);
		}

		swipeToCard(player, 1);
		player.tap(CENTRE_X, CENTRE_Y);
		player.wait(1f);
		Assert.IsType<MutatorSelectState>(menuState());
		List<SpriteButton> buttons = (List<SpriteButton>)field(field(BattleScene.m_menuScene, "mutatorSelectState"), "buttons");
		for (int i = 0; i < MutatorManager.availableMutators.Length; i++)
		{
			GameModeMutator style = MutatorManager.availableMutators[i];
			string expected = isPlayStyleFree(style) ? "mutatorSelected" : style == GameModeMutator.Santa ? "mutatorLockedXmas" : "mutatorLockedBuy";
			Assert.Equal(expected, (string)field(buttons[i], "m_name"));
		}
		Assert.Empty(UnityHost.Exceptions);
	}

	// Two launches on one prefs file, each booted in a fresh context of its own.
	[Fact]
	public void FirstLaunchBriefsOnceAndLaterReturnsToTheMenuShowTheNag()
	{
		File.Delete(LAUNCH_PREFS);
		firstLaunch();
		nextLaunch();
		File.Delete(LAUNCH_PREFS);
	}

	public void firstLaunch()
	{
		if (Fresh.elsewhere()) return;
		UnityPlayer player = Fresh.boot(LAUNCH_PREFS);
		player.wait(8f);
		Assert.IsType<BriefingState>(menuState());
		Assert.Equal(1, BriefingState.currentSlideIndex);   // the first slide shown
		player.tap(CENTRE_X, CENTRE_Y);
		player.tap(CENTRE_X, CENTRE_Y);   // a second tap while the briefing leaves: no second exit
		player.wait(1f);
		Assert.IsType<SlidingMenuState>(menuState());
		Assert.IsType<BriefingState>(((StateMachine)field(BattleScene.m_menuScene, "m_UIstateMachine")).getPreviousState());
		player.command("quit");
		Assert.Empty(UnityHost.Exceptions);
	}

	public void nextLaunch()
	{
		if (Fresh.elsewhere()) return;
		UnityPlayer player = Fresh.boot(LAUNCH_PREFS);
		player.wait(8f);
		// no briefing: the second launch brings the multiplayer reminder instead
		Assert.IsType<CustomBriefingState>(menuState());
		Assert.Equal("tapActionExit", briefingTapAction());
		player.tap(CENTRE_X, CENTRE_Y);
		player.wait(1f);
		Assert.IsType<SlidingMenuState>(menuState());
		Assert.Equal(7, carousel().getCurrentItem());   // the purchase reminder: the buy card centred

		// to the lobby with Original and play style None, and back
		swipeToCard(player, 1);
		player.tap(CENTRE_X, CENTRE_Y);
		player.wait(1f);
		player.tap(PLAY_STYLE_X[0], PLAY_STYLE_Y);
		player.wait(6f);
		Assert.IsType<BattleSetupState>(battleState());
		player.tap(CENTRE_X, CENTRE_Y);      // the lobby's info card
		player.wait(2f);
		player.command("key escape");
		player.wait(2f);

		// the nag, whose tap starts the purchase; it fails and a tap returns to the carousel
		Assert.True(BattleScene.m_menuMode);
		Assert.IsType<CustomBriefingState>(menuState());
		Assert.Equal("tapActionStartPurchase", briefingTapAction());
		player.tap(CENTRE_X, CENTRE_Y);
		player.wait(1f);
		Assert.Equal("tapActionExit", briefingTapAction());
		player.tap(CENTRE_X, CENTRE_Y);
		player.wait(1f);
		Assert.IsType<SlidingMenuState>(menuState());
		Assert.False(Main.IS_FULL_GAME);
		Assert.Empty(UnityHost.Exceptions);
	}

	[Fact]
	public void TheCarouselSwipesBetweenCardsAndATapActsOnTheCentredCard()
	{
		if (Fresh.elsewhere()) return;
		UnityPlayer player = bootIntoTheCarousel();
		Assert.Equal(0, carousel().getCurrentItem());
		player.swipe(700, CENTRE_Y, 300, CENTRE_Y);
		player.wait(1f);
		player.swipe(700, CENTRE_Y, 300, CENTRE_Y);
		player.wait(1f);
		Assert.Equal(2, carousel().getCurrentItem());
		player.swipe(300, CENTRE_Y, 700, CENTRE_Y);
		player.wait(1f);
		Assert.Equal(1, carousel().getCurrentItem());
		Assert.Equal(0f, cards()[1].getItemXPosition(), 0.5f);

		player.tap(CENTRE_X, CENTRE_Y);
		player.wait(1f);
		Assert.IsType<MutatorSelectState>(menuState());
		Assert.Equal(Modes.Original, (Modes)field(field(BattleScene.m_menuScene, "mutatorSelectState"), "gameModeSelected"));
		Assert.Empty(UnityHost.Exceptions);
	}

	[Fact]
	public void TheCreditsShowAndATapReturnsToTheCarousel()
	{
		if (Fresh.elsewhere()) return;
		UnityPlayer player = bootIntoTheCarousel();
		player.tap(CREDITS_X, TOP_Y);
		player.wait(1f);
		Assert.IsType<CreditsState>(menuState());
		player.tap(CENTRE_X, CENTRE_Y);
		player.wait(1f);
		Assert.IsType<SlidingMenuState>(menuState());
		Assert.Empty(UnityHost.Exceptions);
	}

	[Fact]
	public void TheFacebookButtonOpensThePageAndSavesTheVisit()
	{
		if (Fresh.elsewhere()) return;
		string prefs = Path.GetTempFileName();
		UnityPlayer player = bootIntoTheCarousel(prefs);
		TextWriter console = Console.Out;
		StringWriter printed = new StringWriter();
		Console.SetOut(printed);
		try
		{
			player.tap(FACEBOOK_X, TOP_Y);
			player.wait(1f);
		}
		finally
		{
			Console.SetOut(console);
		}
		Assert.Contains("OpenURL: https://www.facebook.com/examplestudio", printed.ToString());
		player.command("quit");
		Assert.Contains("i FBvisited\t1\n", File.ReadAllText(prefs));
		Assert.Empty(UnityHost.Exceptions);
	}

	[Fact]
	public void ARedeemedCodeIsRefusedAndAnEmptyOrCancelledPromptReturnsToTheMenu()
	{
		if (Fresh.elsewhere()) return;
		UnityPlayer player = bootIntoTheCarousel();
		foreach (string answer in new[] { "type ABC123", "type ", "cancel" })
		{
			player.tap(REDEEM_X, TOP_Y);
			player.wait(1f);
			Assert.Equal("Redeem gift code", EtceteraAndroid.currentDialog.title);
			player.command(answer);
			player.wait(1f);
			if (answer != "cancel")
			{
				Assert.Equal("Code redemption failed", EtceteraAndroid.currentDialog.title);
				player.command("answer OK");
				player.wait(1f);
			}
			Assert.Null(EtceteraAndroid.currentDialog);
			Assert.IsType<SlidingMenuState>(menuState());
		}
		Assert.False(Main.IS_FULL_GAME);
		Assert.Empty(UnityHost.Exceptions);
	}

	[Fact]
	public void APurchaseFromALockedCardOrTheBuyCardFailsAndTheGameStaysTrial()
	{
		if (Fresh.elsewhere()) return;
		UnityPlayer player = bootIntoTheCarousel();
		int locked = Array.FindIndex(cards(), card => card is LevelCard && ((LevelCard)card).cardState == CardState.Locked);
		foreach (int card in new[] { locked, 7 })
		{
			swipeToCard(player, card);
			player.tap(CENTRE_X, CENTRE_Y);
			player.wait(1f);
			Assert.IsType<CustomBriefingState>(menuState());
			// the store answered unpaid; the failure text is up and a tap leaves
			Assert.False(StoreGooglePlay.areRequestsOngoing());
			Assert.Equal("tapActionExit", briefingTapAction());
			player.tap(CENTRE_X, CENTRE_Y);
			player.wait(1f);
			Assert.IsType<SlidingMenuState>(menuState());
		}
		Assert.False(Main.IS_FULL_GAME);
		Assert.Equal(0, PlayerPrefs.GetInt("IsFullGame"));
		Assert.Empty(UnityHost.Exceptions);
	}

	[Fact]
	public void PlayStylesLockedOnesShowThePurchaseTextFreeOnesGoToTheLobby()
	{
		if (Fresh.elsewhere()) return;
		UnityPlayer player = bootIntoTheCarousel();
		swipeToCard(player, 1);
		GameModeMutator free = thisWeeksPlayStyle();
		GameModeMutator locked = Array.Find(new[] { GameModeMutator.Penguin, GameModeMutator.SumoDash }, style => style != free);

		// a locked one: the purchase message, then back to the carousel
		player.tap(CENTRE_X, CENTRE_Y);
		player.wait(1f);
		player.tap(PLAY_STYLE_X[Array.IndexOf(MutatorManager.availableMutators, locked)], PLAY_STYLE_Y);
		player.wait(1f);
		Assert.IsType<CustomBriefingState>(menuState());
		Assert.Equal("tapActionExit", briefingTapAction());
		Assert.Equal(GameModeMutator.None, MutatorManager.currentMutator);
		player.tap(CENTRE_X, CENTRE_Y);
		player.wait(1f);
		Assert.IsType<SlidingMenuState>(menuState());

		// the back sprite
		player.tap(CENTRE_X, CENTRE_Y);
		player.wait(1f);
		player.tap(MUTATOR_BACK_X, MUTATOR_BACK_Y);
		player.wait(1f);
		Assert.IsType<SlidingMenuState>(menuState());

		// this week's free one
		player.tap(CENTRE_X, CENTRE_Y);
		player.wait(1f);
		player.tap(PLAY_STYLE_X[Array.IndexOf(MutatorManager.availableMutators, free)], PLAY_STYLE_Y);
		Assert.Equal(free, MutatorManager.currentMutator);
		player.wait(2f);
		Assert.False(BattleScene.m_menuMode);
		Assert.Equal(Modes.Original, BattleScene.m_currentMode);
		Assert.IsType<BattleSetupState>(battleState());
		Assert.Empty(UnityHost.Exceptions);
	}

	[Fact]
	public void APlayStyleChosenAfterBounceBowlWearsItsOwnScarf()
	{
		if (Fresh.elsewhere()) return;
		bootIntoTheCarousel();
		string scarf = CharacterLogic.PATH_SCARF;
		// the choices as MutatorSelectState makes them
		MutatorManager.switchMutator(GameModeMutator.BounceBowl);
		Assert.NotEqual(scarf, CharacterLogic.PATH_SCARF);
		MutatorManager.switchMutator(GameModeMutator.Penguin);
		Assert.Equal(scarf, CharacterLogic.PATH_SCARF);
		Assert.Empty(UnityHost.Exceptions);
	}

	[Fact]
	public void TheBackKeyReturnsFromTheSubScreensAndAsksBeforeQuittingTheCarousel()
	{
		if (Fresh.elsewhere()) return;
		UnityPlayer player = bootIntoTheCarousel();
		// the briefing (card 0), the credits, the play styles (card 1), a failed purchase (card 2 on)
		Action<UnityPlayer>[] openers = {
			p => p.tap(CENTRE_X, CENTRE_Y),
			p => p.tap(CREDITS_X, TOP_Y),
			p => { swipeToCard(p, 1); p.tap(CENTRE_X, CENTRE_Y); },
			p => { swipeToCard(p, Array.FindIndex(cards(), card => card is LevelCard && ((LevelCard)card).cardState == CardState.Locked)); p.tap(CENTRE_X, CENTRE_Y); },
		};
		foreach (Action<UnityPlayer> open in openers)
		{
			open(player);
			player.wait(1f);
			Assert.IsNotType<SlidingMenuState>(menuState());
			player.command("key escape");
			player.wait(1f);
			Assert.IsType<SlidingMenuState>(menuState());
			Assert.Null(EtceteraAndroid.currentDialog);
		}

		player.command("key escape");
		Assert.Equal("Quit the game", EtceteraAndroid.currentDialog.title);
		player.command("answer Cancel");
		player.wait(1f);
		Assert.False(player.quit);
		player.command("key escape");
		player.command("answer Quit");
		Assert.True(player.quit);
		Assert.Empty(UnityHost.Exceptions);
	}

	[Fact]
	public void TheBackKeyLeavesTheMultiplayerReminderWithoutAskingToQuit()
	{
		if (Fresh.elsewhere()) return;
		// the second launch, which brings the reminder
		string prefs = Path.GetTempFileName();
		File.WriteAllText(prefs, "i EverLaunchedVersion15\t1\ni returnsTotal\t1\n");
		UnityPlayer player = Fresh.boot(prefs);
		player.wait(8f);
		Assert.IsType<CustomBriefingState>(menuState());
		player.command("key escape");
		player.wait(1f);
		Assert.Null(EtceteraAndroid.currentDialog);
		Assert.IsType<SlidingMenuState>(menuState());
		player.command("key escape");
		Assert.Equal("Quit the game", EtceteraAndroid.currentDialog.title);
		Assert.Empty(UnityHost.Exceptions);
	}
}
