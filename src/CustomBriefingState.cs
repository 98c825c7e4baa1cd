/*
 * Runs the unlock briefing screen in the main menu. initialize picks one of five entry flows. Each
 * flow shows a boss sprite, fades in a main text and adds an invisible tap trigger, then arms
 * tapAction on a shared Timer once the fade-in ends. Taps arrive as "continue" events in
 * handleEvent and run whatever tapAction holds, so each flow is a chain of tapAction swaps between
 * countdown, purchase, unlock and exit. The purchase path pauses the countdown and calls
 * StoreGooglePlay. unlockAfterSuccessfulPurchase and releaseAfterNotCompletingPurchase are the
 * public ways to end that wait. exit must run to undo the listeners, the back-button subscription,
 * the entities and the texts.
 */
using UnityEngine;

public class CustomBriefingState: IListenerDispatcher, IState {
	
	const float TWEEN_MAIN_IN_DELAY = 0.35f;
	const float TWEEN_MAIN_IN_DURATION = 0.20f;
	const float TWEEN_MAIN_IN_TOTAL = TWEEN_MAIN_IN_DELAY + TWEEN_MAIN_IN_DURATION;
	const float TWEEN_MAIN_OUT_DELAY = 0.00f;
	const float TWEEN_MAIN_OUT_DURATION = 0.10f;
	const float TWEEN_MAIN_OUT_TOTAL = TWEEN_MAIN_OUT_DELAY + TWEEN_MAIN_OUT_DURATION;

	const int COUNTDOWN_START_VALUE = 12;
	const string TEXT_FORMAT_WAIT_TO_EXIT = "Wait {0} seconds to return";
	const string TEXT_EXIT = "Tap to return to menu";
	const string TEXT_NO_INTERNET = "No Internet connection.";
	const string TEXT_PURCHASE_IN_PROGRESS = "Purchasing...";
	const string TEXT_PURCHASE_SUCCESS = "Success!\n\nFull game unlocked!";
	const string TEXT_PLEASE_UNLOCK =
		"Please unlock\nthe full game with\n6 game modes, no ads!\n\nTap to buy or\nrestore previous purchase now!\n\nOr wait to return to menu.\n\n";
	const string TEXT_READY_TO_CANCEL =
		"Please unlock\nthe full game with\n6 game modes!\n\nUse unlock card\nin menu to unlock later.\n\nTap to return to menu.\n\n";
	
	const string TEXT_MULTIPLAYER_REMINDER = "\nAre you ready to party?\n\nPlay King of Opera with friends!\n\nGuaranteed fun!\n";

	/// <summary>
	/// Static, so every instance shares the scene set by the most recently constructed one.
	/// </summary>
	static MenuScene menuScene;
	/// <summary>
	/// -1 means no entity or string exists; the destroy and tween helpers check this before
	/// touching the engines.
	/// </summary>
	int bossSpriteID = -1;
	int mainTextID = -1;
	int waitTextID = -1;
	float textSize = 1f * BattleParams.SCREENSIZE_MULTIPLIER;
	/// <summary>
	/// Seconds left in the countdown. Only the default flow resets it to COUNTDOWN_START_VALUE, and
	/// it is forced to 0 whenever the screen switches to exit or unlock mode.
	/// </summary>
	int countdown = COUNTDOWN_START_VALUE;
	Timer countDownTimer;

	InvisibleButton m_continueButton;

	/// <summary>
	/// Written by createBottomText and kept between calls; createMainText uses its own local of the
	/// same name instead.
	/// </summary>
	Vector3 textPositionAdjustment = Vector3.zero;
	Vector3 bossPositionAdjustment = Vector3.zero;
	/// <summary>
	/// Set in createBossSprite and reused by createBottomText to place the bottom line below the
	/// scaled boss.
	/// </summary>
	float bossScaleModifier = 1f;

	/// <summary>
	/// What a tap, or in exit mode the back button, does next; null makes taps do nothing, which is
	/// how flows block input during fade-in and purchase.
	/// </summary>
	System.Action tapAction;

	public CustomBriefingState(MenuScene _scene)
	{
		menuScene = _scene;

		countDownTimer = Timer.create();
		// Marks the timer object to persist across scene loads, together with its pending
		// callbacks.
		Object.DontDestroyOnLoad(countDownTimer.gameObject);
	}

	public void unlockAfterSuccessfulPurchase()
	{
		// Clears any pending countdown tick so the wait text is not rebuilt over the success
		// message.
		countDownTimer.resetClear();
		countdown = 0;
		tapAction = tapActionUnlockFullGame;

		// The unlock is saved before the UI changes; a later tap goes through
		// tapActionUnlockFullGame.
		Main.IS_FULL_GAME = true;
		Main.saveGameTypeSetting();
		
		destroyTexts();
		createMainText(TEXT_PURCHASE_SUCCESS);
		createBottomText(TEXT_EXIT);
	}

	public void releaseAfterNotCompletingPurchase()
	{
		// Tap now exits; resume restarts the timer that tapActionStartPurchase paused.
		tapAction = tapActionExit;

		countDownTimer.resume();
	}

	public void setMainText(string _newText)
	{
		// Replaces the main text in place, without the fade-in used by the entry flows.
		if(mainTextID != -1) {
			menuScene.fontEngine.m_spriteEngine.removeTweens(mainTextID);
			menuScene.fontEngine.removeStringWithAnchor(mainTextID);
		}
		createMainText(_newText);
	}
	
	#region IState implementation
	public void execute () { }
	public void enter (IStatedObject _parent) { }
	#endregion

	public void initialize(CustomBriefingOptions _options = CustomBriefingOptions.DefaultNagWaitOrPurchase, string _optionalMessage = null)
	{
		// The default label shares the nag branch, so any unlisted option value behaves like
		// DefaultNagWaitOrPurchase.
		switch(_options)
		{
			case CustomBriefingOptions.DefaultNagWaitOrPurchase:
			default:
				defaultEntryInitialization();
				break;
			case CustomBriefingOptions.DirectToPurchase:
				directEntryInitialization();
				break;
			case CustomBriefingOptions.MultiplayerReminder:
				multiplayerReminderEntryInitialization();
				break;
			case CustomBriefingOptions.CustomMessage:
				customMessageBriefingInitialization(_optionalMessage);
				break;
			case CustomBriefingOptions.FreeUnlock:
				freeUnlockCustomMessageInitialization(_optionalMessage);
				break;
		}
	}

	void defaultEntryInitialization()
	{
		EventManager.addEventListener(this, TLEventType.State);

		createContinueTrigger();

		createBossSprite();

		createMainText(TEXT_PLEASE_UNLOCK);
		tweenInMainText();

		// The timer delay TWEEN_MAIN_IN_TOTAL (0.35 + 0.20 = 0.55 s) matches the end of the
		// main-text fade, so purchase taps and the countdown start only once the text is fully
		// shown.
		countdown = COUNTDOWN_START_VALUE;
		countDownTimer.resetClear();
		countDownTimer.setTimer(
			TWEEN_MAIN_IN_TOTAL,
			delegate() {
				
				tapAction = tapActionStartPurchase;
				
				createWaitText();
				timerCountdown();
			},
			false);
	}

	void directEntryInitialization()
	{
		// Taps are ignored until the fade-in ends; the purchase then starts by itself with no tap.
		tapAction = null;

		EventManager.addEventListener(this, TLEventType.State);

		createContinueTrigger();

		createBossSprite();

		createMainText(TEXT_PURCHASE_IN_PROGRESS);
		tweenInMainText();

		countDownTimer.resetClear();
		countDownTimer.setTimer(
			TWEEN_MAIN_IN_TOTAL,
			tapActionStartPurchase,
			false);
	}

	void multiplayerReminderEntryInitialization()
	{
		// After the fade-in, the only action this flow offers is exit.
		tapAction = null;
		
		EventManager.addEventListener(this, TLEventType.State);
		
		createContinueTrigger();
		
		createBossSprite();
		
		createMainText(TEXT_MULTIPLAYER_REMINDER);
		tweenInMainText();
		
		countDownTimer.resetClear();
		countDownTimer.setTimer(
			TWEEN_MAIN_IN_TOTAL,
			delegate() {
			
			tapAction = tapActionExit;
			
			createBottomText(TEXT_EXIT);
		},
			false);
	}

	void customMessageBriefingInitialization(string _customMessage)
	{
		tapAction = null;
		
		EventManager.addEventListener(this, TLEventType.State);
		
		createContinueTrigger();
		
		createBossSprite();
		
		createMainText(_customMessage);
		tweenInMainText();
		
		countDownTimer.resetClear();
		countDownTimer.setTimer(
			TWEEN_MAIN_IN_TOTAL,
			delegate() {
			
			tapAction = tapActionExit;
			
			createBottomText(TEXT_EXIT);
		},
			false);
	}

	void freeUnlockCustomMessageInitialization(string _customMessage)
	{
		tapAction = null;
		
		EventManager.addEventListener(this, TLEventType.State);

		createContinueTrigger();
		
		createBossSprite();
		
		createMainText(_customMessage);
		tweenInMainText();

		// The unlock is saved on entry, before any tap; the later tap only leaves and opens level
		// selection.
		Main.IS_FULL_GAME = true;
		Main.saveGameTypeSetting();
		
		countDownTimer.resetClear();
		countDownTimer.setTimer(
			TWEEN_MAIN_IN_TOTAL,
			delegate() {
				tapAction = tapActionUnlockFullGame;
				
				createBottomText(TEXT_EXIT);
			},
			false);
	}
	
	public void exit()
	{
		// Pending countdown ticks are cleared first so no callback touches the texts destroyed
		// below.
		countDownTimer.resetClear();
		StoreGooglePlay.unlockStateExited();

		destroyContinueTrigger();
		destroyTexts();
		destroyBossSprite();
		
		EventManager.removeEventListeners(this);

		// Sends showTop only on iPhone-ratio screens.
		if(BattleParams.IPHONE_ASPECT_RATIO)
		{
			EventManager.dispatchEvent(TLEventType.Scene, "showTop");
		}
	}

	public void handleEvent(int _eventIndex)
	{
		CEvent e = EventManager.m_events[_eventIndex];

		switch (e.m_message) 
		{
			case "continue":
				// Taps are dropped while the store reports requests in progress, so no tap action
				// runs in the middle of a transaction.
				if(StoreGooglePlay.areRequestsOngoing())
				{
					break;
				}

				if(tapAction != null)
				{
					tapAction();
				}
				break;
		}
	}

	void tapActionStartPurchase()
	{
		// Without connectivity the store is skipped, and the screen goes straight to exit mode
		// with an error message.
		if(Application.internetReachability == NetworkReachability.NotReachable)
		{
			countDownTimer.resetClear();
			countdown = 0;
			tapAction = tapActionExit;

			destroyTexts();
			createMainText(TEXT_NO_INTERNET );
			createBottomText(TEXT_EXIT);
			return;	
		}

		// A null tapAction blocks further taps while purchasing; pausing keeps the remaining
		// countdown for releaseAfterNotCompletingPurchase to resume.
		tapAction = null;

		countDownTimer.pause();

		destroyTexts();
		createMainText(TEXT_PURCHASE_IN_PROGRESS);

		StoreGooglePlay.startFullUnlockPurchase(this);

	}

	void tapActionUnlockFullGame()
	{
		// Exits first, then asks the menu to select Modes.EMPTY.
		tapActionExit();
		menuScene.levelSelected(Modes.EMPTY);
	}

	void tapActionExit()
	{
		// Clearing the timer and tapAction turns a repeated tap or back press into a no-op during
		// the fade-out.
		countDownTimer.resetClear();
		countdown = 0;
		tapAction = null;

		tweenOutMainText();
		tweenOutBossSprite();

		// The exit event fires after TWEEN_MAIN_OUT_TOTAL + 0.12 = 0.22 s. By then the 0.10 s text
		// fade and the boss tween (0.10 s delay + 0.12 s) have both ended.
		EventManager.dispatchDelayedEvent(TLEventType.Scene, "exitMainMenuState", 0, 0f, Vector3.zero, TWEEN_MAIN_OUT_TOTAL + 0.12f);
	}

	void createContinueTrigger()
	{

		m_continueButton = new InvisibleButton(menuScene, menuScene.entityEngine, "continue");

		// Subscribed on each creation; destroyContinueTrigger unsubscribes only if a button
		// exists, which keeps the pair balanced.
		AndroidBackButton.pressedEvent += backButtonHandling;

	}

	void destroyContinueTrigger()
	{
		if(m_continueButton.entityId != -1)
		{
			menuScene.entityEngine.removeEntity(m_continueButton.entityId);

			AndroidBackButton.pressedEvent -= backButtonHandling;
		}
		
		m_continueButton.entityId = -1;
	}

	void backButtonHandling()
	{
		// Back acts only when a tap would exit, so it cannot skip the countdown, interrupt a
		// purchase or bypass the unlock action.
		if(tapAction == tapActionExit)
		{
			tapAction();
		}
	}

	void createBossSprite()
	{

		// This check runs before the iPhone-ratio one, so the iPhone adjustment wins when both
		// hold; createMainText uses the opposite order.
		if(BattleParams.SCREENSIZE_MULTIPLIER == 0.5f)
		{
			bossPositionAdjustment = BriefingStateLayout.bossStartPositionPlus;
		}

		if(BattleParams.IPHONE_ASPECT_RATIO)
		{
			bossPositionAdjustment = BriefingStateLayout.bossStartPositionPlus2;
		}
		

		bossSpriteID = menuScene.entityEngine.addEntity(EntityType.Effect);

		menuScene.entityEngine.createEntitySprite(
			bossSpriteID,
			menuScene.directorEngine,
			BriefingStateLayout.bossStartPosition + bossPositionAdjustment,
			MenuUIFrames.getFrame(44)
		);

		if(BattleParams.IPHONE_ASPECT_RATIO)
		{
			// The scale is kept in bossScaleModifier because createBottomText offsets by the
			// scaled boss height.
			bossScaleModifier = 0.882f;
		}
		else
		{
			bossScaleModifier = 0.95f;
		}
		menuScene.entityEngine.setEntityVisualScale(bossSpriteID, bossScaleModifier);

		tweenInBossSprite();
	}
	
	void destroyBossSprite()
	{
		if(bossSpriteID != -1)
		{
			menuScene.entityEngine.removeEntityTweens(bossSpriteID);
			menuScene.entityEngine.removeEntity(bossSpriteID);
		}
		
		bossSpriteID = -1;
	}

	void tweenInBossSprite()
	{
		// Position tween from zero to bossTweenBonus over 0.12 s; existing tweens are removed
		// first so in and out tweens never stack.
		menuScene.entityEngine.removeEntityTweens(bossSpriteID);

		menuScene.entityEngine.addEntityTween(
			bossSpriteID,
			TweenProperty.position,
			TweenStyle.linear,
			Vector3.zero,
			BriefingStateLayout.bossTweenBonus,
			0.12f,
			0f
		);
	}

	void tweenOutBossSprite()
	{
		// Reverse of the tween-in, starting after a 0.1 s delay.
		menuScene.entityEngine.removeEntityTweens(bossSpriteID);
		
		menuScene.entityEngine.addEntityTween(
			bossSpriteID,
			TweenProperty.position,
			TweenStyle.linear,
			BriefingStateLayout.bossTweenBonus,
			Vector3.zero,
			0.12f,
			0.1f
		);
	}

	void createMainText(string _text)
	{

		// Local adjustment, separate from the field; the 0.5 screen-size case is checked last, so
		// it overrides the iPhone-ratio case.
		Vector3 textPositionAdjustment = Vector3.zero;
		if(BattleParams.IPHONE_ASPECT_RATIO)
		{
			textPositionAdjustment = BriefingStateLayout.briefingPositionPlus ;
		}

		if(BattleParams.SCREENSIZE_MULTIPLIER == 0.5f)
		{
			textPositionAdjustment = BriefingStateLayout.briefingPositionPlus2 ;
		}

		// Line height is shared font-engine state, so it is set to 34 only for this string and
		// restored afterwards.
		float stored_height = menuScene.fontEngine.m_lineHeight;
		menuScene.fontEngine.m_lineHeight = 34f;
		mainTextID = menuScene.fontEngine.createString(_text, BriefingStateLayout.briefingPosition + textPositionAdjustment, textSize, FAlign.CENTER, FAlign.TOP);
		menuScene.fontEngine.m_lineHeight = stored_height;
	}

	void createWaitText()
	{
		// Example: countdown 12 gives "Wait 12 seconds to return".
		string text = string.Format(TEXT_FORMAT_WAIT_TO_EXIT, countdown.ToString());

		createBottomText(text);
	}

	void createBottomText(string _text)
	{
		
		if(BattleParams.IPHONE_ASPECT_RATIO)
		{
			textPositionAdjustment = BriefingStateLayout.briefingPositionPlus;
		}

		if(BattleParams.SCREENSIZE_MULTIPLIER == 0.5f)
		{
			textPositionAdjustment = BriefingStateLayout.briefingPositionPlus2;
		}
		
		float stored_height = menuScene.fontEngine.m_lineHeight;
		menuScene.fontEngine.m_lineHeight = 34f;

		// Places the line below the main text anchor by 60% of the scaled boss height; a 200-unit
		// frame at scale 0.95 moves it down 114 units.
		float bossHeight = MenuUIFrames.getFrameHeightScaled(44);
		float actualX = BriefingStateLayout.briefingPosition.x + textPositionAdjustment.x;
		float actualY = BriefingStateLayout.briefingPosition.y + textPositionAdjustment.y - 0.6f * bossHeight * bossScaleModifier;
			
		// Fixed size 0.5, unlike the main text, which uses textSize.
		waitTextID = menuScene.fontEngine.createString(_text, new Vector3( actualX, actualY, 0), 0.5f, FAlign.CENTER, FAlign.TOP);

		menuScene.fontEngine.m_lineHeight = stored_height;
	}

	void destroyTexts()
	{
		if(mainTextID != -1)
		{
			// Only the main text carries tweens, so only it needs them removed.
			menuScene.fontEngine.m_spriteEngine.removeTweens(mainTextID);
			menuScene.fontEngine.removeStringWithAnchor(mainTextID);
		}
		mainTextID = -1;

		if(waitTextID != -1)
		{
			menuScene.fontEngine.removeStringWithAnchor(waitTextID);
		}
		waitTextID = -1;
	}

	void tweenInMainText()
	{
		// Alpha goes from 0 to 1 over 0.20 s after a 0.35 s delay; the flows' timers wait the same
		// 0.55 s total.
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

		// The wait or exit line has no fade and is removed at once.
		if(waitTextID == -1)
			return;

		menuScene.fontEngine.removeStringWithAnchor(waitTextID);
	}

	void timerCountdown()
	{
		// Each tick decrements the count, redraws the wait text and re-arms a 1 s timer. From 12,
		// the ticks show 11 down to 0. The call after the 0 tick takes the else branch at once, so
		// "Wait 0" is replaced immediately.
		if(countdown > 0)
		{
			System.Action innerTimerDelegate = delegate() {
				
				// A destroyed wait text (waitTextID -1) ends the chain, so ticks stop once another
				// screen has replaced the texts.
				if(waitTextID != -1) {

					countdown--;
					
					menuScene.fontEngine.removeStringWithAnchor(waitTextID);
					createWaitText();

					timerCountdown();
				}
			};


			countDownTimer.setTimer(1, innerTimerDelegate, false);
		}
		else
		{
			// The countdown is over: tapping or back now exits, and the nag is replaced by the
			// final message.
			countDownTimer.resetClear();
			tapAction = tapActionExit;

			destroyTexts();
			createMainText(TEXT_READY_TO_CANCEL);
			createBottomText(TEXT_EXIT);
		}
	}
}
