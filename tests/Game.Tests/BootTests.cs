using System.IO;
using System.Reflection;
using UnityEngine;

// Inside a namespace, so xunit's Assert comes before the game's own (src/Assert.cs).
namespace GameTests;

using Xunit;
using static Drive;

// The start as the player does it: the boot scene, the game scene, BattleLoadState and the menu, with
// the assets from Resources/.
public class BootTests
{
	[Fact]
	public void BootsIntoTheMenuWithTheCarouselCardsBuilt()
	{
		if (Fresh.elsewhere()) return;
		// not the first launch, which opens the briefing page instead of the carousel
		string prefs = Path.GetTempFileName();
		File.WriteAllText(prefs, "i EverLaunchedVersion15\t1\n");
		UnityPlayer player = Fresh.boot(prefs);
		player.wait(8f);

		Assert.Empty(UnityHost.Exceptions);
		Assert.Equal(1, Application.loadedLevel);
		BashGame game = (BashGame)field(GameObject.Find("Main").GetComponent<Main>(), "m_game");
		Assert.IsType<BattleScene>(game.m_sceneManager.getCurrentScene());
		Assert.True(BattleScene.m_menuMode);
		Assert.True(SlidingMenuState.isActiveState);

		// the briefing card, the six level cards and the buy card of the trial game
		ScrollableList carousel = ((SlidingMenuState)field(BattleScene.m_menuScene, "m_slidingState")).m_levelList;
		ScrollableItem[] cards = (ScrollableItem[])field(carousel, "m_items");
		Assert.Equal(8, cards.Length);
		Assert.All(cards, card => Assert.NotNull(card));
		Assert.IsType<BriefingCard>(cards[0]);
		Assert.IsType<BuyFullGameCard>(cards[7]);
	}
}
