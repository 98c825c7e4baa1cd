/*
 * Shows a row of play-style cards for a chosen game mode. A tap starts the mode with that mutator,
 * opens a custom briefing for a locked card, or returns to the menu. initialize works out which
 * mutators are locked in the trial and registers for events. After a 0.25 s eventCooldown,
 * delayedCreation builds the title, the cards and the back button, and handleEvent ignores input
 * while that cooldown is still running. exitToMenu and exit share isExiting, so within one entry
 * the menu exit is dispatched at most once; exit tears everything down.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MutatorSelectState: IListenerDispatcher, IState {

	const float TITLE_LINE_HEIGHT = 34f;
	
	const string EVENT_MUTATOR_SELECT = "mutatorSelected";
	const string EVENT_MUTATOR_LOCKED = "mutatorLocked";
	const string EVENT_MUTATOR_LOCKED_DECEMBER = "mutatorLockedXmas";
	const string EVENT_MUTATOR_LOCKED_FB = "mutatorLockedFB";
	const string EVENT_MUTATOR_LOCKED_PURCHASE = "mutatorLockedBuy";
	const string EVENT_BACK = "backFromMutators";
	const string EVENT_EXIT_TO_MAIN_MENU = "exitMainMenuState";

	const string TEXT_VISIT_FB_TO_UNLOCK =
		"Visit our Facebook page\nfrom main menu\nto unlock.";
	const string TEXT_PURCHASE_TO_UNLOCK =
		"Purchase the full game\nfrom main menu\nto unlock.";
	const string TEXT_PURCHASE_OR_DECEMBER_TO_UNLOCK =
		"Purchase the full game\nfrom main menu\nto unlock.\n\nFree during Christmas season.";
	
	const float TWEEN_MAIN_IN_DURATION =	1.00f;
	const float TWEEN_MAIN_OUT_DURATION =	1.00f;
	const float TWEEN_MAIN_IN_DELAY =		1.00f;
	const float TWEEN_MAIN_OUT_DELAY =		1.00f;
	
	const float CARD_SCALE = 1f;

	/// <summary>
	/// Static, shared by all instances and set by the last constructor call.
	/// </summary>
	static MenuScene menuScene;

	int mainTextID = -1;
	float textSize = 2f * BattleParams.SCREENSIZE_MULTIPLIER;
	Vector3 textPositionAdjustment = Vector3.zero;
	/// <summary>
	/// The mode passed to initialize; it is forwarded to levelSelected once a card is chosen.
	/// </summary>
	Modes gameModeSelected;
	
	/// <summary>
	/// Both lists are created in initialize and set to null by exit, so building cards again needs
	/// a fresh initialize.
	/// </summary>
	List<SpriteButton> buttons;
	List<SpriteButton> backButtons;

	float firstPosition;
	float lastPosition;
	float totalWidth = 0;

	/// <summary>
	/// Set by exit and exitToMenu and cleared in enter; it stops a second delayed exit dispatch.
	/// </summary>
	bool isExiting = false;

	/// <summary>
	/// Filled only in the trial; a full game leaves it empty, so every card is selectable.
	/// </summary>
	List<GameModeMutator> lockedMutators;
	/// <summary>
	/// Delays card creation by 0.25 s and, while counting, makes handleEvent drop events.
	/// </summary>
	Timer eventCooldown;

	public MutatorSelectState(MenuScene _scene)
	{
		menuScene = _scene;
		
		eventCooldown = Timer.create();
	}
	
	public void setMainText(string _newText)
	{
		
		if(mainTextID != -1) {
			menuScene.fontEngine.m_spriteEngine.removeTweens(mainTextID);
			menuScene.fontEngine.removeStringWithAnchor(mainTextID);
		}
		
		// Local adjustment; the 0.5 screen-size case is checked second, so it overrides the
		// iPhone-ratio one.
		Vector3 textPositionAdjustment = Vector3.zero;
		if(BattleParams.IPHONE_ASPECT_RATIO)
		{
			textPositionAdjustment = BriefingStateLayout.briefingPositionPlus;
		}
		
		if(BattleParams.SCREENSIZE_MULTIPLIER == 0.5f)
		{
			textPositionAdjustment = BriefingStateLayout.briefingPositionPlus2;
		}
		
		Vector3 textStart = (new Vector3(0, 218, 0) ) + textPositionAdjustment;
		
		// Line height is shared by the font engine, so it is changed only for this string and then
		// restored.
		float stored_height = menuScene.fontEngine.m_lineHeight;
		menuScene.fontEngine.m_lineHeight = TITLE_LINE_HEIGHT;
		mainTextID = menuScene.fontEngine.createString(_newText, textStart, textSize, FAlign.CENTER, FAlign.CENTER);
		menuScene.fontEngine.m_lineHeight = stored_height;
	}

	void createButtons()
	{
		int numMutators = MutatorManager.availableMutators.Length;
		
		totalWidth = 0;
		float frameWidth = 0;
		float frameHeight = 0;
		// Walks the mutators from last to first and reverses the list afterwards, so buttons[i]
		// ends up matching availableMutators[i].
		for( int i = numMutators - 1; i > -1; --i )
		{
			GameModeMutator temp_mode = MutatorManager.availableMutators[i];
			
			int frame = 0;
			
			switch(temp_mode)
			{
			case GameModeMutator.None:
			default:
				frame = MenuUIFrames.MutatorCardNormal;
				break;
			case GameModeMutator.Santa:
				frame = MenuUIFrames.MutatorCardSanta;
				break;
			case GameModeMutator.Penguin:
				frame = MenuUIFrames.MutatorCardPenguin;
				break;
			case GameModeMutator.SumoDash:
				frame = MenuUIFrames.MutatorCardSumo;
				break;
			case GameModeMutator.BounceBowl:
				frame = MenuUIFrames.MutatorCardBounce;
				break;
			}
			
			FFrame tempFrame = MenuUIFrames.getFrame(frame);
			// Every card except BounceBowl is drawn rotated by -90 degrees, so its on-screen width
			// is the frame height; that width is then cut to 70% to set the spacing.
			if(temp_mode != GameModeMutator.BounceBowl)
			{
				frameWidth = MenuUIFrames.getFrameHeightScaled(frame) * CARD_SCALE;
				frameWidth *= 0.7f;
				frameHeight = MenuUIFrames.getFrameWidthScaled(frame) * CARD_SCALE;
			}
			else
			{
				frameWidth = MenuUIFrames.getFrameWidthScaled(frame) * CARD_SCALE;
				frameWidth *= 0.7f;
				frameHeight = MenuUIFrames.getFrameHeightScaled(frame) * CARD_SCALE;
			}
			
			// Sums the spaced widths of all cards; the sum is used to centre the row.
			totalWidth += frameWidth;
			
			bool isLocked = lockedMutators.Contains(temp_mode);
			
			string eventString = EVENT_MUTATOR_SELECT;
			if(isLocked)
			{
				
				// A locked Santa leads to the seasonal message, and any other locked card to the
				// purchase message.
				switch(temp_mode)
				{
				case GameModeMutator.Santa:
					eventString = EVENT_MUTATOR_LOCKED_DECEMBER;
					break;
				default:
					eventString = EVENT_MUTATOR_LOCKED_PURCHASE;
					break;
				}
				
			}
			
			SpriteButton tempButton = new SpriteButton(menuScene, menuScene.entityEngine, menuScene.m_levelCardSpriteEngine,
				tempFrame, eventString, (int)temp_mode);
			
			Vector3 modifier = new Vector3(0, 0, -90); 
			if(temp_mode == GameModeMutator.BounceBowl)
			{
				modifier = new Vector3(0, 0, 0); 
			}
			tempButton.setRotation(modifier);
			
			// In the trial, cards that are unlocked anyway (the weekly free one, or Santa in
			// December) get a small stamp; the plain None card does not.
			if( !Main.IS_FULL_GAME && !isLocked && temp_mode != GameModeMutator.None ) {
				FFrame lockFrame = MenuUIFrames.getFrame(MenuUIFrames.PlayStyleCardOnTrialStamp);
				
				Vector3 lockPosition = new Vector3(27, -45, 0);
				
				int entity = menuScene.entityEngine.createEntitySprite(tempButton.entityId, menuScene.m_levelCardSpriteEngine,
					lockPosition , lockFrame);
				
				menuScene.m_levelCardSpriteEngine.setSpriteScale(entity, 0.5f);
				menuScene.m_levelCardSpriteEngine.setSpriteOrder(entity, 2, false);
				
				// Rotated +90 to cancel the card's -90 rotation; BounceBowl cards are not rotated,
				// so their stamp is not either.
				Vector3 lockRotation = new Vector3(0, 0, 90);
				if(temp_mode == GameModeMutator.BounceBowl)
				{
					lockRotation = new Vector3(0, 0, 0); 
				}
				menuScene.m_levelCardSpriteEngine.setSpriteRotation(entity, lockRotation);
				
			}
			
			// The touch area is the spaced card width times SCREENSIZE_MULTIPLIER wide and twice
			// the card height tall.
			tempButton.setTouchRectangle(new Vector2(frameWidth * BattleParams.SCREENSIZE_MULTIPLIER, frameHeight * 2f));
			tempButton.setPhysicalScale(CARD_SCALE);
			tempButton.tweenIn();
			
			
			if(isLocked)
			{
				// Locked cards are darkened but stay tappable; their event opens a briefing
				// instead.
				tempButton.setColor(new Color(0.15f, 0.15f, 0.15f));
			}
			
			buttons.Add(tempButton);
		}
		
		buttons.Reverse();
		
		// Positions use the last computed frameWidth, the one for availableMutators[0], for every
		// card. Example: five cards of spaced width 100 give totalWidth 500, cardStart -200 and x
		// values -200, -100, 0, 100, 200.
		float cardStart = totalWidth * -0.5f + frameWidth * 0.5f;
		firstPosition = totalWidth * -0.5f;
		lastPosition = firstPosition + 4 * frameWidth;
		
		float y = LevelCardLayout.allCardsPos.y;
		// The 0.5 screen-size offset takes priority over the iPhone-ratio one, and the sum is then
		// negated.
		if(BattleParams.SCREENSIZE_MULTIPLIER == 0.5f)
		{
			y += LevelCardLayout.allCardsPlus2.y;
		}
		else if(BattleParams.IPHONE_ASPECT_RATIO)
		{
			y += LevelCardLayout.allCardsPlus.y;
		}
		y *= -1;
		
		for (int i = numMutators - 1; i > -1; --i)
		{
			Vector3 totalAdjustment = new Vector3(cardStart + (frameWidth * i), y - 17 - 15, 0);
			buttons[i].setButtonPosition(totalAdjustment);
		}
	}

	void createBackButtons()
	{

		FEntityEngine entityEngine = menuScene.entityEngine;
		FSpriteEngine spriteEngine = menuScene.directorSpriteEngine;
		
		FFrame buttonFrame = MenuUIFrames.getFrame(MenuUIFrames.DirectorAtlasBackButton);
		
		SpriteButton newSprite = new SpriteButton(menuScene, entityEngine, spriteEngine, buttonFrame, EVENT_BACK, -1);
		
		// Mirrors the secondary button position to the left, at half the scaled screen height
		// minus 60.
		float buttonX = - BattleParams.SECONDARY_BUTTON_POSITION;
		float buttonY = PmDeviceInfo.screenHeightUIScaled * 0.5f - 60;

		Vector3 actualPosition = new Vector3(buttonX, buttonY, 0);
		
		newSprite.tweenIn();
		newSprite.setRotation(new Vector3(0,0,-90));
		newSprite.setButtonPosition(actualPosition);
		
		newSprite.setTouchCircle(BattleParams.ROUND_BUTTON_RADIUS);
		
		backButtons.Add(newSprite);
	}

	void destroyButtons()
	{
		// Destroys from the end, then clears and nulls the list, so initialize must recreate it
		// before this runs again.
		for(int x = buttons.Count - 1; x > -1; x-- )
		{
			buttons[x].destroy();
		}
		buttons.Clear();
		buttons = null;
	}
	
	void destroyBackButtons()
	{
		for(int x = backButtons.Count - 1; x > -1; x-- )
		{
			backButtons[x].destroy();
		}
		backButtons.Clear();
		backButtons = null;
	}



	#region IState implementation
	
	public void execute () { }
	
	public void enter (IStatedObject _parent) 
	{
		// Resets the exit guard for this entry and hides the top UI through a scene event.
		isExiting = false;

		EventManager.dispatchEvent(TLEventType.Scene, "hideTop");

		// The back handler is added here and again in delayedCreation; backButtonHandling,
		// exitToMenu and exit each remove one subscription.
		AndroidBackButton.pressedEvent += backButtonHandling;
	}
	
	#endregion
	
	public void initialize(Modes _gameMode)
	{
		// Cancels any pending delayed creation from a previous entry before scheduling a new one.
		eventCooldown.resetClear();

		gameModeSelected = _gameMode;
		
		buttons = new List<SpriteButton>(MutatorManager.availableMutators.Length);
		backButtons = new List<SpriteButton>(2);

		lockedMutators = new List<GameModeMutator>(MutatorManager.availableMutators.Length);

		// Trial lock rule: Penguin, SumoDash and BounceBowl are locked, and so is Santa outside
		// December. One of the four is then freed by a weekly rotation.
		if(!Main.IS_FULL_GAME)
		{
			DateTime neverChange = new DateTime(2014, 1, 4, 0,0,0, DateTimeKind.Local);
			DateTime now = DateTime.Now;
			
			TimeSpan difference = now - neverChange;
			
			// Whole weeks since a fixed local reference date, taken mod 4, choose the free
			// mutator. Example: 23 days gives 3 weeks, remainder 3, SumoDash. Before the reference
			// date the remainder can be negative: -3 days floors to -1, which falls to default and
			// frees BounceBowl.
			int intSevenDayIncrements = Mathf.FloorToInt(difference.Days/7.0f);
			
			int randomNess = intSevenDayIncrements%4;
			
			GameModeMutator alwaysAvailable = GameModeMutator.None;
			switch(randomNess)
			{
			case 1:
				alwaysAvailable = GameModeMutator.Santa;
				break;
			case 2:
				alwaysAvailable = GameModeMutator.Penguin;
				break;
			case 3:
				alwaysAvailable = GameModeMutator.SumoDash;
				break;
			default:
			case 0:
				alwaysAvailable = GameModeMutator.BounceBowl;
				break;
			}

			if(now.Month != 12)
			{
				lockedMutators.Add(GameModeMutator.Santa);
			}
			
			lockedMutators.Add(GameModeMutator.Penguin);
			lockedMutators.Add(GameModeMutator.SumoDash);
			lockedMutators.Add(GameModeMutator.BounceBowl);
			
			// Nothing is removed when the rotated mutator is not in the list, such as Santa in
			// December, which is already unlocked.
			if(lockedMutators.Contains(alwaysAvailable))
			{
				lockedMutators.Remove(alwaysAvailable);
			}
		}

		EventManager.addEventListener(this, TLEventType.State);

		// Listening starts now, but cards appear only after 0.25 s; until then handleEvent
		// discards events.
		eventCooldown.setTimer(0.25f, delayedCreation, false);
	}

	void delayedCreation()
	{
		setMainText("Select play style");
		tweenInMainText();
		
		createButtons();
		createBackButtons();

		AndroidBackButton.pressedEvent += backButtonHandling;
	}
	
	public void exit()
	{
		eventCooldown.resetClear();

		isExiting = true;

		AndroidBackButton.pressedEvent -= backButtonHandling;

		destroyButtons();
		destroyBackButtons();
		destroyTexts();
		
		EventManager.removeEventListeners(this);
	}
	
	public void handleEvent(int _eventIndex)
	{
		CEvent e = EventManager.m_events[_eventIndex];

		// Events that arrive while the creation delay is still running are discarded.
		if(eventCooldown.timeLeft > 0f)
		{
			return;
		}

		switch (e.m_message) 
		{
		// The default label shares the select branch, so an unknown message is treated as a card
		// choice using m_int.
		default:
		case EVENT_MUTATOR_SELECT:
			
			GameModeMutator modeSelected = (GameModeMutator)e.m_int;
			
			MutatorManager.switchMutator(modeSelected);
			
			// Uses the static BattleScene.m_menuScene, not the stored menuScene field.
			BattleScene.m_menuScene.levelSelected(gameModeSelected);
			break;
		case EVENT_MUTATOR_LOCKED:
			exitToMenu();
			break;
		case EVENT_MUTATOR_LOCKED_DECEMBER:
			BattleScene.m_menuScene.customBriefingSelected(CustomBriefingOptions.CustomMessage, TEXT_PURCHASE_OR_DECEMBER_TO_UNLOCK);
			break;
		case EVENT_MUTATOR_LOCKED_FB:
			BattleScene.m_menuScene.customBriefingSelected(CustomBriefingOptions.CustomMessage, TEXT_VISIT_FB_TO_UNLOCK);
			break;
		case EVENT_MUTATOR_LOCKED_PURCHASE:
			BattleScene.m_menuScene.customBriefingSelected(CustomBriefingOptions.CustomMessage, TEXT_PURCHASE_TO_UNLOCK);
			break;
		case EVENT_BACK:
			exitToMenu();
			break;
		}
	}

	void exitToMenu()
	{
		// This guard makes repeated back presses or taps dispatch only one exit event.
		if(isExiting)
		{
			return;
		}

		AndroidBackButton.pressedEvent -= backButtonHandling;
		
		isExiting = true;
		if(BattleParams.IPHONE_ASPECT_RATIO)
		{
			EventManager.dispatchEvent(TLEventType.Scene, "showTop");
		}
		EventManager.dispatchDelayedEvent(TLEventType.Scene, EVENT_EXIT_TO_MAIN_MENU, 0, 0f, Vector3.zero, 0.22f);
	}

	void backButtonHandling()
	{
		// Acts only once the back button exists, so a back press during the creation delay is
		// ignored.
		if(backButtons != null && backButtons.Count > 0)
		{

			AndroidBackButton.pressedEvent -= backButtonHandling;

			exitToMenu();
		}
	}

	void destroyTexts()
	{
		if(mainTextID != -1)
		{
			menuScene.fontEngine.m_spriteEngine.removeTweens(mainTextID);
			menuScene.fontEngine.removeStringWithAnchor(mainTextID);
		}
		mainTextID = -1;
	}
	
	void tweenInMainText()
	{
		// Alpha goes from 0 to 1 over 1 s after a 1 s delay. The title starts fading in 1.25 s
		// after initialize and is fully shown at 2.25 s.
		menuScene.fontEngine.m_spriteEngine.removeTweens(mainTextID);
		
		menuScene.fontEngine.m_spriteEngine.addTweenToSprite(
			mainTextID,
			TweenProperty.alpha,
			TweenStyle.linear,
			Vector3.zero,
			Vector3.one,
			TWEEN_MAIN_IN_DURATION,
			TWEEN_MAIN_IN_DELAY
			);
	}
	
	void tweenOutMainText()
	{
		if(mainTextID == -1)
			return;
		
		menuScene.fontEngine.m_spriteEngine.removeTweens(mainTextID);
		
		menuScene.fontEngine.m_spriteEngine.addTweenToSprite(
			mainTextID,
			TweenProperty.alpha,
			TweenStyle.linear,
			Vector3.one,
			Vector3.zero,
			TWEEN_MAIN_OUT_DURATION,
			TWEEN_MAIN_OUT_DELAY
			);
	}
}
