/*
 * Menu state that builds the scrollable list of level cards on enter and tears it down on exit.
 * The full game enables every mode. The trial build always enables Original, opens one more mode
 * with trial rights chosen by weekday, locks the rest and appends a buy card. After building the
 * list, enter may hand over to a multiplayer reminder briefing and return early, or select the buy
 * card as a purchase reminder. Only an enter that does not return early sets isActiveState, fires
 * isEnteredEvent and enables back-button quitting.
 */
using System;
using UnityEngine;

public class SlidingMenuState : IListenerDispatcher, IState
{
	private MenuScene p_scene;
	public ScrollableList m_levelList;
	/// <summary>
	/// Static, so listeners subscribe without an instance; raised only at the end of an enter that
	/// the multiplayer reminder did not cut short.
	/// </summary>
	public static event Action isEnteredEvent;
	/// <summary>
	/// True from the end of a completed enter until exit clears it.
	/// </summary>
	public static bool isActiveState { get; private set; }
	
	public SlidingMenuState( MenuScene _scene )
	{
		p_scene = _scene;
	}
	
	public void enter( IStatedObject _parent )
	{
		// The capacity passed here is one less in the full game, which has no buy card; other than
		// that the trial build's list holds one more card. Sized on every enter, as a purchase
		// unlocks the full game while the menu is open.
		m_levelList = new ScrollableList(p_scene, Main.IS_FULL_GAME ? 7 : 8);
		if (!p_scene.areMenuTopButtonsShown)
		{
			EventManager.dispatchEvent( TLEventType.Scene, "showTopMenu" );
		}
		
		EventManager.addEventListener( this, TLEventType.State );

		// -1 marks that no buy card exists; the purchase reminder needs a position above it.
		int buyCardPosition = -1;
		if (Main.IS_FULL_GAME)
		{	
			int position = 0;
			m_levelList.addItem(position++, new BriefingCard(m_levelList) );
			m_levelList.addItem(position++, new LevelCard(m_levelList, Modes.Original, -1, CardState.Enabled));
			m_levelList.addItem(position++, new LevelCard(m_levelList, Modes.Phantom, -1, CardState.Enabled));
			m_levelList.addItem(position++, new LevelCard(m_levelList, Modes.FatLady, -1, CardState.Enabled));
			m_levelList.addItem(position++, new LevelCard(m_levelList, Modes.RoyalRumble, -1, CardState.Enabled));
			m_levelList.addItem(position++, new LevelCard(m_levelList, Modes.Powerups, -1, CardState.Enabled));
			m_levelList.addItem(position++, new LevelCard(m_levelList, Modes.LastManStanding, -1, CardState.Enabled));
		}
		else
		{
			int position = 0;
			
			// Local clock, so the trial mode changes at local midnight.
			DateTime now = DateTime.Now;
			BriefingCard briefingCard = new BriefingCard(m_levelList);
			m_levelList.addItem(position++, briefingCard);
			
			Modes levelToOpenWithTrialRights;
			switch (now.DayOfWeek)
			{
			case DayOfWeek.Monday:
			// Sharing the Monday branch with default gives levelToOpenWithTrialRights a definite
			// assignment, which a switch over the enum needs even though all seven days are
			// listed.
			default:
				levelToOpenWithTrialRights = Modes.Original;
				break;
			case DayOfWeek.Tuesday:
				levelToOpenWithTrialRights = Modes.Phantom;
				break;
			case DayOfWeek.Wednesday:
				levelToOpenWithTrialRights = Modes.RoyalRumble;
				break;
			case DayOfWeek.Thursday:
				levelToOpenWithTrialRights = Modes.Powerups;
				break;
			case DayOfWeek.Friday:
				levelToOpenWithTrialRights = Modes.LastManStanding;
				break;
			case DayOfWeek.Saturday:
			case DayOfWeek.Sunday:
				levelToOpenWithTrialRights = Modes.FatLady;
				break;
			}

			// Trial card order, which differs from the full game: FatLady comes last here instead
			// of third.
			Modes[] levelList = new Modes[] {Modes.Original, Modes.Phantom, Modes.RoyalRumble, Modes.Powerups, Modes.LastManStanding, Modes.FatLady};

			int levelCount = levelList.Length;
			for (int i = 0; i < levelCount; i++)
			{
				Modes mode = levelList[i];
				CardState cardState;
				// Original is enabled anyway, so on Monday the trial pick adds nothing and the
				// other five stay locked; on Saturday or Sunday FatLady becomes TrialEnabled.
				if (mode == Modes.Original)
				{
					cardState = CardState.Enabled;
				}
				else if (mode == levelToOpenWithTrialRights)
				{
					cardState = CardState.TrialEnabled;
				}
				else
				{
					cardState = CardState.Locked;
				}
				
				LevelCard levelCard = new LevelCard(m_levelList, mode, cardState);
				m_levelList.addItem(position, levelCard);
                position++;
			}

			// After the briefing card and six level cards, position is 7, so the buy card sits at
			// index 7.
			buyCardPosition = position;
			BuyFullGameCard card = new BuyFullGameCard(m_levelList);
			m_levelList.addItem(position, card);
            position++;
		}
		
		// Started only after every card has been added.
		m_levelList.startLogic();
		AnalyticsManager.oneTimeEvent(OneTimeEvents.Menu);
		
		//////////
		// MULTIPLAYER REMINDER
		///////////
		int returnsToGame = ExtraStatistics.returnsToGameTotal;
		// More than one human in any past game counts as having played multiplayer.
		bool playersHaveUsedHeadsets = ExtraStatistics.maxHumanPlayersUsed > 1;
		bool readyToShowMultiplayerReminder = ExtraStatistics.readyToShowMultiplayerReminder();
		bool readyToShowPurchaseReminder = ExtraStatistics.readyToShowPurchaseReminder();
		
		bool skipReminders = true;
		// The reminder needs at least two returns to the game, no past multiplayer play, and a due
		// time reported by the statistics.
		if (!playersHaveUsedHeadsets && returnsToGame >= 2 &&
		    !playersHaveUsedHeadsets && readyToShowMultiplayerReminder)
		{
			skipReminders = false;
			ExtraStatistics.markLastMultiplayerReminderNow();
			p_scene.customBriefingSelected( CustomBriefingOptions.MultiplayerReminder );
			// The reminder has already exited this state; it is entered again when the reminder ends.
			return;
		}
		
		//////////
		// PURCHASE REMINDER
		///////////
		if (Main.IS_FULL_GAME == false && skipReminders && returnsToGame >= 2 &&
		    readyToShowPurchaseReminder && buyCardPosition > -1)
		{
			// Reached only in the trial build, with buyCardPosition 7, and only when no
			// multiplayer reminder was shown.
			skipReminders = false;
			ExtraStatistics.markLastPurchaseReminderNow();
			m_levelList.selectItem(buyCardPosition);
		}
		
		isActiveState = true;
		if (isEnteredEvent != null)
			isEnteredEvent();

		// Enabled last, so quitting with the back button works only in a fully entered menu; exit
		// disables it again.
		QuitConfirmation.enableQuittingWithBackButton();
	}
	
	public void exit()
	{
		// exit expects a preceding enter, because m_levelList is created there and shut down here
		// without a null check.
		isActiveState = false;
		QuitConfirmation.disableQuittingWithBackButton();
		
		EventManager.dispatchEvent( TLEventType.Scene, "hideTopMenu" );
		m_levelList.shutdown();
		EventManager.removeEventListeners(this);
	}
	
	public void handleEvent( int _eventIndex )
	{
		CEvent e = EventManager.m_events[_eventIndex];
		
		switch ( e.m_message )
		{			
		case "exitCampaignMenu":
			// Disabled before handing over to the Original level, as this path leaves the menu
			// without going through the rest of exit first.
			QuitConfirmation.disableQuittingWithBackButton();
			p_scene.levelSelected( Modes.Original );
			break;
		}
	}
	
	/// <summary>
	/// Empty; all setup happens in enter, where the list is rebuilt on each entry.
	/// </summary>
	public void initialize()
	{
		
	}
	
	public void update()
	{
		
	}
	
	public void execute()
	{
		
	}
}
