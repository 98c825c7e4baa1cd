/*
 * Draws a two-state toggle button bound to one Modes value and keeps its look in step with the
 * static BattleScene.m_currentMode: sprite2 shows while that mode equals m_type, sprite1
 * otherwise. A completed tap re-picks the sprites, pops the button back to ACTIVE_SCALE and
 * dispatches a Level event carrying label1 or label2. The button also listens for Level events.
 * One whose message equals label1 makes m_type the current mode, resets the battle mode and
 * toggles the visuals again.
 */
using UnityEngine;
public class ModeButton : BasicLogic, IListenerDispatcher
{
  private FSpriteEngine spriteEngine;
  /// <summary>
  /// PRESSED_SCALE is the target while a finger is down. ACTIVE_SCALE and NORMAL_SCALE are both 1,
  /// so the roll-out choice between them currently gives the same size.
  /// </summary>
  private static float PRESSED_SCALE = 1.3f;
  private static float ACTIVE_SCALE = 1f;
  private static float NORMAL_SCALE = 1f;
  private int m_sprite1;
  private int m_sprite2;
  private string m_label1;
  private string m_label2;
  private Modes m_type;
  public ModeButton(IScene _scene, FEntityEngine _entityEngine, FSpriteEngine _spriteEngine, Modes type, FFrame frame1, string label1, FFrame frame2, string label2)
    : base(_scene)
  {
    this.entityEngine = _entityEngine;
    this.spriteEngine = _spriteEngine;
    this.m_label1 = label1;
    this.m_label2 = label2;
    this.m_type = type;
    this.initialize(frame1, frame2);
  }
  public override void destroy()
  {
    // Only unregisters the Level listener added in initialize; the entity and its sprites are not
    // removed here.
    EventManager.removeEventListeners(this);
  }
  /// <summary>
  /// Both sprites are created up front and the one that does not match the current mode is hidden,
  /// so a toggle only swaps visibility. The entity starts at visual scale 0 and stays invisible
  /// until a scale tween grows it. Registering for Level events is what lets handleEvent see mode
  /// changes.
  /// </summary>
  private void initialize(FFrame frame1, FFrame frame2)
  {
    this.m_entityId = this.entityEngine.addEntity(EntityType.Button);
    this.entityEngine.initEntityLogic(this.m_entityId, this);
    this.entityEngine.setEntityTouchCircle(this.m_entityId, BattleParams.TWIST_BUTTON_RADIUS, true);
    this.m_sprite1 = this.entityEngine.createEntitySprite(this.m_entityId, this.spriteEngine, Vector3.zero, frame1);
    this.m_sprite2 = this.entityEngine.createEntitySprite(this.m_entityId, this.spriteEngine, Vector3.zero, frame2);
    if (BattleScene.m_currentMode == this.m_type)
    {
      this.spriteEngine.setSpriteVisibility(this.m_sprite1, false, true);
    }
    else
    {
      this.spriteEngine.setSpriteVisibility(this.m_sprite2, false, true);
    }
    this.entityEngine.setEntityVisualScale(this.m_entityId, 0f);
    this.entityEngine.setEntityPhysicalScale(this.entityId, 1f);
    EventManager.addEventListener(this, TLEventType.Level);
  }
  public void toggleButton()
  {
    // The tween starts from the size the entity has now, or 0 when it has no visual data. Running
    // scale tweens are dropped so the new one does not fight an old one.
    float _startScale = 0f;
    if (this.entityEngine.m_entities[this.entityId].hasVisualData)
      {
          _startScale = this.entityEngine.m_entities[this.entityId].visualData.scale;
      }
    this.entityEngine.removeEntityTweensWithProperty(this.entityId, TweenProperty.scale);
    this.toggleButton(_startScale);
  }
  public void toggleButton(float scale)
  {
    // When m_type is not the current mode sprite1 shows, otherwise sprite2. The pop always ends at
    // ACTIVE_SCALE and the GUI sound plays whichever sprite is shown.
    if (BattleScene.m_currentMode != this.m_type)
      {
          this.spriteEngine.setSpriteVisibility(this.m_sprite1, true, true);
          this.spriteEngine.setSpriteVisibility(this.m_sprite2, false, true);
      }
    else
      {
          this.spriteEngine.setSpriteVisibility(this.m_sprite2, true, true);
          this.spriteEngine.setSpriteVisibility(this.m_sprite1, false, true);
      }
    this.entityEngine.addEntityTween(this.entityId, TweenProperty.scale, TweenStyle.out_elastic, new Vector3(scale, scale, scale), Vector3.one * ModeButton.ACTIVE_SCALE, 0.3f, 0f);
    AudioManager.playEffect(BattleScene.m_sound_gui2, 1f);
  }
  public void setButtonAlpha(float alpha)
  {
    // Both sprites get the alpha, so the hidden one already matches when a toggle reveals it.
    this.spriteEngine.setSpriteAlpha(this.m_sprite1, alpha);
    this.spriteEngine.setSpriteAlpha(this.m_sprite2, alpha);
  }
  public void handleEvent(int index)
  {
    CEvent cEvent = EventManager.m_events[index];
    // Only label1 carries a mode switch; a label2 message, or any other text, is ignored here.
    if (cEvent.m_message != this.m_label1)
      {
          return;
      }
    BattleScene.m_currentMode = this.m_type;
    BattleScene.m_battleMode.resetMode();
    this.toggleButton();
  }
  public override void handleTouch(TouchEventType _type, bool _started, int _touchId)
  {
    float _startScale = 0f;
    if (this.entityEngine.m_entities[this.entityId].hasVisualData)
      {
          _startScale = this.entityEngine.m_entities[this.entityId].visualData.scale;
      }
    this.entityEngine.removeEntityTweensWithProperty(this.entityId, TweenProperty.scale);
    switch (_type)
      {
          case TouchEventType.press:
              this.entityEngine.addEntityTween(this.entityId, TweenProperty.scale, TweenStyle.out_elastic, new Vector3(_startScale, _startScale, _startScale), Vector3.one * ModeButton.PRESSED_SCALE, 0.3f, 0f);
              break;
          case TouchEventType.release:
              if (_started)
                {
                    this.toggleButton(_startScale);
                    // The label is picked from the mode before any change. For example, with
                    // m_type FatLady and current mode RoyalRumble it sends label1, which
                    // handleEvent treats as a switch to FatLady. Tapping the already active button
                    // sends label2.
                    EventManager.dispatchEvent(TLEventType.Level, (BattleScene.m_currentMode != this.m_type) ? this.m_label1 : this.m_label2);
                }
              break;
          case TouchEventType.rollIn:
              if (_started)
                {
                    this.entityEngine.addEntityTween(this.entityId, TweenProperty.scale, TweenStyle.out_elastic, new Vector3(_startScale, _startScale, _startScale), Vector3.one * ModeButton.PRESSED_SCALE, 0.3f, 0f);
                }
              break;
          case TouchEventType.releaseOutside:
          case TouchEventType.rollOut:
              if (_started)
                {
                    this.entityEngine.addEntityTween(this.entityId, TweenProperty.scale, TweenStyle.out_elastic, new Vector3(_startScale, _startScale, _startScale), Vector3.one * ((BattleScene.m_currentMode != this.m_type) ? ModeButton.NORMAL_SCALE : ModeButton.ACTIVE_SCALE), 0.3f, 0f);
                }
              break;
      }
  }
}
