/*
 * Drives one player character in a battle: it creates and destroys the character's entity and
 * Unity GameObject, keeps its network client state in step with the entity engine, and runs its
 * behaviour through a StateMachine. show must run before anything that touches p_gameObject or the
 * entity; it builds the visuals, picks textures and chant clips, and enters the alive global
 * state, while hide fires beingDestroyedEvent and tears it all down. Each frame update reads the
 * TouchControllerLogic, copies entity position, rotation and velocity into the client state,
 * applies any brightness tween, and ticks the state machine. Collisions with other characters or
 * an Enemy entity add velocity along the contact normal, pick a push animation and may stun both
 * sides, and the recorded collision feeds the audience reaction in fallOffStage. Static switches
 * turn helmets, scarves, masks, pants and helmet coloring on or off for every character at once.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public class CharacterLogic : BasicLogic, IListenerDispatcher, IStatedObject, ICharacter
{
	/// <summary>
	/// Scale handed to createEntityGameObject when show builds the GameObject.
	/// </summary>
	public const float characterGameObjectInitialScale = 0.14f;

	public const float SHADOW_SCALE = 1.75f;

	/// <summary>
	/// Child paths below are looked up with Transform.Find on p_gameObject each time a part is
	/// toggled or recolored, so they must match the prefab hierarchy.
	/// </summary>
	public static string PATH_SPINE = "Spine";

	public static string PATH_WINDUP_KEY = "Spine/Spine1/Spine2/veto/avain";

	public static string PATH_HELMET = "Spine/Spine1/Spine2/Neck/Head/helmet/default";

	public static string PATH_CROWN = "Spine/Spine1/Spine2/Neck/Head/crown/default";

	public static string PATH_SCARF = "Spine/Spine1/Spine2/Neck/Head/penguin_huivi";

	public static string PATH_FACE_MASK = "Spine/Spine1/Spine2/Neck/Head/penguin_nose";

	public static string PATH_PANTS = "Spine/Spine1/sumo_pants";

	public int m_playerId;

	public GameObject p_gameObject;

	private FTweener m_tweener;

	private int m_tween;

	public StateMachine m_stateMachine;

	public CharacterNetworkObject m_networkObject;

	public int m_rotateDirection;

	/// <summary>
	/// While true, handleCollision ignores every collision; set by freeze (also from reset and the
	/// bounce event) and cleared by unfreeze.
	/// </summary>
	public bool m_frozen;

	/// <summary>
	/// Impact strength from 0 to 4, written by the collision handlers and read by the other party's
	/// handler to choose the louder collision sound.
	/// </summary>
	public int m_impactCategory;

	/// <summary>
	/// Player id of the last character that hit this one, or -1 for none; fallOffStage uses it with
	/// m_lastCollisionTime to choose the audience reaction.
	/// </summary>
	public int m_lastCollidedCharacter;

	public float m_lastCollisionTime;

	private int m_shadowSprite;

	/// <summary>
	/// Flipped on every entry into CHARGE, so successive charges alternate their rotate direction.
	/// </summary>
	private int m_lastRotateDirection = 1;

	/// <summary>
	/// Whether this character wears the helmet; with useBullTenor it also selects the heavier
	/// MASS_WITH_HELMET weight in show.
	/// </summary>
	private bool isBullTenor;

	private static bool useBullTenor = true;

	private bool m_hasCrown;

	private ParticleBurst m_glimmer;

	/// <summary>
	/// Set by perform while falling, so the performance can be started later instead of now.
	/// </summary>
	public bool m_performOnSpawn;

	public AnimationType m_performType;

	public ControllerType m_lastControllerType = ControllerType.IDLE;

	private const float minimumSecondsBetweenSignatures = 1f;

	public AudioClip m_sound_chant;

	public AudioClip m_sound_chant_high;

	public AudioClip m_sound_chant_low;

	public AudioClip m_sound_crown_signature;

	public AudioClip m_sound_spot_signature;

	public AudioClip m_sound_ending_signature;

	/// <summary>
	/// Game time of the last switch away from CHARGE on the controller, refreshed in update and
	/// reset.
	/// </summary>
	public float m_idleEntered;

	/// <summary>
	/// Zero until the first show captures the GameObject's local scale; refreshSize scales relative
	/// to it.
	/// </summary>
	private Vector3 origScale = Vector3.zero;

	private static bool useScarves;

	private static bool useHelmetColoring;

	private Color m_color;

	private bool m_visible;

	private int m_score;

	public TouchControllerLogic m_controller;

	private ControllerStates m_lastControllerState;

	private Vector3 bullTenorScale;

	/// <summary>
	/// State instances are compared by reference in getState, so each field must keep the same
	/// object for the character's lifetime.
	/// </summary>
	public IState m_chargeState = new Tenor.ChargeState();

	public IState m_idleState = new Tenor.IdleState();

	public IState m_stunnedState = new Tenor.StunnedState();

	public IState m_performState = new Tenor.PerformState();

	public IState m_fallingState = new Tenor.FallingState();

	public IState m_aliveState = new Tenor.AliveState();

	public IState m_deadState = new Tenor.DeadState();

	public IState m_invulState = new Tenor.InvulState();

	public IState tossedState = new Tenor.TossedState();

	public IState phantomSingState = new Tenor.PhantomSingState();

	/// <summary>
	/// Game time before which playCrownSignature stays silent, giving at least
	/// minimumSecondsBetweenSignatures between signatures.
	/// </summary>
	private float nextMayPlaySignatureTime;

	/// <summary>
	/// Alternates between audience clips 0 and 1 in fallOffStage.
	/// </summary>
	private int m_lastPlayedAudience;

	public bool m_collisionFlag;

	private PowerItemState m_sizeItemState;

	private BullState m_bullState;

	private static bool useMasks;

	private static bool usePants;

	/// <summary>
	/// Assigning the size item state immediately recomputes weight and scale through refreshSize.
	/// </summary>
	public PowerItemState sizeItemState
	{
		get
		{
			return m_sizeItemState;
		}
		set
		{
			m_sizeItemState = value;
			refreshSize();
		}
	}

	/// <summary>
	/// Assigning the bull state recomputes weight and scale through refreshSize, so the entity and
	/// p_gameObject must exist.
	/// </summary>
	public BullState bullState
	{
		get
		{
			return m_bullState;
		}
		set
		{
			m_bullState = value;
			refreshSize();
		}
	}

	public event Action<CharacterLogic> beingDestroyedEvent;

	/// <summary>
	/// Players 0 to 4 get a fixed color used by the controller UI; any other id keeps the default
	/// all-zero Color. The controller is built here with entityId before show assigns a real
	/// entity, and the character registers for UserInput and Entity events.
	/// </summary>
	public CharacterLogic(IScene _scene, FEntityEngine _entityEngine, int _playerId)
		: base(_scene)
	{
		entityEngine = _entityEngine;
		m_playerId = _playerId;
		m_tweener = new FTweener(10);
		m_stateMachine = new StateMachine(this);
		m_networkObject = new CharacterNetworkObject();
		if (m_playerId == 0)
		{
			m_color = new Color(0.75f, 0.1f, 0.1f, 1f);
		}
		else if (m_playerId == 1)
		{
			m_color = new Color(0f, 0.4f, 1f, 1f);
		}
		else if (m_playerId == 2)
		{
			m_color = new Color(1f, 0.5f, 0f, 1f);
		}
		else if (m_playerId == 3)
		{
			m_color = new Color(0f, 0.7f, 0.1f, 1f);
		}
		else if (m_playerId == 4)
		{
			m_color = new Color(0.9f, 0.2f, 0.3f, 1f);
		}
		m_visible = false;
		m_controller = new TouchControllerLogic(_scene, this, BattleScene.m_uiEE, entityId, BattleScene.p_uiSE, BattleScene.m_fontEngine_Score, m_color, m_playerId);
		EventManager.addEventListener(this, TLEventType.UserInput);
		EventManager.addEventListener(this, TLEventType.Entity);
	}

	public void reset()
	{
		m_networkObject.clientState.velocity = Vector3.zero;
		m_lastControllerState = m_controller.getState();
		m_lastCollisionTime = 0f;
		m_lastCollidedCharacter = -1;
		lastImpactDirection = ImpactFromDirection.None;
		// Integer Random.Range excludes the upper bound, so it yields -1 or 0, mapped to -1 or 1
		// with even odds.
		m_rotateDirection = ((Random.Range(-1, 1) >= 0) ? 1 : (-1));
		m_lastRotateDirection = m_rotateDirection;
		isBullTenor = false;
		m_networkObject.clientState.setHelmet(false);
		m_hasCrown = false;
		m_performOnSpawn = false;
		m_performType = AnimationType.STANDING;
		// Lets the AI think again straight away rather than waiting out an earlier schedule.
		m_controller.m_aiLogic.m_nextThink = BattleScene.m_gameTime;
		m_idleEntered = BattleScene.m_gameTime;
		// Ends frozen, so collisions are ignored until unfreeze is called.
		freeze();
	}

	/// <summary>
	/// Casts the player id to PlayerColor and loads the matching diffuse texture; any id outside
	/// the four listed colors returns null.
	/// </summary>
	private Texture2D getDefaultPlayerTexture()
	{
		PlayerColor playerColor = (PlayerColor)m_playerId;
		Texture2D result = null;
		switch (playerColor)
		{
		case PlayerColor.Red:
			result = (Texture2D)Resources.Load("Objects/BashCharacter/Textures/tenor_diffuse_red");
			break;
		case PlayerColor.Blue:
			result = (Texture2D)Resources.Load("Objects/BashCharacter/Textures/tenor_diffuse_blue");
			break;
		case PlayerColor.Orange:
			result = (Texture2D)Resources.Load("Objects/BashCharacter/Textures/tenor_diffuse_orange");
			break;
		case PlayerColor.Green:
			result = (Texture2D)Resources.Load("Objects/BashCharacter/Textures/tenor_diffuse_green");
			break;
		}
		return result;
	}

	/// <summary>
	/// The static switches only set flags; show reads them when it builds a character, so changing
	/// one does not update characters already shown.
	/// </summary>
	public static void enableScarfVisuals()
	{
		useScarves = true;
	}

	public static void disableScarfVisuals()
	{
		useScarves = false;
	}

	public static void enableHelmetColoring()
	{
		useHelmetColoring = true;
	}

	public static void disableHelmetColoring()
	{
		useHelmetColoring = false;
	}

	public static void enableBullTenors()
	{
		useBullTenor = true;
	}

	public static void disableBullTenors()
	{
		useBullTenor = false;
	}

	/// <summary>
	/// Both per-instance bull methods have empty bodies; setHelmet is what changes the helmet
	/// state.
	/// </summary>
	public void enableBullTenor()
	{
	}

	public void disableBullTenor()
	{
	}

	public void setHelmetVisual(bool _showHelmet)
	{
		if (_showHelmet)
		{
			enableHelmetVisual();
		}
		else
		{
			disableHelmetVisual();
		}
	}

	public void enableHelmetVisual()
	{
		// The helmet renderer is always enabled here; the player texture is applied only when
		// helmet coloring is switched on.
		p_gameObject.transform.Find(PATH_HELMET).renderer.enabled = true;
		if (useHelmetColoring)
		{
			Texture2D defaultPlayerTexture = getDefaultPlayerTexture();
			p_gameObject.transform.Find(PATH_HELMET).renderer.material.mainTexture = defaultPlayerTexture;
		}
	}

	public void disableHelmetVisual()
	{
		p_gameObject.transform.Find(PATH_HELMET).renderer.enabled = false;
	}

	public void enableScarf()
	{
		Texture2D defaultPlayerTexture = getDefaultPlayerTexture();
		p_gameObject.transform.Find(PATH_SCARF).renderer.enabled = true;
		p_gameObject.transform.Find(PATH_SCARF).renderer.material.mainTexture = defaultPlayerTexture;
	}

	public void disableScarf()
	{
		p_gameObject.transform.Find(PATH_SCARF).renderer.enabled = false;
	}

	public static void enableMaskVisuals()
	{
		useMasks = true;
	}

	public static void disableMaskVisuals()
	{
		useMasks = false;
	}

	public void enableFaceMask()
	{
		p_gameObject.transform.Find(PATH_FACE_MASK).renderer.enabled = true;
	}

	public void disableFaceMask()
	{
		p_gameObject.transform.Find(PATH_FACE_MASK).renderer.enabled = false;
	}

	public static void enablePantsVisual()
	{
		usePants = true;
	}

	public static void disablePantsVisual()
	{
		usePants = false;
	}

	public void enablePants()
	{
		Texture2D defaultPlayerTexture = getDefaultPlayerTexture();
		p_gameObject.transform.Find(PATH_PANTS).renderer.enabled = true;
		p_gameObject.transform.Find(PATH_PANTS).renderer.material.mainTexture = defaultPlayerTexture;
	}

	public void disablePants()
	{
		p_gameObject.transform.Find(PATH_PANTS).renderer.enabled = false;
	}

	/// <summary>
	/// Starts a 0.5 second in_out_quad tween from the current red channel of the entity's color and
	/// t; update applies its value as a grey tint.
	/// </summary>
	public void fade(float t)
	{
		m_tween = m_tweener.addTween(TweenStyle.in_out_quad, entityEngine.m_entities[entityId].visualData.color.r, t, 0.5f);
	}

	public void hide()
	{
		// Only a shown character is torn down, so a second call does nothing until show runs
		// again.
		if (m_visible)
		{
			if (this.beingDestroyedEvent != null)
			{
				this.beingDestroyedEvent(this);
			}
			// Silences the three chant channels indexed by this player's id.
			AudioManager.setVolume(AudioManager.chantChannels[m_playerId], 0f);
			AudioManager.setVolume(AudioManager.chantChannelsHigh[m_playerId], 0f);
			AudioManager.setVolume(AudioManager.chantChannelsLow[m_playerId], 0f);
			m_visible = false;
			// Clearing both states stops the state machine from driving a character whose entity
			// is about to be removed.
			m_stateMachine.changeGlobalState(null);
			m_stateMachine.changeState(null);
			if (!BattleParams.LOW_END)
			{
				if (m_glimmer != null)
				{
					entityEngine.removeEntity(m_glimmer.entityId);
				}
				m_glimmer = null;
			}
			// The entity may already have been removed elsewhere, so tweens and entity are removed
			// only if it is still alive.
			if (entityEngine.m_entities[m_entityId].alive)
			{
				entityEngine.removeEntityTweens(m_entityId);
				entityEngine.removeEntity(m_entityId);
			}
		}
	}

	/// <summary>
	/// Humans get their color texture for ids 0 to 3; other players get a robot texture, steel on
	/// HARD difficulty and brass otherwise. The wind-up key is shown only for a character where
	/// isHuman() is false and the difficulty is not HARD, and skipped entirely on low-end devices.
	/// </summary>
	public void setTexture(bool _isHuman)
	{
		bool isHard = BattleScene.m_difficulty == Difficulty.HARD;
		if (_isHuman)
		{
			if (m_playerId == 0)
			{
				p_gameObject.transform.Find(PATH_SPINE).renderer.material.mainTexture = BattleScene.m_red;
			}
			else if (m_playerId == 1)
			{
				p_gameObject.transform.Find(PATH_SPINE).renderer.material.mainTexture = BattleScene.m_blue;
			}
			else if (m_playerId == 2)
			{
				p_gameObject.transform.Find(PATH_SPINE).renderer.material.mainTexture = BattleScene.m_orange;
			}
			else if (m_playerId == 3)
			{
				p_gameObject.transform.Find(PATH_SPINE).renderer.material.mainTexture = BattleScene.m_green;
			}
		}
		else if (m_playerId == 0)
		{
			p_gameObject.transform.Find(PATH_SPINE).renderer.material.mainTexture = (isHard ? BattleScene.m_red_robot_steel : BattleScene.m_red_robot_brass);
		}
		else if (m_playerId == 1)
		{
			p_gameObject.transform.Find(PATH_SPINE).renderer.material.mainTexture = (isHard ? BattleScene.m_blue_robot_steel : BattleScene.m_blue_robot_brass);
		}
		else if (m_playerId == 2)
		{
			p_gameObject.transform.Find(PATH_SPINE).renderer.material.mainTexture = (isHard ? BattleScene.m_orange_robot_steel : BattleScene.m_orange_robot_brass);
		}
		else if (m_playerId == 3)
		{
			p_gameObject.transform.Find(PATH_SPINE).renderer.material.mainTexture = (isHard ? BattleScene.m_green_robot_steel : BattleScene.m_green_robot_brass);
		}
		if (!BattleParams.LOW_END)
		{
			p_gameObject.transform.Find(PATH_WINDUP_KEY).renderer.enabled = (!isHuman() && !isHard);
		}
	}

	/// <summary>
	/// Picks this player's chant and signature clips by indexing BattleScene arrays with
	/// m_playerId, so each array needs an entry for that id. FatLady mode uses the music3 chants,
	/// other modes the music1 chants; non-humans get the robot brass variants.
	/// </summary>
	public void setChant(bool human)
	{
		AudioClip[] sound_crown_signature = BattleScene.m_sound_crown_signature;
		AudioClip[] sound_spot_signature = BattleScene.m_sound_spot_signature;
		AudioClip[] sound_ending_signature = BattleScene.m_sound_ending_signature;
		AudioClip[] sound_crown_signature_robot_brass = BattleScene.m_sound_crown_signature_robot_brass;
		AudioClip[] sound_spot_signature_robot_brass = BattleScene.m_sound_spot_signature_robot_brass;
		AudioClip[] sound_ending_signature_robot_brass = BattleScene.m_sound_ending_signature_robot_brass;
		AudioClip[] sound_chants;
		AudioClip[] sound_chants_robot;
		switch (BattleScene.m_currentMode)
		{
		case Modes.FatLady:
			sound_chants = BattleScene.m_sound_music3_chants;
			sound_chants_robot = BattleScene.m_sound_music3_chants_robot_brass;
			break;
		// Only Powerups mode sets the high and low chant clips; other modes leave whatever values
		// they had.
		case Modes.Powerups:
			{
				sound_chants = BattleScene.m_sound_music1_chants;
				AudioClip[] sound_chants_high = BattleScene.m_sound_music1_chants_high;
				AudioClip[] sound_chants_low = BattleScene.m_sound_music1_chants_low;
				sound_chants_robot = BattleScene.m_sound_music1_chants_robot_brass;
				AudioClip[] sound_chants_robot_high = BattleScene.m_sound_music1_chants_robot_brass_high;
				AudioClip[] sound_chants_robot_low = BattleScene.m_sound_music1_chants_robot_brass_low;
				if (human)
				{
					m_sound_chant_high = sound_chants_high[m_playerId];
					m_sound_chant_low = sound_chants_low[m_playerId];
				}
				else
				{
					m_sound_chant_high = sound_chants_robot_high[m_playerId];
					m_sound_chant_low = sound_chants_robot_low[m_playerId];
				}
				break;
			}
		default:
			sound_chants = BattleScene.m_sound_music1_chants;
			sound_chants_robot = BattleScene.m_sound_music1_chants_robot_brass;
			break;
		}
		if (human)
		{
			m_sound_chant = sound_chants[m_playerId];
			m_sound_crown_signature = sound_crown_signature[m_playerId];
			m_sound_spot_signature = sound_spot_signature[m_playerId];
			m_sound_ending_signature = sound_ending_signature[m_playerId];
		}
		else
		{
			m_sound_chant = sound_chants_robot[m_playerId];
			m_sound_crown_signature = sound_crown_signature_robot_brass[m_playerId];
			m_sound_spot_signature = sound_spot_signature_robot_brass[m_playerId];
			m_sound_ending_signature = sound_ending_signature_robot_brass[m_playerId];
		}
	}

	public AudioClip getChant()
	{
		return m_sound_chant;
	}

	public AudioClip getHighChant()
	{
		return m_sound_chant_high;
	}

	public AudioClip getLowChant()
	{
		return m_sound_chant_low;
	}

	public AudioClip getCrownSignature()
	{
		return m_sound_crown_signature;
	}

	public AudioClip getEndingSignature()
	{
		return m_sound_ending_signature;
	}

	/// <summary>
	/// Loops everything by default; Idle1 to Idle4 play once at quarter speed, Standing at 0.75,
	/// Aria and Singing2 at normal speed, and any other clip at 1.5.
	/// </summary>
	private void setupAnimations()
	{
		p_gameObject.animation.wrapMode = WrapMode.Loop;
		foreach (AnimationState item in p_gameObject.animation)
		{
			switch (item.name)
			{
			case "Standing":
				item.speed = 0.75f;
				break;
			case "Aria":
			case "Singing2":
				item.speed = 1f;
				break;
			case "Idle0":
				item.speed = 0.25f;
				break;
			case "Idle1":
			case "Idle2":
			case "Idle3":
			case "Idle4":
				item.speed = 0.25f;
				item.wrapMode = WrapMode.Once;
				break;
			default:
				item.speed = 1.5f;
				break;
			}
		}
	}

	/// <summary>
	/// The first call while hidden creates the entity, GameObject, collision sphere, shadow sprite
	/// and Unity components; a call while already shown only clears velocity, resets weight and
	/// moves the entity. Either way rotation and position are written to the client state and the
	/// alive global state is entered.
	/// </summary>
	public void show(Vector3 position, float rotation)
	{
		if (!m_visible)
		{
			m_entityId = entityEngine.addEntity(EntityType.PlayerCharacter, position, hasSimplePhysics: true);
			entityEngine.m_entities[entityId].simplePhysicsData.velocity = Vector3.zero;
			entityEngine.m_entities[entityId].simplePhysicsData.weight = ((isBullTenor && useBullTenor) ? BattleParams.MASS_WITH_HELMET : BattleParams.MASS);
			p_gameObject = entityEngine.createEntityGameObject(m_entityId, BattleScene.m_playerCharacterPrefab, characterGameObjectInitialScale);
			entityEngine.initEntityLogic(m_entityId, this);
			entityEngine.addEntityCollisionSphere(m_entityId, Vector3.zero, 0.7f);
			entityEngine.setEntityCollisionResponse(m_entityId, CollisionResponse.full);
			// The spine starts black and enlight(1f) below brings spine, helmet, crown and key to
			// full white.
			entityEngine.setGameObjectColor(m_entityId, p_gameObject.transform.Find(PATH_SPINE).gameObject, Color.black);
			// The shadow sprite sits slightly above and in front of the entity origin and is
			// rotated 90 degrees on X to lie flat.
			m_shadowSprite = entityEngine.createEntitySprite(m_entityId, BattleScene.p_gameSE, new Vector3(0f, 0.2f, 0.2f), Frames.getFrame(Frames.CharacterShadow));
			BattleScene.p_gameSE.setSpriteRotation(m_shadowSprite, new Vector3(90f, 0f, 0f));
			BattleScene.p_gameSE.setSpriteScale(m_shadowSprite, 1.75f);
			// A character whose controller type is NONE is dressed and voiced like a human.
			setTexture(isHuman() || m_controller.m_activeControllerType == ControllerType.NONE);
			setChant(isHuman() || m_controller.m_activeControllerType == ControllerType.NONE);
			setHelmetVisual(isBullTenor);
			p_gameObject.transform.Find(PATH_CROWN).renderer.enabled = m_hasCrown;
			if (usePants)
			{
				enablePants();
			}
			else
			{
				disablePants();
			}
			if (useScarves)
			{
				enableScarf();
			}
			else
			{
				disableScarf();
			}
			toggleMaskByHelmet(isBullTenor);
			setupAnimations();
			enlight(1f);
			m_visible = true;
			p_gameObject.name = "Player " + m_playerId;
			// A kinematic, gravity-free rigidbody with a trigger capsule lets Unity trigger events
			// reach this object without Unity physics moving it; the component's reference leads
			// from the GameObject back to this logic.
			Rigidbody rigidbody = p_gameObject.AddComponent<Rigidbody>();
			rigidbody.isKinematic = true;
			rigidbody.useGravity = false;
			rigidbody.mass = 1f;
			CapsuleCollider capsuleCollider = p_gameObject.AddComponent<CapsuleCollider>();
			capsuleCollider.isTrigger = true;
			capsuleCollider.center = new Vector3(0f, 7f, 0f);
			capsuleCollider.radius = 5f;
			capsuleCollider.height = 22f;
			CharacterLogicComponent characterLogicComponent = p_gameObject.AddComponent<CharacterLogicComponent>();
			characterLogicComponent.reference = this;
		}
		else
		{
			entityEngine.m_entities[entityId].simplePhysicsData.velocity = Vector3.zero;
			entityEngine.m_entities[entityId].simplePhysicsData.weight = ((isBullTenor && useBullTenor) ? BattleParams.MASS_WITH_HELMET : BattleParams.MASS);
			entityEngine.setEntityPosition(m_entityId, position);
		}
		m_networkObject.clientState.rotation = new Vector3(0f, rotation, 0f);
		entityEngine.setEntityRotation(m_entityId, m_networkObject.clientState.rotation);
		m_networkObject.clientState.position = entityEngine.m_entities[m_entityId].position;
		// Any earlier glimmer is removed before a new one is created at the spawn position, so
		// only one follows the head.
		if (!BattleParams.LOW_END && m_hasCrown)
		{
			if (m_glimmer != null)
			{
				entityEngine.removeEntity(m_glimmer.entityId);
			}
			m_glimmer = new ParticleBurst(entityEngine, BattleScene.m_glimmerEffectPrefab, m_networkObject.clientState.position, -1f);
		}
		m_stateMachine.changeGlobalState(m_aliveState);
		// Picks CHARGE or IDLE from the controller's current state.
		setCharacterStateByController();
		// Captured only once, so later shows keep the first scale and the 1.25x bull scale derived
		// from it.
		if (origScale == Vector3.zero)
		{
			origScale = entityEngine.m_entities[entityId].visualData.gameObject.transform.localScale;
			bullTenorScale = origScale * 1.25f;
		}
	}

	/// <summary>
	/// Spawns a puff 0.4 above the crown's position whether or not the crown is visible.
	/// </summary>
	public void sizeChangeEffect()
	{
		if (p_gameObject != null)
		{
			new ParticleBurst(entityEngine, BattleScene.m_puffEffectPrefab, p_gameObject.transform.Find(PATH_CROWN).transform.position + Vector3.up * 0.4f, 0.5f);
		}
	}

	/// <summary>
	/// A mirrored tween from 1 to 0.25 over one second dims and brightens again, and the controller
	/// UI flashes too.
	/// </summary>
	public void dimmflash()
	{
		m_tween = m_tweener.addTween(TweenStyle.in_out_quad, 1f, 0.25f, 1f);
		m_tweener.setTweenMirror(m_tween);
		m_controller.flash();
	}

	public void dimm()
	{
		m_tween = m_tweener.addTween(TweenStyle.in_out_quad, 1f, 0.5f, 1f);
	}

	/// <summary>
	/// Removes the current tween first so update does not overwrite the brightness set here with a
	/// tween value.
	/// </summary>
	public void enlight(float l)
	{
		m_tweener.removeTween(m_tween);
		entityEngine.setGameObjectColor(m_entityId, p_gameObject.transform.Find(PATH_SPINE).gameObject, new Color(l, l, l));
		entityEngine.setGameObjectColor(m_entityId, p_gameObject.transform.Find(PATH_HELMET).gameObject, new Color(l, l, l));
		entityEngine.setGameObjectColor(m_entityId, p_gameObject.transform.Find(PATH_CROWN).gameObject, new Color(l, l, l));
		if (!BattleParams.LOW_END)
		{
			entityEngine.setGameObjectColor(m_entityId, p_gameObject.transform.Find(PATH_WINDUP_KEY).gameObject, new Color(l, l, l));
		}
	}

	/// <summary>
	/// Reports the spine renderer's state, which visible toggles, not whether show has run; use
	/// isShown for that.
	/// </summary>
	public bool isVisible()
	{
		if (p_gameObject == null)
		{
			return false;
		}
		return p_gameObject.transform.Find(PATH_SPINE).renderer.enabled;
	}

	/// <summary>
	/// Shows or hides the rendered parts without touching the entity, so collisions and physics
	/// continue; helmet parts change only for bull characters, and Idle1 is crossfaded in either
	/// way.
	/// </summary>
	public void visible(bool _visible)
	{
		if (!(p_gameObject == null))
		{
			p_gameObject.transform.Find(PATH_SPINE).renderer.enabled = _visible;
			if (m_hasCrown)
			{
				p_gameObject.transform.Find(PATH_CROWN).renderer.enabled = _visible;
			}
			if (isBullTenor && useBullTenor)
			{
				setHelmetVisual(_visible);
				toggleMaskByHelmet(_visible);
			}
			shadowVisible(_visible);
			p_gameObject.animation.CrossFade("Idle1", 0.25f);
		}
	}

	public void shadowVisible(bool _visible)
	{
		BattleScene.p_gameSE.setSpriteVisibility(m_shadowSprite, _visible);
	}

	/// <summary>
	/// A falling character only records m_performOnSpawn; otherwise rotation is reset, the
	/// invulnerable global state and perform state are entered, and the matching animation starts.
	/// </summary>
	public void perform(AnimationType type)
	{
		if (m_stateMachine.getCurrentState() == m_fallingState)
		{
			m_performOnSpawn = true;
		}
		else
		{
			m_networkObject.clientState.rotation = Vector3.zero;
			m_stateMachine.changeGlobalState(m_invulState);
			m_stateMachine.changeState(m_performState);
			if (type == AnimationType.AIMING)
			{
				p_gameObject.animation.CrossFade("Aiming", 0.5f);
			}
			else if (type == AnimationType.STANDING)
			{
				p_gameObject.animation.CrossFade("Idle0", 0.25f);
			}
			else if (type == AnimationType.ARIA)
			{
				// Aria sets the whole animation component to play once, replacing the loop mode
				// set in setupAnimations.
				p_gameObject.animation.wrapMode = WrapMode.Once;
				p_gameObject.animation.CrossFade("Aria", 0.25f);
			}
			m_performType = type;
		}
	}

	public void sing()
	{
		p_gameObject.animation.CrossFade("Singing2", 0.25f);
	}

	/// <summary>
	/// Only a switch to CHARGE changes the animation; other states leave the singing animation
	/// playing.
	/// </summary>
	public void stopSing(CharacterStates _newAnimationState)
	{
		if (_newAnimationState == CharacterStates.CHARGE)
		{
			p_gameObject.animation.CrossFade("Aiming", 0.25f);
		}
	}

	/// <summary>
	/// The alive global state is re-entered only for a shown character, since a hidden one has no
	/// entity for its states to drive.
	/// </summary>
	public void unfreeze()
	{
		m_frozen = false;
		if (isShown())
		{
			m_stateMachine.changeGlobalState(m_aliveState);
			setCharacterStateByController();
		}
	}

	public void setCharacterStateByController()
	{
		m_stateMachine.changeState((m_controller.getState() == ControllerStates.CHARGE) ? m_chargeState : m_idleState);
	}

	/// <summary>
	/// Also makes nitro available again in the client state.
	/// </summary>
	public void freeze()
	{
		m_frozen = true;
		m_networkObject.clientState.nitroAvailable = true;
	}

	public void stopAnimation()
	{
		if (m_visible)
		{
			p_gameObject.animation.Stop();
		}
	}

	/// <summary>
	/// Example: a signature at game time 10 blocks further ones until time 11; calls before that
	/// are dropped, not queued.
	/// </summary>
	public void playCrownSignature()
	{
		if (BattleScene.m_gameTime >= nextMayPlaySignatureTime)
		{
			AudioManager.playEffect(m_sound_crown_signature, 1f);
			nextMayPlaySignatureTime = BattleScene.m_gameTime + minimumSecondsBetweenSignatures;
		}
	}

	public void createSmokePuff()
	{
		if (!(p_gameObject == null))
		{
			new ParticleBurst(entityEngine, BattleScene.m_smallPuffEffectPrefab, p_gameObject.transform.Find(PATH_CROWN).transform.position + Vector3.up * 0.4f, 0.5f);
		}
	}

	/// <summary>
	/// Acts only on a change: gaining a crown shows it, restores its color, puffs smoke, adds a
	/// glimmer and may play the signature; losing it hides it, puffs smoke and removes the glimmer.
	/// Visual work happens only while shown, but the controller always learns the final crown
	/// state.
	/// </summary>
	public void setCrown(bool _visible, bool _playSound)
	{
		if (_visible && !m_hasCrown)
		{
			m_hasCrown = true;
			if (m_visible)
			{
				p_gameObject.transform.Find(PATH_CROWN).renderer.enabled = _visible;
				entityEngine.setGameObjectColor(m_entityId, p_gameObject.transform.Find(PATH_CROWN).gameObject, new Color(1f, 1f, 1f));
				createSmokePuff();
				if (!BattleParams.LOW_END)
				{
					m_glimmer = new ParticleBurst(entityEngine, BattleScene.m_glimmerEffectPrefab, m_networkObject.clientState.position, -1f);
				}
				// No crown signature plays in phantom mode.
				if (_playSound && !BattleScene.isPhantomMode())
				{
					playCrownSignature();
				}
			}
		}
		else if (!_visible && m_hasCrown)
		{
			m_hasCrown = false;
			if (m_visible)
			{
				p_gameObject.transform.Find(PATH_CROWN).renderer.enabled = _visible;
				createSmokePuff();
			}
			// The glimmer is removed even when the character is hidden, since it is its own
			// entity.
			if (!BattleParams.LOW_END)
			{
				if (m_glimmer != null)
				{
					entityEngine.removeEntity(m_glimmer.entityId);
				}
				m_glimmer = null;
			}
		}
		m_controller.setCrown(m_hasCrown);
	}

	public bool getCrown()
	{
		return m_hasCrown;
	}

	public bool getHelmet()
	{
		return isBullTenor;
	}

	/// <summary>
	/// Masks are only touched when useMasks is on; the helmet and the face mask are shown
	/// alternately.
	/// </summary>
	private void toggleMaskByHelmet(bool _isHelmetOn)
	{
		if (useMasks)
		{
			if (_isHelmetOn)
			{
				disableFaceMask();
			}
			else
			{
				enableFaceMask();
			}
		}
	}

	/// <summary>
	/// Returns early if the helmet state is unchanged. The client state and controller always
	/// follow the new value, but visuals and bullState, and so size and weight, change only while
	/// shown and with useBullTenor on.
	/// </summary>
	public void setHelmet(bool _isBullTenor)
	{
		if (isBullTenor == _isBullTenor)
		{
			return;
		}
		isBullTenor = _isBullTenor;
		m_networkObject.clientState.setHelmet(_isBullTenor);
		if (m_visible && useBullTenor)
		{
			setHelmetVisual(_isBullTenor);
			toggleMaskByHelmet(_isBullTenor);
			if (_isBullTenor)
			{
				entityEngine.setGameObjectColor(m_entityId, p_gameObject.transform.Find(PATH_HELMET).gameObject, new Color(1f, 1f, 1f));
				bullState = BullState.Enabled;
			}
			else
			{
				bullState = BullState.Disabled;
			}
		}
		m_controller.setHelmet(_isBullTenor);
	}

	/// <summary>
	/// Sums the two enum values as integers; refreshSize switches on the same sum.
	/// </summary>
	public int getSizeState()
	{
		return (int)m_bullState + (int)m_sizeItemState;
	}

	/// <summary>
	/// The summed tier picks weight, physical scale and GameObject scale; 2 is heaviest at 1.75x
	/// origScale, 1 uses the bull scale, -1 is half size at weight 333. Sum 0 is split: Enabled
	/// bull with a Negative size item is half size with helmet mass, any other zero sum is normal
	/// size. Sums outside -1 to 2 change nothing. Requires show to have run, because entity,
	/// p_gameObject and origScale come from it.
	/// </summary>
	public void refreshSize()
	{
		int sizeTier = (int)m_bullState + (int)m_sizeItemState;
		switch (sizeTier)
		{
		case 2:
			entityEngine.m_entities[entityId].simplePhysicsData.weight = 6000f;
			entityEngine.setEntityPhysicalScale(entityId, 2f);
			p_gameObject.transform.localScale = origScale * 1.75f;
			break;
		case 1:
			entityEngine.m_entities[entityId].simplePhysicsData.weight = BattleParams.MASS_WITH_HELMET;
			entityEngine.setEntityPhysicalScale(entityId, 1.5f);
			p_gameObject.transform.localScale = bullTenorScale;
			break;
		case 0:
			if (m_bullState == BullState.Enabled && m_sizeItemState == PowerItemState.Negative)
			{
				entityEngine.m_entities[entityId].simplePhysicsData.weight = BattleParams.MASS_WITH_HELMET;
				entityEngine.setEntityPhysicalScale(entityId, 0.5f);
				p_gameObject.transform.localScale = origScale * 0.5f;
			}
			else
			{
				entityEngine.m_entities[entityId].simplePhysicsData.weight = BattleParams.MASS;
				entityEngine.setEntityPhysicalScale(entityId, 1f);
				p_gameObject.transform.localScale = origScale;
			}
			break;
		case -1:
			entityEngine.m_entities[entityId].simplePhysicsData.weight = 333f;
			entityEngine.setEntityPhysicalScale(entityId, 0.5f);
			p_gameObject.transform.localScale = origScale * 0.5f;
			break;
		}
	}

	/// <summary>
	/// Plays an audience reaction only when twist slot 1 is active, then always enters the dead
	/// global state and falling state.
	/// </summary>
	public void fallOffStage()
	{
		if (BattleScene.m_activeTwists[1])
		{
			// A random clip 2 or 3 plays unless the fall closely follows a stunning hit. Example:
			// hit by player 2 at time 10 and still stunned, falling at 12 fails this test and
			// alternates clips 0 and 1; falling at 13.5 passes because more than 3 seconds have
			// gone by. Any fall within 1 second of the last collision always takes the alternating
			// branch.
			if ((m_lastCollidedCharacter == -1 || BattleScene.m_gameTime > m_lastCollisionTime + 3f || m_stateMachine.getCurrentState() != m_stunnedState) && BattleScene.m_gameTime > m_lastCollisionTime + 1f)
			{
				AudioManager.playEffect(BattleScene.m_sound_m_audiences[Random.Range(2, 4)] as AudioClip, 1f);
			}
			else if (BattleScene.m_highlightedPlayer == m_playerId)
			{
				AudioManager.playEffect(BattleScene.m_sound_m_audiences[m_lastPlayedAudience] as AudioClip, 1f);
				m_lastPlayedAudience = ((m_lastPlayedAudience == 0) ? 1 : 0);
			}
			else
			{
				AudioManager.playEffect(BattleScene.m_sound_m_audiences[m_lastPlayedAudience] as AudioClip, 0.5f);
				m_lastPlayedAudience = ((m_lastPlayedAudience == 0) ? 1 : 0);
			}
			// Roughly one fall in thirty after a hit of category 3 or more from a helmeted
			// character plays the scream and reports an achievement.
			if (m_lastCollidedCharacter > -1 && getImpactCategory() >= 3 && Random.Range(0, 30) == 0 && BattleScene.m_players[m_lastCollidedCharacter].getHelmet())
			{
				AudioManager.playEffect(BattleScene.m_sound_wilhelmScream, 0.35f);
				EventManager.dispatchEvent(TLEventType.Achievement, "WilhelmScreamed");
			}
		}
		m_stateMachine.changeGlobalState(m_deadState);
		m_stateMachine.changeState(m_fallingState);
	}

	/// <summary>
	/// Skips the audience logic of fallOffStage, hides the model and leaves a puff at the last
	/// known position.
	/// </summary>
	public void dieInstantly()
	{
		AudioManager.playEffect(BattleScene.m_sound_wilhelmScream, 0.35f);
		m_stateMachine.changeGlobalState(m_deadState);
		m_stateMachine.changeState(m_fallingState);
		visible(false);
		new ParticleBurst(BattleScene.m_gameEE, BattleScene.m_puffEffectPrefab, m_networkObject.clientState.position, 0.9f);
	}

	/// <summary>
	/// In phantom mode a character that is not highlighted this frame is pushed into CHARGE while
	/// pressed, and a highlighted one is pushed back to IDLE while pressed; a highlighted one that
	/// is not pressed sings if idle or charging.
	/// </summary>
	private void phantomModeUpdate()
	{
		if (!BattleScene.m_highlightedArray[m_playerId])
		{
			if (m_controller.m_pressed)
			{
				m_controller.setState(ControllerStates.CHARGE);
			}
			stopSing(getState());
		}
		else if (m_controller.m_pressed)
		{
			m_controller.setState(ControllerStates.IDLE);
		}
		else if (getState() == CharacterStates.IDLE || getState() == CharacterStates.CHARGE)
		{
			p_gameObject.animation.CrossFade("Singing2", 0.25f);
		}
	}

	/// <summary>
	/// Moves the glimmer to the head bone; update calls this whenever a crown is held, which relies
	/// on a glimmer existing whenever m_hasCrown is true and the device is not low-end.
	/// </summary>
	private void updateCharacterGlimmer(bool _isAllowedToGlimmer)
	{
		if (_isAllowedToGlimmer && !BattleParams.LOW_END)
		{
			entityEngine.setEntityPosition(m_glimmer.entityId, p_gameObject.transform.Find("Spine/Spine1/Spine2/Neck/Head").transform.position);
		}
	}

	public override void update()
	{
		// Compares against the previous frame's controller state so the changes below happen once
		// per transition.
		ControllerStates state = m_controller.getState();
		if (state != m_lastControllerState)
		{
			if (state == ControllerStates.CHARGE)
			{
				// Example: with m_lastRotateDirection at 1, the next charge rotates at -1 and the
				// one after at 1 again.
				m_lastRotateDirection *= -1;
				m_rotateDirection = m_lastRotateDirection;
			}
			else
			{
				m_networkObject.clientState.nitroAvailable = true;
				m_idleEntered = BattleScene.m_gameTime;
			}
			m_lastControllerState = state;
		}
		m_networkObject.clientState.timeStamp = BattleScene.m_gameTime;
		// The bounds check keeps the client state at its last values when the entity array is
		// missing or shorter than entityId.
		if (entityEngine.m_entities != null && entityEngine.m_entities.Length - 1 >= entityId)
		{
			m_networkObject.clientState.position = entityEngine.m_entities[entityId].position;
			m_networkObject.clientState.rotation = entityEngine.m_entities[entityId].rotation;
			m_networkObject.clientState.velocity = entityEngine.m_entities[entityId].simplePhysicsData.velocity;
		}
		m_tweener.update();
		// While any tween lives, its current x value becomes the grey level of spine, helmet,
		// crown and, except on low-end devices, the wind-up key.
		if (m_tweener.m_tweensAlive > 0)
		{
			float r = m_tweener.getTweenValue(m_tween).x;
			entityEngine.setGameObjectColor(m_entityId, p_gameObject.transform.Find(PATH_SPINE).gameObject, new Color(r, r, r));
			entityEngine.setGameObjectColor(m_entityId, p_gameObject.transform.Find(PATH_HELMET).gameObject, new Color(r, r, r));
			entityEngine.setGameObjectColor(m_entityId, p_gameObject.transform.Find(PATH_CROWN).gameObject, new Color(r, r, r));
			if (!BattleParams.LOW_END)
			{
				entityEngine.setGameObjectColor(m_entityId, p_gameObject.transform.Find(PATH_WINDUP_KEY).gameObject, new Color(r, r, r));
			}
		}
		m_stateMachine.update();
		updateCharacterGlimmer(m_hasCrown);
		if (BattleScene.isPhantomMode())
		{
			phantomModeUpdate();
		}
		// The highlight flag is cleared after phantomModeUpdate has read it, so whatever sets it
		// must do so again before every frame that should see it.
		if (BattleScene.m_highlightedArray != null && BattleScene.m_highlightedArray.Length - 1 >= m_playerId)
		{
			BattleScene.m_highlightedArray[m_playerId] = false;
		}
	}

	public GameObject getGameObject()
	{
		return p_gameObject;
	}

	/// <summary>
	/// Handles the bounce event: shockwave, signature, camera zoom and cheer, then the phantom
	/// singing state, a 1.4 second tween dropping the character from 1.3 above its position back
	/// down, and a freeze. The main spotlight moves halfway toward the character and its highlight
	/// is reset.
	/// </summary>
	private void handleBounceCharacterEvent()
	{
		Shockwave.tenorShockwave(m_playerId);
		playCrownSignature();
		BattleScene.m_cameraLogic.startBlastZoomIn();
		if (BattleScene.m_activeTwists[1])
		{
			BattleScene.playAudienceCheer();
		}
		m_stateMachine.changeState(phantomSingState);
		entityEngine.addEntityTween(entityId, TweenProperty.position, TweenStyle.out_quad, entityEngine.m_entities[entityId].position + Vector3.up * 1.3f, entityEngine.m_entities[entityId].position, 1.4f, 0f);
		freeze();
		BattleScene.m_mainSpotlight.setPosition(Vector3.Lerp(BattleScene.m_mainSpotlight.getPosition(), getPosition(), 0.5f));
		BattleScene.m_mainSpotlight.resetHighlighted();
	}

	/// <summary>
	/// Every character receives every event, so each one acts only on events whose integer payload
	/// equals its own player id.
	/// </summary>
	public void handleEvent(int _eventIndex)
	{
		CEvent cEvent = EventManager.m_events[_eventIndex];
		if (cEvent.m_int != m_playerId)
		{
			return;
		}
		switch (cEvent.m_message)
		{
		case "reset controller":
			m_controller.reset();
			break;
		case "bounce character":
			handleBounceCharacterEvent();
			break;
		case "reset TossedState":
			resetTossedState();
			break;
		}
	}

	/// <summary>
	/// Leaves any state other than TossedState as it is; from TossedState it returns to CHARGE or
	/// IDLE by the controller.
	/// </summary>
	public void resetTossedState()
	{
		if (m_stateMachine.getCurrentState() is Tenor.TossedState)
		{
			setCharacterStateByController();
		}
	}

	/// <summary>
	/// Dispatches by the type of the entity hit; other entity types and any collision while frozen
	/// are ignored.
	/// </summary>
	public override void handleCollision(FCollision _collision, int separator)
	{
		if (!m_frozen)
		{
			EntityType type = entityEngine.m_entities[_collision.collidedWithId].type;
			if (type == EntityType.PlayerCharacter)
			{
				handleCharacterCollision(_collision, separator);
			}
			else if (type == EntityType.Enemy)
			{
				handleFatLadyCollision(_collision, separator);
			}
		}
	}

	public ImpactFromDirection lastImpactDirection { get; private set; }

	/// <summary>
	/// Adds knockback along the collision normal, chooses a push animation from the hit direction,
	/// and records the attacker for fallOffStage and BattleScene. Sound and stun happen only when
	/// separator is 2, stunning both this character and the other one.
	/// </summary>
	private void handleCharacterCollision(FCollision _collision, int separator)
	{
		ICharacter character = entityEngine.m_entities[_collision.collidedWithId].logicObject as ICharacter;
		Vector3 hitDirection = m_networkObject.clientState.velocity;
		// Below 0.02 speed the velocity gives no usable direction, so the facing from the
		// transform is used, and plain forward if that yields zero.
		if (hitDirection.magnitude < 0.02f)
		{
			hitDirection = MiscTools.eulerRotationToDirectionVector(p_gameObject.transform.rotation.eulerAngles.normalized, p_gameObject.transform.forward);
			if (hitDirection == Vector3.zero)
			{
				hitDirection = p_gameObject.transform.forward;
			}
		}
		float hitAngle = Vector3.Angle(hitDirection, _collision.normal);
		// Dots the hit direction with the normal's x and z components swapped, and the sign of the
		// result picks a left or right push.
		float sideDot = Vector3.Dot(hitDirection, new Vector3(_collision.normal.z, 0f, _collision.normal.x));
		float impulseScale = 0.2f;
		m_impactCategory = 0;
		// Impulse thresholds are 0.18, 0.14, 0.1 and 0.06 for categories 4 to 1; for example an
		// impulse of 0.15 gives category 3 and 0.05 gives 0.
		if (_collision.impulse > impulseScale * 0.9f)
		{
			m_impactCategory = 4;
		}
		else if (_collision.impulse > impulseScale * 0.7f)
		{
			m_impactCategory = 3;
		}
		else if (_collision.impulse > impulseScale * 0.5f)
		{
			m_impactCategory = 2;
		}
		else if (_collision.impulse > impulseScale * 0.3f)
		{
			m_impactCategory = 1;
		}
		// An angle of exactly 90 degrees plays no animation and leaves lastImpactDirection
		// unchanged.
		if (Mathf.Abs(hitAngle) == 90f)
		{
		}
		else if (Mathf.Abs(hitAngle) <= 45f)
		{
			p_gameObject.animation.CrossFade("Pushed", 0.1f);
			lastImpactDirection = ImpactFromDirection.Back;
		}
		else if (Mathf.Abs(hitAngle) > 45f && Mathf.Abs(hitAngle) <= 135f)
		{
			if (sideDot < 0f)
			{
				p_gameObject.animation.CrossFade("Pushed-left", 0.1f);
				lastImpactDirection = ImpactFromDirection.Left;
			}
			else
			{
				p_gameObject.animation.CrossFade("Pushed-right", 0.1f);
				lastImpactDirection = ImpactFromDirection.Right;
			}
		}
		else if (Mathf.Abs(hitAngle) > 135f)
		{
			p_gameObject.animation.CrossFade("Pushed-front", 0.1f);
			lastImpactDirection = ImpactFromDirection.Front;
		}
		if (separator == 2)
		{
			int loudestCategory = m_impactCategory;
			if (character.getImpactCategory() > loudestCategory)
			{
				loudestCategory = character.getImpactCategory();
			}
			AudioManager.playCollisionSound(loudestCategory);
		}
		Vector3 v = Vector3.zero;
		// Impulse is floored at 0.075 for the push. Example: impulse 0.05 against a charging
		// opponent while this one is not charging gives 0.075 × 2.5 = 0.1875 along the normal; if
		// both charge the factor is 2, and against a non-charging opponent it is 1.
		_collision.impulse = Mathf.Max(0.075f, _collision.impulse);
		if (character.getState() == CharacterStates.CHARGE)
		{
			if (m_stateMachine.getCurrentState() == m_chargeState)
			{
				v = _collision.normal * _collision.impulse * 2f;
			}
			else
			{
				v = _collision.normal * _collision.impulse * 2.5f;
			}
		}
		else
		{
			v = _collision.normal * _collision.impulse;
		}
		// The same velocity change goes to the entity and the client state so update and
		// updateVelocity see matching values.
		entityEngine.m_entities[entityId].simplePhysicsData.velocity += v;
		m_networkObject.clientState.velocity += v;
		m_lastCollidedCharacter = (entityEngine.m_entities[_collision.collidedWithId].logicObject as ICharacter).getPlayerId();
		m_lastCollisionTime = BattleScene.m_gameTime;
		if (!BattleParams.LOW_END)
		{
			if (BattleScene.m_currentMode == Modes.RoyalRumble && m_impactCategory > 1)
			{
				new ParticleBurst(entityEngine, BattleScene.hurtBigEffectPrefab, m_networkObject.clientState.position + Vector3.up * 1.25f, 0.4f);
			}
			else
			{
				new ParticleBurst(entityEngine, BattleScene.m_hurtEffectPrefab, m_networkObject.clientState.position + Vector3.up * 1.25f, 0.4f);
			}
		}
		if (separator == 2)
		{
			m_stateMachine.changeState(m_stunnedState);
			character.setState(CharacterStates.STUNNED);
		}
		BattleScene.m_lastCollidedPlayer = character.getPlayerId();
	}

	/// <summary>
	/// Same scheme as the character case, but the direction comes straight from the client velocity
	/// with no fallback, the push is never multiplied, and no attacker is recorded, so
	/// BattleScene's last collided player becomes -1.
	/// </summary>
	private void handleFatLadyCollision(FCollision _collision, int separator)
	{
		FatLadyLogic fatLadyLogic = (FatLadyLogic)entityEngine.m_entities[_collision.collidedWithId].logicObject;
		float hitAngle = Vector3.Angle(m_networkObject.clientState.velocity, _collision.normal);
		float sideDot = Vector3.Dot(m_networkObject.clientState.velocity, new Vector3(_collision.normal.z, 0f, _collision.normal.x));
		float impulseScale = 0.2f;
		m_impactCategory = 0;
		if (_collision.impulse > impulseScale * 0.9f)
		{
			m_impactCategory = 4;
		}
		else if (_collision.impulse > impulseScale * 0.7f)
		{
			m_impactCategory = 3;
		}
		else if (_collision.impulse > impulseScale * 0.5f)
		{
			m_impactCategory = 2;
		}
		else if (_collision.impulse > impulseScale * 0.3f)
		{
			m_impactCategory = 1;
		}
		if (Mathf.Abs(hitAngle) == 90f)
		{
		}
		else if (Mathf.Abs(hitAngle) <= 45f)
		{
			p_gameObject.animation.CrossFade("Pushed", 0.1f);
		}
		else if (Mathf.Abs(hitAngle) > 45f && Mathf.Abs(hitAngle) <= 135f)
		{
			if (sideDot < 0f)
			{
				p_gameObject.animation.CrossFade("Pushed-left", 0.1f);
			}
			else
			{
				p_gameObject.animation.CrossFade("Pushed-right", 0.1f);
			}
		}
		else if (Mathf.Abs(hitAngle) > 135f)
		{
			p_gameObject.animation.CrossFade("Pushed-front", 0.1f);
		}
		if (separator == 2)
		{
			int loudestCategory = m_impactCategory;
			if (fatLadyLogic.getImpactCategory() > loudestCategory)
			{
				loudestCategory = fatLadyLogic.getImpactCategory();
			}
			AudioManager.playCollisionSound(loudestCategory);
		}
		Vector3 v = Vector3.zero;
		_collision.impulse = Mathf.Max(0.075f, _collision.impulse);
		v = _collision.normal * _collision.impulse;
		entityEngine.m_entities[entityId].simplePhysicsData.velocity += v;
		m_networkObject.clientState.velocity += v;
		m_lastCollisionTime = BattleScene.m_gameTime;
		if (!BattleParams.LOW_END)
		{
			new ParticleBurst(entityEngine, BattleScene.m_hurtEffectPrefab, m_networkObject.clientState.position + Vector3.up * 1.25f, 0.4f);
		}
		if (separator == 2)
		{
			m_stateMachine.changeState(m_stunnedState);
			fatLadyLogic.setState(CharacterStates.STUNNED);
		}
		BattleScene.m_lastCollidedPlayer = -1;
	}

	/// <summary>
	/// Speeds up to 0.05 (squared magnitude 0.0025) snap to zero; faster motion loses brakingForce
	/// scaled by TIMESCALE along the reverse of the current direction, applied to both entity and
	/// client state.
	/// </summary>
	public void updateVelocity()
	{
		if (!(m_networkObject.clientState.velocity.sqrMagnitude > 0.0025000002f))
		{
			entityEngine.m_entities[entityId].simplePhysicsData.velocity = Vector3.zero;
			m_networkObject.clientState.velocity = Vector3.zero;
			return;
		}
		float brakingForce = m_networkObject.clientState.brakingForce() * BattleParams.TIMESCALE;
		Vector3 brakeVelocity = -m_networkObject.clientState.velocity.normalized * brakingForce;
		entityEngine.m_entities[entityId].simplePhysicsData.velocity += brakeVelocity;
		m_networkObject.clientState.velocity += brakeVelocity;
	}

	public bool isDead()
	{
		return m_stateMachine.getGlobalState() == m_deadState;
	}

	public bool isShown()
	{
		return m_visible;
	}

	public Vector3 getPosition()
	{
		return m_networkObject.clientState.position;
	}

	/// <summary>
	/// The client state always takes the position, but the entity moves only while shown.
	/// </summary>
	public void setPosition(Vector3 position)
	{
		m_networkObject.clientState.position = position;
		if (m_visible)
		{
			entityEngine.m_entities[entityId].position = position;
		}
	}

	public Vector3 getRotation()
	{
		return m_networkObject.clientState.rotation;
	}

	public void setRotation(Vector3 rotation)
	{
		m_networkObject.clientState.rotation = rotation;
		if (m_visible)
		{
			entityEngine.setEntityRotation(entityId, rotation);
		}
	}

	public int getImpactCategory()
	{
		return m_impactCategory;
	}

	/// <summary>
	/// Maps the current state instance to its enum by reference; the invulnerable, alive and dead
	/// instances and no state at all give UNKNOWN.
	/// </summary>
	public CharacterStates getState()
	{
		IState currentState = m_stateMachine.getCurrentState();
		if (currentState == m_chargeState)
		{
			return CharacterStates.CHARGE;
		}
		if (currentState == m_idleState)
		{
			return CharacterStates.IDLE;
		}
		if (currentState == m_performState)
		{
			return CharacterStates.PERFORM;
		}
		if (currentState == m_stunnedState)
		{
			return CharacterStates.STUNNED;
		}
		if (currentState == m_fallingState)
		{
			return CharacterStates.FALLING;
		}
		if (currentState == tossedState)
		{
			return CharacterStates.TOSSED;
		}
		if (currentState == phantomSingState)
		{
			return CharacterStates.SINGINGINPHANTOM;
		}
		return CharacterStates.UNKNOWN;
	}

	public IController getController()
	{
		return m_controller;
	}

	public void setAIAccuracy(int accuracy)
	{
		m_controller.m_aiLogic.m_aiAccuracy = accuracy;
	}

	public void lockAITarget(int target)
	{
		m_controller.m_aiLogic.lockTarget(target);
	}

	/// <summary>
	/// Replaces only the current state, leaving the global state as it is; values without a case
	/// are ignored.
	/// </summary>
	public void setState(CharacterStates state)
	{
		switch (state)
		{
		case CharacterStates.CHARGE:
			m_stateMachine.changeState(m_chargeState);
			break;
		case CharacterStates.IDLE:
			m_stateMachine.changeState(m_idleState);
			break;
		case CharacterStates.PERFORM:
			m_stateMachine.changeState(m_performState);
			break;
		case CharacterStates.STUNNED:
			m_stateMachine.changeState(m_stunnedState);
			break;
		case CharacterStates.FALLING:
			m_stateMachine.changeState(m_fallingState);
			break;
		case CharacterStates.TOSSED:
			m_stateMachine.changeState(tossedState);
			break;
		case CharacterStates.SINGINGINPHANTOM:
			m_stateMachine.changeState(phantomSingState);
			break;
		}
	}

	public int getPlayerId()
	{
		return m_playerId;
	}

	public int getEntityId()
	{
		return entityId;
	}

	public CharacterType getCharacterType()
	{
		return CharacterType.TENOR;
	}

	public int getPoints()
	{
		return m_score;
	}

	public void awardPoints(int score)
	{
		m_score += score;
	}

	public void setPoints(int score)
	{
		m_score = score;
	}

	/// <summary>
	/// Only GAME and JOINED controller types count as human.
	/// </summary>
	public bool isHuman()
	{
		if (m_controller.m_activeControllerType == ControllerType.GAME || m_controller.m_activeControllerType == ControllerType.JOINED)
		{
			return true;
		}
		return false;
	}

	public ControllerType getLastControllerType()
	{
		return m_lastControllerType;
	}

	public void setLastControllerType(ControllerType _type)
	{
		m_lastControllerType = _type;
	}

	/// <summary>
	/// Off stage means outside STAGE_RADIUS from the origin while no tween is moving the entity, so
	/// a character still in the bounce tween is not counted.
	/// </summary>
	public bool isCharacterOffStage()
	{
		return m_networkObject.clientState.position.sqrMagnitude > BattleParams.STAGE_RADIUS * BattleParams.STAGE_RADIUS && entityEngine.m_entities[entityId].tweenAmount == 0;
	}
}
