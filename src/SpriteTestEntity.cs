/*
 * Builds a test entity from a ring of five sprites, each with its own ring of five smaller child
 * sprites, all driven by rotation tweens. update turns and pulses the whole entity by frame count
 * and, every 60 frames, removes one sprite found through the entity's first anchor.
 */
using UnityEngine;

public class SpriteTestEntity : IEntityLogic {
	public int m_entityId;
	public FEntityEngine m_entityEngine;
	
	public SpriteTestEntity(Vector3 position, float scale, float spriteScale, FFrame frame, FEntityEngine entityEngine, FSpriteEngine spriteEngine) {
		m_entityEngine = entityEngine;
		// A negative id means no entity was made; logic is then not registered, but the sprites
		// are still created.
		m_entityId = m_entityEngine.addEntity(EntityType.Level, position);
		
		// Register the entity logic to the created entity id
		if(m_entityId >= 0) m_entityEngine.initEntityLogic(m_entityId, this);
		
		int numSprites = 5;
		int numSmallSprites = 5;
		float offset = 0;
		// Integer division: 360/5 gives 72, so the ring angles are 0, 72, 144, 216 and 288
		// degrees.
		float step = 360/numSprites;
		for(int i=0; i<numSprites; i++) {
			// Sine for x and cosine for y put angle 0 straight up and 90 to the right, at radius
			// scale.
			Vector3 offsetPos = new Vector3(Mathf.Sin(offset*Mathf.Deg2Rad), Mathf.Cos(offset*Mathf.Deg2Rad), 0)*scale;

			// Create a new sprite to the sprite engine
			int spriteId = spriteEngine.addSprite(position+offsetPos, frame);
			// A failed sprite is skipped, but offset still advances so the others keep their
			// angles.
			if(spriteId >= 0) {
				spriteEngine.setSpriteScale(spriteId, spriteScale);
				int tweenId = spriteEngine.addTweenToSprite(spriteId, TweenProperty.child_rot, TweenStyle.linear, Vector3.zero, new Vector3(0, 0, 360), 2f, 0);
				spriteEngine.m_tweener.setTweenRepeatTimes(tweenId, -1);
				
				float offset2 = 0;
				float step2 = 360/numSmallSprites;
				for(int j=0; j<numSmallSprites; j++) {
					// The inner ring uses a fifth of the outer radius.
					Vector3 offsetPos2 = new Vector3(Mathf.Sin(offset2*Mathf.Deg2Rad), Mathf.Cos(offset2*Mathf.Deg2Rad), 0)*scale*0.2f;
					
					// Create a new sprite to the sprite engine
					int spriteId2 = spriteEngine.addSprite(position+offsetPos+offsetPos2, frame);
					if(spriteId2 >= 0) {
						spriteEngine.setSpriteScale(spriteId2, 0.75f);
						int tweenId2 = spriteEngine.addTweenToSprite(spriteId2, TweenProperty.local_rot, TweenStyle.linear, new Vector3(0, 0, 360), Vector3.zero, 1f, 0);
						spriteEngine.m_tweener.setTweenRepeatTimes(tweenId2, -1);
						spriteEngine.addChildToSprite(spriteId, spriteId2);
					}
					
					offset2 += step2;
				}

				// Add this sprite to the entity
				m_entityEngine.addEntitySprite(m_entityId, spriteId, spriteEngine);
				// Colour follows the angle: at 144 degrees it is (1, 0.4, 0.2, 1).
				spriteEngine.setSpriteColor(spriteId, new Color(1, offset/360f, offset/360f*0.5f, 1), true);
			}
			
			offset += step;
		}
	}
	
	//////////////////////////////////////////////
	// Basic entity gets with and sets
	//////////////////////////////////////////////
	public int entityId {
		get { return m_entityId; }
		set { m_entityId = value; }
	}
	public FEntityEngine entityEngine {
		get { return m_entityEngine; }
		set { m_entityEngine = value; }
	}
	
	//////////////////////////////////////////////
	// IEntityLogic functions
	//////////////////////////////////////////////
	public virtual void init() { 
		
	}
	
	public virtual void update() {
		// frameCount mod 360 drives both values: at frame 450 the angle is 90 and the scale is 1 +
		// sin(90°) * 0.5 = 1.5, so the scale cycles between 0.5 and 1.5.
		m_entityEngine.setEntityRotation(m_entityId, new Vector3(0, 0, Time.frameCount % 360));
		m_entityEngine.setEntityVisualScale(m_entityId, 1+Mathf.Sin((Time.frameCount % 360)*Mathf.Deg2Rad)*0.5f);
		
		// Every 60th frame, walks the children of the first anchor's sprite and removes one
		// randomly chosen child of a child; break stops after the first removal.
		if(Time.frameCount % 60 == 0) {
			FSpriteEngine spriteEngine = m_entityEngine.m_entities[m_entityId].visualData.anchorList[0].engine;
			int baseSpriteId = m_entityEngine.m_entities[m_entityId].visualData.anchorList[0].anchorId;
			
			for(int i=0; i<spriteEngine.m_sprites[baseSpriteId].childAmount; i++) {
				int childSpriteId = spriteEngine.m_sprites[baseSpriteId].children[i];
				int childChildCount = spriteEngine.m_sprites[childSpriteId].childAmount;

				if(childChildCount >= 0) {
					int childChildSpriteId = spriteEngine.m_sprites[childSpriteId].children[Random.Range(0, childChildCount)];
					if(childChildSpriteId >= 0) {
						spriteEngine.removeSprite(childChildSpriteId);
						break;
					}
				}
			}
		}
	}
	
	public virtual void destroy() { 		
		// Remove the entity from the entity engine
		m_entityEngine.removeEntity(m_entityId);
	}
	
	public virtual void handleCollision(FCollision collision, int separator) { 		
		
	}
	
	public virtual void handleTouch(TouchEventType eventType, bool touchStartedFromInside, int touchId) { }
}  
