/// <summary>
/// Shows one credits page of twelve fixed text strings, faded in together, and leaves the menu
/// state on the next State event. enter registers the listener, creates the continue button (also
/// bound to the Android back button) and the text, then moves the static index to 1. handleEvent
/// compares that index with maxSlideIndex, which this class never assigns, so it stays 0 and the
/// first event takes the exit branch. That branch resets the index, fades the text out, stops
/// listening and schedules the exit event; exit removes the button and text and shows the top menu
/// again.
/// </summary>
public class CreditsState : IListenerDispatcher, IState {
	private MenuScene p_scene;
	
	/// <summary>
	/// Static, so it carries over between instances; it is reset only in the exit branch of
	/// handleEvent, not in exit.
	/// </summary>
	public static int currentSlideIndex = 0;
	/// <summary>
	/// Not assigned in this class, so it holds the int default of 0.
	/// </summary>
	public static readonly int maxSlideIndex;
	
	private InvisibleButton m_continueButton;

	public CreditsState(MenuScene _scene) {
		p_scene = _scene;
	}
	
	// main loop
	public void execute() {
	}
	
	// enter state
	public void enter(IStatedObject _parent) {
		EventManager.addEventListener(this, TLEventType.State);
		setCredits();
		enableContinue();
		enableCredits();
		// Moves the index from 0 to 1, past the page just shown.
		prepareNextSlide();
		EventManager.dispatchEvent(TLEventType.Scene, "hideTopMenu");
	}
	
	public void exit() {
		disableContinue();
		disableCredits();
		EventManager.removeEventListeners(this);

		// Unlike the briefing state, exit brings back the top menu hidden in enter.
		EventManager.dispatchEvent(TLEventType.Scene, "showTopMenu");
		
	}
	
	public void handleEvent(int _eventIndex) {
		CEvent e = EventManager.m_events[_eventIndex];
		switch(e.m_message) {
		case "continue":
			break;
		}
		
		// Any State event reaches here. With maxSlideIndex 0 and the index at 1 after enter, 1 <=
		// 0 fails, so the first event exits; the rebuild branch would run only if the index were
		// still 0.
		if (currentSlideIndex <= maxSlideIndex) {
			tweenOutCredits();
			disableCredits();
			setCredits();
			enableCredits();
			prepareNextSlide();
		}
		else {
			// The index goes back to 0 so the next entry starts from the first page.
			resetSlides();
			// Fades the strings out; disableCredits in exit removes them later.
			tweenOutCredits();
			// Stops listening, so taps during the delay do not dispatch a second exit.
			EventManager.removeEventListeners(this);
			EventManager.dispatchDelayedEvent(TLEventType.Scene, "exitMainMenuState", 0, 0f, UnityEngine.Vector3.zero, 0.22f);
			
			if (BattleParams.IPHONE_ASPECT_RATIO) {
				EventManager.dispatchEvent(TLEventType.Scene, "showTop");
			}
		}
	}

	// -------------------------------------------------------------
	
	private bool areSlidesRemaining() {
		// Strict bound, unlike the <= test in handleEvent: with max 0 it is false for index 0 and
		// above.
		if (currentSlideIndex < maxSlideIndex) {
			return true;
		}
		return false;
	}
	
	private void prepareNextSlide() {
		currentSlideIndex++;
	}
	
	private void resetSlides() {
		currentSlideIndex = 0;
	}

	// button
	
	private void enableContinue() {
		// The button's tapped handler is also hooked to the Android back button, so pressing back
		// acts like a tap.
		m_continueButton = new InvisibleButton(p_scene, p_scene.entityEngine, "continue");
		AndroidBackButton.pressedEvent += m_continueButton.tapped;
	}
	
	private void disableContinue() {
		// Guarded so the removal and the unsubscribe happen once; a repeated call does nothing.
		if (m_continueButton.entityId != -1) {
			p_scene.entityEngine.removeEntity(m_continueButton.entityId);
			AndroidBackButton.pressedEvent -= m_continueButton.tapped;
		}
		m_continueButton.entityId = -1;
	}	

	// ------
	
	private int[] creditsID = new int[] { -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1 };

	/// <summary>
	/// Sizes are fixed at construction from SCREENSIZE_MULTIPLIER; at 0.5 the heading is 0.8 and
	/// names are 0.6.
	/// </summary>
	private float headingSize = 1.6f * BattleParams.SCREENSIZE_MULTIPLIER;
	private float titleSize = 0.9f * BattleParams.SCREENSIZE_MULTIPLIER;
	private float nameSize = 1.2f * BattleParams.SCREENSIZE_MULTIPLIER;
	private float smallPrintSize = 0.8f * BattleParams.SCREENSIZE_MULTIPLIER;

	// credits
	
	private void setCredits() {
	}

	private void enableCredits() {
		
		float cacheLineHeight = p_scene.fontEngine.m_lineHeight;
		// The spacing of 33 applies to the multi-line name strings below and is restored at the
		// end, leaving the shared font engine as it was.
		p_scene.fontEngine.m_lineHeight = 33;
		
		UnityEngine.Vector3 headingPositionPlus = UnityEngine.Vector3.zero;
		
		if (BattleParams.IPHONE_ASPECT_RATIO) {
			headingPositionPlus = CreditsStateLayout.headingPositionPlus;
		}
		
		// Every string is placed at (headingPosition + headingPositionPlus) times the multiplier
		// plus its own offset times the multiplier; at 0.5 the heading's (0, 20) offset becomes
		// (0, 10).
		creditsID[0] = p_scene.fontEngine.createString("Credits", (CreditsStateLayout.headingPosition + headingPositionPlus) * BattleParams.SCREENSIZE_MULTIPLIER + new UnityEngine.Vector3(0f, 20f, 0f) * BattleParams.SCREENSIZE_MULTIPLIER, headingSize, FAlign.LEFT, FAlign.TOP);

		// Slots are filled out of screen order (0, 9, 10, 1, ...), so a slot number says nothing
		// about layout; all twelve are set in this method, and disableCredits relies on that.
		creditsID[9] = p_scene.fontEngine.createString("Producer" , (CreditsStateLayout.headingPosition  + headingPositionPlus) *  BattleParams.SCREENSIZE_MULTIPLIER + new UnityEngine.Vector3(340f,   10f,  0f) * BattleParams.SCREENSIZE_MULTIPLIER, titleSize, FAlign.LEFT, FAlign.TOP);
		creditsID[10] = p_scene.fontEngine.createString("Alex Morgan", (CreditsStateLayout.headingPosition + headingPositionPlus) * BattleParams.SCREENSIZE_MULTIPLIER + new UnityEngine.Vector3(370f,  -20f,  0f) * BattleParams.SCREENSIZE_MULTIPLIER, nameSize, FAlign.LEFT, FAlign.TOP);
		
		creditsID[1] = p_scene.fontEngine.createString("Game Concept" , (CreditsStateLayout.headingPosition  + headingPositionPlus) * BattleParams.SCREENSIZE_MULTIPLIER + new UnityEngine.Vector3(340f,  -75f,  0f) * BattleParams.SCREENSIZE_MULTIPLIER, titleSize, FAlign.LEFT, FAlign.TOP);
		creditsID[2] = p_scene.fontEngine.createString("Sam Rivers", (CreditsStateLayout.headingPosition + headingPositionPlus) * BattleParams.SCREENSIZE_MULTIPLIER + new UnityEngine.Vector3(370f, -105f, 0f) * BattleParams.SCREENSIZE_MULTIPLIER, nameSize, FAlign.LEFT, FAlign.TOP);

		creditsID[3] = p_scene.fontEngine.createString("Graphic Design" , (CreditsStateLayout.headingPosition  + headingPositionPlus) * BattleParams.SCREENSIZE_MULTIPLIER + new UnityEngine.Vector3(340f, -160f, 0f) * BattleParams.SCREENSIZE_MULTIPLIER, titleSize, FAlign.LEFT, FAlign.TOP);
		// Names separated by newlines stack at the 33-unit line height set above.
		creditsID[4] = p_scene.fontEngine.createString("Erik Lund\nNora Vale\nPete Hollis\nMark Dorsey\nLeo Brandt\nTom Weller\nIvan Stroud\nMax Fenwick", (CreditsStateLayout.headingPosition + headingPositionPlus) * BattleParams.SCREENSIZE_MULTIPLIER + new UnityEngine.Vector3(370f, -190f, 0f) * BattleParams.SCREENSIZE_MULTIPLIER, nameSize, FAlign.LEFT, FAlign.TOP);

		// Offsets with x 0 or 30 form a left column and those with 340 or 370 a right column, with
		// each title 30 units left of its names.
		creditsID[5] = p_scene.fontEngine.createString("Music and Sound Effects" , (CreditsStateLayout.headingPosition  + headingPositionPlus) * BattleParams.SCREENSIZE_MULTIPLIER + new UnityEngine.Vector3(0f, -415f,  0f) * BattleParams.SCREENSIZE_MULTIPLIER, titleSize, FAlign.LEFT, FAlign.TOP);
		creditsID[6] = p_scene.fontEngine.createString("Carl Benning\nDean Harlow", (CreditsStateLayout.headingPosition + headingPositionPlus) * BattleParams.SCREENSIZE_MULTIPLIER + new UnityEngine.Vector3(30f, -445f,  0f) * BattleParams.SCREENSIZE_MULTIPLIER, nameSize, FAlign.LEFT, FAlign.TOP);
		
		creditsID[7] = p_scene.fontEngine.createString("Programming", (CreditsStateLayout.headingPosition + headingPositionPlus) * BattleParams.SCREENSIZE_MULTIPLIER + new UnityEngine.Vector3(0f, -50f,  0f) * BattleParams.SCREENSIZE_MULTIPLIER, titleSize, FAlign.LEFT, FAlign.TOP);
		creditsID[8] = p_scene.fontEngine.createString("Nick Calder\nRay Tolman\nOwen Pryce\nAdam Kirby\nGlen Ashby\nJoel Varney\nKyle Easton\nJon Hadley", (CreditsStateLayout.headingPosition + headingPositionPlus) * BattleParams.SCREENSIZE_MULTIPLIER + new UnityEngine.Vector3(30f, -80f,  0f) * BattleParams.SCREENSIZE_MULTIPLIER, nameSize, FAlign.LEFT, FAlign.TOP);

		// Small-print line at the bottom, with the lowest y offset, -538.
		creditsID[11] = p_scene.fontEngine.createString("Developed in cooperation with Torvetia Ltd.", (CreditsStateLayout.headingPosition + headingPositionPlus) * BattleParams.SCREENSIZE_MULTIPLIER + new UnityEngine.Vector3(92f, -538f, 0f) * BattleParams.SCREENSIZE_MULTIPLIER, smallPrintSize, FAlign.LEFT, FAlign.TOP);

		p_scene.fontEngine.m_lineHeight = cacheLineHeight;
		tweenInCredits();
	}
	
	private void disableCredits() {
		// Checks only slot 0 because enableCredits fills all twelve together; each slot is reset
		// to -1, so a second call does nothing.
		if (creditsID[0] != -1) {
			for (int i = 0; i < creditsID.Length; i++) {
				p_scene.fontEngine.m_spriteEngine.removeTweens(creditsID[i]);
				p_scene.fontEngine.removeStringWithAnchor(creditsID[i]);
				creditsID[i] = -1;
			}
		}
	}
	
	private void tweenInCredits() {
		// Fades all twelve strings in with the same timing values as the briefing text.
		for (int i = 0; i < creditsID.Length; i++) {
			p_scene.fontEngine.m_spriteEngine.removeTweens(creditsID[i]);
			p_scene.fontEngine.m_spriteEngine.addTweenToSprite(creditsID[i], TweenProperty.alpha, TweenStyle.linear, UnityEngine.Vector3.zero, UnityEngine.Vector3.one, 0.2f, 0.65f);
		}
	}
	
	private void tweenOutCredits() {
		for (int i = 0; i < creditsID.Length; i++) {
			// In the rebuild branch of handleEvent, disableCredits removes the strings right after
			// this call.
			p_scene.fontEngine.m_spriteEngine.removeTweens(creditsID[i]);
			p_scene.fontEngine.m_spriteEngine.addTweenToSprite(creditsID[i], TweenProperty.alpha, TweenStyle.linear, UnityEngine.Vector3.one, UnityEngine.Vector3.zero, 0.1f, 0.0f);
		}
	}
}
