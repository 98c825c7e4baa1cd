/*
 * A generic tappable entity with a circular or rectangular touch area. The constructor that takes
 * a sprite engine also creates a sprite from the frame and stores buttonData, while the other
 * creates no sprite and leaves buttonData at -1. Touches tween the scale between 1 and 1.1, and a
 * completed tap dispatches m_name with buttonData as a State and then a Level event. tweenIn and
 * tweenOut animate appearance, and destroy removes the entity once and clears its references.
 */
using UnityEngine;
public class SpriteButton : BasicLogic
{
  /// <summary>
  /// Durations for tweenIn (grow from 0) and tweenOut (bounce down to 0). They are public, so
  /// callers can change them before tweening.
  /// </summary>
  public float tweenInDuration = 0.7f;
  public float tweenOutDuration = 0.3f;
  protected string m_name;
  /// <summary>
  /// Sent with every dispatched event; it stays -1 unless the second constructor is given a value.
  /// </summary>
  private int buttonData = -1;
  private FSpriteEngine mySpriteEngine;
  public SpriteButton(IScene _scene, FEntityEngine _entityEngine, FFrame _frame, string _name)
    : base(_scene)
  {
    this.entityEngine = _entityEngine;
    this.m_name = _name;
    this.initialize(_frame);
  }
  public SpriteButton(IScene _scene, FEntityEngine _entityEngine, FSpriteEngine _spriteEngine, FFrame _frame, string _name, int _buttonData = -1)
    : base(_scene)
  {
    this.entityEngine = _entityEngine;
    this.mySpriteEngine = _spriteEngine;
    this.m_name = _name;
    this.buttonData = _buttonData;
    this.initialize(_frame);
  }
  public void setButtonPosition(Vector3 _newPosition)
  {
    this.entityEngine.setEntityPosition(this.m_entityId, _newPosition);
  }
  public void setRotation(Vector3 _rotation)
  {
    this.entityEngine.setEntityRotation(this.m_entityId, _rotation);
  }
  public void setTouchCircle(float _pixelRadius)
  {
    this.entityEngine.setEntityTouchCircle(this.m_entityId, _pixelRadius, true);
  }
  public void setTouchRectangle(Vector2 _dimensions)
  {
    this.entityEngine.setEntityTouchRect(this.m_entityId, _dimensions, true);
  }
  private void initialize(FFrame _frame)
  {
    this.m_entityId = this.entityEngine.addEntity(EntityType.Button);
    this.entityEngine.initEntityLogic(this.m_entityId, this);
    // Every button starts with a 64 circle, and setTouchCircle or setTouchRectangle can change the
    // touch area afterwards.
    this.entityEngine.setEntityTouchCircle(this.m_entityId, 64f, true);
    // This is null on the four-argument constructor path, which is how subclasses such as
    // PlayClusterItemButton end up with no sprite here.
    if (this.mySpriteEngine != null)
      {
          this.entityEngine.createEntitySprite(this.m_entityId, this.mySpriteEngine, Vector3.zero, _frame);
      }
    this.entityEngine.setEntityVisualScale(this.m_entityId, 0f);
    this.entityEngine.setEntityPhysicalScale(this.m_entityId, PmDeviceInfo.uiScale);
  }
  public void setPhysicalScale(float _scale)
  {
    this.entityEngine.setEntityPhysicalScale(this.m_entityId, _scale);
  }
  public void setColor(Color _color)
  {
    this.entityEngine.setEntityColor(this.m_entityId, _color, false);
  }
  public void tweenIn()
  {
    this.entityEngine.removeEntityTweens(this.m_entityId);
    // Every existing tween is removed first so an unfinished tweenOut cannot fight this one.
    // Visual scale is set to 1 before the tween runs from zero.
    this.entityEngine.setEntityVisualScale(this.m_entityId, 1f);
    this.entityEngine.addEntityTween(this.m_entityId, TweenProperty.scale, TweenStyle.ease_out_back, Vector3.zero, Vector3.one, this.tweenInDuration, 0f);
  }
  public void tweenOut()
  {
    this.entityEngine.removeEntityTweens(this.m_entityId);
    // Always starts from full size 1, even if the button is mid-press at 1.1 or still growing.
    this.entityEngine.addEntityTween(this.m_entityId, TweenProperty.scale, TweenStyle.out_bounce, Vector3.one, Vector3.zero, this.tweenOutDuration, 0f);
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
              this.entityEngine.addEntityTween(this.entityId, TweenProperty.scale, TweenStyle.out_bounce, new Vector3(_startScale, _startScale, _startScale), Vector3.one * 1.1f, 0.1f, 0f);
              break;
          case TouchEventType.release:
              if (_started)
                {
                    // The scale tweens are dropped again so the button keeps its size on release
                    // instead of settling back.
                    this.entityEngine.removeEntityTweensWithProperty(this.entityId, TweenProperty.scale);
                    EventManager.dispatchEvent(TLEventType.State, this.m_name, this.buttonData);
                    EventManager.dispatchEvent(TLEventType.Level, this.m_name, this.buttonData);
                }
              break;
          case TouchEventType.rollIn:
              if (_started)
                {
                    this.entityEngine.addEntityTween(this.entityId, TweenProperty.scale, TweenStyle.out_quad, new Vector3(_startScale, _startScale, _startScale), Vector3.one * 1.1f, 0.1f, 0f);
                }
              break;
          case TouchEventType.releaseOutside:
          case TouchEventType.rollOut:
              if (_started)
                {
                    this.entityEngine.addEntityTween(this.entityId, TweenProperty.scale, TweenStyle.out_quad, new Vector3(_startScale, _startScale, _startScale), Vector3.one, 0.1f, 0f);
                }
              break;
      }
  }
  public override void destroy()
  {
    // m_entityId is set to -1 afterwards, so a second destroy skips removeEntity. The nulled
    // references leave the button unusable after this.
    if (this.m_entityId != -1 && this.p_entityEngine != null)
      {
          this.entityEngine.removeEntity(this.m_entityId);
      }
    this.m_entityId = -1;
    this.p_entityEngine = null;
    this.mySpriteEngine = null;
    this.p_scene = null;
  }
}
