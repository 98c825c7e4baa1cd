/*
 * Builds and animates one large round play button from three stacked sprites on
 * BattleScene.p_splashSE (background, image, edge) plus one or two radial strings from the basic
 * font engine. The constructor picks artwork and text from the round, the cluster type, phantom
 * mode and BattleScene.m_currentMode. It then leaves the entity at scale zero with no touch area.
 * show and hide tween the scale and switch touch on and off, with m_isVisible guarding repeats,
 * and update spins the layers every frame. A completed tap runs exit, which sets m_exiting so
 * later touches are ignored and, for the start type, speeds up the spin. The tap then dispatches
 * "play" as both a State and a Level event.
 */
using UnityEngine;
public class PlayButtonCluster : BasicLogic
{
  public int background;
  private int image;
  private int edge;
  /// <summary>
  /// These rotation vectors are passed to rotateSprite on every update. Their negative Z values are
  /// set in initialize and multiplied up while a start button exits.
  /// </summary>
  private Vector3 background_rotate;
  private Vector3 image_rotate;
  private Vector3 edge_rotate;
  private float m_string_rotate;
  /// <summary>
  /// Resting size of the shown button. Press and roll-in aim for 0.9 × 1.1 = 0.99, while roll-out
  /// and release-outside return to 0.9.
  /// </summary>
  private float scaleMultiplier = 0.9f;
  private PlayClusterItemButton[] m_twistButtons;
  private PlayClusterItemButton[] m_guestButtons;
  private int[] m_priceTickets;
  private int[] m_locks;
  private int[] m_percentages;
  /// <summary>
  /// Public so PlayClusterItemButton can refuse touches while this cluster is hidden.
  /// </summary>
  public bool m_isVisible;
  private int m_mainAnchor;
  private int m_infoAnchor;
  /// <summary>
  /// Stays -1 until initialize stores the constructor's round; the artwork choice and tapped both
  /// read it.
  /// </summary>
  private int round = -1;
  private int m_round3anchor;
  private int m_roundInfoAnchor;
  private PlayButtonClusterType m_buttonType;
  /// <summary>
  /// Set by exit and cleared by show. While it is true, update speeds up the spin for the start
  /// type and touches and taps are ignored.
  /// </summary>
  private bool m_exiting;
  public PlayButtonCluster(IScene _scene, FEntityEngine _entityEngine, FSpriteEngine _spriteEngine, PlayButtonClusterType _type, int _round)
    : base(_scene)
  {
    this.entityEngine = _entityEngine;
    this.m_buttonType = _type;
    this.initialize(_round);
  }
  public override void update()
  {
    if (this.m_exiting && this.m_buttonType == PlayButtonClusterType.BattleModeStart)
      {
          // The rates grow by a factor of 1 + 3.5 × deltaTime each frame and compound. At 60
          // frames per second that is about 1.058 per frame, roughly 30 times the starting rate
          // after one second.
          float spinGrowth = 1f + 3.5f * Time.deltaTime;
          this.background_rotate *= spinGrowth;
          this.image_rotate *= spinGrowth;
          this.edge_rotate *= spinGrowth;
          this.m_string_rotate *= spinGrowth;
      }
    // For the GameEnd and Pause types m_infoAnchor is never assigned, so it keeps the int default
    // 0 when passed here.
    BattleScene.m_fontEngine_Basic.rotateString(this.m_mainAnchor, this.m_string_rotate);
    BattleScene.m_fontEngine_Basic.rotateString(this.m_infoAnchor, this.m_string_rotate);
    BattleScene.p_splashSE.rotateSprite(this.background, this.background_rotate);
    BattleScene.p_splashSE.rotateSprite(this.image, this.background_rotate);
    BattleScene.p_splashSE.rotateSprite(this.edge, this.edge_rotate);
  }
  private void initialize(int _round)
  {
    this.m_entityId = this.entityEngine.addEntity(EntityType.Button);
    this.entityEngine.initEntityLogic(this.m_entityId, this);
    // A 230 circle is registered before setEntityoldRadius is called, and show later reads the
    // radius back through getEntityRadius. The circle itself is zeroed at the end of initialize.
    this.entityEngine.setEntityTouchCircle(this.m_entityId, 230f, true);
    this.entityEngine.setEntityoldRadius(this.m_entityId);
    this.round = _round;
    this.background_rotate = new Vector3(0f, 0f, -0.2f);
    this.image_rotate = new Vector3(0f, 0f, -0.8f);
    this.edge_rotate = new Vector3(0f, 0f, -0.5f);
    this.m_string_rotate = -0.5f;
    // Branches are tried top to bottom and the first match wins. Phantom mode on round 1 beats
    // every mode check, and the FatLady and RoyalRumble round-1 looks come next. The
    // LastManStanding looks apply on any round, and only then do the plain round 1, 2 and 3 looks
    // apply. For example, round 3 in LastManStanding with the GameEnd type lands in the
    // LastManStanding GameEnd branch rather than the round-3 one, though both pick the same
    // frames.
    if (this.round == 1 && BattleScene.isPhantomMode())
      {
          this.edge = BattleScene.p_splashSE.addSprite(Vector3.zero, Frames.getFrame(Frames.ButtonEdgePhantom));
          this.image = BattleScene.p_splashSE.addSprite(Vector3.zero, Frames.getFrame(Frames.ButtonImagePhantom));
          this.background = BattleScene.p_splashSE.addSprite(Vector3.zero, Frames.getFrame(Frames.ButtonBackgroundInvisibleEmptyFrame));
      }
    else
      {
          if (this.round == 1 && BattleScene.m_currentMode == Modes.FatLady)
            {
                this.edge = BattleScene.p_splashSE.addSprite(Vector3.zero, Frames.getFrame(Frames.ButtonEdgeFatLady));
                this.image = BattleScene.p_splashSE.addSprite(Vector3.zero, Frames.getFrame(Frames.ButtonImageFatLady));
                this.background = BattleScene.p_splashSE.addSprite(Vector3.zero, Frames.getFrame(Frames.ButtonBackgroundInvisibleEmptyFrame));
            }
          else
            {
                if (this.round == 1 && BattleScene.m_currentMode == Modes.RoyalRumble)
                  {
                      this.edge = BattleScene.p_splashSE.addSprite(Vector3.zero, Frames.getFrame(Frames.ButtonEdgeYellowNotes));
                      this.image = BattleScene.p_splashSE.addSprite(Vector3.zero, Frames.getFrame(Frames.ButtonImageRoyalRumble));
                      this.background = BattleScene.p_splashSE.addSprite(Vector3.zero, Frames.getFrame(Frames.ButtonBackgroundBlueAudience));
                  }
                else
                  {
                      if (BattleScene.m_currentMode == Modes.LastManStanding && this.m_buttonType == PlayButtonClusterType.BattleModeStart)
                        {
                            this.edge = BattleScene.p_splashSE.addSprite(Vector3.zero, Frames.getFrame(Frames.ButtonEdgeYellowNotes));
                            this.image = BattleScene.p_splashSE.addSprite(Vector3.zero, Frames.getFrame(Frames.ButtonImageLastManStanding));
                            this.background = BattleScene.p_splashSE.addSprite(Vector3.zero, Frames.getFrame(Frames.ButtonBackgroundStarsOnCyan));
                        }
                      else
                        {
                            if (BattleScene.m_currentMode == Modes.LastManStanding && this.m_buttonType == PlayButtonClusterType.BattleModeGameEnd)
                              {
                                  this.edge = BattleScene.p_splashSE.addSprite(Vector3.zero, Frames.getFrame(Frames.ButtonEdgeRoses));
                                  this.image = BattleScene.p_splashSE.addSprite(Vector3.zero, Frames.getFrame(Frames.ButtonImageSmileyTenor));
                                  this.background = BattleScene.p_splashSE.addSprite(Vector3.zero, Frames.getFrame(Frames.ButtonBackgroundGradientSphere));
                              }
                            else
                              {
                                  if (this.round == 1)
                                    {
                                        this.edge = BattleScene.p_splashSE.addSprite(Vector3.zero, Frames.getFrame(Frames.ButtonEdgeYellowNotes));
                                        this.image = BattleScene.p_splashSE.addSprite(Vector3.zero, Frames.getFrame(Frames.ButtonImageYellowTenorInSpotlight));
                                        this.background = BattleScene.p_splashSE.addSprite(Vector3.zero, Frames.getFrame(Frames.ButtonBackgroundBlueAudience));
                                    }
                                  else
                                    {
                                        if (this.round == 2)
                                          {
                                              this.edge = BattleScene.p_splashSE.addSprite(Vector3.zero, Frames.getFrame(Frames.ButtonEdgeBlackNotes));
                                              this.image = BattleScene.p_splashSE.addSprite(Vector3.zero, Frames.getFrame(Frames.ButtonImageMaestroWithEdge));
                                              this.background = BattleScene.p_splashSE.addSprite(Vector3.zero, Frames.getFrame(Frames.ButtonBackgroundTrippyInstrumentsPink));
                                          }
                                        else
                                          {
                                              if (this.round == 3 && this.m_buttonType == PlayButtonClusterType.BattleModeGameEnd)
                                                {
                                                    this.edge = BattleScene.p_splashSE.addSprite(Vector3.zero, Frames.getFrame(Frames.ButtonEdgeRoses));
                                                    this.image = BattleScene.p_splashSE.addSprite(Vector3.zero, Frames.getFrame(Frames.ButtonImageSmileyTenor));
                                                    this.background = BattleScene.p_splashSE.addSprite(Vector3.zero, Frames.getFrame(Frames.ButtonBackgroundGradientSphere));
                                                }
                                              else
                                                {
                                                    // A round outside 1 to 3 that reaches this point
                                                    // matches nothing. edge, image and background then
                                                    // keep the int default 0 for every call below.
                                                    if (this.round == 3)
                                                      {
                                                          this.edge = BattleScene.p_splashSE.addSprite(Vector3.zero, Frames.getFrame(Frames.ButtonEdgeStars));
                                                          this.image = BattleScene.p_splashSE.addSprite(Vector3.zero, Frames.getFrame(Frames.ButtonImageBullTenor));
                                                          this.background = BattleScene.p_splashSE.addSprite(Vector3.zero, Frames.getFrame(Frames.ButtonBackgroundStarsAndMoon));
                                                      }
                                                }
                                          }
                                    }
                              }
                        }
                  }
            }
      }
    // The sprites were created edge first and background last, so the draw orders are set
    // explicitly rather than relying on creation order. Only the background gets a z offset, -10.
    BattleScene.p_splashSE.setSpritePosition(this.background, new Vector3(0f, 0f, -10f), false);
    BattleScene.p_splashSE.setSpriteOrder(this.background, 0, false);
    BattleScene.p_splashSE.setSpriteOrder(this.image, 1, false);
    BattleScene.p_splashSE.setSpriteOrder(this.edge, 2, false);
    float angle = 195f;
    // Every type gets a main label, but only Start, Round2 and Round3 create an info label. For
    // Start, the LastManStanding check picks the main text, while the info text follows the same
    // phantom-first order as the artwork.
    switch (this.m_buttonType)
      {
          case PlayButtonClusterType.BattleModeStart:
              if (BattleScene.m_currentMode == Modes.LastManStanding)
                {
                    this.m_mainAnchor = BattleScene.m_fontEngine_Basic.createRadialString("START FINAL ACT", Vector3.zero, 1.3f, angle, 0f, 0, true, FAlign.CENTER);
                }
              else
                {
                    this.m_mainAnchor = BattleScene.m_fontEngine_Basic.createRadialString("START ACT ONE", Vector3.zero, 1.3f, angle, 0f, 0, true, FAlign.CENTER);
                }
              if (BattleScene.isPhantomMode())
                {
                    this.m_infoAnchor = BattleScene.m_fontEngine_Basic.createRadialString("CATCH THE SPOTLIGHT", Vector3.zero, 1.3f, angle, 180f, 0, true, FAlign.CENTER);
                }
              else
                {
                    if (BattleScene.m_currentMode == Modes.FatLady)
                      {
                          this.m_infoAnchor = BattleScene.m_fontEngine_Basic.createRadialString("STEAL BACK THE SPOTLIGHT", Vector3.zero, 1.3f, angle, 180f, 0, true, FAlign.CENTER);
                      }
                    else
                      {
                          if (BattleScene.m_currentMode == Modes.RoyalRumble)
                            {
                                this.m_infoAnchor = BattleScene.m_fontEngine_Basic.createRadialString("KNOCK OTHERS OFF TO SCORE", Vector3.zero, 1.3f, angle, 180f, 0, true, FAlign.CENTER);
                            }
                          else
                            {
                                if (BattleScene.m_currentMode == Modes.LastManStanding)
                                  {
                                      this.m_infoAnchor = BattleScene.m_fontEngine_Basic.createRadialString(TextStrings.BUTTON_INFO_LASTMANSTANDING, Vector3.zero, 1.3f, angle, 180f, 0, true, FAlign.CENTER);
                                  }
                                else
                                  {
                                      this.m_infoAnchor = BattleScene.m_fontEngine_Basic.createRadialString("STEAL THE SPOTLIGHT", Vector3.zero, 1.3f, angle, 180f, 0, true, FAlign.CENTER);
                                  }
                            }
                      }
                }
              break;
          case PlayButtonClusterType.BattleModeRound2:
              this.m_mainAnchor = BattleScene.m_fontEngine_Basic.createRadialString("CONTINUE TO ACT TWO", Vector3.zero, 1.3f, angle, 0f, 0, true, FAlign.CENTER);
              this.m_infoAnchor = BattleScene.m_fontEngine_Basic.createRadialString("AGAIN - WITH MORE FEELING", Vector3.zero, 1.3f, angle, 180f, 0, true, FAlign.CENTER);
              break;
          case PlayButtonClusterType.BattleModeGameEnd:
              this.m_mainAnchor = BattleScene.m_fontEngine_Basic.createRadialString("PLAY AGAIN", Vector3.zero, 1.3f, angle, 0f, 2, true, FAlign.CENTER);
              break;
          case PlayButtonClusterType.BattleModeRound3:
              this.m_mainAnchor = BattleScene.m_fontEngine_Basic.createRadialString("CONTINUE TO FINAL ACT", Vector3.zero, 1.3f, angle, 0f, 0, true, FAlign.CENTER);
              this.m_infoAnchor = BattleScene.m_fontEngine_Basic.createRadialString("LAST BUT NOT LEAST", Vector3.zero, 1.3f, angle, 180f, 0, true, FAlign.CENTER);
              break;
          case PlayButtonClusterType.BattleModePause:
              this.m_mainAnchor = BattleScene.m_fontEngine_Basic.createRadialString("RESUME", Vector3.zero, 1.3f, angle, 0f, 2, true, FAlign.LEFT);
              break;
      }
    // Attached sprites follow the entity's scale tweens, so the artwork and main label grow and
    // shrink together.
    this.entityEngine.addEntitySprite(this.entityId, this.background, BattleScene.p_splashSE);
    this.entityEngine.addEntitySprite(this.entityId, this.image, BattleScene.p_splashSE);
    this.entityEngine.addEntitySprite(this.entityId, this.edge, BattleScene.p_splashSE);
    this.entityEngine.addEntitySprite(this.entityId, this.m_mainAnchor, BattleScene.m_fontEngine_Basic.m_spriteEngine);
    // The info string is attached to the entity only for the round types. On the start button it
    // is created but does not follow the entity's scale tweens; GameEnd and Pause create none.
    if (this.m_buttonType == PlayButtonClusterType.BattleModeRound2 || this.m_buttonType == PlayButtonClusterType.BattleModeRound3)
      {
          this.entityEngine.addEntitySprite(this.entityId, this.m_infoAnchor, BattleScene.m_fontEngine_Basic.m_spriteEngine);
      }
    // Starts at visual scale 0, hidden until show tweens it in. The start type also hides its
    // background sprite, leaving image, edge and labels.
    this.entityEngine.setEntityVisualScale(this.entityId, 0f);
    if (this.m_buttonType == PlayButtonClusterType.BattleModeStart)
      {
          BattleScene.p_splashSE.setSpriteVisibility(this.background, false, false);
      }
    this.entityEngine.setEntityPhysicalScale(this.entityId, PmDeviceInfo.uiScale);
    // Touch is switched off with a zero radius, and show is the only place in this class that
    // gives the button a touch area again.
    this.entityEngine.setEntityTouchCircle(this.entityId, 0f, false);
  }
  private int getGuestCount()
  {
    return 3;
  }
  private bool[] getGuestAvailability()
  {
    // The array is sized by getGuestCount (3), but only the first two entries are set, so the
    // third keeps the bool default false.
    bool[] availability = new bool[this.getGuestCount()];
    availability[0] = true;
    availability[1] = true;
    return availability;
  }
  private float[] getTwistAvailability()
  {
    return new float[]
    {
      1f,
      0.4f,
      0f,
      0f
    };
  }
  public void show()
  {
    // Repeated calls while visible do nothing, so a running grow tween is not restarted.
    if (this.m_isVisible)
      {
          return;
      }
    this.m_isVisible = true;
    // Clears every tween, including an exit shrink, then grows from 0 to scaleMultiplier (0.9).
    this.entityEngine.removeEntityTweens(this.entityId);
    this.entityEngine.addEntityTween(this.entityId, TweenProperty.scale, TweenStyle.out_elastic, Vector3.zero, Vector3.one * this.scaleMultiplier, 1f, 0f);
    this.m_exiting = false;
    // Touch is restored from the entity's stored radius, divided by PmDeviceInfo.screenScaleFactor
    // on screens wider than 1024. For example, a radius of 230 and a factor of 2 give a 115
    // circle.
    float radius = this.entityEngine.getEntityRadius(this.entityId);
    if (Screen.width > 1024)
      {
          radius /= PmDeviceInfo.screenScaleFactor;
      }
    this.entityEngine.setEntityTouchCircle(this.entityId, radius, true);
  }
  public void hide()
  {
    if (!this.m_isVisible)
      {
          return;
      }
    this.m_isVisible = false;
    this.entityEngine.removeEntityTweens(this.entityId);
    // Shrinks from 0.9 to 0 whatever the current size. The touch area is dropped at once, so the
    // button cannot be tapped while it shrinks.
    this.entityEngine.addEntityTween(this.entityId, TweenProperty.scale, TweenStyle.ease_in_back, Vector3.one * this.scaleMultiplier, Vector3.zero, 0.2f, 0.1f);
    this.entityEngine.setEntityTouchCircle(this.entityId, 0f, false);
  }
  public override void destroy()
  {
  }
  public void exit()
  {
    this.entityEngine.removeEntityTweens(this.entityId);
    // The start type gets two scale tweens: a short elastic settle from 0.99 to 0.9, and an
    // in_quad shrink to 0 whose last argument is 1 rather than 0. Other types shrink straight from
    // 0.99 to 0 with one cubic tween.
    if (this.m_buttonType == PlayButtonClusterType.BattleModeStart)
      {
          this.entityEngine.addEntityTween(this.entityId, TweenProperty.scale, TweenStyle.in_quad, Vector3.one * this.scaleMultiplier, Vector3.zero, 0.5f, 1f);
          this.entityEngine.addEntityTween(this.entityId, TweenProperty.scale, TweenStyle.out_elastic, Vector3.one * this.scaleMultiplier * 1.1f, Vector3.one * this.scaleMultiplier, 0.25f, 0f);
      }
    else
      {
          this.entityEngine.addEntityTween(this.entityId, TweenProperty.scale, TweenStyle.in_out_cubic, Vector3.one * this.scaleMultiplier * 1.1f, Vector3.zero, 0.25f, 0f);
      }
    this.m_exiting = true;
  }
  public override void handleTouch(TouchEventType _type, bool _started, int _touchId)
  {
    // Read first so any follow-up tween can start from the size the interrupted one reached.
    float _startScale = 0f;
    if (this.entityEngine.m_entities[this.entityId].hasVisualData)
      {
          _startScale = this.entityEngine.m_entities[this.entityId].visualData.scale;
      }
    // Checked before the scale tweens are removed, so a touch on an exiting button leaves its
    // shrink running.
    if (!this.m_isVisible || this.m_exiting)
      {
          return;
      }
    this.entityEngine.removeEntityTweensWithProperty(this.entityId, TweenProperty.scale);
    switch (_type)
      {
          case TouchEventType.press:
              this.entityEngine.addEntityTween(this.entityId, TweenProperty.scale, TweenStyle.out_elastic, new Vector3(_startScale, _startScale, _startScale), Vector3.one * this.scaleMultiplier * 1.1f, 0.25f, 0f);
              break;
          case TouchEventType.release:
              // A release with _started true hands off to tapped, which runs exit and dispatches
              // the play events.
              if (_started)
                {
                    this.tapped();
                }
              break;
          case TouchEventType.rollIn:
              if (_started)
                {
                    this.entityEngine.addEntityTween(this.entityId, TweenProperty.scale, TweenStyle.out_elastic, new Vector3(_startScale, _startScale, _startScale), Vector3.one * this.scaleMultiplier * 1.1f, 0.25f, 0f);
                }
              break;
          case TouchEventType.releaseOutside:
          case TouchEventType.rollOut:
              if (_started)
                {
                    this.entityEngine.addEntityTween(this.entityId, TweenProperty.scale, TweenStyle.out_elastic, new Vector3(_startScale, _startScale, _startScale), Vector3.one * this.scaleMultiplier, 0.25f, 0f);
                }
              break;
      }
  }
  public void tapped()
  {
    // The guards repeat the handleTouch checks, so a direct call to this public method is also
    // ignored when hidden or exiting.
    if (!this.m_isVisible)
      {
          return;
      }
    if (this.m_exiting)
      {
          return;
      }
    // exit runs first so m_exiting is already set when the play events go out, and a second tap
    // during the exit returns above.
    this.exit();
    if (this.round == 1 && BattleScene.doesModeUseSpotlight())
      {
      }
    // The same "play" message goes to State listeners before Level listeners.
    EventManager.dispatchEvent(TLEventType.State, "play");
    EventManager.dispatchEvent(TLEventType.Level, "play");
  }
}
