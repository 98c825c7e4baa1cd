/// <summary>
/// Runs a menu state that shows a boss figure, a title banner and a sequence of briefing text
/// slides from TextStrings.briefingSlides, moving one slide forward per State event and then
/// leaving the menu state. enter builds the continue button, the boss, the banner and the first
/// slide, then moves the shared static slide index past that slide. handleEvent takes down the
/// slide on screen and either builds the next one (full game only) or tweens everything out and
/// schedules the exit event. The disableHelper flag is set on enter and cleared once the exit is
/// scheduled, so later events do nothing. exit removes the remaining entities and resets the index
/// to 0.
/// </summary>
public class BriefingState : IListenerDispatcher, IState {
	private MenuScene p_scene;

	/// <summary>
	/// Static, so every instance shares it and it keeps its value between entries; exit and the
	/// no-slides branch of handleEvent set it back to 0. While slides are shown, it points one past
	/// the slide on screen.
	/// </summary>
	public static int currentSlideIndex = 0;
	/// <summary>
	/// Computed once when the type initializes, as the last valid index of the slide array; for
	/// three slides it is 2.
	/// </summary>
	public static readonly int maxSlideIndex = TextStrings.briefingSlides.Length - 1;

	private InvisibleButton m_continueButton;

	/// <summary>
	/// True from enter until the exit event is scheduled; handleEvent does nothing while it is
	/// false, so taps during the exit delay cannot schedule a second exit.
	/// </summary>
	private bool disableHelper;

	/// <summary>
	/// PlayerPrefs key written the first time the briefing is entered.
	/// </summary>
	private const string KEY_APPINGTON_ID1 = "AppingtonID1Used";

	public BriefingState(MenuScene _scene) {
		p_scene = _scene;
	}
	
	// main loop
	public void execute() {

	}
	
	// enter state
	public void enter(IStatedObject _parent) {
		// Written only when absent, so the stored value is 1 after the first entry and later
		// entries leave it untouched.
		if (!UnityEngine.PlayerPrefs.HasKey(KEY_APPINGTON_ID1)) {
			UnityEngine.PlayerPrefs.SetInt(KEY_APPINGTON_ID1, 1);
		}

		EventManager.addEventListener(this, TLEventType.State);
		// Order matters: setBriefing must load the text for index 0 before enableBriefing renders
		// it, and prepareNextSlide runs last so the index then points at the next slide, 1.
		setBriefing();
		enableContinue();
		enableBoss();
		enableBriefing();
		disableHelper = true;
		prepareNextSlide();
		// Asks scene listeners to hide the top menu while the briefing is up.
		EventManager.dispatchEvent(TLEventType.Scene, "hideTopMenu");
		
		AnalyticsManager.oneTimeEvent(OneTimeEvents.Briefing);
	}

	public void exit() {
		disableContinue();
		disableBriefing();
		disableBoss();
		EventManager.removeEventListeners(this);

		resetSlides();
	}

	public void handleEvent(int _eventIndex) {
		// Looks the event up by its index in the shared event list.
		CEvent e = EventManager.m_events[_eventIndex];
		switch(e.m_message) {
		case "continue":
			break;
		}

		// Runs for every State event whatever its message. With two slides (max index 1): after
		// enter the index is 1, so the first event passes this check; in the full game it shows
		// slide 1 and moves the index to 2, and the next event falls to the else-if branch.
		if (areSlidesRemaining() && disableHelper) { 

			tweenOutBriefing();
			disableBriefing();
			// Removes the welcome banner at once rather than animating it out.
			tweenOutTitle1();

			// Re-checks the remaining slides together with the full-game flag; outside the full
			// game only the first slide is ever shown.
			if (Main.IS_FULL_GAME && areSlidesRemaining()) {
				// Loads the text at the current index, which prepareNextSlide already moved past
				// the previous slide, before enableBriefing renders it.
				setBriefing();
				enableBriefing();
				// Replaces the welcome banner removed above with the second banner.
				tweenInTitle2();
				prepareNextSlide();
			}
			else {
				// Cleared before the exit is scheduled, so any further event is ignored.
				disableHelper = false;
				tweenOutBriefing();
				tweenOutBoss();
				// Exit is sent as a delayed Scene event rather than at once, so the tween-outs
				// started here run while this state is still active.
				EventManager.dispatchDelayedEvent(TLEventType.Scene, "exitMainMenuState", 0, 0f, UnityEngine.Vector3.zero, 0.22f);
				
				if (BattleParams.IPHONE_ASPECT_RATIO) {
					EventManager.dispatchEvent(TLEventType.Scene, "showTop");
				}
			}
		}
		else if (disableHelper) {
			disableHelper = false;
			resetSlides();
			tweenOutBriefing();
			tweenOutBoss();
			tweenOutTitle1();
			tweenOutTitle2();
			EventManager.dispatchDelayedEvent(TLEventType.Scene, "exitMainMenuState", 0, 0f, UnityEngine.Vector3.zero, 0.22f);
			if (BattleParams.IPHONE_ASPECT_RATIO) {
				EventManager.dispatchEvent(TLEventType.Scene, "showTop");
			}

		}
	}

	// -------------------------------------------------------------
	
	private bool areSlidesRemaining() {
		// Inclusive bound, true while the index still names an unshown slide: with max 1, index 1
		// gives true and index 2 gives false.
		if (currentSlideIndex <= maxSlideIndex) {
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

	// briefing string

	private string briefing;

	private void setBriefing() {
		// Reads the slide at the current index into the field that enableBriefing renders; callers
		// must keep the index within 0..maxSlideIndex.
		briefing = TextStrings.briefingSlides[currentSlideIndex];
	}

	// button

	private void enableContinue() {
		// The button carries the message "continue"; its tapped handler is also hooked to the
		// Android back button, so pressing back acts like a tap.
		m_continueButton = new InvisibleButton(p_scene, p_scene.entityEngine, "continue");
		AndroidBackButton.pressedEvent += m_continueButton.tapped;
	}

	private void disableContinue() {
		// Guarded by entityId so the entity removal and the back-button unsubscribe happen once;
		// the id is then set to -1, so a repeated call does nothing.
		if (m_continueButton.entityId != -1) {
			p_scene.entityEngine.removeEntity(m_continueButton.entityId);
			AndroidBackButton.pressedEvent -= m_continueButton.tapped;
		}
		m_continueButton.entityId = -1;
	}	

	// boss

	int bossId = -1, banderoll1 = -1, banderoll2 = -1;
	/// <summary>
	/// Sprite handles returned by createEntitySprite, kept for setting draw order.
	/// </summary>
	private int bossSprite;
	private int banderoll1Sprite;
	private int banderoll2Sprite;

	// boss

	private void enableBoss() {
		
		// Creates the boss and first-banner entities; the second banner is created later by
		// tweenInTitle2.
		bossId = p_scene.entityEngine.addEntity(EntityType.Effect);
		banderoll1 = p_scene.entityEngine.addEntity(EntityType.Effect);
		
		// Reset first, then the half-screen case, then the iPhone aspect case; when both hold, the
		// later check wins and the offset is bossStartPositionPlus2.
		bossPositionAdjustment = UnityEngine.Vector3.zero;
		
		if (BattleParams.SCREENSIZE_MULTIPLIER == 0.5f) {
			bossPositionAdjustment = BriefingStateLayout.bossStartPositionPlus;
		}
		if (BattleParams.IPHONE_ASPECT_RATIO) {
			bossPositionAdjustment = BriefingStateLayout.bossStartPositionPlus2;
		}
		
		bossSprite = p_scene.entityEngine.createEntitySprite(bossId, p_scene.directorSpriteEngine, BriefingStateLayout.bossStartPosition + bossPositionAdjustment, MenuUIFrames.getFrame(MenuUIFrames.AnnouncerBoss));
		// The banner sits at the boss start position plus banderollPositionAdd, with the same
		// screen adjustment, so it follows the boss layout.
		banderoll1Sprite = p_scene.entityEngine.createEntitySprite(banderoll1, p_scene.directorSpriteEngine, BriefingStateLayout.banderollPositionAdd + BriefingStateLayout.bossStartPosition + bossPositionAdjustment, MenuUIFrames.getFrame(MenuUIFrames.BanderollTitleWelcome));
		
		if (BattleParams.IPHONE_ASPECT_RATIO) {
			// Both entities get the same scale, 0.882 on the iPhone aspect and 0.95 otherwise,
			// matching the scale tweenInTitle2 gives the second banner.
			p_scene.entityEngine.setEntityVisualScale(bossId, 0.882f);
			p_scene.entityEngine.setEntityVisualScale(banderoll1, 0.882f);
		}
		else {
			p_scene.entityEngine.setEntityVisualScale(bossId, 0.95f);
			p_scene.entityEngine.setEntityVisualScale(banderoll1, 0.95f);
		}
		
		// The banner gets order 100 and the boss -100, which puts them on opposite sides of the
		// draw order.
		p_scene.directorSpriteEngine.setSpriteOrder(bossSprite, -100, true);
		p_scene.directorSpriteEngine.setSpriteOrder(banderoll1Sprite, 100, true);

		tweenInBoss();
		
		tweenInTitle1();
	}
	
	/// <summary>
	/// Removes the boss and the second banner, clearing their tweens first; the first banner is
	/// handled by tweenOutTitle1. Ids go to -1 so a repeated call skips removal.
	/// </summary>
	private void disableBoss() {
		if (bossId != -1) {
			p_scene.entityEngine.removeEntityTweens(bossId);
			p_scene.entityEngine.removeEntity(bossId);
		}
		if (banderoll2 != -1) {
			p_scene.entityEngine.removeEntityTweens(banderoll2);
			p_scene.entityEngine.removeEntity(banderoll2);
		}
		bossId = -1;
		banderoll2 = -1;
	}

	// tweens

	private void tweenInBoss() {
		// Clears any running tween first, so only this one drives the position.
		p_scene.entityEngine.removeEntityTweens(bossId);
		p_scene.entityEngine.addEntityTween(bossId, TweenProperty.position, TweenStyle.linear, UnityEngine.Vector3.zero, BriefingStateLayout.bossTweenBonus, 0.16f, 0.0f);

	}
	
	private void tweenOutBoss() {
		p_scene.entityEngine.removeEntityTweens(bossId);
		// Mirrors tweenInBoss, moving from bossTweenBonus back to zero, with 0.1 in place of the
		// second timing value 0.
		p_scene.entityEngine.addEntityTween(bossId, TweenProperty.position, TweenStyle.linear, BriefingStateLayout.bossTweenBonus, UnityEngine.Vector3.zero, 0.16f, 0.1f);
	}
	
	private void tweenInTitle1() {
		
		UnityEngine.Vector3 banderollPositionPlus = UnityEngine.Vector3.zero;
		if (BattleParams.IPHONE_ASPECT_RATIO) {
			banderollPositionPlus = BriefingStateLayout.banderollPositionAddPlus;
		}
		
		p_scene.entityEngine.removeEntityTweens(banderoll1);
		// The banner travels from banderollPositionAdd to bossTweenBonus plus that offset, the
		// same distance as the boss with the same timing, plus an extra offset on the iPhone
		// aspect.
		p_scene.entityEngine.addEntityTween(banderoll1, TweenProperty.position, TweenStyle.linear, UnityEngine.Vector3.zero + BriefingStateLayout.banderollPositionAdd, BriefingStateLayout.bossTweenBonus + BriefingStateLayout.banderollPositionAdd + banderollPositionPlus, 0.16f, 0.0f);
	}
	
	private void tweenOutTitle1() {
		// The -1 check lets handleEvent call this on every event after the banner is gone.
		if (banderoll1 == -1) {
			return;
		}
		p_scene.entityEngine.removeEntityTweens(banderoll1);
		p_scene.entityEngine.removeEntityTweens(banderoll1);
		p_scene.entityEngine.removeEntity(banderoll1);
		banderoll1 = -1;
	}
	
	private void tweenInTitle2() {
		UnityEngine.Vector3 banderollPositionPlus = UnityEngine.Vector3.zero;
		if (BattleParams.IPHONE_ASPECT_RATIO) {
			banderollPositionPlus = BriefingStateLayout.banderollPositionAddPlus;
		}
		
		// Removes any earlier second banner, so repeated calls (one per slide in the full game)
		// leave only one.
		if (banderoll2 != -1) {
			p_scene.entityEngine.removeEntityTweens(banderoll2);
			p_scene.entityEngine.removeEntity(banderoll2);
		}
		banderoll2 = p_scene.entityEngine.addEntity(EntityType.Effect);
		banderoll2Sprite = p_scene.entityEngine.createEntitySprite(banderoll2, p_scene.directorSpriteEngine, BriefingStateLayout.banderollPositionAdd + BriefingStateLayout.bossStartPosition + bossPositionAdjustment, MenuUIFrames.getFrame(MenuUIFrames.BanderollTitleNewPerformance));
		p_scene.directorSpriteEngine.setSpriteOrder(banderoll2Sprite, 100, true);
		p_scene.entityEngine.removeEntityTweens(banderoll2);
		// Follows the same path as the first banner's tween, but passes 0 for both timing values
		// where tweenInTitle1 passes 0.16 and 0.
		p_scene.entityEngine.addEntityTween(banderoll2, TweenProperty.position, TweenStyle.linear, UnityEngine.Vector3.zero + BriefingStateLayout.banderollPositionAdd, BriefingStateLayout.bossTweenBonus + BriefingStateLayout.banderollPositionAdd + banderollPositionPlus, 0.0f, 0.0f);
		
		if (BattleParams.IPHONE_ASPECT_RATIO) {
			banderollPositionPlus = BriefingStateLayout.banderollPositionAddPlus;
			p_scene.entityEngine.setEntityVisualScale(banderoll2, 0.882f);
		}
		else {
			p_scene.entityEngine.setEntityVisualScale(banderoll2, 0.95f);
		}
	}
	
	private void tweenOutTitle2() {
		// Returns early when no second banner exists, as happens outside the full game.
		if (banderoll2 == -1) {
			return;
		}
		UnityEngine.Vector3 banderollPositionPlus = UnityEngine.Vector3.zero;
		if (BattleParams.IPHONE_ASPECT_RATIO) {
			banderollPositionPlus = BriefingStateLayout.banderollPositionAddPlus;
		}
		
		p_scene.entityEngine.removeEntityTweens(banderoll2);
		// Reverses the tweenInTitle2 path, from the offset end position back to
		// banderollPositionAdd.
		p_scene.entityEngine.addEntityTween(banderoll2, TweenProperty.position, TweenStyle.linear, BriefingStateLayout.bossTweenBonus + BriefingStateLayout.banderollPositionAdd + banderollPositionPlus, UnityEngine.Vector3.zero + BriefingStateLayout.banderollPositionAdd , 0.16f, 0.1f);
	}

	// briefing
	
	private float textSize = 1.0f * BattleParams.SCREENSIZE_MULTIPLIER;
	/// <summary>
	/// -1 means no briefing text is on screen; disableBriefing and tweenOutBriefing check it.
	/// </summary>
	private int briefingId = -1;

	/// <summary>
	/// Set by enableBoss and reused by tweenInTitle2, so the second banner starts where the first
	/// did.
	/// </summary>
	private UnityEngine.Vector3 bossPositionAdjustment;
	
	// briefing
	
	private void enableBriefing() {
		
		// Here the half-screen check comes second, so it overrides the iPhone aspect offset when
		// both hold, the reverse of the order in enableBoss.
		UnityEngine.Vector3 briefingPositionPlus = UnityEngine.Vector3.zero;
		
		if (BattleParams.IPHONE_ASPECT_RATIO) {
			briefingPositionPlus = BriefingStateLayout.briefingPositionPlus;
		}
		
		if (BattleParams.SCREENSIZE_MULTIPLIER == 0.5f) {
			briefingPositionPlus = BriefingStateLayout.briefingPositionPlus2;
		}

		// Line height is switched to 34 for this string only and restored right after, so other
		// text made through the shared font engine keeps its own spacing.
		float cacheLineHeight = p_scene.fontEngine.m_lineHeight;
		p_scene.fontEngine.m_lineHeight = 34;
		
		briefingId = p_scene.fontEngine.createString(briefing, BriefingStateLayout.briefingPosition + briefingPositionPlus, textSize, FAlign.CENTER, FAlign.TOP);

		p_scene.fontEngine.m_lineHeight = cacheLineHeight;
	
		tweenInBriefing();
	}
	
	private void disableBriefing() {
		// Guarded so a repeated call skips removal; the id is cleared either way.
		if (briefingId != -1) {
			p_scene.fontEngine.m_spriteEngine.removeTweens(briefingId);
			p_scene.fontEngine.removeStringWithAnchor(briefingId);
		}
		briefingId = -1;
	}
	
	private void tweenInBriefing() {
		p_scene.fontEngine.m_spriteEngine.removeTweens(briefingId);
		// Fades alpha from 0 to 1 after clearing older tweens, so a restarted fade does not
		// compete with an old one.
		p_scene.fontEngine.m_spriteEngine.addTweenToSprite(briefingId, TweenProperty.alpha, TweenStyle.linear, UnityEngine.Vector3.zero, UnityEngine.Vector3.one, 0.2f, 0.65f);
	}
	
	private void tweenOutBriefing() {
		// Returns early when no text exists; in the exit path of handleEvent this runs after
		// disableBriefing has already cleared the id.
		if (briefingId == -1) {
			return;
		}
		p_scene.fontEngine.m_spriteEngine.removeTweens(briefingId);
		p_scene.fontEngine.m_spriteEngine.addTweenToSprite(briefingId, TweenProperty.alpha, TweenStyle.linear, UnityEngine.Vector3.one, UnityEngine.Vector3.zero, 0.1f, 0.0f);
	}
}
