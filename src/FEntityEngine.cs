/*
 * Keeps a fixed pool of entities in one array, indexed by id. Each slot can carry logic, simple
 * physics, collision zones, visuals (a GameObject and/or sprites anchored in sprite engines), a
 * touch area and tweens. Ids come from a stack of free slots and are tracked in a compact alive
 * list. Each update() call may re-sort that list by zValue, advances the shared tweener and writes
 * tweened values onto entities, runs logic, touches and visuals per entity, then applies
 * spring-like constraints. Callers add an entity first, then call the init or create methods for
 * the parts they need. One helper Transform is reused to turn local offsets into rotated, scaled
 * offsets.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Entities are addressed only by their integer slot index, so an id stays valid until removeEntity
/// puts it back on the free stack, after which addEntity may hand it out again.
/// </summary>
public class FEntityEngine{
	public int m_maxEntities;
	public FEntity[] m_entities;
	/// <summary>
	/// Stack of free slot ids; the top is at m_freeCount-1, so the most recently freed id is the
	/// next one reused.
	/// </summary>
	int[] m_freeList;
	/// <summary>
	/// Only the first m_aliveCount entries are meaningful; removals shift later entries left and
	/// write -1 into the vacated last slot.
	/// </summary>
	public int[] m_aliveList;
	public int m_aliveCount;
	public int m_freeCount; // number of ids that are currently free (basically how many entities can be added)
	
	/// <summary>
	/// Shared tween pool; entities keep only the tweener ids of their tweens and read values back
	/// from here in update().
	/// </summary>
	public FTweener m_tweener;
	
	
	public Camera m_camera;
	/// <summary>
	/// Layer assigned to every GameObject created through createEntityGameObject.
	/// </summary>
	public int m_layer;
	
	public bool m_useConstraints;
	public int m_maxConstraints;
	public FConstraint[] m_constraints;
	
	
	/// <summary>
	/// When set, update() zeroes each entity's z position, and its z velocity if it has physics,
	/// before running its logic.
	/// </summary>
	public bool m_ignoreZAxis;
	
	/// <summary>
	/// Deferred flag set by setEntityOrder, so several order changes in one frame cost a single
	/// sort at the start of the next update().
	/// </summary>
	bool m_sortByZValue;
	
	/// <summary>
	/// Scratch transform shared by the offset-rotation methods; each use sets both its position and
	/// rotation first, so no state carries over between calls.
	/// </summary>
	protected GameObject m_transformHelper;
	
	/// <summary>
	/// Allocates every per-entity array up front. The capacity never grows, so addEntity returns -1
	/// once all maxEntityAmount slots are in use.
	/// </summary>
	public FEntityEngine(int maxEntityAmount, Camera camera, int layer){
		m_maxEntities = maxEntityAmount;
		m_entities = new FEntity[m_maxEntities];
	
		m_aliveList = new int[m_maxEntities];
		m_freeList = new int[m_maxEntities];
		
		m_camera = camera;
		m_layer = layer;
		
		m_sortByZValue = false;
		
		m_useConstraints = false;
		
		m_ignoreZAxis = false;
		
		// A real scene object placed at the origin with no rotation; destroy() removes it.
		m_transformHelper = new GameObject("FEntityEngineTransformHelper");
		m_transformHelper.transform.position = Vector3.zero;
		m_transformHelper.transform.rotation = Quaternion.identity;
		
		// initialize ids list to fill everything, so first entity in add will be 0
		m_freeCount = m_maxEntities;
		// Pushes every id onto the free stack and gives each slot a 5-entry sprite anchor array,
		// which addEntitySprite enlarges when needed.
		for(int i=0; i<m_maxEntities; i++){
			m_freeList[i] = i;
			
			// Relies on m_entities[i] needing no construction before its fields are written.
			m_entities[i].visualData.anchorList = new FEntityAnchorSprite[5];
		}
		
		// initialize alive list
		m_aliveList = new int[m_maxEntities];
		// The tweener is sized for two tweens per entity on average; addEntityTween returns -1
		// when it is full.
		m_aliveCount = 0;
		
		// initialize tweener
		m_tweener = new FTweener(maxEntityAmount*2);
	}
	
	public static int trackID = 26;
	/// <summary>
	/// Sorts the alive ids ascending by the near edge of each entity's bounding sphere on one axis:
	/// position minus bbRad. For example, x=5 and bbRad=2 give sortVal 3. Any other axis value
	/// leaves sortVal unchanged and sorts by the stored values.
	/// </summary>
	public void sortAliveListByDistanceFromWorldCenter(SortAxis axis){
		for(int i=0; i<m_aliveCount; i++){
			int j = m_aliveList[i];
			
			if(axis == SortAxis.x){
				m_entities[j].simplePhysicsData.sortVal = m_entities[j].position.x - m_entities[j].collisionData.bbRad;
			} else if(axis == SortAxis.y){
				m_entities[j].simplePhysicsData.sortVal = m_entities[j].position.y - m_entities[j].collisionData.bbRad;
			} else if(axis == SortAxis.z){
				m_entities[j].simplePhysicsData.sortVal = m_entities[j].position.z - m_entities[j].collisionData.bbRad;
			}
		}
		// Insertion sort over the alive list. The strict > keeps entities with equal keys in their
		// current order, and it is cheap when the list is already nearly sorted from the previous
		// frame.
		for(int i=1, len = m_aliveCount; i<len; i++){
            int j;
			int tmp = m_aliveList[i];
			float tmpZ = m_entities[tmp].simplePhysicsData.sortVal;
			
            // Shifts larger entries one slot right until the insertion point for tmp is found.
            for (j = i; j > 0 && m_entities[m_aliveList[j-1]].simplePhysicsData.sortVal > tmpZ; j--){
                m_aliveList[j] = m_aliveList[j-1];
			}
            m_aliveList[j] = tmp;
		}
	}
	
	/// <summary>
	/// Same stable insertion sort keyed on zValue. Because update() visits the list from the end,
	/// the highest zValue is processed first and gets first chance to consume touches.
	/// </summary>
	public void sortAliveListByZValue(){
		for(int i=1, len = m_aliveCount; i<len; i++){
            int j;
			int tmp = m_aliveList[i];
			float tmpZ = m_entities[tmp].zValue;
			
            for (j = i; j > 0 && m_entities[m_aliveList[j-1]].zValue > tmpZ; j--){
                m_aliveList[j] = m_aliveList[j-1];
			}
            m_aliveList[j] = tmp;
		}
	}
	
	/// <summary>
	/// Takes an id from the free stack and resets the flags and the transform. Data behind each
	/// has-flag is left as the slot's previous occupant left it, and is reset only when the
	/// matching init or create method runs. Returns -1 when no id is free.
	/// </summary>
	public int addEntity(EntityType type){
		int tmpID = findFreeEntityId();
		if(tmpID >= 0){
			m_entities[tmpID].alive = true;
			m_entities[tmpID].type = type;
			m_entities[tmpID].hasLogicObject = false;
			m_entities[tmpID].hasSimplePhysicsData = false;
			m_entities[tmpID].hasVisualData = false;
			m_entities[tmpID].hasSimpleCollisionData = false;
			m_entities[tmpID].hasTouchData = false;
			
			m_entities[tmpID].logicObject = null;
			m_entities[tmpID].scale = 1;
			m_entities[tmpID].rotation = Vector3.zero;
			m_entities[tmpID].position = Vector3.zero;
			m_entities[tmpID].zValue = 0f;
			
			// add to alive list
			m_aliveList[m_aliveCount] = tmpID;
			m_aliveCount++;
		}
		
		return tmpID;
	}
	
	public int addEntity(EntityType type, Vector3 position){
		return addEntity(type, position, false);
	}
	
	/// <summary>
	/// Physics is initialised before the position is set, so a tween or logic created afterwards
	/// sees both in place.
	/// </summary>
	public int addEntity(EntityType type, Vector3 position, bool hasSimplePhysics){
		int tmpID = addEntity(type);
		if(tmpID >= 0){
			if(hasSimplePhysics){
				initSimpleEntityPhysics(tmpID);
			}
			
			setEntityPosition(tmpID, position);
		}
		return tmpID;
	}
	
	/// <summary>
	/// Walks every slot rather than the alive list, because removeEntity compacts the alive list
	/// while this loop runs.
	/// </summary>
	public void clear(){
		for(int i=0; i<m_maxEntities; i++){
			if(m_entities[i].alive){
				removeEntity(i);
			}
		}
	}
	
	int debugNum = 0;
	bool firstRemovalDone = false;
	/// <summary>
	/// Logs only until the first removeEntity call, which sets firstRemovalDone whether or not the
	/// entity was alive.
	/// </summary>
	void debug(int id, string _text){
		if(firstRemovalDone){
			return;
		}
		debugNum++;
		Debug.Log(debugNum + ": " + _text);
	}
	/// <summary>
	/// Does nothing for a dead id apart from setting firstRemovalDone. For a live one it pushes the
	/// id back on the free stack, removes it from the alive list, then releases its tweens, logic
	/// reference and visuals.
	/// </summary>
	public void removeEntity(int id){
		FEntity entity = m_entities[id];
		
		if(entity.alive){
			m_entities[id].alive = false;
			m_freeList[m_freeCount] = id;
			m_freeCount++;
			
			// find this id on the alive ids list, then remove it
			bool found = true;
			for(int i=0; i<m_aliveCount; i++){
				if(found){
					if(m_aliveList[i] == id){
						found = false;
					}
				} else {
					m_aliveList[i-1] = m_aliveList[i];
				}
			}
			
			// The count is decremented after the scan, so the -1 is written at the new end of the
			// list.
			m_aliveCount--;
			
			// nullify the last one
			if(!found){
				m_aliveList[m_aliveCount] = -1;
			}
			
			// Tween ids go back to the shared tweener here; otherwise a later occupant of this
			// slot could be driven by them.
			removeEntityTweens(id);
			
			if(entity.hasLogicObject){
				m_entities[id].logicObject = null;
			}
			
			if(entity.hasVisualData){
				removeEntityVisuals(id);
			}
		}	
		
		firstRemovalDone = true;
	}
	
	/// <summary>
	/// The order of steps matters. The sort and the tweener advance run first, tweened values are
	/// written before logic reads them, touches and visuals follow each entity's logic, and
	/// constraints run last on the resulting positions.
	/// </summary>
	public void update(){
		if(m_sortByZValue){
			sortAliveListByZValue();
			
			m_sortByZValue = false;
		}
		
		// update tween system
		m_tweener.update();
		
		// update tween values on entities
		int aliveCount = m_aliveCount;
		for(int i=0; i<aliveCount; i++){
			int j = m_aliveList[i];
			// Skips the -1 markers that removals leave behind the live part of the list.
			if(j >= 0){
				if(m_entities[j].tweenAmount > 0){
					getTweenedValues(j);
				}
			}
		}
		
		// update entity logic
		for(int i=0; i<aliveCount; i++){
			// Visits the alive list from the end. Removing the current entity shifts only entries
			// after it, which were already visited, so entries still to be visited keep their
			// indices.
			int j = m_aliveList[aliveCount-1-i];
			if(j >= 0){
				bool nextStepSafe = true;
				// Unity's == reports a destroyed GameObject as null, so an entity whose object was
				// destroyed elsewhere, while hasGameObject is still set, is removed here.
				if(m_entities[j].hasVisualData && m_entities[j].visualData.gameObject == null && m_entities[j].visualData.hasGameObject){
					removeEntity(j);
					
					nextStepSafe = false;
				}
				
				if(nextStepSafe){
					
					if(m_ignoreZAxis){
						m_entities[j].position.z = 0f;
						if(m_entities[j].hasSimplePhysicsData){
							m_entities[j].simplePhysicsData.velocity.z = 0f;
						}
					}
					
					if(m_entities[j].hasLogicObject){
						m_entities[j].logicObject.update();
						// Logic may remove its own entity during update(); nextStepSafe then
						// blocks touch and visual updates on the freed slot.
						if(!m_entities[j].alive){
							nextStepSafe = false;
						}
						
						if(m_entities[j].hasTouchData){
							if(nextStepSafe){
								updateTouches(j);
							} else {
								// when not alive, touch data will be cleared
								initEntityTouchData(j);
							}
						}
					}
					
					if(nextStepSafe &&  m_entities[j].hasVisualData){
						updateVisuals(j);
					}
				}
			}
		}
		
		// update entity constraints
		if(m_useConstraints){
			updateConstraints();
		}
	}
	
	/// <summary>
	/// Only stores the value; sprites and the GameObject follow in updateVisuals during the next
	/// update().
	/// </summary>
	public void setEntityPosition(int id, Vector3 position){
		this.m_entities[id].position = position;
	}
	
	public void moveEntity(int id, Vector3 change){
		this.m_entities[id].position += change;
	}
	
	public void setEntityWeight(int id, float weight){
		this.m_entities[id].simplePhysicsData.weight = weight;
	}
	
	/// <summary>
	/// Sorting is deferred: the new order takes effect at the start of the next update().
	/// </summary>
	public void setEntityOrder(int id, float zValue){
		this.m_entities[id].zValue = zValue;
		
		m_sortByZValue = true;
	}
	
	/// <summary>
	/// With setAlpha false, only r, g and b are replaced and the stored alpha is kept. The color is
	/// stored even for an entity without visual data, and sprites receive the passed color together
	/// with the same flag.
	/// </summary>
	public void setEntityColor(int id, Color color, bool setAlpha){
		if(setAlpha){
			this.m_entities[id].visualData.color = color;
		} else {
			this.m_entities[id].visualData.color.r = color.r;
			this.m_entities[id].visualData.color.g = color.g;
			this.m_entities[id].visualData.color.b = color.b;
		}
		
		if(this.m_entities[id].hasVisualData){
			// update sprites color
			if(this.m_entities[id].visualData.anchorCount > 0){
				for(int i=0; i<this.m_entities[id].visualData.anchorCount; i++){
					FSpriteEngine theEngine = this.m_entities[id].visualData.anchorList[i].engine;
					int theId = this.m_entities[id].visualData.anchorList[i].anchorId;
					
					theEngine.setSpriteColor(theId, color, setAlpha);
				}
			}
			
			// update gameObjects color
			if(this.m_entities[id].visualData.hasGameObject){
				// The GameObject gets premultiplied color: rgb is scaled by alpha, with alpha
				// taken as 1 when setAlpha is false. Example: (1, 0.5, 0, 0.5) with setAlpha gives
				// (0.5, 0.25, 0, 0.5).
				Color gameObColor = this.m_entities[id].visualData.color;
				if(!setAlpha){
					gameObColor.a = 1f;
				}
				gameObColor.r *= gameObColor.a;
				gameObColor.g *= gameObColor.a;
				gameObColor.b *= gameObColor.a;
				
				this.m_entities[id].visualData.gameObject.renderer.material.SetColor("_Color", gameObColor);
			}
		}
	}
	
	public Color getGameObjectColor(GameObject _gameObject){
		return _gameObject.renderer.material.color;
	}
	
	/// <summary>
	/// Stores and applies the color as given, without the premultiplication that setEntityColor
	/// does.
	/// </summary>
	public void setGameObjectColor(int id, GameObject _gameObject, Color color){
		this.m_entities[id].visualData.color = color;
		_gameObject.renderer.material.SetColor("_Color", color);
	}
	
	public float getEntityPhysicalScale(int id){
		return this.m_entities[id].scale;
	}
	
	/// <summary>
	/// The physical scale multiplies collision radii, offsets and visual size. The collision zones
	/// and bbRad are recomputed only when both physics and collision data exist, then the stored
	/// visual scale is reapplied so the product takes effect.
	/// </summary>
	public void setEntityPhysicalScale(int id, float scale){
		this.m_entities[id].scale = scale;
		
		// update collision data (bounding rad)
		if(m_entities[id].hasSimplePhysicsData && m_entities[id].hasSimpleCollisionData){
			calculateAllCollisionZoneRotations(id);
			calculateCollisionMeshBB(id);
		}
		
		setEntityVisualScale(id, m_entities[id].visualData.scale);
	}
	
	/// <summary>
	/// Vector overload: sets only the GameObject's localScale to scale × physical scale × initial
	/// scale. It neither stores visualData.scale nor resizes the sprites.
	/// </summary>
	public void setEntityVisualScale(int id, Vector3 scale){
		if(this.m_entities[id].hasVisualData){
			Vector3 tmpScale = scale * this.m_entities[id].scale;
			tmpScale *= this.m_entities[id].visualData.gameObjectInitialScale;
			if(this.m_entities[id].visualData.gameObject != null)
				this.m_entities[id].visualData.gameObject.transform.localScale = tmpScale;
		}
	}
	
	/// <summary>
	/// Stores the uniform visual scale. Sprites get visual × physical scale, and the GameObject
	/// gets that times gameObjectInitialScale. Example: visual 2, physical 1.5, initial 0.01 give
	/// sprites 3 and a GameObject scale of 0.03 on each axis.
	/// </summary>
	public void setEntityVisualScale(int id, float scale){
		if(this.m_entities[id].hasVisualData){
			this.m_entities[id].visualData.scale = scale;
			float tmpScale = scale * this.m_entities[id].scale;
			
			// if we have anchors, resize children too
			if(this.m_entities[id].visualData.anchorCount > 0){
				resizeEntitySprites(id, tmpScale);				
			}
			
			tmpScale *= this.m_entities[id].visualData.gameObjectInitialScale;

			if(this.m_entities[id].visualData.gameObject != null)
				this.m_entities[id].visualData.gameObject.transform.localScale = new Vector3(tmpScale, tmpScale, tmpScale);
		}
	}
	
	/// <summary>
	/// rot is Euler angles in degrees, as Quaternion.Euler expects. An unchanged value returns
	/// early, so tweens and logic can set it every frame cheaply.
	/// </summary>
	public void setEntityRotation(int id, Vector3 rot){
		if(rot != this.m_entities[id].rotation){
			this.m_entities[id].rotation = rot;
			
			if(this.m_entities[id].hasVisualData){
				// rotate sprites and children
				if(this.m_entities[id].visualData.anchorCount > 0){
					for(int i=0; i<this.m_entities[id].visualData.anchorCount; i++){
						FSpriteEngine theEngine = this.m_entities[id].visualData.anchorList[i].engine;
						int theId = this.m_entities[id].visualData.anchorList[i].anchorId;
						theEngine.setSpriteChildRotation(theId, rot);
						theEngine.setSpriteRotation(theId, rot);
					}
				}
				
				// rotate gameObject
				if(this.m_entities[id].visualData.gameObject != null)
					this.m_entities[id].visualData.gameObject.transform.rotation = Quaternion.Euler(rot);
				
				// rotate attached collision zones
				if(this.m_entities[id].hasSimpleCollisionData){
					calculateAllCollisionZoneRotations(id);
				}
			}
		}
	}
	
	/// <summary>
	/// Adds Euler angles componentwise to the current rotation.
	/// </summary>
	public void rotateEntity(int id, Vector3 rot){
		setEntityRotation(id, m_entities[id].rotation + rot);
	}
	
	/// <summary>
	/// Counts by a linear scan over the alive entities.
	/// </summary>
	public int getAmountOfEntitiesWithType(EntityType type){
		int amount = 0;
		for(int i=0; i<m_aliveCount; i++){
			int id = m_aliveList[i];
			if(m_entities[id].type == type){
				amount ++;	
			}
		}
		return amount;
	}
	
	// collision data
	private void initEntityCollisions(int id){
		m_entities[id].hasSimpleCollisionData = true;
		m_entities[id].collisionData.collisionZoneCount = 0;
		m_entities[id].collisionData.collisionZones = new FCollisionZone[1];
		m_entities[id].collisionData.collisionType = ColType.basic;
		m_entities[id].collisionData.collisionResponse = CollisionResponse.full;
		m_entities[id].collisionData.meshCollider = null;
		
		resetEntityCollisionMask(id);
	}
	
	/// <summary>
	/// Needs an existing GameObject with a MeshFilter; the collider uses that filter's mesh.
	/// Without visual data or a GameObject nothing happens.
	/// </summary>
	public void addEntityMeshCollider(int id){
		if(m_entities[id].hasVisualData){
			GameObject theObj = m_entities[id].visualData.gameObject;
			if(theObj != null){
				theObj.AddComponent(typeof(MeshCollider));
				
				MeshFilter objMF = theObj.GetComponent(typeof(MeshFilter)) as MeshFilter;
				Mesh objMesh = objMF.mesh;
	
				
				MeshCollider mC = theObj.GetComponent(typeof(MeshCollider)) as MeshCollider;
				mC.sharedMesh = objMesh;
				
				if(!m_entities[id].hasSimpleCollisionData){
					initEntityCollisions(id);
				}
				m_entities[id].collisionData.meshCollider = mC;
			}
		} else {
			// error -> entity does not have visual data..
		}
	}
	
	public void resetEntityCollisionMask(int id){
		// Sets bits 0–30, so every type index 0–30 is included by default.
		m_entities[id].collisionData.collisionMask = 0x7FFFFFFF;
	}
	
	/// <summary>
	/// Clears the bit for the type index masked to 0–31. Example: type 3 turns 0x7FFFFFFF into
	/// 0x7FFFFFF7.
	/// </summary>
	public void removeEntityCollisionMaskType(int id, ColType type){
		m_entities[id].collisionData.collisionMask = resetFlag(m_entities[id].collisionData.collisionMask, (int) type);
	}
	
	public void setEntityCollisionType(int id, ColType type){
		m_entities[id].collisionData.collisionType = type;
	}
	
	public void setEntityCollisionResponse(int id, CollisionResponse response){
		m_entities[id].collisionData.collisionResponse = response;
	}
	
	/// <summary>
	/// Appends a sphere at an unscaled local offset, growing the zone array by 5 when full.
	/// Example: the second sphere turns capacity 1 into 6. The bounding radius is then recomputed.
	/// </summary>
	public void addEntityCollisionSphere(int id, Vector3 localPos, float radius){
		if(!m_entities[id].hasSimpleCollisionData){
			initEntityCollisions(id);
		}
		
		int size = m_entities[id].collisionData.collisionZoneCount;
		int sizeMax = m_entities[id].collisionData.collisionZones.Length;
		// resize collisionZone list if needed
		if(size >= sizeMax){
			FCollisionZone[] tmpZones = m_entities[id].collisionData.collisionZones;
			m_entities[id].collisionData.collisionZones = new FCollisionZone[sizeMax + 5];
			tmpZones.CopyTo(m_entities[id].collisionData.collisionZones, 0);
		}
		
		m_entities[id].collisionData.collisionZones[size].localPos = localPos;
		calculateCollisionZoneRotations(id, size);
		m_entities[id].collisionData.collisionZones[size].radius = radius;
		
		m_entities[id].collisionData.collisionZoneCount ++;
		
		// update bounding rad
		calculateCollisionMeshBB(id);
	}
	
	/// <summary>
	/// Rotates the zone's scaled local offset by the entity's rotation. TransformPoint through the
	/// helper placed at the entity gives a world point, and subtracting the entity position turns
	/// it back into an offset.
	/// </summary>
	private void calculateCollisionZoneRotations(int id, int colId){
		m_transformHelper.transform.position = m_entities[id].position;
		m_transformHelper.transform.eulerAngles = m_entities[id].rotation;
		m_entities[id].collisionData.collisionZones[colId].rotatedLocalPos =
			m_transformHelper.transform.TransformPoint(m_entities[id].collisionData.collisionZones[colId].localPos * m_entities[id].scale) - m_entities[id].position;
	}
	
	private void calculateAllCollisionZoneRotations(int id){
		for(int i=0; i<m_entities[id].collisionData.collisionZoneCount; i++){
			calculateCollisionZoneRotations(id, i);
		}
	}
	
	/// <summary>
	/// bbRad is the largest (|localPos| + radius) × scale over all zones, or 0 with no zones.
	/// Example: localPos (3,4,0), radius 1, scale 2 gives (5+1)×2 = 12. Unrotated offsets suffice
	/// because rotation does not change their length.
	/// </summary>
	private void calculateCollisionMeshBB(int id){
		float bb = 0f;
		for(int i=0; i<m_entities[id].collisionData.collisionZoneCount; i++){
			Vector3 tmpPos = m_entities[id].collisionData.collisionZones[i].localPos;
			float tmpPosMag = Mathf.Sqrt( (tmpPos.x * tmpPos.x) + (tmpPos.y * tmpPos.y) + (tmpPos.z * tmpPos.z) );
			float tmpD = (tmpPosMag + m_entities[id].collisionData.collisionZones[i].radius) * m_entities[id].scale;
			
			if(tmpD > bb){
				bb = tmpD;
			}
		}
		
		m_entities[id].collisionData.bbRad = bb;
	}
	
	// visual data
	private void initEntityVisuals(int id){
		m_entities[id].hasVisualData = true;
		
		m_entities[id].visualData.gameObject = null;
		m_entities[id].visualData.scale = 1;
		m_entities[id].visualData.gameObjectInitialScale = 1f;
		m_entities[id].visualData.anchorCount = 0;
		m_entities[id].visualData.hasGameObject = false;
	}
	
	/// <summary>
	/// Removes the invisible anchor sprites from their engines, then destroys the GameObject and
	/// clears the reference.
	/// </summary>
	private void removeEntityVisuals(int id){
		// remove anchored sprites
		if(this.m_entities[id].visualData.anchorCount > 0){
			for(int i=0; i<this.m_entities[id].visualData.anchorCount; i++){
				FSpriteEngine theEngine = this.m_entities[id].visualData.anchorList[i].engine;
				int theId = this.m_entities[id].visualData.anchorList[i].anchorId;
				
				theEngine.removeSprite(theId);
			}
		}
		
		// remove gameObject
		if(this.m_entities[id].visualData.gameObject != null){
			UnityEngine.Object.Destroy(this.m_entities[id].visualData.gameObject);
			m_entities[id].visualData.gameObject = null;
		}
	}
	
	/// <summary>
	/// Anchors are moved only when the entity position differs from the anchor's global position,
	/// which avoids a sprite update for entities that did not move.
	/// </summary>
	private void updateVisuals(int id){
		if(this.m_entities[id].visualData.anchorCount > 0){
			for(int i=0; i<this.m_entities[id].visualData.anchorCount; i++){
				FSpriteEngine theEngine = this.m_entities[id].visualData.anchorList[i].engine;
				int theId = this.m_entities[id].visualData.anchorList[i].anchorId;
				
				if(m_entities[id].position != theEngine.m_sprites[theId].globalPos){
					theEngine.setSpritePosition(theId, m_entities[id].position, false);
				}
			}
		}
		
		if(this.m_entities[id].visualData.gameObject != null){
			this.m_entities[id].visualData.gameObject.transform.position = m_entities[id].position;
		}
	}
	
	public GameObject createEntityGameObject(int id, GameObject gameObject, float initialScale){
		return createEntityGameObject(id, gameObject, initialScale, null);
	}
	
	/// <summary>
	/// Builds the entity's GameObject, either as an empty object or as a copy of the given template
	/// placed at the entity position. The default name embeds the id, for example "Ent. 5
	/// gameObject".
	/// </summary>
	public GameObject createEntityGameObject(int id, GameObject gameObject, float initialScale, string name){
		if(!m_entities[id].hasVisualData){
			initEntityVisuals(id);
		}
		
		Vector3 pos = this.m_entities[id].position;
		if(name == null){
			name = "Ent. " + id + " gameObject";	
		}
		if(gameObject == null){
			this.m_entities[id].visualData.gameObject = new GameObject(name);
		} else {
			this.m_entities[id].visualData.gameObject = GameObject.Instantiate(gameObject, pos, Quaternion.identity) as GameObject;
			this.m_entities[id].visualData.gameObject.name = name;
		}
		this.m_entities[id].visualData.gameObject.layer = this.m_layer;
		m_entities[id].visualData.gameObjectInitialScale = initialScale;
		this.m_entities[id].visualData.hasGameObject = true;
		
		// Resets the physical scale to 1. Through setEntityVisualScale this also applies the
		// initial scale to the new object.
		setEntityPhysicalScale(id, 1f);
		
		return this.m_entities[id].visualData.gameObject;
	}
	
	/// <summary>
	/// Attaches an existing sprite to the entity through one invisible anchor sprite per sprite
	/// engine. Example: with anchors for engines A and B, a sprite from A joins A's anchor, and a
	/// sprite from a new engine C creates a third anchor.
	/// </summary>
	public void addEntitySprite(int id, int spriteId, FSpriteEngine engine){
		if(!m_entities[id].hasVisualData){
			initEntityVisuals(id);
		}
		
		int anchorId = m_entities[id].visualData.anchorCount;
		int theAnchorId = -1;
		
		// increase 'anchorList' size if needed
		if(anchorId >= this.m_entities[id].visualData.anchorList.Length){
			FEntityAnchorSprite[] tmpAnchors = this.m_entities[id].visualData.anchorList;
			this.m_entities[id].visualData.anchorList = new FEntityAnchorSprite[anchorId+2];
			tmpAnchors.CopyTo(this.m_entities[id].visualData.anchorList, 0);
		}
		
		// check if sprite engine already has an anchor
		bool createNewAnchor = false;
		for(int i=0; i<this.m_entities[id].visualData.anchorCount; i++){
			if(this.m_entities[id].visualData.anchorList[i].engine == engine){
				theAnchorId = this.m_entities[id].visualData.anchorList[i].anchorId;
				createNewAnchor = true;
				break;
			}
		}
		
		// create anchor if not found
		if(!createNewAnchor){
			// The anchor is an empty-frame sprite at the entity position, hidden and not
			// billboarded.
			int tmpAnchorId = engine.addSprite(this.m_entities[id].position, new FFrame(0, 0, 0, 0));
			if(tmpAnchorId >= 0){
				// set up anchor data
				this.m_entities[id].visualData.anchorList[anchorId].anchorId = theAnchorId = tmpAnchorId;
				this.m_entities[id].visualData.anchorList[anchorId].engine = engine;
				
				// hide anchor
				engine.setSpriteVisibility(tmpAnchorId, false, false);
				engine.setSpriteBillboarding(tmpAnchorId, false);
				
				// increase anchor amount
				this.m_entities[id].visualData.anchorCount ++;
				
			}
		}
		
		// If the engine had no room for an anchor, theAnchorId stays -1 and the sprite is left
		// unattached.
		if(theAnchorId >= 0){
			// attach sprite to the anchor
			engine.addChildToSprite(theAnchorId, spriteId, true, true, true, true);
			engine.setSpriteBillboarding(spriteId, false);
		}
	}
	
	/// <summary>
	/// Creates a sprite at the entity position, attaches it under the entity's anchor for that
	/// engine, then positions it using localPos with the flag set to true. Returns the new sprite's
	/// id, or -1 when the engine is full.
	/// </summary>
	public int createEntitySprite(int id, FSpriteEngine engine, Vector3 localPos, FFrame frame){
		Vector3 pos = this.m_entities[id].position;
		int anchorId = engine.addSprite(pos, frame);
		if(anchorId >= 0){
			this.addEntitySprite(id, anchorId, engine);
			engine.setSpritePosition(anchorId, localPos, true);
			return anchorId;
		}
		
		return -1;
	}
	
	/// <summary>
	/// Scales each anchor and its children to size.
	/// </summary>
	private void resizeEntitySprites(int id, float size){
		if(this.m_entities[id].visualData.anchorCount > 0){
			for(int i=0; i<this.m_entities[id].visualData.anchorCount; i++){
				FSpriteEngine theEngine = this.m_entities[id].visualData.anchorList[i].engine;
				int theId = this.m_entities[id].visualData.anchorList[i].anchorId;
				
				theEngine.setSpriteChildScale(theId, size);
				theEngine.setSpriteScale(theId, size);
			}
		}
	}

	// simple physics data
	public void initSimpleEntityPhysics(int id){
		m_entities[id].hasSimplePhysicsData = true;
		m_entities[id].simplePhysicsData.weight = 1;
		m_entities[id].simplePhysicsData.velocity = Vector3.zero;
		m_entities[id].simplePhysicsData.affectedByGravity = true;
		m_entities[id].simplePhysicsData.dampValue = 1f;
	}
	
	// entity logics
	public void initEntityLogic(int id, IEntityLogic logicObject){
		m_entities[id].hasLogicObject = true;
		
		m_entities[id].logicObject = logicObject;
		m_entities[id].logicObject.entityId = id;
		m_entities[id].logicObject.entityEngine = this;
		m_entities[id].logicObject.init();
	}
	
	// entity touch data
	public void initEntityTouchData(int id){
		m_entities[id].hasTouchData = true;
		m_entities[id].touchData.radius = 0f;
		m_entities[id].touchData.dimensions = Vector2.zero;
		m_entities[id].touchData.fingerId = -1;
		m_entities[id].touchData.contactStartedInside = false;
		m_entities[id].touchData.wasInside = false;
		m_entities[id].touchData.consumeTouches = false;
	}
	
	/// <summary>
	/// Returns oldRadius, which changes only when setEntityoldRadius copies the current radius into
	/// it.
	/// </summary>
	public float getEntityRadius(int id){
		return m_entities[id].touchData.oldRadius;
	}
	
	public void setEntityoldRadius(int id){
		m_entities[id].touchData.oldRadius = m_entities[id].touchData.radius;
	}
	
	/// <summary>
	/// A circle and a rectangle are exclusive: updateTouches uses the circle whenever radius &gt;
	/// 0, so this clears the dimensions. On screens wider than 1024 px the radius is multiplied by
	/// PmDeviceInfo.screenScaleFactor.
	/// </summary>
	public void setEntityTouchCircle(int id, float radius, bool consumeTouches){
		if(Screen.width > 1024){
			radius *= PmDeviceInfo.screenScaleFactor;
		}
		
		if(!m_entities[id].hasTouchData){
			initEntityTouchData(id);
		}
		m_entities[id].touchData.radius = radius;
		m_entities[id].touchData.dimensions = Vector2.zero;
		m_entities[id].touchData.consumeTouches = consumeTouches;
	}
	
	/// <summary>
	/// Sets radius to 0 so updateTouches tests the rectangle. The same wide-screen scaling applies.
	/// </summary>
	public void setEntityTouchRect(int id, Vector2 dimensions, bool consumeTouches){
		if(Screen.width > 1024){
			dimensions *= PmDeviceInfo.screenScaleFactor;
		}
		
		if(!m_entities[id].hasTouchData){
			initEntityTouchData(id);
		}
		m_entities[id].touchData.dimensions = dimensions;
		m_entities[id].touchData.radius = 0f;
		m_entities[id].touchData.consumeTouches = consumeTouches;
	}
	
	/// <summary>
	/// Runs after the entity's logic in update(). It tests every unconsumed touch against the area
	/// around the entity's screen position. A finger that begins inside takes ownership, and only
	/// the owner gets move events and ends the interaction. It sends press, release,
	/// releaseOutside, rollIn, rollOut and move to the logic object.
	/// </summary>
	public void updateTouches(int id){
		// object's screen pos
		Vector3 objectScreenPos = m_camera.WorldToScreenPoint(m_entities[id].position);
		
		// calculate touch area, including area size multiplier and screen dependent multiplier (for retina display)
		float calcTouchMultiplier = 1f;
		// With a perspective camera, the area is divided by the object's depth from
		// WorldToScreenPoint.
		if(!m_camera.orthographic){
			// calculate zoom reduction ratio
			calcTouchMultiplier = 1f / objectScreenPos.z;
		}
		// Example with a perspective camera: radius 40 at depth 10, scale 1 and multiplier 1 give
		// 4.
		float touchAreaSize = m_entities[id].touchData.radius * calcTouchMultiplier * this.m_entities[id].scale * FTouchManager.touchAreaSizeMultiplier;
		
		Vector2 touchAreaDimensions = m_entities[id].touchData.dimensions * calcTouchMultiplier * this.m_entities[id].scale * FTouchManager.touchAreaSizeMultiplier;

		
		// check for touch events
		bool entityTouchedByFinger = (m_entities[id].touchData.fingerId != -1);
		bool overEntityTouchArea = false;
		for(int i=0, len=FTouchManager.m_touchAmount; i<len; i++){
			// only check for touch if this fingerId wasn't consumed
			if(!FTouchManager.m_touches[i].wasConsumed){
				bool tmpIsInsideEntity = false;
				if(m_entities[id].touchData.radius > 0f){
					tmpIsInsideEntity = FTouchManager.isTouchInside(i, new Vector2(objectScreenPos.x, objectScreenPos.y), touchAreaSize);
				} else {
					tmpIsInsideEntity = FTouchManager.isTouchInside(i, new Vector2(objectScreenPos.x, objectScreenPos.y), touchAreaDimensions);
				}
				
				if(tmpIsInsideEntity){
					overEntityTouchArea = true;	
				}
				
				// check if this touch can trigger events
				if(FTouchManager.m_touches[i].phase == TouchPhase.Began){
					// Only an unowned entity can be claimed; a second finger that begins inside
					// while one owns it is ignored.
					if(tmpIsInsideEntity && !entityTouchedByFinger){
						// save fingerId, so we can trigger only events for this finger
						m_entities[id].touchData.fingerId = FTouchManager.m_touches[i].fingerId;
						// save if this fingerId started inside the entity
						m_entities[id].touchData.contactStartedInside = true;
						m_entities[id].touchData.wasInside = true;
						
						if(m_entities[id].hasLogicObject){
							// call logic touch 'press'
							m_entities[id].logicObject.handleTouch(TouchEventType.press, m_entities[id].touchData.contactStartedInside, i);
						}
					}
				}
				// if finger is on same place as fingerId, but either just finished touching or cancelled touch (will occur if it moved too much?)
				else if(FTouchManager.m_touches[i].phase == TouchPhase.Ended || FTouchManager.m_touches[i].phase == TouchPhase.Canceled){
					// Ends the interaction either for a touch that ends inside an unowned entity
					// or for the owning finger wherever it ends. It sends release or
					// releaseOutside depending on where the touch is now.
					if((tmpIsInsideEntity && !entityTouchedByFinger) || FTouchManager.m_touches[i].fingerId == m_entities[id].touchData.fingerId){
						
						if(tmpIsInsideEntity){
							if(m_entities[id].hasLogicObject){
								// call logic touch 'release'
								m_entities[id].logicObject.handleTouch(TouchEventType.release, m_entities[id].touchData.contactStartedInside, i);
							}
						} else {
							if(m_entities[id].hasLogicObject){
								// call logic touch 'releaseOutside'
								m_entities[id].logicObject.handleTouch(TouchEventType.releaseOutside, m_entities[id].touchData.contactStartedInside, i);
							}
						}
						
						// reset touch/fingerId data
						m_entities[id].touchData.fingerId = -1;
						m_entities[id].touchData.contactStartedInside = false;
						m_entities[id].touchData.wasInside = false;
					}
				}
				// if event was not triggered by timeout or by the user lifting his finger, on the next phase, the contact can be moved
				// notice: fingerId can be different than touchData.fingerId, if !entityTouchedByFinger
				else if(FTouchManager.m_touches[i].phase == TouchPhase.Moved){
					
					// rollIn
					if(tmpIsInsideEntity){
						if(!m_entities[id].touchData.wasInside){
							
							// ok, if entity is not being touched or if the fingerId can produce further events..
							if(!entityTouchedByFinger || m_entities[id].touchData.fingerId == FTouchManager.m_touches[i].fingerId){
								
								if(m_entities[id].hasLogicObject){
									// call logic touch 'rollIn'
									m_entities[id].logicObject.handleTouch(TouchEventType.rollIn, m_entities[id].touchData.contactStartedInside, i);
								}
								
								m_entities[id].touchData.wasInside = true;
							}
						}
					} 
					// rollOut
					else {
						// if touch waz inside and is this fingerId
						if(m_entities[id].touchData.wasInside
							&& m_entities[id].touchData.fingerId == FTouchManager.m_touches[i].fingerId
						){
							if(m_entities[id].hasLogicObject){
								// call logic touch 'rollOut
								m_entities[id].logicObject.handleTouch(TouchEventType.rollOut, m_entities[id].touchData.contactStartedInside, i);
							}
							
							m_entities[id].touchData.wasInside = false;
						}
					}
					
					
					if(m_entities[id].touchData.fingerId == FTouchManager.m_touches[i].fingerId){
						if(m_entities[id].hasLogicObject){
							// call logic touch 'move'
							m_entities[id].logicObject.handleTouch(TouchEventType.move, m_entities[id].touchData.contactStartedInside, i);
						}
					}
				}
				
				// consume touch
				if(m_entities[id].touchData.consumeTouches){
					// A consumed touch is skipped by entities visited later in the same frame,
					// which in update() are those earlier in the alive list.
					if(tmpIsInsideEntity){
						FTouchManager.m_touches[i].wasConsumed = true;	
					}
				}
			}
		}
		
		// check rollOut in case the entity is over touch area and no finger is creating a move event
		if(!overEntityTouchArea){
			if(m_entities[id].touchData.wasInside){
				if(!entityTouchedByFinger){
					if(m_entities[id].hasLogicObject){
						// call logic touch 'rollOut
						m_entities[id].logicObject.handleTouch(TouchEventType.rollOut, m_entities[id].touchData.contactStartedInside, -1);
					}
					
					m_entities[id].touchData.wasInside = false;
				}
			}
		}
	}
	
	// tweens
	public int addEntityTween(int id, TweenProperty property, TweenStyle tweenStyle, Vector3 startValue, Vector3 endValue, float duration, float delay){
		int tmpId = m_tweener.addTween(tweenStyle, startValue, endValue, duration, delay);
		if(tmpId >= 0){
			// check for tween arrays room
			if(this.m_entities[id].tweens == null){
				this.m_entities[id].tweens = new FEntityTween[5];
			} else {
				int tmpSize = this.m_entities[id].tweens.Length;
				if(this.m_entities[id].tweenAmount >= tmpSize){
					FEntityTween[] tmpTween = this.m_entities[id].tweens;
					this.m_entities[id].tweens = new FEntityTween[tmpSize + 5];
					tmpTween.CopyTo(this.m_entities[id].tweens, 0);
				}
			}
			
			// store entity tween data
			int tweenId = this.m_entities[id].tweenAmount;
			this.m_entities[id].tweens[tweenId].tweenId = tmpId;
			this.m_entities[id].tweens[tweenId].property = property;
			
			// increase tweenAmount
			this.m_entities[id].tweenAmount ++;
		}
		
		return tmpId;
	}
	
	/// <summary>
	/// Releases every recorded tween from the tweener and empties the entity's list.
	/// </summary>
	public void removeEntityTweens(int id){
		int amount = this.m_entities[id].tweenAmount;
		for(int i=0; i<amount; i++){
			m_tweener.removeTween(this.m_entities[id].tweens[i].tweenId);
		}
		this.m_entities[id].tweenAmount = 0;
	}
	
	/// <summary>
	/// After a removal, i-- revisits slot i, which now holds the entry that followed the removed
	/// one.
	/// </summary>
	public void removeEntityTweensWithProperty(int id, TweenProperty property){
		int amount = this.m_entities[id].tweenAmount;
		for(int i=0; i<amount; i++){
			int theTweenId = this.m_entities[id].tweens[i].tweenId;
			if(theTweenId >= 0){
				if(this.m_entities[id].tweens[i].property == property){
					removeEntityTween(id, theTweenId);
					i--;
				}
			}
		}
	}
	
	/// <summary>
	/// Removes the tween from the tweener even if this entity does not list it. The entity's list
	/// is then compacted in the same way as the alive list in removeEntity, with -1 written into
	/// the freed last slot.
	/// </summary>
	public void removeEntityTween(int id, int tweenId){
		m_tweener.removeTween(tweenId);
		
		// arrange tween array
		bool found = true;
		for(int i=0, len=this.m_entities[id].tweenAmount; i<len; i++){
			if(found){
				if(this.m_entities[id].tweens[i].tweenId == tweenId){
					found = false;
				}
			} else {
				this.m_entities[id].tweens[i-1] = this.m_entities[id].tweens[i];
			}
		}
		
		if(!found){
			this.m_entities[id].tweenAmount --;
			this.m_entities[id].tweens[this.m_entities[id].tweenAmount].tweenId = -1;
		}
	}
	
	/// <summary>
	/// Applies each tween's current value to its property. Scale uses only x as a uniform visual
	/// scale, rgb keeps the current alpha, and alpha keeps the current rgb. A tween the tweener
	/// reports as finished is dropped only after its final value has been applied.
	/// </summary>
	public void getTweenedValues(int id){
		int amount = this.m_entities[id].tweenAmount;
		for(int i=0; i<amount; i++){
			int tweenId = this.m_entities[id].tweens[i].tweenId;
			if(tweenId >= 0){
				Vector3 newVal = m_tweener.getTweenValue(tweenId);
				switch(this.m_entities[id].tweens[i].property){
					case TweenProperty.position:
						setEntityPosition(id, newVal);
					break;
					
					case TweenProperty.scale:
						setEntityVisualScale(id, newVal.x);
					break;
					
					case TweenProperty.local_rot:
						setEntityRotation(id, newVal);
					break;
					
					case TweenProperty.rgb:
						setEntityColor(id, new Color(newVal.x, newVal.y, newVal.z, 1), false);
					break;
					
					case TweenProperty.alpha:
						Color oldColor = this.m_entities[id].visualData.color;
						setEntityColor(id, new Color(oldColor.r, oldColor.g, oldColor.b, newVal.x), true);
					break;
				}
				
				// remove tween from tween array, if it finished
				if(!m_tweener.m_tweens[tweenId].alive){
					removeEntityTween(id, tweenId);
					// Compensates for the shift-left in removeEntityTween so the following tween
					// is not skipped.
					i--;
				}
			}
		}
	}
	
	// constraints
	public void initConstraints(int maxConstraints){
		m_useConstraints = true;
		
		m_maxConstraints = maxConstraints;
		m_constraints = new FConstraint[m_maxConstraints];
	}
	
	public int createConstraint(int entity1, Vector3 ent1Offset, int entity2, Vector3 ent2Offset){
		return createConstraint(entity1, ent1Offset, entity2, ent2Offset, 1f);
	}
	
	/// <summary>
	/// Links two entities at rotated, scaled local offsets. The rest length is the distance between
	/// the two anchor points at creation. force is the spring strength. Returns -1 when all
	/// constraint slots are used.
	/// </summary>
	public int createConstraint(int entity1, Vector3 ent1Offset, int entity2, Vector3 ent2Offset, float force){
		int constraintId = findFreeConstraintId();
		if(constraintId >= 0){
			m_constraints[constraintId].alive = true;
			m_constraints[constraintId].ent1 = entity1;
			m_constraints[constraintId].ent2 = entity2;
			m_constraints[constraintId].e1Offset = ent1Offset;
			m_constraints[constraintId].e2Offset = ent2Offset;
			m_constraints[constraintId].e1RotatedOffset = Vector3.zero;
			m_constraints[constraintId].e2RotatedOffset = Vector3.zero;
			m_constraints[constraintId].strength = force;
			
			calculateConstraintOffsetRotations(constraintId);
			
			Vector3 p1 = m_entities[entity1].position + m_constraints[constraintId].e1RotatedOffset;
			Vector3 p2 = m_entities[entity2].position + m_constraints[constraintId].e2RotatedOffset;
			
			// calculate constraint rest length
			Vector3 restLengthTotal = p1-p2;
			m_constraints[constraintId].restLength = restLengthTotal.magnitude;
		}
		
		return constraintId;
	}
	
	/// <summary>
	/// A zero offset skips the helper, and its rotated offset keeps its previous value, which is
	/// zero from creation.
	/// </summary>
	private void calculateConstraintOffsetRotations(int constraintId){
		if(m_constraints[constraintId].e1Offset != Vector3.zero){
			int ent1 = m_constraints[constraintId].ent1;
			
			m_transformHelper.transform.position = m_entities[ent1].position;
			m_transformHelper.transform.eulerAngles = m_entities[ent1].rotation;
			m_constraints[constraintId].e1RotatedOffset = 
				m_transformHelper.transform.TransformPoint(m_constraints[constraintId].e1Offset * m_entities[ent1].scale) - m_entities[ent1].position;
		}
		if(m_constraints[constraintId].e2Offset != Vector3.zero){
			int ent2 = m_constraints[constraintId].ent2;
			
			m_transformHelper.transform.position = m_entities[ent2].position;
			m_transformHelper.transform.eulerAngles = m_entities[ent2].rotation;
			m_constraints[constraintId].e2RotatedOffset = 
				m_transformHelper.transform.TransformPoint(m_constraints[constraintId].e2Offset * m_entities[ent2].scale) - m_entities[ent2].position;
		}
	}
	
	/// <summary>
	/// Linear search for the first slot whose alive flag is false.
	/// </summary>
	private int findFreeConstraintId(){
		for(int i=0; i<m_maxConstraints; i++){
			if(!m_constraints[i].alive){
				return i;
			}
		}
		return -1;
	}
	
	/// <summary>
	/// Moves the two linked entities along the line between their anchor points, in proportion to
	/// the stretch, and splits the correction by weight. Example: rest 2, current 3, strength 1,
	/// weights 1 and 3 give F=1, fx1=-0.375 and fx2=0.125, so the distance becomes 2.5.
	/// </summary>
	private void updateConstraints(){
		for(int i=0; i<m_maxConstraints; i++){
			if(m_constraints[i].alive){
				// calculate offset positions
				calculateConstraintOffsetRotations(i);
				
				int ent1 = m_constraints[i].ent1;
				int ent2 = m_constraints[i].ent2;
				
				Vector3 p1 = m_entities[ent1].position + m_constraints[i].e1RotatedOffset;
				Vector3 p2 = m_entities[ent2].position + m_constraints[i].e2RotatedOffset;
				
				// calculating euclidian distances for both axleys
				Vector3 restLengthTotal = p1-p2;
				float restLength = restLengthTotal.magnitude;
				// A zero distance would make the direction undefined, so it is replaced by a tiny
				// value.
				if(restLength == 0f){
					restLength = 0.0001f;
				}
					
				{
					// calculate total weight for proportional force (lighter object will have more acceleration)
					float totalWeight = m_entities[ent1].simplePhysicsData.weight + m_entities[ent2].simplePhysicsData.weight;
					
					// calculate resulting force
					float forceIntensity = m_constraints[i].strength * (restLength - m_constraints[i].restLength);
					
					// normalize distance vector
					restLengthTotal.Normalize();
					
					// calculate separated effect forces
					float fx1 = -(forceIntensity * m_entities[ent2].simplePhysicsData.weight) / totalWeight;
					float fx2 = (forceIntensity * m_entities[ent1].simplePhysicsData.weight) / totalWeight;
					
					// calculate separated weighted forces
					fx1 *= 0.5f;
					fx2 *= 0.5f;
					
					// finally, calculate resulting orientations and apply force to entities
					m_entities[ent1].simplePhysicsData.velocity += restLengthTotal * fx1;
					m_entities[ent2].simplePhysicsData.velocity += restLengthTotal * fx2;
					
					// instant force test
					m_entities[ent1].position += restLengthTotal * fx1;
					m_entities[ent2].position += restLengthTotal * fx2;
				}
			}
		}
	}
	
	
	
	/// <summary>
	/// Pops the top of the free stack. On a fresh engine with 4 slots, ids come out as 3, 2, 1, 0.
	/// If 2 is then removed, the next add returns 2 again.
	/// </summary>
	int findFreeEntityId(){
		if(m_freeCount > 0){
			m_freeCount--;
			return m_freeList[m_freeCount];
		}
		return -1;
	}
	
	// static bit functions
	public static int setFlag(int store, int flag){
		return store = store | (1 << (flag & 31));
	}
	public static int resetFlag(int store, int flag){
		return store = store & ~(1 << (flag & 31));
	}
	/// <summary>
	/// No explicit mask here, but C# already uses only the low 5 bits of an int shift count, so
	/// this reads the same bit that setFlag and resetFlag write.
	/// </summary>
	public static bool getFlag(int store, int flag){
		return !((store & (1 << flag)) == 0);
	}
	
	/// <summary>
	/// Removes all entities, releasing their tweens, sprites and GameObjects, then destroys the
	/// helper object. The engine should not be used afterwards.
	/// </summary>
	public void destroy(){
		clear();
		
		// destroy helper game object
		GameObject.Destroy(m_transformHelper);
	}

	~FEntityEngine(){
	}
}
