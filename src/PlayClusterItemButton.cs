/*
 * A SpriteButton for items inside a PlayButtonCluster. It ignores touches while that cluster is
 * hidden, and on a completed tap dispatches its name as State and Level events.
 */
using UnityEngine;
public class PlayClusterItemButton : SpriteButton
{
  private FSpriteEngine p_uiSE;
  private int m_base;
  private PlayButtonCluster p_cluster;
  /// <summary>
  /// The base constructor used here takes no sprite engine, so SpriteButton.initialize creates no
  /// sprite for it, and the _spriteEngine argument is not stored.
  /// </summary>
  public PlayClusterItemButton(IScene _scene, FEntityEngine _entityEngine, FSpriteEngine _spriteEngine, FFrame _frame, string _name, PlayButtonCluster _cluster)
    : base(_scene, _entityEngine, _frame, _name)
  {
    this.p_cluster = _cluster;
  }
  public override void handleTouch(TouchEventType _type, bool _started, int _touchId)
  {
    float _startScale = 0f;
    if (this.entityEngine.m_entities[this.entityId].hasVisualData)
      {
          _startScale = this.entityEngine.m_entities[this.entityId].visualData.scale;
      }
    this.entityEngine.removeEntityTweensWithProperty(this.entityId, TweenProperty.scale);
    // Gated on the owning cluster's m_isVisible rather than its own state. When the cluster is
    // hidden, the scale tweens have already been dropped, so the button keeps whatever size it
    // had.
    if (!this.p_cluster.m_isVisible)
      {
          return;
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
                    this.entityEngine.removeEntityTweensWithProperty(this.entityId, TweenProperty.scale);
                    // Unlike the base class, no buttonData is sent with these events.
                    EventManager.dispatchEvent(TLEventType.State, this.m_name);
                    EventManager.dispatchEvent(TLEventType.Level, this.m_name);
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
}
