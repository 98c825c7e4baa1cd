/*
 * Moves a single camera toward a target position using a damped velocity, and picks that target
 * each frame from a camera state. update is the per-frame entry point: a timed PausedState freezes
 * it, the state switch sets the target, speed factor, rotation or field of view, and
 * cameraMovement then steps m_cameraPosition and writes it, plus a small sway, to the camera
 * transform. Blast zooms are a timed in-then-out sequence started by startBlastZoomIn. It ends in
 * setCameraStateByGameState, which maps the battle state machine's current state onto a camera
 * state. calculateCameraPosition derives a framing target from player and spotlight positions.
 */
using System;
using UnityEngine;

public class CameraLogic
{
    public CameraState m_cameraState;
    /// <summary>
    /// Evaluated once when the object is constructed, so a camera that becomes main later is not
    /// picked up.
    /// </summary>
    public Camera m_camera = Camera.main;
    /// <summary>
    /// Velocity carried between cameraMovement calls; each call applies friction and then the pull
    /// toward the target.
    /// </summary>
    public Vector3 m_cameraSpeed = Vector3.zero;
    /// <summary>
    /// Multiplies the per-call displacement; the states write different BattleParams factors here
    /// before moving.
    /// </summary>
    public float m_cameraSpeedFactor = 1f;
    private const float zoomInDuration = 0.5f;
    private const float zoomOutDuration = 0.8f;
    /// <summary>
    /// Smoothed position before the sway offset; only setCameraPosition and cameraMovement change
    /// it.
    /// </summary>
    private Vector3 m_cameraPosition = new Vector3(0f, 7f, 0f);
    public Vector3 m_cameraTargetPosition = new Vector3(0f, 7f, 0f);
    /// <summary>
    /// Framing bounds packed as (minX, minZ, maxX, maxZ), rebuilt by calculateCameraPosition.
    /// </summary>
    public Vector4 m_cameraInterestArea = Vector4.zero;
    /// <summary>
    /// Starting half-size of the interest area, while m_cameraMax caps how far it can grow. With
    /// both at 13.5, the clamps pull any outlying point back to ±13.5, so the area stays 27 by 27.
    /// </summary>
    public float m_cameraMin = 13.5f;
    public float m_cameraMax = 13.5f;
    /// <summary>
    /// When true, the GameEnd state leaves m_cameraTargetPosition as other code set it instead of
    /// resetting it each frame.
    /// </summary>
    public bool isSettingCameraTargetExternally;
    public static readonly Vector3 setupStartPosition = new Vector3(0f, 27f, 0f);
    public static readonly Vector3 setupEndPosition = new Vector3(0f, 6.5f, 0f);
    public static readonly Vector3 gamePlayCenterPosition = new Vector3(0f, 7.5f, 0f);
    public static readonly Vector3 gameEndStartPosition = new Vector3(0f, 9f, 0f);
    /// <summary>
    /// Sway phase, advanced by 0.025 per cameraMovement call.
    /// </summary>
    private float iterator;
    /// <summary>
    /// State to restore, and the game time at which to restore it, both set by pauseCameraState.
    /// </summary>
    private CameraState pausedState;
    private float resumeCameraStateTime;

    /// <summary>
    /// The scene argument is not used.
    /// </summary>
    public CameraLogic(IScene _scene)
    {
    }

    public void setCameraPosition(Vector3 position)
    {
        this.m_cameraPosition = position;
    }

    public void calculateCameraPosition()
    {
        // Starts from a square of half-size m_cameraMin around the origin. This keeps min sides at
        // or below zero and max sides at or above it, which the width and depth sums below rely
        // on.
        this.m_cameraInterestArea = new Vector4(-this.m_cameraMin, -this.m_cameraMin, this.m_cameraMin, this.m_cameraMin);
        for (int index = 0; index < BattleScene.m_players.Length; index++)
        {
            if (BattleScene.m_players[index] != null)
            {
                Vector3 playerPosition = Vector3.zero;
                if (BattleScene.m_players[index].isDead())
                {
                    // A dead player counts at distance STAGE_RADIUS in its current direction from
                    // the centre.
                    playerPosition = BattleScene.m_players[index].getPosition().normalized * BattleParams.STAGE_RADIUS;
                }
                else
                {
                    playerPosition = BattleScene.m_players[index].getPosition();
                }
                // A point can push only one side per axis because the area's minimum is never
                // above its maximum. Each extension is clamped to ±m_cameraMax.
                if (playerPosition.x < this.m_cameraInterestArea[0])
                {
                    this.m_cameraInterestArea[0] = Mathf.Max(playerPosition.x, -this.m_cameraMax);
                }
                else if (playerPosition.x > this.m_cameraInterestArea[2])
                {
                    this.m_cameraInterestArea[2] = Mathf.Min(playerPosition.x, this.m_cameraMax);
                }
                if (playerPosition.z < this.m_cameraInterestArea[1])
                {
                    this.m_cameraInterestArea[1] = Mathf.Max(playerPosition.z, -this.m_cameraMax);
                }
                else if (playerPosition.z > this.m_cameraInterestArea[3])
                {
                    this.m_cameraInterestArea[3] = Mathf.Min(playerPosition.z, this.m_cameraMax);
                }
            }
        }
        // The main spotlight widens the area under the same rules as a player.
        Vector3 position = BattleScene.m_mainSpotlight.getPosition();
        if (position.x < this.m_cameraInterestArea[0])
        {
            this.m_cameraInterestArea[0] = Mathf.Max(position.x, -this.m_cameraMax);
        }
        else if (position.x > this.m_cameraInterestArea[2])
        {
            this.m_cameraInterestArea[2] = Mathf.Min(position.x, this.m_cameraMax);
        }
        if (position.z < this.m_cameraInterestArea[1])
        {
            this.m_cameraInterestArea[1] = Mathf.Max(position.z, -this.m_cameraMax);
        }
        else if (position.z > this.m_cameraInterestArea[3])
        {
            this.m_cameraInterestArea[3] = Mathf.Min(position.z, this.m_cameraMax);
        }
        // Example with the default 13.5 limits: width = 13.5 + 13.5 = 27, and times 0.2075 that
        // gives 5.6025. With two of the MAX_PLAYER_COUNT slots inactive, y = 5.6025 + 2 - 1 =
        // 6.6025.
        float width = Mathf.Abs(this.m_cameraInterestArea[0]) + Mathf.Abs(this.m_cameraInterestArea[2]);
        float depth = Mathf.Abs(this.m_cameraInterestArea[1]) + Mathf.Abs(this.m_cameraInterestArea[3]);
        width *= 0.2075f;
        depth *= 0.2075f;
        // Height follows the larger span, and each player fewer than MAX_PLAYER_COUNT lowers it by
        // 0.5.
        float y = Mathf.Max(width, depth) + 2f - ((float)(BattleParams.MAX_PLAYER_COUNT - BattleScene.m_activePlayers.Count) * 0.5f);
        // (min + max) * 0.3 is 0.6 of the midpoint, so the camera only partly follows off-centre
        // action. Only the target is set here, and update overwrites it in several states.
        this.m_cameraTargetPosition = new Vector3((this.m_cameraInterestArea[0] + this.m_cameraInterestArea[2]) * 0.3f, y, (this.m_cameraInterestArea[1] + this.m_cameraInterestArea[3]) * 0.3f);
    }

    /// <summary>
    /// Acts on the instance held in BattleScene.m_cameraLogic, aims 6.7 units above the shockwave's
    /// blast point and takes a movement step. update then takes another step in the same frame.
    /// </summary>
    private void zoomInUpdate()
    {
        BattleScene.m_cameraLogic.m_cameraSpeedFactor = BattleParams.CAMERA_SCORE_ZOOM_IN_SPEED_FACTOR;
        BattleScene.m_cameraLogic.m_cameraTargetPosition = Shockwave.shockwaveBlastPoint + (Vector3.up * 6.7f);
        BattleScene.m_cameraLogic.cameraMovement();
    }

    /// <summary>
    /// Counterpart of zoomInUpdate on the same instance: it heads back to gamePlayCenterPosition
    /// with the zoom-out factor.
    /// </summary>
    private void zoomOutUpdate()
    {
        BattleScene.m_cameraLogic.m_cameraSpeedFactor = BattleParams.CAMERA_SCORE_ZOOM_OUT_SPEED_FACTOR;
        BattleScene.m_cameraLogic.m_cameraTargetPosition = gamePlayCenterPosition;
        BattleScene.m_cameraLogic.cameraMovement();
    }

    /// <summary>
    /// Remembers the current state and holds PausedState until BattleScene.m_gameTime reaches now
    /// plus the duration; update then restores it.
    /// </summary>
    public void pauseCameraState(float _cameraPauseDuration)
    {
        this.pausedState = this.m_cameraState;
        this.m_cameraState = CameraState.PausedState;
        this.resumeCameraStateTime = BattleScene.m_gameTime + _cameraPauseDuration;
    }

    public void update()
    {
        // While the pause lasts, update returns before cameraMovement, so position and sway are
        // frozen. Once the time is reached, the saved state runs in this same frame.
        if (this.m_cameraState == CameraState.PausedState)
        {
            if (BattleScene.m_gameTime >= this.resumeCameraStateTime)
            {
                this.m_cameraState = this.pausedState;
            }
            else
            {
                return;
            }
        }
        // With the battle paused nothing below runs, not even the movement step.
        if (!BattleScene.m_paused)
        {
            switch (this.m_cameraState)
            {
                case CameraState.Attract:
                {
                    this.m_cameraSpeedFactor = BattleParams.CAMERA_ATTRACT_SPEED_FACTOR;
                    // Quaternion is a struct, so the copy is edited and then assigned back.
                    // Looking along -Y points the camera straight down.
                    Quaternion rotation = this.m_camera.transform.rotation;
                    rotation.SetLookRotation(new Vector3(0f, -1f, 0f), Vector3.up);
                    this.m_camera.transform.rotation = rotation;
                    break;
                }
                case CameraState.Ingame:
                case CameraState.RoundEnd:
                case CameraState.Pause:
                {
                    this.m_cameraTargetPosition = gamePlayCenterPosition;
                    break;
                }
                case CameraState.Setup:
                {
                    // Fixed 84-degree field of view and a 90-degree pitch looking straight down,
                    // while gliding to setupEndPosition.
                    this.m_camera.fieldOfView = 84f;
                    this.m_cameraSpeedFactor = BattleParams.CAMERA_CUTSCENE_SPEED_FACTOR;
                    this.m_camera.transform.rotation = Quaternion.Euler(new Vector3(90f, 0f, 0f));
                    this.m_cameraTargetPosition = setupEndPosition;
                    break;
                }
                case CameraState.Countdown:
                {
                    this.m_cameraSpeedFactor = BattleParams.CAMERA_CUTSCENE_SPEED_FACTOR;
                    this.m_cameraTargetPosition = gamePlayCenterPosition;
                    break;
                }
                // No per-frame setup here; the camera still moves toward whatever target it
                // already had.
                case CameraState.ZoomedIntoWinner:
                {
                    break;
                }
                case CameraState.GameEnd:
                {
                    this.m_cameraSpeedFactor = BattleParams.CAMERA_CUTSCENE_SPEED_FACTOR;
                    if (!this.isSettingCameraTargetExternally)
                    {
                        this.m_cameraTargetPosition = gameEndStartPosition;
                    }
                    break;
                }
                case CameraState.BlastZoomingIn:
                {
                    // Without an active zoom, this state only keeps moving toward the current
                    // target.
                    if (!this.zoomInUnderway)
                    {
                        break;
                    }
                    // After 0.5 s of game time the zoom-in hands over to the zoom-out, so the
                    // sequence is in for 0.5 s, then out for 0.8 s.
                    if (BattleScene.m_gameTime >= this.zoomStateEndTime)
                    {
                        this.startBlastZoomOut();
                        break;
                    }
                    zoomInUpdate();
                    break;
                }
                case CameraState.BlastZoomingOut:
                {
                    if (!this.zoomOutUnderway)
                    {
                        break;
                    }
                    if (BattleScene.m_gameTime >= this.zoomStateEndTime)
                    {
                        // Once the zoom-out finishes, the camera state is taken again from the
                        // battle state, not from a saved one.
                        this.zoomOutUnderway = false;
                        this.setCameraStateByGameState();
                        break;
                    }
                    zoomOutUpdate();
                    break;
                }
            }
            // Runs after every case of the switch, so the target chosen above is approached in the
            // same frame.
            this.cameraMovement();
        }
    }

    /// <summary>
    /// Checks the top-level setup state first, then the mode's battle state by type for both
    /// Original and Powerups. InGame maps to the Setup camera state. If nothing matches,
    /// m_cameraState is left as it was.
    /// </summary>
    public void setCameraStateByGameState()
    {
        IState battleStateForMode = BattleScene.getBattleStateForMode();
        if (BattleScene.m_stateMachine.getCurrentState() == BattleScene.m_setupState)
        {
            this.m_cameraState = CameraState.Setup;
        }
        else if (battleStateForMode is GameMode.Original.Countdown)
        {
            this.m_cameraState = CameraState.Countdown;
        }
        else if (battleStateForMode is GameMode.Original.GameEnd)
        {
            this.m_cameraState = CameraState.GameEnd;
        }
        else if (battleStateForMode is GameMode.Original.InGame)
        {
            this.m_cameraState = CameraState.Setup;
        }
        else if (battleStateForMode is GameMode.Original.Pause)
        {
            this.m_cameraState = CameraState.Pause;
        }
        else if (battleStateForMode is GameMode.Original.Play)
        {
            this.m_cameraState = CameraState.Ingame;
        }
        else if (battleStateForMode is GameMode.Original.RoundEnd)
        {
            this.m_cameraState = CameraState.RoundEnd;
        }
        else if (battleStateForMode is GameMode.Powerups.Countdown)
        {
            this.m_cameraState = CameraState.Countdown;
        }
        else if (battleStateForMode is GameMode.Powerups.GameEnd)
        {
            this.m_cameraState = CameraState.GameEnd;
        }
        else if (battleStateForMode is GameMode.Powerups.InGame)
        {
            this.m_cameraState = CameraState.Setup;
        }
        else if (battleStateForMode is GameMode.Powerups.Pause)
        {
            this.m_cameraState = CameraState.Pause;
        }
        else if (battleStateForMode is GameMode.Powerups.Play)
        {
            this.m_cameraState = CameraState.Ingame;
        }
        else if (battleStateForMode is GameMode.Powerups.RoundEnd)
        {
            this.m_cameraState = CameraState.RoundEnd;
        }
    }

    public string getDebugData()
    {
        return "-- Zoom data --\nzoomInUnderway: " + this.zoomInUnderway + "\nzoomOutUnderway: " + this.zoomOutUnderway + "\n";
    }

    private bool zoomInUnderway;
    private bool zoomOutUnderway;
    private float zoomStateEndTime;

    public void startBlastZoomIn()
    {
        // Blast zooms start only from normal play, so a blast during setup, an end screen or a
        // running zoom is ignored.
        if (m_cameraState != CameraState.Ingame)
        {
            return;
        }

        zoomOutUnderway = false;
        zoomInUnderway = true;
        m_cameraState = CameraState.BlastZoomingIn;
        zoomStateEndTime = BattleScene.m_gameTime + zoomInDuration;
    }

    /// <summary>
    /// Called from update at the end of a zoom-in; unlike startBlastZoomIn, it has no state check.
    /// </summary>
    public void startBlastZoomOut()
    {
        zoomInUnderway = false;
        zoomOutUnderway = true;
        m_cameraState = CameraState.BlastZoomingOut;
        zoomStateEndTime = BattleScene.m_gameTime + zoomOutDuration;
    }

    public void cameraMovement()
    {
        // Once position equals target exactly, the velocity is left untouched and only the sway
        // below is applied.
        if (this.m_cameraTargetPosition != this.m_cameraPosition)
        {
            Vector3 toTarget = this.m_cameraTargetPosition - this.m_cameraPosition;
            // The speed decays by 0.8 per call (CAMERA_FRICTION) and gains 2% of the
            // remaining distance, a damped spring scaled by m_cameraSpeedFactor.
            this.m_cameraSpeed *= BattleParams.CAMERA_FRICTION;
            this.m_cameraSpeed += toTarget * BattleParams.CAMERA_DIFF_MULTIPLIER;
            // Within 0.01 units (squared distance 0.0001), the position is set to the target
            // before the velocity step.
            if (toTarget.sqrMagnitude < 0.0001f)
            {
                this.m_cameraPosition = this.m_cameraTargetPosition;
            }
            this.m_cameraPosition += this.m_cameraSpeed * this.m_cameraSpeedFactor;
        }
        // The sway is 0.05 * sin(iterator) on x and 0.05 * sin(2 * iterator) on z, a small
        // figure-eight. It is added to the transform only, so m_cameraPosition does not drift. At
        // 0.025 per call, the x cycle takes about 251 calls.
        this.iterator += 0.025f;
        this.m_camera.transform.position = this.m_cameraPosition + new Vector3((Mathf.Sin(this.iterator) * 0.1f) - (Mathf.Sin(this.iterator) * 0.05f), 0f, (Mathf.Sin(this.iterator * 2f) * 0.1f) - (Mathf.Sin(this.iterator * 2f) * 0.05f));
    }

    public void shake(float _duration)
    {
        Vector3 _amount = new Vector3(0.25f, 0.25f, 0.25f);
        // iTween shakes the camera object by up to 0.25 units per axis for the given time.
        iTween.ShakePosition(this.m_camera.gameObject, iTween.Hash(new object[] { "amount", _amount, "time", _duration }));
    }
}
