/*
 * Drives a stage spotlight entity. It creates the light's entity, sensor sphere and separate cone
 * object. Each update then applies any fade tween alpha to both objects, moves the light by the
 * current game mode, copies its state into the network object, and moves the floor texture and
 * cone to its position. In default-style modes a player's contact takes the light and shows it; in
 * Phantom mode contact only reports a touch while the light is catchable. In Phantom mode
 * activation hides the light, the hide timer starts a rotation, and the light flickers across four
 * fixed floor points before it stops, catchable, at the last one. The fixed points and the last
 * index used are static, so all instances share them.
 */
using UnityEngine;

public class SpotlightLogic : BasicLogic, IListenerDispatcher
{
    /// <summary>
    /// Height that every setPosition call forces onto the entity, so the light stays at 0.2
    /// whatever y it is given.
    /// </summary>
    public const float SPOT_HEIGHT = 0.2f;
    /// <summary>
    /// Hide time that hidePhantomMode() uses when called with no argument, as after a shockwave
    /// ends.
    /// </summary>
    private const float minHidingTime = 1.1f;
    private const float maxHidingTime = 5;
    /// <summary>
    /// Seconds the light stays hidden between the jumps of a phantom rotation.
    /// </summary>
    private const float rotationDelay = 1.4f;
    /// <summary>
    /// Seconds a tease appearance takes to fade out before it is hidden again.
    /// </summary>
    private const float rotationTeaseDelay = 0.6f;
    /// <summary>
    /// Minimum distance from each player for a random spawn; it is compared squared, so against 4.
    /// </summary>
    private const float minDistanceFromSpotWhenSpawning = 2;
    /// <summary>
    /// Value that fadeEndedDelay is reset to while a fade tween still has alpha above zero; update
    /// lowers fadeEndedDelay by 0.01 each call.
    /// </summary>
    private static float fadeEndedMaxDelay = 0.2f;

    public SpotlightState m_currentState;

    /// <summary>
    /// Index into BattleScene.m_players of the followed player. -1 means none: the update methods
    /// then leave the light in place, and handleCollision requires it before the light can be
    /// taken.
    /// </summary>
    protected int m_target;

    public SpotlightNetworkObject m_networkObject;

    protected GameObject p_gameObject;
    protected Vector3 m_targetPosition = Vector3.zero;
    protected Vector3 m_swayingPosition = Vector3.zero;

    /// <summary>
    /// Offset that recentres the scaled texture; calculateTextureScale computes it and it is added
    /// to the position-based offset.
    /// </summary>
    protected Vector2 m_offset;

    protected GameObject m_cone;
    public FTweener m_tweener;
    /// <summary>
    /// Scale factor for the light's physical size, its cone and its texture; Phantom mode sets it
    /// to 1.1.
    /// </summary>
    private float size = 1.3f;

    public bool m_active;

    /// <summary>
    /// Gates Phantom-mode touches in handleCollision; a rotation clears it until the final stop.
    /// </summary>
    public bool catchable;

    public Vector3[] m_pathRound = new Vector3[8];

    public Vector3[] m_pathStar = new Vector3[5];

    public Vector3[] m_pathCurve = new Vector3[8];

    /// <summary>
    /// Step counter shared by every setPath path kind.
    /// </summary>
    private int m_currentMove;

    private string m_path;

    public bool m_phantomMove;
    private float fadeEndedDelay;

    public bool m_phantomGameEnd;

    private int fadeTween;

    private Vector3 m_previousSpotlightSpawnPosition;
    public bool m_doNotTurnCone;

    /// <summary>
    /// Phantom sub-state read by phantomUpdate. Hiding waits for the hide timer and Rotating jumps
    /// between fixed points; Stopped and Default run no phantom step.
    /// </summary>
    public MusicalChairsMode musicalChairMode;
    /// <summary>
    /// Together with stopHidingTime this forms the hide timer: the light stays hidden until
    /// m_gameTime reaches stopHidingTime.
    /// </summary>
    private bool isHiddenInPhantomMode;
    private float stopHidingTime;
    /// <summary>
    /// Game time at which a shown tease is hidden again.
    /// </summary>
    private float nextRotationTime;
    /// <summary>
    /// Appearances left in the current rotation, counting the final catchable one.
    /// </summary>
    private int phantomModeRotationsLeft;
    private int maxPhantomRotations = 3;
    private bool spotPhantomRotationClockwise;
    /// <summary>
    /// Set by activatePhantomModes and cleared by disablePhantomModes; while it is false,
    /// phantomUpdate only pins the height.
    /// </summary>
    private bool runPhantomUpdate;
    private bool spotlight_on_sound_played = true;
    /// <summary>
    /// Unscaled positions of the four fixed points; calculateFixedPoints scales them by
    /// STAGE_RADIUS / 4.5 into the fields below.
    /// </summary>
    private static Vector3 fixedPoint1Unscaled = new Vector3(-0.95f, 0f, 3.05f);
    private static Vector3 fixedPoint2Unscaled = new Vector3(2.6f, 0f, 1.8f);
    private static Vector3 fixedPoint3Unscaled = new Vector3(1.85f, 0f, -2.78f);
    private static Vector3 fixedPoint4Unscaled = new Vector3(-2.6f, 0f, -1.7f);

    private static Vector3 fixedPoint1 = new Vector3(-0.95f, 0f, 3.05f);
    private static Vector3 fixedPoint2 = new Vector3(2.6f, 0f, 1.8f);
    private static Vector3 fixedPoint3 = new Vector3(1.85f, 0f, -2.78f);
    private static Vector3 fixedPoint4 = new Vector3(-2.6f, 0f, -1.7f);
    /// <summary>
    /// Holds copies of the Vector3 values, so reassigning fixedPoint1..4 alone does not change it;
    /// calculateFixedPoints rebuilds it.
    /// </summary>
    private static Vector3[] fixedPoints = new[] { fixedPoint1, fixedPoint2, fixedPoint3, fixedPoint4 };
    /// <summary>
    /// Static index of the fixed point shown last. -1 means no rotation has placed the light, and
    /// getNextPhantomCatchableSpotLocation then returns zero.
    /// </summary>
    private static int lastFixedPointIndex = -1;
    /// <summary>
    /// Start index of the previous rotation, kept so that the next rotation starts somewhere else.
    /// </summary>
    private int lastFixedPointIndexAtRotationStart = -1;
    private static float timeScaleBeforeSlowDown;

    public SpotlightLogic(IScene _scene, FEntityEngine _entityEngine)
        : base(_scene)
    {
        entityEngine = _entityEngine;
        m_target = -1;

        m_networkObject = new SpotlightNetworkObject();

        m_tweener = new FTweener(1);

        // initialize needs entityEngine, which is set above. hide runs after initialize because it
        // switches off the renderers that initialize creates.
        initialize();

        m_active = true;
        hide();

        catchable = true;
    }

    /// <summary>
    /// Sets the texture tiling so the lit disc matches the light's size, and stores the offset that
    /// keeps the scaled texture centred. It needs p_gameObject, so it can only run after initialize
    /// has created that object.
    /// </summary>
    private void calculateTextureScale()
    {
        // Phantom mode fixes size at 1.1 before the ratio is taken, which makes the disc smaller.
        if (BattleScene.isPhantomMode())
        {
            size = 1.1f;
        }

        // ORIGINAL_SCALE cancels out, so ratio is size / CURRENT_SCALE. With CURRENT_SCALE 1
        // and size 1.3, ratio is 1.3.
        float ratio = (1.0f * (BattleParams.ORIGINAL_SCALE / BattleParams.CURRENT_SCALE) * 1.0f / BattleParams.ORIGINAL_SCALE) * size;

        float min = -0.5f;
        float max = 0.5f;
        // Keeps the texture centre at UV 0.5 after scaling. With ratio 1.3 the offset is -0.5 ×
        // 1.3 + 0.5 = -0.15, and 0.5 × 1.3 − 0.15 = 0.5.
        float offset = min * ratio + max;

        p_gameObject.renderer.material.SetTextureScale("_MainTex", new Vector2(ratio, ratio));
        m_offset = new Vector2(offset, offset);
    }

    public virtual void initialize()
    {
        // The entity starts just above the floor; the collision sphere added below is set as a
        // sensor.
        m_entityId = entityEngine.addEntity(EntityType.MainSpotlight, Vector3.up * 0.05f, true);
        p_gameObject = entityEngine.createEntityGameObject(m_entityId, BattleScene.m_spotlightPrefab, 1f);

        entityEngine.initEntityLogic(m_entityId, this);
        entityEngine.addEntityCollisionSphere(m_entityId, Vector3.zero, 1f);
        entityEngine.setEntityCollisionResponse(m_entityId, CollisionResponse.sensor);

        entityEngine.setEntityColor(m_entityId, Color.white, true);
        // Gravity is off so the light never falls; setPosition then holds its height.
        entityEngine.m_entities[m_entityId].simplePhysicsData.affectedByGravity = false;

        entityEngine.setEntityPhysicalScale(m_entityId, 1f);

        m_cone = (GameObject)GameObject.Instantiate(BattleScene.m_spotlightConePrefab);


        calculateTextureScale();

        // Registers for Spotlight events, which arrive through handleEvent.
        EventManager.addEventListener(this, TLEventType.Spotlight);
    }

    /// <summary>
    /// Picks a random point in the 6×6 square around the centre. It retries until the point is at
    /// least 2 units from each present player and at least 1 unit from the last spawn, then aims
    /// the cone by the point's angle around the origin. It does nothing outside BattleScene.
    /// </summary>
    public void spawn()
    {
        m_target = -1;

        if (p_scene.name == "BattleScene")
        {
            ICharacter[] p_players = BattleScene.m_players;

            Vector3 pos = Vector3.zero;

            bool notFinished = false;

            // The loop repeats while a check fails: each pass sets the flag to true, and either
            // check can clear it again.
            while (!notFinished)
            {
                notFinished = true;

                pos = new Vector3(Random.Range(-3f, 3f), SPOT_HEIGHT, Random.Range(-3f, 3f));

                if (!isPositionFarEnoughFromPlayers(p_players, pos))
                {
                    notFinished = false;
                }

                if (!isPositionFarEnoughFromLastSpawn(pos))
                {
                    notFinished = false;
                }
            }

            // Angle of the point around the origin: (3, 0.2, 0) gives 0° and (0, 0.2, 3) gives
            // 90°.
            float angle = Mathf.Atan2(pos.z, pos.x) * Mathf.Rad2Deg;

            spawn(pos, angle);
        }
    }

    private bool isPositionFarEnoughFromPlayers(ICharacter[] p_players, Vector3 candidatePosition)
    {
        for (int i = 0; i < p_players.Length; i++)
        {
            // Empty player slots are skipped.
            if (p_players[i] != null)
            {
                Vector3 playerPosition = p_players[i].getPosition();
                // Squared lengths avoid a square root: any player closer than 2 units (4 squared)
                // rejects the point.
                if ((candidatePosition - playerPosition).sqrMagnitude < minDistanceFromSpotWhenSpawning * minDistanceFromSpotWhenSpawning)
                {
                    return false;
                }
            }
        }

        return true;
    }

    private bool isPositionFarEnoughFromLastSpawn(Vector3 candidatePosition)
    {
        // A squared distance of at least 1 means at least 1 unit from the previous spawn. Before
        // any spawn, that field holds the origin.
        return (candidatePosition - m_previousSpotlightSpawnPosition).sqrMagnitude >= 1;
    }

    /// <summary>
    /// Places the light at p with its height forced, resizes it, and updates the texture at once
    /// instead of waiting for update. It leaves the light dimmed. Outside Phantom mode the cone
    /// keeps the spawn yaw because m_doNotTurnCone is set.
    /// </summary>
    public void spawn(Vector3 p, float angle)
    {
        fadeEndedDelay = 0;

        if (BattleScene.isPhantomMode())
        {
            size = 1.1f;
        }

        m_target = -1;

        // Yaw is -angle + 90: angle 0 gives 90 and angle 90 gives 0. update uses the same formula.
        m_cone.transform.rotation = Quaternion.Euler(new Vector3(0, -angle + 90, 0));
        m_cone.transform.position = p;

        setPosition(p);

        entityEngine.setEntityPhysicalScale(m_entityId, 1f * size);

        calculateTextureScale();

        // The network position is set here so it is current before the next update.
        m_networkObject.clientState.position = p;
        // Moves the texture opposite to the light: with SPOTLIGHT_TEXTURE_OFFSET k, a light at x =
        // 1 shifts U by -k from m_offset.
        Vector2 _offset = new Vector2(-p.x, -p.z) * BattleParams.SPOTLIGHT_TEXTURE_OFFSET + m_offset;
        p_gameObject.renderer.material.SetTextureOffset("_MainTex", _offset);

        m_previousSpotlightSpawnPosition = p;

        m_doNotTurnCone = true;

        if (BattleScene.isPhantomMode())
        {
            m_doNotTurnCone = false;
        }

        dimm();


        if (BattleScene.isPhantomMode())
        {
            // Returns the musical-chairs cycle to Default and makes the light catchable.
            resetPhantom();
        }
    }

    public virtual void show()
    {
        m_currentState = SpotlightState.On;

        p_gameObject.renderer.enabled = true;

        if (!spotlight_on_sound_played)
        {
            AudioManager.playEffect(BattleScene.m_sound_spotlight_on);
            spotlight_on_sound_played = true;
            if (BattleScene.isPhantomMode())
            {
                BattleScene.playRandomPhantomShortLaugh();
            }
        }

        entityEngine.setGameObjectColor(entityId, p_gameObject, new Color(1f, 1f, 1f, 1f));
        entityEngine.setGameObjectColor(entityId, m_cone, new Color(1f, 1f, 1f, 1f));

        m_cone.renderer.enabled = true;

        try
        {
            // Removes the current fade tween, which update would otherwise keep applying as alpha
            // over this full white.
            m_tweener.removeTween(fadeTween);
        }
        catch
        {
        }
    }

    /// <summary>
    /// Switches both renderers off and clears the target and the scene's highlight data, so a
    /// hidden light follows no one.
    /// </summary>
    public virtual void hide()
    {
        m_currentState = SpotlightState.Off;

        p_gameObject.renderer.enabled = false;
        m_cone.renderer.enabled = false;

        resetSpotlightDefault();
    }

    /// <summary>
    /// Clears the target and BattleScene's static highlight and score-note indices; all of them use
    /// -1 for none.
    /// </summary>
    public void resetHighlighted()
    {
        setTarget(-1);
        BattleScene.m_highlightedPlayer = -1;

        for (int i = 0; i < BattleScene.m_highlightedArray.Length; i++)
        {
            BattleScene.m_highlightedArray[i] = false;
        }
        BattleScene.m_scoreNotePlayer = -1;
    }

    public void resetSpotlightDefault()
    {
        resetHighlighted();
    }

    public Vector3 getPosition()
    {
        return p_entityEngine.m_entities[entityId].position;
    }

    public void setPosition(Vector3 _pos)
    {
        // Forces y to SPOT_HEIGHT whatever y is given; keepSpotAboveFloor relies on this.
        p_entityEngine.m_entities[entityId].position = new Vector3(_pos.x, SPOT_HEIGHT, _pos.z);
    }

    /// <summary>
    /// Shows both objects at full white without changing m_currentState, then dispatches "hide
    /// spotlight" to the scene.
    /// </summary>
    public void flash()
    {
        p_gameObject.renderer.enabled = true;
        entityEngine.setGameObjectColor(entityId, p_gameObject, Color.white);
        entityEngine.setGameObjectColor(entityId, m_cone, Color.white);

        m_cone.renderer.enabled = true;

        EventManager.dispatchEvent(TLEventType.Scene, "hide spotlight", -1, 0.25f);
    }

    /// <summary>
    /// Visible at half alpha with state Dimmed; spawn ends in this state.
    /// </summary>
    public virtual void dimm()
    {
        m_currentState = SpotlightState.Dimmed;

        p_gameObject.renderer.enabled = true;

        m_cone.renderer.enabled = true;

        entityEngine.setGameObjectColor(entityId, p_gameObject, new Color(1f, 1f, 1f, 0.5f));
        entityEngine.setGameObjectColor(entityId, m_cone, new Color(1f, 1f, 1f, 0.5f));
    }

    /// <summary>
    /// Plays the flicker sound and sets alpha to 0 directly, leaving the renderers and
    /// m_currentState as they are. A running fade tween would overwrite this alpha on the next
    /// update.
    /// </summary>
    public void instantFade()
    {
        AudioManager.playEffect(BattleScene.m_sound_spotlight_flicker);
        entityEngine.setGameObjectColor(entityId, p_gameObject, new Color(1f, 1f, 1f, 0));
        entityEngine.setGameObjectColor(entityId, m_cone, new Color(1f, 1f, 1f, 0));
    }

    public void fadeOut()
    {
        // Tweens from 1 to 0 over 0.5; update applies the current value as alpha. Each fade call
        // replaces fadeTween, so update reads only the newest tween.
        fadeTween = m_tweener.addTween(TweenStyle.in_quad, 1, 0f, 0.5f);
    }

    public void fadeIn()
    {
        // Tweens from 0.4 to 1 over 0.1.
        fadeTween = m_tweener.addTween(TweenStyle.in_quad, 0.4f, 1, 0.1f);
    }

    public void fade()
    {
        fade(0);
    }

    public void fade(float _endVal)
    {
        // Starts from the red channel of the entity's current colour and eases to _endVal over
        // 0.5.
        fadeTween = m_tweener.addTween(TweenStyle.in_out_quad, entityEngine.m_entities[entityId].visualData.color.r, _endVal, 0.5f);
    }

    public void fade(float _endVal, float _duration)
    {
        fadeTween = m_tweener.addTween(TweenStyle.in_out_quad, entityEngine.m_entities[entityId].visualData.color.r, _endVal, _duration);
    }

    public void setTarget(int id)
    {
        m_target = id;
    }

    /// <summary>
    /// Chooses the next m_targetPosition by path name; unknown names change nothing. Only random,
    /// round, curve and star advance m_currentMove, and stop resets it.
    /// </summary>
    public void setPath(string _s, Vector3 _pos)
    {
        switch (_s)
        {
            case "random":
                float coef = 0.9f;
                // Half-width of the random square: with STAGE_RADIUS 4.5 it is sqrt(8.1) ≈ 2.85.
                float dist = Mathf.Sqrt(BattleParams.STAGE_RADIUS * 2 * coef);

                float posX = Random.Range(-dist, dist);
                float posZ = Random.Range(-dist, dist);
                Vector3 pos = new Vector3(posX, SPOT_HEIGHT, posZ);

                if (BattleScene.isPhantomMode())
                {
                    // Phantom mode retries in a square 1.5 times wider until the point is at least
                    // sqrt(38) ≈ 6.16 units from the light. It then keeps the current position as
                    // the sway centre.
                    while ((p_entityEngine.m_entities[m_entityId].position - pos).sqrMagnitude < 38)
                    {
                        posX = Random.Range(-dist * 1.5f, dist * 1.5f);
                        posZ = Random.Range(-dist * 1.5f, dist * 1.5f);
                        pos = new Vector3(posX, SPOT_HEIGHT, posZ);
                    }
                    m_swayingPosition = p_entityEngine.m_entities[m_entityId].position;
                }


                m_targetPosition = pos;
                // The random path counts to 6 and then wraps.
                m_currentMove++;
                if (m_currentMove >= 6)
                {
                    m_currentMove = 0;
                }
                break;
            case "swaying":
                float swayCentreX = m_swayingPosition.x;
                float swayCentreZ = m_swayingPosition.z;

                // A point within 1.1 units, on each axis, of the sway centre stored by the last
                // Phantom random move.
                posX = Random.Range(swayCentreX - 1.1f, swayCentreX + 1.1f);
                posZ = Random.Range(swayCentreZ - 1.1f, swayCentreZ + 1.1f);
                pos = new Vector3(posX, SPOT_HEIGHT, posZ);

                m_targetPosition = pos;

                break;
            case "round":
                // m_currentMove is shared by all paths; "star" (length 5) wraps a value that
                // "round" (length 8) left higher.
                m_targetPosition = m_pathRound[m_currentMove];
                m_currentMove++;
                if (m_currentMove >= m_pathRound.Length)
                {
                    m_currentMove = 0;
                }
                break;
            case "curve":
                float _x = _pos.x;
                float _z = _pos.z;

                // Each axis moves by the stage radius toward the other side. With radius 4.5, x =
                // -1 becomes 3.5 and x = 2 becomes -2.5. Only x and z change; the target's y stays
                // as it was.
                _x = _x < 0 ? _x + BattleParams.STAGE_RADIUS : _x - BattleParams.STAGE_RADIUS;
                _z = _z < 0 ? _z + BattleParams.STAGE_RADIUS : _z - BattleParams.STAGE_RADIUS;

                m_targetPosition.x = _x;
                m_targetPosition.z = _z;


                m_currentMove++;
                // The curve path wraps at 4.
                if (m_currentMove >= 4)
                {
                    m_currentMove = 0;
                }
                break;
            case "star":
                m_targetPosition = m_pathStar[m_currentMove % m_pathStar.Length];
                m_currentMove++;
                if (m_currentMove >= m_pathStar.Length)
                {
                    m_currentMove = 0;
                }
                break;
            case "stop":
                // The target is the given point itself.
                m_targetPosition = _pos;
                m_currentMove = 0;
                break;
        }
    }

    public void updatePath()
    {
        updatePath(Vector3.zero);
    }

    /// <summary>
    /// Rebuilds the round and star paths from the stage size and stores _p as the first curve
    /// point.
    /// </summary>
    public void updatePath(Vector3 _p)
    {
        // dist is the stage radius less half the current scale. Diagonal points use sqrt(2·dist)
        // on each axis, which puts them at radius 2·sqrt(dist). With radius 4.5 and scale 1, dist
        // is 4 and both kinds of point lie at radius 4.
        float dist = BattleParams.STAGE_RADIUS - BattleParams.CURRENT_SCALE / 2;
        float sqrt2 = Mathf.Sqrt(dist * 2);

        // Eight points in order around the circle, starting on the negative x axis.
        m_pathRound[0] = new Vector3(-dist, 0, 0);
        m_pathRound[1] = new Vector3(-sqrt2, 0, sqrt2);
        m_pathRound[2] = new Vector3(0, 0, dist);
        m_pathRound[3] = new Vector3(sqrt2, 0, sqrt2);
        m_pathRound[4] = new Vector3(dist, 0, 0);
        m_pathRound[5] = new Vector3(sqrt2, 0, -sqrt2);
        m_pathRound[6] = new Vector3(0, 0, -dist);
        m_pathRound[7] = new Vector3(-sqrt2, 0, -sqrt2);

        // Five points visited in star order, jumping across the stage at each step instead of
        // going around it.
        m_pathStar[0] = new Vector3(0f, 0f, dist);
        m_pathStar[1] = new Vector3(-sqrt2, 0f, -sqrt2);
        m_pathStar[2] = new Vector3(sqrt2 * 1.3f, 0f, sqrt2 * 0.7f);
        m_pathStar[3] = new Vector3(-sqrt2 * 1.3f, 0f, sqrt2 * 0.7f);
        m_pathStar[4] = new Vector3(sqrt2, 0f, -sqrt2);


        float _x = _p.x;
        float _z = _p.z;

        _x = _x < 0 ? _x + dist : _x - dist;
        _z = _z < 0 ? _z + dist : _z - dist;
        m_pathCurve[0] = new Vector3(_p.x, 0, _p.z);
    }

    public string getRandomPathName()
    {
        // Random.Range with ints excludes 5, so each of the five names has a one-in-five chance;
        // the final return only satisfies the compiler.
        switch (Random.Range(0, 5))
        {
            case 0:
                return "random";
            case 1:
                return "round";
            case 2:
                return "curve";
            case 3:
                return "star";
            case 4:
                return "stop";
        }
        return "stop";
    }

    /// <summary>
    /// Once the hide timer set by activation or hidePhantomMode runs out, starts a rotation.
    /// </summary>
    void hidingModeUpdate()
    {
        if (isHiddenInPhantomMode && stopHidingTime <= BattleScene.m_gameTime)
        {
            enterRotatingMode();
        }
    }

    /// <summary>
    /// Starts a rotation: the light is not catchable, has maxPhantomRotations appearances left, and
    /// gets a random direction and start index. The next rotating update finds it shown, so it
    /// hides for rotationDelay once nextRotationTime has passed.
    /// </summary>
    void enterRotatingMode()
    {
        catchable = false ;
        isHiddenInPhantomMode = false;
        musicalChairMode = MusicalChairsMode.Rotating;
        phantomModeRotationsLeft = maxPhantomRotations;

        randomizeRotationDirection();
        randomizeRotationPoint();

        if (!BattleParams.is3GSDevice())
        {
            // Music is lowered to 0.7 except on 3GS devices.
            AudioManager.m_music_channel_1.volume = 0.7f;
        }
    }

    private void randomizeRotationDirection()
    {
        int randomBool = Random.Range(0, 2);
        if (randomBool == 0)
        {
            spotPhantomRotationClockwise = true;
        }
        else
        {
            spotPhantomRotationClockwise = false;
        }
    }

    /// <summary>
    /// Draws an index until it differs from the previous rotation's start, then stores it.
    /// getNextFixedPoint steps before it returns, so the first appearance is at the neighbouring
    /// point: start 1 clockwise shows 2, 3, then 0.
    /// </summary>
    private void randomizeRotationPoint()
    {
        int fixedPointIndex;

        do
        {
            fixedPointIndex = Random.Range(0, fixedPoints.Length);
        }
        while (fixedPointIndex == lastFixedPointIndexAtRotationStart);

        lastFixedPointIndex = fixedPointIndex;
        lastFixedPointIndexAtRotationStart = lastFixedPointIndex;
    }

    /// <summary>
    /// Alternates hides and appearances. With 3 rotations: hide 1.4 s, a tease at the next point
    /// fading over 0.6 s (2 left), hide, a tease (1 left), hide. The final appearance then stops
    /// the rotation and makes the light catchable.
    /// </summary>
    void rotatingModeUpdate()
    {
        if (isHiddenInPhantomMode)
        {
            if (stopHidingTime <= BattleScene.m_gameTime)
            {
                if (phantomModeRotationsLeft > 1)
                {
                    BattleScene.playRandomPhantomShortLaugh();
                    setPosition(getNextFixedPoint(spotPhantomRotationClockwise));
                    showPhantomMode();
                    fade(0, rotationTeaseDelay);
                    nextRotationTime = BattleScene.m_gameTime + rotationTeaseDelay;
                    phantomModeRotationsLeft--;
                }
                else
                {
                    setPosition(getNextFixedPoint(spotPhantomRotationClockwise));
                    showPhantomMode();
                    stopPhantomRotatingLight();
                }
            }
        }
        else if (nextRotationTime <= BattleScene.m_gameTime)
        {
            hidePhantomMode(rotationDelay);
        }

        // Runs on every rotating update, so position changes never leave the light off its height.
        keepSpotAboveFloor();
    }

    /// <summary>
    /// Ends the rotation: plays the on sound and pauses the music, and mayContinueMusic now returns
    /// false.
    /// </summary>
    void stopPhantomRotatingLight()
    {
        AudioManager.playEffect(BattleScene.m_sound_spotlight_on);
        BattleScene.pauseMusic();
        musicalChairMode = MusicalChairsMode.Stopped;
        catchable = true;
    }

    /// <summary>
    /// Rewrites the position through setPosition, which resets y to SPOT_HEIGHT.
    /// </summary>
    void keepSpotAboveFloor()
    {
        setPosition(getPosition()); // keep the spotlight above the floor
    }

    /// <summary>
    /// Starts the phantom cycle in Hiding. stopHidingTime keeps whatever value it had, so the
    /// rotation starts once game time passes it. Does nothing while wasLastStatePause reports true.
    /// </summary>
    public void activatePhantomModes()
    {
        if (BattleScene.wasLastStatePause())
        {
            return;
        }

        Shockwave.resetShockwave();

        isHiddenInPhantomMode = true;
        musicalChairMode = MusicalChairsMode.Hiding;
        runPhantomUpdate = true;
    }

    /// <summary>
    /// Leaves the light hidden and not catchable, and stops phantom updates. It also clears the
    /// shared point index, so no next catchable spot is reported.
    /// </summary>
    public void disablePhantomModes()
    {
        BattleScene.normalizeGameSpeed();

        hide();

        runPhantomUpdate = false;
        musicalChairMode = MusicalChairsMode.Default;

        isHiddenInPhantomMode = true;
        catchable = false;
        lastFixedPointIndex = -1;
    }

    void phantomUpdate(Vector3 currentPosition, Vector3 targetPosition)
    {
        // Pins the height first, so this runs even when phantom updates are off.
        keepSpotAboveFloor();
        if (!runPhantomUpdate)
        {
            return;
        }
        switch (musicalChairMode)
        {
            case MusicalChairsMode.Hiding:
                hidingModeUpdate();
                break;
            case MusicalChairsMode.Rotating:
                rotatingModeUpdate();
                break;
        }
    }

    void defaultUpdate(Vector3 currentPosition, Vector3 targetPosition)
    {
        // Marks the light catchable on every call.
        catchable = true;
        Vector3 direction;

        if (m_target > -1)
        {
            targetPosition = BattleScene.m_players[m_target].getPosition();
            // The vector passed is a quarter of the offset to the followed player, so it shrinks
            // as the light closes in: an offset of 4 gives 1, then 0.75 of the remaining 3. Its y
            // is replaced by 0.01.
            direction = targetPosition - currentPosition;
            direction *= 0.25f;
            direction.y = 0.01f;
            p_entityEngine.moveEntity(m_entityId, direction);
        }
        else
        {
            // With no target, only the small upward vector is passed.
            direction = Vector3.up * 0.01f;
            p_entityEngine.moveEntity(m_entityId, direction);
        }
    }

    void fatLadyUpdate(Vector3 currentPosition, Vector3 targetPosition)
    {
        catchable = true;
        Vector3 direction;

        // A real player target is followed as in defaultUpdate. The lady's fake id makes the light
        // follow the lady object while it is alive; otherwise the light stays put.
        if (m_target > -1 && m_target != FatLadyLogic.LADY_FAKE_PLAYER_ID)
        {
            targetPosition = BattleScene.m_players[m_target].getPosition();
            direction = targetPosition - currentPosition;
            direction *= 0.25f;
            direction.y = 0.01f;
            p_entityEngine.moveEntity(m_entityId, direction);
        }
        else if (m_target > -1 && BattleScene.fatLadyGameState.isLadyObjectAlive())
        {
            targetPosition = BattleScene.fatLadyGameState.lady.m_gameObject.transform.position;
            direction = targetPosition - currentPosition;
            direction *= 0.25f;
            direction.y = 0.01f;
            p_entityEngine.moveEntity(m_entityId, direction);
        }
        else
        {
            direction = Vector3.up * 0.01f;
            p_entityEngine.moveEntity(m_entityId, direction);
        }
    }

    /// <summary>
    /// Each call applies the fade alpha, runs the mode update and publishes the network snapshot.
    /// It then refreshes the texture offset and the cone's position, scale and yaw. The tweener is
    /// stepped first so this call uses the new alpha.
    /// </summary>
    public override void update()
    {
        m_tweener.update();

        if (m_tweener.m_tweensAlive > 0)
        {
            // Reads the tween at fadeTween, the last one started; its value sets the alpha of both
            // objects.
            float alpha = m_tweener.m_tweens[fadeTween].currentVal.x;
            entityEngine.setGameObjectColor(entityId, p_gameObject, new Color(1f, 1f, 1f, alpha));
            entityEngine.setGameObjectColor(entityId, m_cone, new Color(1f, 1f, 1f, alpha));
            if (alpha > 0)
            {
                fadeEndedDelay = fadeEndedMaxDelay;
            }
        }

        // Counts down by 0.01 per call, whether or not a fade runs.
        fadeEndedDelay -= 0.01f;

        Vector3 currentPosition = p_entityEngine.m_entities[m_entityId].position;

        switch (BattleScene.m_currentMode)
        {
            case Modes.Phantom:
                phantomUpdate(currentPosition, m_targetPosition);
                break;
            case Modes.FatLady:
                fatLadyUpdate(currentPosition, m_targetPosition);
                break;
            // These modes leave the light where it is.
            case Modes.RoyalRumble:
            case Modes.LastManStanding:
                break;
            default:
                defaultUpdate(currentPosition, m_targetPosition);
                break;
        }

        // The snapshot is taken after movement, so it reflects this call.
        m_networkObject.clientState.timeStamp = BattleScene.m_gameTime;
        m_networkObject.clientState.position = getPosition();
        m_networkObject.clientState.velocity = entityEngine.m_entities[entityId].simplePhysicsData.velocity;
        m_networkObject.clientState.spotlightState = m_currentState;

        Vector3 position = getPosition();
        Vector2 _offset = new Vector2(-position.x, -position.z) * BattleParams.SPOTLIGHT_TEXTURE_OFFSET + m_offset;
        p_gameObject.renderer.material.SetTextureOffset("_MainTex", _offset);
        m_cone.transform.position = position;

        // Cone scale follows the entity's visual scale, so the bounce tween on scale also shows on
        // the cone.
        m_cone.transform.localScale = Vector3.one * entityEngine.m_entities[entityId].visualData.scale * size;

        Vector3 spotPosition = getPosition();
        float angle = Mathf.Atan2(spotPosition.z, spotPosition.x) * Mathf.Rad2Deg;

        // The cone turns to face by the light's angle around the origin each call, unless
        // m_doNotTurnCone is set, as spawn does outside Phantom mode.
        if (!m_doNotTurnCone)
        {
            m_cone.transform.rotation = Quaternion.Euler(new Vector3(0, -angle + 90, 0));
        }
    }

    private void caughtByPlayerPhantomMode(FCollision _collision)
    {
        // The player id comes from the colliding entity's logic object.
        var character = entityEngine.m_entities[_collision.collidedWithId].logicObject as ICharacter;
        EventManager.dispatchEvent(
            TLEventType.Scene,
            "spotlight touched",
            character.getPlayerId());
    }

    /// <summary>
    /// Only player entities count. In Phantom mode an active, catchable light reports a touch. In
    /// other modes except RoyalRumble and LastManStanding, an active light with no target is taken
    /// and shown during a round.
    /// </summary>
    public override void handleCollision(FCollision _collision, int separator)
    {
        switch (BattleScene.m_currentMode)
        {
            case Modes.RoyalRumble:
            case Modes.LastManStanding:
                break;
            case Modes.Phantom:
                if (m_active
                    && catchable
                    && entityEngine.m_entities[_collision.collidedWithId].type == EntityType.PlayerCharacter)
                {
                    caughtByPlayerPhantomMode(_collision);
                }
                break;
            default:
                if (m_target == -1
                    && m_active
                    && BattleScene.isRoundOn()
                    && entityEngine.m_entities[_collision.collidedWithId].type == EntityType.PlayerCharacter)
                {
                    EventManager.dispatchEvent(TLEventType.Scene, "spotlight taken", ((ICharacter)entityEngine.m_entities[_collision.collidedWithId].logicObject).getPlayerId());
                    show();
                }
                break;
        }
    }

    /// <summary>
    /// Routes Spotlight events by message; other messages are ignored.
    /// </summary>
    public void handleEvent(int _eventIndex)
    {
        CEvent cEvent = EventManager.m_events[_eventIndex];
        switch (cEvent.m_message)
        {
            case "dimm room":
                handleDimmRoomEvent();
                break;
            case "enlighten room":
                handleEnglightenRoomEvent();
                break;
            case "bounce spotlight":
                handleBounceSpotlightEvent();
                break;

            case "shockwave over":
                handleShockwaveOverEvent();
                break;

        }
    }

    private void hidePhantomMode()
    {
        hidePhantomMode(minHidingTime);
    }

    /// <summary>
    /// Hides the light and sets the time after which hidingModeUpdate or rotatingModeUpdate shows
    /// it again.
    /// </summary>
    private void hidePhantomMode(float _hideTime)
    {
        hide();
        isHiddenInPhantomMode = true;
        stopHidingTime = BattleScene.m_gameTime + _hideTime;
    }

    private void showPhantomMode()
    {
        show();
        isHiddenInPhantomMode = false;
    }

    /// <summary>
    /// Returns to Hiding for minHidingTime, so a new rotation starts 1.1 s after a shockwave ends
    /// while phantom updates run.
    /// </summary>
    private void handleShockwaveOverEvent()
    {
        if (BattleScene.m_currentMode == Modes.Phantom)
        {
            musicalChairMode = MusicalChairsMode.Hiding;
            hidePhantomMode();
        }
    }

    /// <summary>
    /// Resumes stopped music unless low-end sound is on, in which case music1 is stopped. Then
    /// bounces the scale from 1.8 down to 1 over 1.2 s.
    /// </summary>
    private void handleBounceSpotlightEvent()
    {
        if (!AudioManager.m_music_channel_1.isPlaying && !BattleParams.LOW_END_SOUND)
        {
            BattleScene.resumeMusic();
        }
        else if (BattleParams.LOW_END_SOUND)
        {
            AudioManager.stop("music1");
        }

        entityEngine.addEntityTween(entityId, TweenProperty.scale, TweenStyle.out_bounce, Vector3.one * 1.8f, Vector3.one, 1.2f, 0f);
    }

    private void handleEnglightenRoomEvent()
    {
        BattleScene.m_stage.enlight();
        if (!BattleParams.LOW_END)
        {
            BattleScene.m_rays.enlight(1, BattleParams.AUDIENCE_BRIGHTNESS);
        }
    }

    /// <summary>
    /// Fades the light to 0.18 while the stage dims; the rays are hidden only on devices that are
    /// not low-end.
    /// </summary>
    private void handleDimmRoomEvent()
    {
        fade(0.18f);
        BattleScene.m_stage.dimm();
        if (!BattleParams.LOW_END)
        {
            BattleScene.m_rays.hide(0.5f);
        }
    }

    /// <summary>
    /// multiplier is 1 at STAGE_RADIUS 4.5, so the unscaled points are the layout for that radius;
    /// radius 9 doubles them. The array is rebuilt because it holds copies.
    /// </summary>
    public static void calculateFixedPoints()
    {
        float multiplier = BattleParams.STAGE_RADIUS / 4.5f;

        fixedPoint1 = fixedPoint1Unscaled * multiplier;
        fixedPoint2 = fixedPoint2Unscaled * multiplier;
        fixedPoint3 = fixedPoint3Unscaled * multiplier;
        fixedPoint4 = fixedPoint4Unscaled * multiplier;

        fixedPoints = new[] { fixedPoint1, fixedPoint2, fixedPoint3, fixedPoint4 };
    }

    /// <summary>
    /// Steps the shared index one place and wraps. Clockwise, 3 goes to 0; counterclockwise, 0 goes
    /// to 3. From -1, clockwise gives 0 and counterclockwise gives 3.
    /// </summary>
    private static Vector3 getNextFixedPoint(bool _isClockwiseRotation)
    {
        if (_isClockwiseRotation)
        {
            lastFixedPointIndex++;
            if (lastFixedPointIndex >= fixedPoints.Length)
            {
                lastFixedPointIndex = 0;
            }
        }
        else
        {
            lastFixedPointIndex--;
            if (lastFixedPointIndex < 0)
            {
                lastFixedPointIndex = fixedPoints.Length - 1;
            }
        }
        return fixedPoints[lastFixedPointIndex];
    }

    public void resetPhantom()
    {
        musicalChairMode = MusicalChairsMode.Default;
        catchable = true;
    }

    public bool isPositionFarEnoughFromNextPhantomSpot(Vector3 _candidatePosition)
    {
        Vector3 nextCatchableLocation = getNextPhantomCatchableSpotLocation();
        return isPositionFarEnoughFromNextPhantomSpot(_candidatePosition, nextCatchableLocation);
    }

    public bool isPositionFarEnoughFromNextPhantomSpot(Vector3 _candidatePosition, Vector3 _nextCatchablePosition)
    {
        // Vector3.zero means no spot is known, so any point passes; otherwise the point must be
        // more than 2 units away.
        if (_nextCatchablePosition == Vector3.zero)
        {
            return true;
        }
        return (_candidatePosition - _nextCatchablePosition).magnitude > 2f;
    }

    public Vector3 getNextPhantomCatchableSpotLocation()
    {
        // Zero when no fixed point has been used yet or the cycle is not rotating.
        if (lastFixedPointIndex < 0)
        {
            return Vector3.zero;
        }
        switch (musicalChairMode)
        {
            case MusicalChairsMode.Rotating:
                // Looks ahead by the rotations left in the rotation direction, wrapping with modulo:
                // index 3 with 2 left clockwise gives point 1.
                return getValueInArrayWithWrappingIndex(fixedPoints, spotPhantomRotationClockwise ? phantomModeRotationsLeft : fixedPoints.Length - phantomModeRotationsLeft % fixedPoints.Length, lastFixedPointIndex);
            default:
                return Vector3.zero;
        }
    }

    private static T getValueInArrayWithWrappingIndex<T>(T[] _array, int _index)
    {
        return getValueInArrayWithWrappingIndex(_array, _index, 0);
    }

    /// <summary>
    /// The sum must not be negative for the modulo to land in range; 5 in an array of length 4
    /// reads index 1.
    /// </summary>
    private static T getValueInArrayWithWrappingIndex<T>(T[] _array, int _index, int _indexOffset)
    {
        return _array[(_indexOffset + _index) % _array.Length];
    }

    public bool mayContinueMusic()
    {
        // False only once a rotation has stopped.
        return !(musicalChairMode == MusicalChairsMode.Stopped);
    }

    public string getDebugData()
    {
        return string.Format("-- Spotlight data --\n" +
                               "active: {0}\n" +
                               "catchable: {1}\n" +
                               "current state: {2}\n" +
                               "target: {3}\n",
                               new object[]
                {
                    m_active,
                    catchable,
                    m_currentState,
                    m_target
                });
    }
}
