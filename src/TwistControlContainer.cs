/*
 * Builds and drives a panel of three TwistToggle controls (AI, speed, bull) on a background that
 * slides in from beyond the right edge of the screen. The constructor seeds each toggle from
 * BattleScene.m_activeTwists, places them left of screen centre, and delays their scale-in by the
 * slide time so the icons grow after the panel arrives. activate and deactivate animate only the
 * parts not already in the wanted state, then set each toggle's touch gating. tweenIn and tweenOut
 * animate everything unconditionally. destroy nulls what it frees, so a second call does nothing.
 */
using UnityEngine;

public class TwistControlContainer
{
    private const float containerTweenTime = 0.3f;
    /// <summary>
    /// Centre of the screen minus half the panel width. Example: screen width 1000 and panel width
    /// 200 give x = 400.
    /// </summary>
    private static Vector3 containerBGShowPosition = new Vector3(PmDeviceInfo.screenWidthUIScaled * 0.5f - 0.5f*MenuUIFrames.getFrameWidthScaled(MenuUIFrames.ToggleControlContainer), 0, 0);
    /// <summary>
    /// Parks the panel 300 scaled units past the right edge of the screen.
    /// </summary>
    private static Vector3 containerBGHidePosition = new Vector3(PmDeviceInfo.screenWidthUIScaled + 300 * BattleParams.SCREENSIZE_MULTIPLIER, 0, 0);

    private TwistToggle robotToggle;
    private TwistToggle speedToggle;
    private TwistToggle bullToggle;
    private int containerBackgroundEntityID = -1;

    private bool isContainerActive = false;
    private float containerTweenOutDelay;

    public TwistControlContainer(IScene _scene, FEntityEngine _entityEngine, FSpriteEngine _spriteEngine)
    {
        robotToggle = new TwistToggle(_scene, _entityEngine, _spriteEngine,
                                 TwistType.AI,
                                 MenuUIFrames.getFrame(MenuUIFrames.RobotToggleIcon), MenuUIFrames.getFrame(MenuUIFrames.ToggleActiveBackground),
                                 "aitwist", "noaitwist", BattleScene.m_activeTwists[2]);

        // Offsets of 0.6, 1.5 and 2.4 speed-icon widths space the toggles 0.9 widths apart, moving
        // leftward. Example: screen 1000 and icon 100 put them at x 440, 350 and 260.
        var robotPosition = new Vector3(PmDeviceInfo.screenWidthUIScaled * 0.5f - 0.6f*MenuUIFrames.getFrameWidthScaled(MenuUIFrames.SpeedToggleIcon), 0, 0);
        robotToggle.moveTo(robotPosition);
        robotToggle.setTweenInDelay(containerTweenTime);
        
        
        speedToggle = new TwistToggle(_scene, _entityEngine, _spriteEngine,
                                 TwistType.FAST,
                                 MenuUIFrames.getFrame(MenuUIFrames.SpeedToggleIcon), MenuUIFrames.getFrame(MenuUIFrames.ToggleActiveBackground),
                                 "fasttwist", "slowtwist", BattleScene.m_activeTwists[1]);

        var speedPosition = new Vector3(PmDeviceInfo.screenWidthUIScaled * 0.5f - 1.5f*MenuUIFrames.getFrameWidthScaled(MenuUIFrames.SpeedToggleIcon), 0, 0);
        speedToggle.moveTo(speedPosition);
        speedToggle.setTweenInDelay(containerTweenTime);


        bullToggle = new TwistToggle(_scene, _entityEngine, _spriteEngine,
                                      TwistType.BULL_ENABLED,
                                      MenuUIFrames.getFrame(MenuUIFrames.BullToggleIcon), MenuUIFrames.getFrame(MenuUIFrames.ToggleActiveBackground),
                                      "enableBulls", "disableBulls", BattleScene.m_activeTwists[3]);
        var bullPosition = new Vector3(PmDeviceInfo.screenWidthUIScaled * 0.5f - 2.4f*MenuUIFrames.getFrameWidthScaled(MenuUIFrames.SpeedToggleIcon), 0, 0);
        bullToggle.moveTo(bullPosition);
        bullToggle.setTweenInDelay(containerTweenTime);

        // The panel waits for the slowest toggle to finish shrinking before it slides out. Each
        // toggle currently reports 0.5 s.
        containerTweenOutDelay = Mathf.Max(new[] {robotToggle.getTweenSpeedHideShow(), speedToggle.getTweenSpeedHideShow(), bullToggle.getTweenSpeedHideShow()});

        containerBackgroundEntityID = BattleScene.m_uiEE.addEntity(EntityType.CheckButton);
        BattleScene.m_uiEE.setEntityPosition(containerBackgroundEntityID, containerBGHidePosition);
        int spriteID = BattleScene.m_uiEE.createEntitySprite(containerBackgroundEntityID, BattleScene.p_uiSE, Vector3.zero, MenuUIFrames.getFrame(MenuUIFrames.ToggleControlContainer));
        // The sprite is given order 0 and scaled by the device's UI scale, since the panel frame
        // is not scaled elsewhere.
        BattleScene.p_uiSE.setSpriteOrder(spriteID, 0, false);
        BattleScene.p_uiSE.setSpriteScale(spriteID,PmDeviceInfo.uiScale);
    }

    public void activate()
    {
        if (!robotToggle.isActivated())
        {
            robotToggle.showUIControl();
        }

        if (!speedToggle.isActivated())
        {
            speedToggle.showUIControl();
        }

        if (!bullToggle.isActivated())
        {
            bullToggle.showUIControl();
        }

        // showContainer always starts from the hidden position, so this guard stops a repeated
        // activate from snapping a visible panel back off-screen.
        if (!isContainerActive)
        {
            showContainer();
        }

        isContainerActive = true;

        // Touch gating is set after the show tweens are queued. Toggles ignore touches until this
        // runs.
        robotToggle.activate();
        speedToggle.activate();
        bullToggle.activate();
    }

    public void deactivate()
    {
        if (robotToggle.isActivated())
        {
            robotToggle.tweenOut();
        }

        if (speedToggle.isActivated())
        {
            speedToggle.tweenOut();
        }

        if (bullToggle.isActivated())
        {
            bullToggle.tweenOut();
        }

        if (isContainerActive)
        {
            hideContainer();
        }

        isContainerActive = false;

        robotToggle.deactivate();
        speedToggle.deactivate();
        bullToggle.deactivate();
    }

    /// <summary>
    /// Unlike activate, this restarts every slide and scale-in even if they are already shown, and
    /// it does not change touch gating.
    /// </summary>
    public void tweenIn()
    {
        robotToggle.showUIControl();
        speedToggle.showUIControl();
        bullToggle.showUIControl();
        showContainer();
    }

    public void tweenOut()
    {
        robotToggle.tweenOut();
        speedToggle.tweenOut();
        bullToggle.tweenOut();
        hideContainer();
    }

    /// <summary>
    /// Removes any running position tween first, so a show and a hide issued in quick succession do
    /// not fight.
    /// </summary>
    private void showContainer()
    {
        BattleScene.m_uiEE.removeEntityTweens(containerBackgroundEntityID);
        BattleScene.m_uiEE.addEntityTween(containerBackgroundEntityID, TweenProperty.position, TweenStyle.linear, containerBGHidePosition, containerBGShowPosition, containerTweenTime, 0);
    }

    private void hideContainer()
    {
        BattleScene.m_uiEE.removeEntityTweens(containerBackgroundEntityID);
        // Uses containerTweenOutDelay so the panel leaves only after its toggles have shrunk.
        BattleScene.m_uiEE.addEntityTween(containerBackgroundEntityID, TweenProperty.position, TweenStyle.linear, containerBGShowPosition, containerBGHidePosition, containerTweenTime, containerTweenOutDelay);
    }

    public void destroy()
    {
        if (robotToggle != null)
        {
            robotToggle.destroy();
            robotToggle = null;
        }

        if (speedToggle != null)
        {
            speedToggle.destroy();
            speedToggle = null;
        }

        if (bullToggle != null)
        {
            bullToggle.destroy();
            bullToggle = null;
        }

        if (containerBackgroundEntityID != -1)
        {
            BattleScene.m_uiEE.removeEntity(containerBackgroundEntityID);
            containerBackgroundEntityID = -1;
        }
    }

    /// <summary>
    /// Goes through the toggle's normal path: it flips and broadcasts only when 0.2 s have passed
    /// since its last toggle, and it plays the settle tween either way.
    /// </summary>
    public void forceToggleRobots()
    {
        if (robotToggle != null)
        {
            robotToggle.toggleButton();
        }
    }
}
