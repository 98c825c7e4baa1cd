/*
 * Makes a round button with one sprite from the given frame and a touch circle of
 * BattleParams.ROUND_BUTTON_RADIUS. It grows to 1.2 times its size under a finger and returns to 1
 * when the finger slides off. On a completed tap it dispatches its label as a State and then a
 * Level event.
 */
using UnityEngine;
public class RadialButton : BasicLogic
{
  private FSpriteEngine p_uiSE;
  public int m_base;
  private int m_label;
  private string m_labelString;
  public RadialButton(IScene _scene, FEntityEngine _entityEngine, FSpriteEngine _spriteEngine, FFontEngine _fontEngine, FFrame _frame, string _label)
    : base(_scene)
  {
    this.entityEngine = _entityEngine;
    this.p_uiSE = _spriteEngine;
    this.m_labelString = _label;
    this.initialize(_frame);
  }
  private void initialize(FFrame _frame)
  {
    this.m_entityId = this.entityEngine.addEntity(EntityType.Button);
    this.entityEngine.initEntityLogic(this.m_entityId, this);
    this.entityEngine.setEntityTouchCircle(this.m_entityId, BattleParams.ROUND_BUTTON_RADIUS, true);
    this.m_base = this.entityEngine.createEntitySprite(this.m_entityId, this.p_uiSE, Vector3.zero, _frame);
    // Visual scale starts at 0, so the button stays invisible until a scale tween grows it; the
    // physical scale follows PmDeviceInfo.uiScale.
    this.entityEngine.setEntityVisualScale(this.m_entityId, 0f);
    this.entityEngine.setEntityPhysicalScale(this.entityId, PmDeviceInfo.uiScale);
  }
  public override void handleTouch(TouchEventType _type, bool _started, int _touchId)
  {
    float _startScale = 0f;
    // The current scale, or 0 without visual data, seeds the next tween. Old scale tweens are
    // removed first so two never run together.
    if (this.entityEngine.m_entities[this.entityId].hasVisualData)
      {
          _startScale = this.entityEngine.m_entities[this.entityId].visualData.scale;
      }
    this.entityEngine.removeEntityTweensWithProperty(this.entityId, TweenProperty.scale);
    switch (_type)
      {
          case TouchEventType.press:
              this.entityEngine.addEntityTween(this.entityId, TweenProperty.scale, TweenStyle.out_elastic, new Vector3(_startScale, _startScale, _startScale), Vector3.one * 1.2f, 0.5f, 0f);
              break;
          case TouchEventType.release:
              if (_started)
                {
                    // The scale tweens are dropped again before dispatching, so the button keeps
                    // the size it had on release.
                    this.entityEngine.removeEntityTweensWithProperty(this.entityId, TweenProperty.scale);
                    EventManager.dispatchEvent(TLEventType.State, this.m_labelString);
                    EventManager.dispatchEvent(TLEventType.Level, this.m_labelString);
                }
              break;
          case TouchEventType.rollIn:
              if (_started)
                {
                    this.entityEngine.addEntityTween(this.entityId, TweenProperty.scale, TweenStyle.out_elastic, new Vector3(_startScale, _startScale, _startScale), Vector3.one * 1.2f, 0.5f, 0f);
                }
              break;
          case TouchEventType.releaseOutside:
          case TouchEventType.rollOut:
              if (_started)
                {
                    this.entityEngine.addEntityTween(this.entityId, TweenProperty.scale, TweenStyle.out_elastic, new Vector3(_startScale, _startScale, _startScale), Vector3.one, 0.5f, 0f);
                }
              break;
      }
  }
}
