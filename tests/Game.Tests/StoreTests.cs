using System.IO;
using System.Reflection;
using UnityEngine;

// Inside a namespace, so xunit's Assert comes before the game's own (src/Assert.cs).
namespace GameTests;

using Xunit;
using static Drive;

// The full-game purchase as the game runs it: the game scene's PerPlatformStoreSelector starts
// StoreGooglePlay, the menu's buy card opens the purchase briefing, and its timer starts the purchase.
public class StoreTests
{

	// Boots into the menu, taps the buy card and waits for the store to answer; gives the name of
	// the purchase briefing's tap action afterwards.
	static string buyFromTheMenu()
	{
		string prefs = Path.GetTempFileName();
		File.WriteAllText(prefs, "i EverLaunchedVersion15\t1\n");
		UnityPlayer player = Fresh.boot(prefs);
		player.wait(8f);
		Assert.False(Main.IS_FULL_GAME);
		// billing was supported, so the store stays on the selector's object
		Assert.NotNull(GameObject.Find("PerPlatformStoreSelector").GetComponent<StoreGooglePlay>());

		ScrollableList carousel = ((SlidingMenuState)field(BattleScene.m_menuScene, "m_slidingState")).m_levelList;
		BuyFullGameCard card = (BuyFullGameCard)((ScrollableItem[])field(carousel, "m_items"))[7];
		card.tapped();
		player.wait(2f);

		Assert.Empty(UnityHost.Exceptions);
		Assert.False(StoreGooglePlay.areRequestsOngoing());
		System.Action tapAction = (System.Action)field(field(BattleScene.m_menuScene, "customBriefingState"), "tapAction");
		return tapAction.Method.Name;
	}

	[Fact]
	public void APurchaseFromTheMenuEndsUnpaidAndTheGameStaysTrial()
	{
		if (Fresh.elsewhere()) return;
		Assert.Equal("tapActionExit", buyFromTheMenu());
		Assert.False(Main.IS_FULL_GAME);
		Assert.Equal(0, PlayerPrefs.GetInt("IsFullGame"));
	}

	[Fact]
	public void OnlyAnOwnedFullGameSkuUnlocksTheGame()
	{
		if (Fresh.elsewhere()) return;
		GoogleIAB.ownedSkus.Add(FULL_GAME_SKU);
		try
		{
			Assert.Equal("tapActionUnlockFullGame", buyFromTheMenu());
			Assert.True(Main.IS_FULL_GAME);
			Assert.Equal(1, PlayerPrefs.GetInt("IsFullGame"));
		}
		finally
		{
			GoogleIAB.ownedSkus.Clear();
			Main.IS_FULL_GAME = false;
		}
	}
}
