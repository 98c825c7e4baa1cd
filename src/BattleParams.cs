/*
 * Collects the battle tuning values in one static class. Compile-time constants cover timings,
 * note sizes, camera motion and reference radii. Mutable static fields start at zero or a default
 * and keep that value until something assigns them. The three FORCE test switches seed the runtime
 * flags THREE_PLAYERS, LOW_END and SMALL_SCREEN, so flipping a const changes their starting value.
 * is3GSDevice reads SCREENSIZE_MULTIPLIER, so its answer depends on that field's current value.
 */
using System.Collections;
public static class BattleParams {
	/// <summary>
	/// The initialiser refers to a const declared further down, which is valid because consts are
	/// resolved at compile time, so declaration order does not matter here.
	/// </summary>
	public static bool THREE_PLAYERS = FORCE_THREE_PLAYERS;
	public static bool LOW_END = FORCE_LOW_END;
	public static bool LOW_END_SOUND = false;
	public static bool SMALL_SCREEN = FORCE_SCREENSIZE_SMALL;
	public const bool FORCE_THREE_PLAYERS = false; // FOR TESTING
	public const bool FORCE_SCREENSIZE_SMALL = false; // FOR TESTING
	public const bool FORCE_LOW_END = false; // SIMULATE iPod TOUCH 2G
	
	// LOCALISATION
	public const string DEFAULT_LANGUAGE_CODE = "en";
	/// <summary>
	/// Has no initialiser, so it is null until assigned; DEFAULT_LANGUAGE_CODE is not copied into
	/// it here.
	/// </summary>
	public static string LANGUAGE_CODE;
	/// <summary>
	/// Starts null, so indexing it before it is filled throws a null reference exception.
	/// </summary>
	public static System.Collections.Hashtable LOCALIZATIONS = null;
	
	/// <summary>
	/// The default of 1 is the full-size case; is3GSDevice reports the small case only when this
	/// equals SCREENSIZE_MULTIPLIER_SMALL.
	/// </summary>
	public static float SCREENSIZE_MULTIPLIER = 1;
	public const float SCREENSIZE_MULTIPLIER_SMALL = .5f;
	
	public static bool IPHONE_ASPECT_RATIO = true;
	
	public const float AUDIENCE_BRIGHTNESS = .5f;	

	// LOBBY POSITIONS	
	public static int MAX_PLAYER_COUNT = 4;
	public static float ROUND_BUTTON_RADIUS = 40f;
	public static float TWIST_BUTTON_RADIUS = 60f;
	public static float TWIST_BUTTON_ROTATE = 10f;
	public static float SECONDARY_BUTTON_POSITION = 0f;
	

	// FRICTION
	public static float TIMESCALE_ADJUSTMENT = 0;
	/// <summary>
	/// This field and every other physics field below that starts at zero (friction, stage radius,
	/// angular velocity, force, mass, nitro, stun) yields zero to any reader until it is assigned.
	/// </summary>
	public static float TIMESCALE = 0;
	public static float FRICTION = 0;

	// STAGE RADIUS
	public static float STAGE_RADIUS = 0;
	public static float CURRENT_SCALE = 0;

	// LIGHTS
	public static float SPOTLIGHT_TEXTURE_OFFSET = 0;
	
	// OUTRO PARAMS
	public const float OUTRO_LONG_WITHOUT_AUDIENCE_TIME = 11.5f;
	public const float OUTRO_SHORT_WITHOUT_AUDIENCE_TIME = 6f;
	
	
	// ATTRACT MODE PARAMS	
	public const float ATTRACT_MODE_TEXT_DURATION = 6f;
	public const float ATTRACT_MODE_TEXT_ROTATION_DIRECTION = -1f;
	public const float ATTRACT_MODE_TEXT_ROTATION_DURATION = 6f;
	
	// NOTE VALUES
	public const float NOTE_INCREASE_TIME_STEP_1 = 5f;
    public const float NOTE_INCREASE_TIME_STEP_2 = 10f;
	public const float NOTE_SIZE_DEFAULT = .7f;
	public const float NOTE_SIZE_STEP_1 = .5f;
    public const float NOTE_SIZE_STEP_2 = .65f;
	public const float NOTE_STEP_DEFAULT = .8f;
	public const float NOTE_ALPHA_DEFAULT = 0.3f;
	public const float NOTE_SCORE_SIZE = 1.2f;
	
	public const float CHANT_DEFAULT_VOLUME = 1f;
    public const float CHANT_STEP_1_VOLUME = 1f;
    public const float CHANT_STEP_2_VOLUME = 1f;
	
	public const float NOTE_OFFSET = 0f;
	
	// ANGULAR VELOCITY
	public static float TARGET_ANGULAR_VELOCITY = 0;
	public static float INITIAL_ANGULAR_VELOCITY = 0;
	public static float ANGULAR_VELOCITY_EQUILIBRIUM_TIME = 0;
	public static float INITIAL_ANGULAR_VELOCITY_DURATION = 0;
	
	/// <summary>
	/// The WITH_HELMET fields mirror the plain set above and start at zero independently, so
	/// setting one set leaves the other unchanged.
	/// </summary>
	public static float TARGET_ANGULAR_VELOCITY_WITH_HELMET = 0;
	public static float INITIAL_ANGULAR_VELOCITY_WITH_HELMET = 0;
	public static float ANGULAR_VELOCITY_EQUILIBRIUM_TIME_WITH_HELMET = 0;
	public static float INITIAL_ANGULAR_VELOCITY_DURATION_WITH_HELMET = 0;
	
	public const float LOBBY_BLINK_INTERVAL = 3.0f;
	
	// STUN
	public static float STUNNED_DURATION = 0;
	
	// FULL VELOCITY
	public static float MAX_FORCE_WITH_HELMET = 0;
	public static float MAX_FORCE = 0;
	
	// BREAKING
	public static float BRAKING_FORCE_WITH_HELMET = 0;
	public static float BRAKING_FORCE = 0;
	
	// MASS
	public static float MASS_FATLADY = 0;
	public static float MASS_WITH_HELMET = 0;
	public static float MASS = 0;
	
	// FORCE
	public const float MAX_CAMERA_SPEED = 0.08f;
	public const float CAMERA_FRICTION = 0.8f;
	public const float CAMERA_ATTRACT_SPEED_FACTOR = 0.5f;
	public const float CAMERA_CUTSCENE_SPEED_FACTOR = 0.15f;
	public const float CAMERA_SCORE_ZOOM_IN_SPEED_FACTOR = 0.6f;
	public const float CAMERA_SCORE_ZOOM_OUT_SPEED_FACTOR = 0.2f;
	public const float CAMERA_GAME_SPEED_FACTOR = 1.0f;
	public const float CAMERA_DIFF_MULTIPLIER = 0.02f;
	public const float ORIGINAL_RADIUS = 5.5f;
	public const float ORIGINAL_SCALE = 1.35f;

	
	// NITRO
	public static float NITRO_RESTORE = 0;
	public static float MAX_NITRO = 0;
	
	// ROUND
	public static int ROUND_LENGTH_WITH_DEBUG = 20;
	public static int ROUND_START_NUMBER_WITH_DEBUG = 1;
	/// <summary>
	/// ROUND_START 1 and ROUND_LENGTH 90 are the defaults; the WITH_DEBUG pair above holds the
	/// alternative values 1 and 20, and nothing in this class chooses between the two pairs.
	/// </summary>
	public static int ROUND_START = 1;
	public static int ROUND_LENGTH = 90;
	
	// AUDIENCE
	public static float DEAD_DURATION = 0;
	
	// Phantom Spot Params
	public static float PHANTOM_SPOT_FADE_TIME  = 10f;
	
	public static int AI_ACCURACY = 60;
	public static float TIMESCALE_ADJUSTMENT_2 = 1f;
	
	
	/// <summary>
	/// Compares floats with exact equality: 0.5 returns true, while the default 1 or a value such
	/// as 0.75 returns false.
	/// </summary>
	public static bool is3GSDevice(){
		if(SCREENSIZE_MULTIPLIER == SCREENSIZE_MULTIPLIER_SMALL){
			return true;
		}
		return false;
	}
}
