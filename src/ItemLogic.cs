/*
 * Drives a pickup in the arena, and the type passed to the constructor picks its behaviour. Type 0
 * gives a touching player a helmet and then disappears. Type 1 is a banana trap that only spawns
 * in phantom mode; it fades in, then holds the touching character in a charge state while cycling
 * their push animations. The item moves between hidden and shown through show, hide and resetItem,
 * and Item events reach it through handleEvent. While the item is shown, the entity engine calls
 * update each frame and handleCollision on contact.
 */
using UnityEngine;

public class ItemLogic : BasicLogic, IListenerDispatcher, IStatedObject, IItem
{
    public GameObject m_gameObject;
    /// <summary>
    /// Starts true so the first show call spawns an entity; hide relies on it so the entity is not
    /// removed twice.
    /// </summary>
    private bool m_hidden = true;
 	private float m_rotation;
 	private float m_timer;
    /// <summary>
    /// Phantom-mode bananas clear this when they appear, and the delayed "handle collision" event
    /// sets it again, so a fresh banana ignores contact for its first 1.3 seconds.
    /// </summary>
    private bool m_handleCollision = true;
 	private Vector3 m_position; 	//position to show the item
 	public int m_id; 	//identifier for the item

 	public int m_rotateDirection;

 	private int m_tween;

 	private int m_animationTimer;
 	/// <summary>
 	/// Entity index of the character that triggered the trap; update cross-fades that entity's push
 	/// animations.
 	/// </summary>
 	private int m_collidedWithId;
 	/// <summary>
 	/// Step counter for the push cycle: 0, 3, 6 and 9 pick Pushed, Pushed-right, Pushed-front and
 	/// Pushed-left. At 9 it is set to -3 and then incremented to -2, so the next Pushed comes three
 	/// updates later at 0 and the cycle repeats every 12 updates.
 	/// </summary>
 	private int m_animationint;
    public ItemLogic( IScene _scene,FEntityEngine _entityEngine, int _id,int _type) : base (_scene){
        entityEngine = _entityEngine;
 		m_id = _id;
 		m_stateMachine = new StateMachine(this);
 		m_networkObject = new CharacterNetworkObject();
 		m_type = _type;

 		Vector3 position = Vector3.zero;
 		Vector3 rotation = Vector3.zero;

 		// With position at the origin, Atan2(0, 0) gives 0, so the starting rotation is -90
 		// degrees until show or setRotation replaces it.
 		rotation.y = -Mathf.Atan2(position.z, position.x) * 180.0f / Mathf.PI - 90.0f;

 		m_position = position;
 		m_rotation = rotation.y;
        //	add self to listeners

        EventManager.addEventListener(this, TLEventType.Item);
 		m_cw = null;

    }

    private int m_type;

    private Material bananaMaterial;

    public void show(Vector3 position, float rotation)
 	{
        // Each branch adds a new entity, so this must only run while hidden; the parameterless
        // show() checks m_hidden first.
        switch (m_type) {
            case 0:
                m_entityId = entityEngine.addEntity(EntityType.Item, position, true);
                entityEngine.m_entities[m_entityId].simplePhysicsData.velocity = Vector3.zero;
                entityEngine.m_entities[m_entityId].simplePhysicsData.weight = BattleParams.MASS;
                entityEngine.initEntityLogic(m_entityId, this);
                entityEngine.m_entities[m_entityId].position.y = 2.0f;
                m_gameObject = entityEngine.createEntityGameObject(m_entityId, BattleScene.m_helmet_equip, 0.14f);
                entityEngine.addEntityCollisionSphere(m_entityId, Vector3.zero, 0.3f);
                entityEngine.setEntityCollisionResponse(m_entityId, CollisionResponse.full);
                // The entity, its game object and its visual are all placed at the origin, while
                // m_position keeps the requested position for later show calls.
                m_gameObject.transform.position = Vector3.zero;
                entityEngine.m_entities[m_entityId].visualData.gameObject.transform.position = Vector3.zero;
                entityEngine.m_entities[m_entityId].position = Vector3.zero;
                m_networkObject.clientState.rotation = new Vector3(0.0f, rotation, 0.0f);
                entityEngine.setEntityRotation(m_entityId, m_networkObject.clientState.rotation);
                m_networkObject.clientState.position = entityEngine.m_entities[m_entityId].position;
                m_start = false;
                m_hidden = false;
                m_animationTimer = 0;
                m_startAnimationTimer = false;
                m_position = position;
                m_rotation = rotation;
                break;
            case 1:
                // Outside phantom mode a type 1 item does nothing here and stays hidden.
                if (BattleScene.isPhantomMode())
                {
                    m_handleCollision = false;
                    m_entityId = entityEngine.addEntity(EntityType.Item, position, true);
                    entityEngine.m_entities[m_entityId].simplePhysicsData.velocity = Vector3.zero;
                    entityEngine.m_entities[m_entityId].simplePhysicsData.weight = BattleParams.MASS;
                    entityEngine.initEntityLogic(m_entityId, this);
                    entityEngine.addEntityCollisionSphere(m_entityId, Vector3.zero, 0.7f);
                    entityEngine.setEntityCollisionResponse(m_entityId, CollisionResponse.sensor);
                    // This branch reuses m_gameObject rather than creating one, so it must already
                    // hold an object with an Appear clip and a "Bananamesh" child.
                    m_gameObject.animation.wrapMode = WrapMode.Once;
                    m_networkObject.clientState.rotation = new Vector3(0.0f, rotation, 0.0f);
                    entityEngine.setEntityRotation(m_entityId, m_networkObject.clientState.rotation);
                    m_networkObject.clientState.position = entityEngine.m_entities[m_entityId].position;
                    BattleScene.playRandomPhantomShortLaugh();
                    m_position = position;
                    m_rotation = rotation;
                    EventManager.dispatchDelayedEvent(TLEventType.Item, "handle collision", m_id, 0.0f, Vector3.zero, 1.3f);
                    m_start = false;
                    m_hidden = false;
                    m_animationTimer = 0;
                    m_startAnimationTimer = false;
                    // Cached so update can fade the banana's alpha during Appear and Slip.
                    bananaMaterial = m_gameObject.transform.FindChild("Bananamesh").renderer.material;
                    m_gameObject.animation.Play("Appear");
                }
                break;
        }
 	}

 	public override void update()
 	{
 		switch(m_type)
 		{
 		case 0:
 			break;
 		case 1:
            Color c = bananaMaterial.color;
            if (m_gameObject.animation.IsPlaying("Appear"))
            {
                // Alpha follows Appear progress: for a 2-second clip at time 0.5, alpha is 0.25.
                bananaMaterial.color = new Color(c.r, c.g, c.b, m_gameObject.animation["Appear"].time / m_gameObject.animation["Appear"].length);

                // A small puff is created on every update that falls between 80% and 90% of
                // Appear, so several bursts can appear across that window.
                if (m_gameObject.animation["Appear"].time > m_gameObject.animation["Appear"].length * 0.80f && m_gameObject.animation["Appear"].time < m_gameObject.animation["Appear"].length * 0.90f)
                {
                    new ParticleBurst(BattleScene.m_gameEE, BattleScene.m_smallPuffEffectPrefab, m_position + Vector3.up * 0.55f, 0.6f);
                }
            }
 			// The && order keeps m_cw from being read before handleCollision has set it.
 			if(m_startAnimationTimer && m_cw.isShown())
 			{
                if (m_gameObject.animation.clip != null)
                {
                    // Once Slip has played its full length the trap ends; break leaves the switch
                    // so nothing below runs this frame.
                    if (m_gameObject.animation.IsPlaying("Slip") && m_gameObject.animation["Slip"].time >= m_gameObject.animation["Slip"].length)
                    {
                        resetItem();
                        break;
                    }
                    else if (m_gameObject.animation.IsPlaying("Slip"))
                    {
                        // Fades the banana out over Slip: halfway through, alpha is 0.5.
                        bananaMaterial.color = new Color(c.r, c.g, c.b, 1.0f - m_gameObject.animation["Slip"].time / m_gameObject.animation["Slip"].length);
                    }
                }
                if (m_gameObject.animation.IsPlaying("Default Take"))
                {
                    bananaMaterial.color = new Color(1,1,1,1);
                }
                // If the character falls while trapped, the trap ends with a laugh; otherwise the
                // controller is put back into charge whenever the character isn't charging.
                if (m_cw.getState() != CharacterStates.FALLING)
                {
                    TouchControllerLogic controller = m_cw.getController() as TouchControllerLogic;
                    if (m_cw.getState() != CharacterStates.CHARGE)
                    {
                        controller.setState(ControllerStates.CHARGE);
                    }
                    // m_animationTimer counts trapped updates from 0; on the 26th update it
                    // reaches 25, the item resets and a "hide item" event is sent with the entity
                    // id.
                    if (m_animationTimer == 25)
                    {
                        resetItem();
                        EventManager.dispatchEvent(TLEventType.Item, "hide item", entityId);
                    }
                    else
                    {
                        if (m_animationTimer == 0)
                        {
                            m_gameObject.animation.Play("Slip");
                        }
                        m_animationTimer++;

                        if (m_animationint == 0)
                        {
                            entityEngine.m_entities[m_collidedWithId].visualData.gameObject.animation.CrossFade("Pushed", 0.1f);
                        }
                        else if (m_animationint == 3)
                        {
                            entityEngine.m_entities[m_collidedWithId].visualData.gameObject.animation.CrossFade("Pushed-right", 0.1f);
                        }
                        else if (m_animationint == 6)
                        {
                            entityEngine.m_entities[m_collidedWithId].visualData.gameObject.animation.CrossFade("Pushed-front", 0.1f);
                        }
                        else if (m_animationint == 9)
                        {
                            entityEngine.m_entities[m_collidedWithId].visualData.gameObject.animation.CrossFade("Pushed-left", 0.1f);
                            m_animationint = -3;
                        }
                        m_animationint++;
                    }
                }
                else
                {
                    BattleScene.playRandomPhantomLongLaugh();
                    resetItem();
                }

 			}
 			else if(m_startAnimationTimer && !m_cw.isShown())
 			{
                //Stop banana animation
                resetItem();
 			}
 			else
 			{
 				// While no trap is running, the entity is pinned each update at m_position's x and
 				// z, 0.3 above the ground, with m_rotation written into rotation.x.
 				entityEngine.m_entities[m_entityId].position.y = 0.3f;
 				entityEngine.m_entities[m_entityId].position.x = m_position.x;
 				entityEngine.m_entities[m_entityId].position.z = m_position.z;
 				entityEngine.m_entities[m_entityId].rotation.x = m_rotation;
 			}
 			break;
 		}

    }

	public void handleEvent(int eventIndex) 
	{
		CEvent e = EventManager.m_events[eventIndex];

		switch(e.m_message) {

		case "hide item":
 			if(!m_hidden)
 			{
                // Type 1 items hide only when the event's int equals their id or is -1; any other
                // type hides on every "hide item" event.
                if ((m_type == 1 && e.m_int == m_id) || (m_type != 1 || e.m_int == -1))
 				{
                    new ParticleBurst(BattleScene.m_gameEE, BattleScene.m_puffEffectPrefab, m_position + Vector3.up * 0.55f, 1.0f);
                    resetItem();
 				}
 			}
 			break;
 		case "start timer":
 			break;
 		case "flicker item":
 			flickStart();
 			break;
 		case "show item":
 			if(e.m_int == m_id && m_hidden)
 			{
 				show();
 			}
 			break;
        case "handle collision":
            if (e.m_int == m_id)
            {
                m_handleCollision = true;
            }
            break;
 		default:
 			break;
		
		}
    }

    /// <summary>
    /// Reacts only to player characters, only when no trap is running and collisions are enabled;
    /// the character's controller is cast to TouchControllerLogic.
    /// </summary>
    public override void handleCollision(FCollision _collision, int separator)
    {
        if (entityEngine.m_entities[_collision.collidedWithId].type == EntityType.PlayerCharacter &&
            !m_startAnimationTimer &&
            m_handleCollision)
 		{
 			m_cw = entityEngine.m_entities[_collision.collidedWithId].logicObject as ICharacter;

 			TouchControllerLogic controller = m_cw.getController() as TouchControllerLogic;
 			m_collidedWithId = _collision.collidedWithId;
 			if(m_type == 0)
 			{
                // A helmet is given only to a character with neither helmet nor crown; otherwise
                // the item stays where it is.
                if (!m_cw.getHelmet() && !m_cw.getCrown())
 				{
                    m_cw.setHelmet(true);
 					hide();
 				}
 			}
            else if (!m_cw.getHelmet() && !m_gameObject.animation.IsPlaying("Appear") && !m_gameObject.animation.IsPlaying("Singing2"))
 			{
 				// Reached for non-zero types when the character has no helmet and neither Appear
 				// nor Singing2 is playing; this flag and m_startAnimationTimer hand control to
 				// update.
 				controller.m_trapactivated = true;
 				m_startAnimationTimer = true;
 			}
			
 		}
    }

    /// <summary>
    /// Clears the trap flag and returns the controller to CHARGE if the touch is still pressed,
    /// otherwise to IDLE. It does nothing once the item is hidden, which is why resetItem calls it
    /// before hide.
    /// </summary>
    public void resetPlayerMovement()
 	{
 		if(m_cw != null && !m_hidden)
 		{
 			TouchControllerLogic controller = m_cw.getController() as TouchControllerLogic;
 			controller.m_trapactivated = false;
 			if(controller.m_pressed)
 			{
 				controller.setState(ControllerStates.CHARGE);
 			}
 			else
 			{
 				controller.setState(ControllerStates.IDLE);
 			}
 		}
 	}

 	public void resetItem()
 	{
 		resetPlayerMovement();
 		m_animationTimer = 0;
 		m_startAnimationTimer = false;
 		m_start = false;

 		hide();

 		// The next show uses this random spot, with x and z in [-3, 3].
 		setPosition(new Vector3(Random.Range(-3.0f, 3.0f), 0.15f, Random.Range(-3.0f, 3.0f)));
 	}

 	public void hide()
 	{
        // The m_hidden check lets hide be called repeatedly without removing the entity again.
        if (!m_hidden) entityEngine.removeEntity(m_entityId);
 		m_hidden = true;
 	}

 	public void show()
 	{
 		if(m_hidden)
		{
			show(m_position, m_rotation);
		}
 	}

 	public void setTimer(float _timer)
 	{
 		m_timer = _timer;
 	}

 	//to make object flicker before spawning (or disappearing)
 	public void flickStart()
 	{
 		// This only ever turns m_start from false to true; show and resetItem set it back to
 		// false.
 		if(!m_start)
 		{
 			m_start = !m_start;
 		}
 	}
 	public void setRotation(float _rotation)
 	{
 		m_rotation = _rotation;
 	}
 	public void setPosition(Vector3 _position)
 	{
 		m_position = _position;
 	}
 	public Vector3 getPosition()
 	{
 		return m_position;
 	}

 	public int getId()
 	{
 		return m_id;
 	}
 	public int getType()
 	{
 		return m_type;
 	}
 	
 	public float getTimer()
 	{
 		return m_timer;
 	}

    public StateMachine m_stateMachine;

    public CharacterNetworkObject m_networkObject;
 	
 	private bool m_startAnimationTimer;
 	private bool m_start;
 	
 	private ICharacter m_cw;
}
