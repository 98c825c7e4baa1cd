using UnityEngine;

/// <summary>
/// Draws a fixed-capacity pool of sprites as one quad mesh on a GameObject named "FSpriteEngine".
/// Sprites are addressed by index, like FEntityEngine's entities: an id is free while it sits in
/// m_freeList[0..m_freeCount) and alive while it sits in m_aliveList[0..m_aliveCount). update()
/// runs the tweens, then rebuilds the mesh: one quad (4 vertices, 2 triangles) per visible sprite,
/// in ascending sortValue, so a higher order draws on top.
/// </summary>
public class FSpriteEngine {
	int m_maxSprites;
	public FSprite[] m_sprites;
	/// <summary>
	/// Used as a stack. Filled so that the first id handed out is 0.
	/// </summary>
	int[] m_freeList;
	int m_freeCount;
	/// <summary>
	/// Alive ids in draw order (ascending sortValue, ties in the order they were added).
	/// </summary>
	int[] m_aliveList;
	int m_aliveCount;
	bool m_sortBySortValue;
	
	/// <summary>
	/// The part of each sprite's position that its additivePosition tweens put there in the last
	/// update, taken off again before the next values are added.
	/// </summary>
	Vector3[] m_additiveOffsets;
	
	public FTweener m_tweener;
	
	public GameObject m_gameObject;
	public MeshFilter m_meshFilter;
	public Mesh m_mesh;
	MeshRenderer m_meshRenderer;
	Material m_material;
	
	Camera m_camera;
	int m_layer;
	int m_texWidth;
	int m_texHeight;
	
	/// <summary>
	/// With dynamic resize the mesh starts empty and grows (by doubling) as more sprites are
	/// visible; otherwise it holds room for every sprite from the start. Unused quads are
	/// collapsed to a point.
	/// </summary>
	bool m_useDynamicMeshResize;
	int m_quadCapacity;
	int m_quadsUsed;
	Vector3[] m_vertices;
	Vector2[] m_uvs;
	Color[] m_colors;
	int[] m_triangles;
	
	/// <summary>
	/// New sprites face the camera (in 3d mode) when this is set.
	/// </summary>
	bool m_billboardSprites;
	
	/// <summary>
	/// Multiplies every quad's size (frame pixels × sprite scale × global scale); positions are not
	/// scaled.
	/// </summary>
	public float m_globalScale;
	/// <summary>
	/// In 2d mode a rotation is only its z angle (angle, childAngle) and billboarding is ignored;
	/// otherwise the quaternions (rotation, childRotation) are used.
	/// </summary>
	public bool m_2dMode;
	/// <summary>
	/// Turns every sprite quad that is not billboarded in 3d mode; positions stay where they are.
	/// </summary>
	Quaternion m_engineRotation;
	
	public FSpriteEngine(string materialPath, Camera camera, int layer, int maxSprites, int texWidth, int texHeight, bool useDynamicMeshResize, bool billboardSprites){
		m_maxSprites = maxSprites;
		m_sprites = new FSprite[m_maxSprites];
		m_freeList = new int[m_maxSprites];
		m_aliveList = new int[m_maxSprites];
		m_additiveOffsets = new Vector3[m_maxSprites];
		
		m_camera = camera;
		m_layer = layer;
		m_texWidth = texWidth;
		m_texHeight = texHeight;
		m_useDynamicMeshResize = useDynamicMeshResize;
		m_billboardSprites = billboardSprites;
		
		m_globalScale = 1f;
		m_2dMode = false;
		m_engineRotation = Quaternion.identity;
		
		m_freeCount = m_maxSprites;
		for(int i=0; i<m_maxSprites; i++){
			m_freeList[i] = m_maxSprites - 1 - i;
			
			// Unused child slots read -1, so a child list can be indexed even when empty.
			m_sprites[i].children = new int[5];
			for(int j=0; j<5; j++){
				m_sprites[i].children[j] = -1;
			}
		}
		m_aliveCount = 0;
		
		m_tweener = new FTweener(m_maxSprites * 2);
		
		// game object drawing the mesh
		m_gameObject = new GameObject("FSpriteEngine");
		m_gameObject.layer = m_layer;
		m_meshFilter = m_gameObject.AddComponent<MeshFilter>();
		m_meshRenderer = m_gameObject.AddComponent<MeshRenderer>();
		m_material = Resources.Load(materialPath) as Material;
		m_meshRenderer.material = m_material;
		
		m_mesh = new Mesh();
		m_mesh.MarkDynamic();
		m_meshFilter.mesh = m_mesh;
		
		m_quadCapacity = 0;
		m_quadsUsed = 0;
		resizeMesh(m_useDynamicMeshResize ? 0 : m_maxSprites);
	}
	
	public int addSprite(float x, float y, float z, FFrame frame){
		return addSprite(new Vector3(x, y, z), frame);
	}
	
	/// <summary>
	/// Returns the new id, or -1 when the pool is full. The sprite starts visible, white, at scale
	/// 1, unrotated, with no parent, sized to the frame.
	/// </summary>
	public int addSprite(Vector3 position, FFrame frame){
		if(m_freeCount <= 0){
			return -1;
		}
		m_freeCount--;
		int id = m_freeList[m_freeCount];
		
		m_sprites[id].alive = true;
		m_sprites[id].invisible = false;
		m_sprites[id].billboard = m_billboardSprites;
		
		m_sprites[id].globalPos = position;
		m_sprites[id].localPos = position;
		m_sprites[id].angle = 0f;
		m_sprites[id].childAngle = 0f;
		m_sprites[id].rotation = Quaternion.identity;
		m_sprites[id].childRotation = Quaternion.identity;
		m_sprites[id].scale = 1f;
		m_sprites[id].childScale = 1f;
		m_sprites[id].width = frame.width;
		m_sprites[id].height = frame.height;
		
		m_sprites[id].color = Color.white;
		m_sprites[id].frame = frame;
		m_sprites[id].vertDataId = -1;
		m_sprites[id].sortValue = 0f;
		
		m_sprites[id].parent = -1;
		m_sprites[id].childAmount = 0;
		m_sprites[id].p_inheritParentRotation = false;
		m_sprites[id].p_inheritParentScale = false;
		m_sprites[id].p_inheritParentColor = false;
		m_sprites[id].p_inheritParentAlpha = false;
		
		m_sprites[id].tweenAmount = 0;
		m_additiveOffsets[id] = Vector3.zero;
		
		m_aliveList[m_aliveCount] = id;
		m_aliveCount++;
		m_sortBySortValue = true;
		
		updateSpriteTransform(id);
		
		return id;
	}
	
	/// <summary>
	/// Removes the sprite with its tweens and all its children, and takes it off its parent's child
	/// list. Removing a sprite that is not alive does nothing.
	/// </summary>
	public void removeSprite(int id){
		if(!m_sprites[id].alive){
			return;
		}
		
		removeTweens(id);
		removeAndDeleteAllChildrenFromSprite(id);
		if(m_sprites[id].parent >= 0){
			removeChild(m_sprites[id].parent, id);
		}
		
		m_sprites[id].alive = false;
		m_sprites[id].vertDataId = -1;
		m_freeList[m_freeCount] = id;
		m_freeCount++;
		
		// take it off the alive list, keeping the order of the rest
		bool found = false;
		for(int i=0; i<m_aliveCount; i++){
			if(found){
				m_aliveList[i-1] = m_aliveList[i];
			} else if(m_aliveList[i] == id){
				found = true;
			}
		}
		if(found){
			m_aliveCount--;
			m_aliveList[m_aliveCount] = -1;
		}
	}
	
	public void removeAndDeleteAllChildrenFromSprite(int id){
		// Each removal takes the child off this list, so the last entry is always the next one.
		while(m_sprites[id].childAmount > 0){
			removeSprite(m_sprites[id].children[m_sprites[id].childAmount - 1]);
		}
	}
	
	private void removeChild(int parent, int child){
		bool found = false;
		for(int i=0; i<m_sprites[parent].childAmount; i++){
			if(found){
				m_sprites[parent].children[i-1] = m_sprites[parent].children[i];
			} else if(m_sprites[parent].children[i] == child){
				found = true;
			}
		}
		if(found){
			m_sprites[parent].childAmount--;
			m_sprites[parent].children[m_sprites[parent].childAmount] = -1;
		}
		
		m_sprites[child].parent = -1;
		m_sprites[child].localPos = m_sprites[child].globalPos;
		updateSpriteTransform(child);
	}
	
	public void addChildToSprite(int parent, int child){
		addChildToSprite(parent, child, true, true, true, true);
	}
	
	/// <summary>
	/// The child keeps its current place: its local position is taken from where it is now,
	/// relative to the parent. From then on it moves with the parent's position, child rotation and
	/// child scale; the flags choose whether its own quad also takes the parent's child rotation,
	/// child scale, colour and alpha. Colour and alpha are copied on attach and on every later
	/// change of the parent's.
	/// </summary>
	public void addChildToSprite(int parent, int child, bool inheritRotation, bool inheritScale, bool inheritColor, bool inheritAlpha){
		if(m_sprites[child].parent >= 0){
			removeChild(m_sprites[child].parent, child);
		}
		
		// increase 'children' size if needed
		int amount = m_sprites[parent].childAmount;
		if(amount >= m_sprites[parent].children.Length){
			int[] tmpChildren = m_sprites[parent].children;
			m_sprites[parent].children = new int[amount + 5];
			for(int i=amount; i<amount + 5; i++){
				m_sprites[parent].children[i] = -1;
			}
			tmpChildren.CopyTo(m_sprites[parent].children, 0);
		}
		m_sprites[parent].children[amount] = child;
		m_sprites[parent].childAmount++;
		
		m_sprites[child].parent = parent;
		m_sprites[child].p_inheritParentRotation = inheritRotation;
		m_sprites[child].p_inheritParentScale = inheritScale;
		m_sprites[child].p_inheritParentColor = inheritColor;
		m_sprites[child].p_inheritParentAlpha = inheritAlpha;
		
		m_sprites[child].localPos = globalToLocal(parent, m_sprites[child].globalPos);
		updateSpriteTransform(child);
		
		setColor(child, m_sprites[parent].color, inheritColor, inheritAlpha);
	}
	
	public void setSpritePosition(int id, Vector3 position){
		setSpritePosition(id, position, false);
	}
	
	/// <summary>
	/// A local position is relative to the parent (in its child rotation and child scale); a
	/// sprite without a parent has the same local and global position.
	/// </summary>
	public void setSpritePosition(int id, Vector3 position, bool local){
		int parent = m_sprites[id].parent;
		if(local || parent < 0){
			m_sprites[id].localPos = position;
		} else {
			m_sprites[id].localPos = globalToLocal(parent, position);
		}
		updateSpriteTransform(id);
	}
	
	public void setSpriteRotation(int id, Vector3 rotation){
		m_sprites[id].angle = rotation.z;
		m_sprites[id].rotation = Quaternion.Euler(rotation);
		updateSpriteTransform(id);
	}
	
	/// <summary>
	/// Adds to the current rotation, once per call.
	/// </summary>
	public void rotateSprite(int id, Vector3 rotation){
		m_sprites[id].angle += rotation.z;
		m_sprites[id].rotation = m_sprites[id].rotation * Quaternion.Euler(rotation);
		updateSpriteTransform(id);
	}
	
	/// <summary>
	/// The rotation that the children's positions (and, when they inherit it, their quads) take.
	/// </summary>
	public void setSpriteChildRotation(int id, Vector3 rotation){
		m_sprites[id].childAngle = rotation.z;
		m_sprites[id].childRotation = Quaternion.Euler(rotation);
		updateSpriteTransform(id);
	}
	
	public void setSpriteScale(int id, float scale){
		m_sprites[id].scale = scale;
		updateSpriteTransform(id);
	}
	
	public void setSpriteChildScale(int id, float scale){
		m_sprites[id].childScale = scale;
		updateSpriteTransform(id);
	}
	
	/// <summary>
	/// Size of the quad before scaling, in the same units as the frame's pixels.
	/// </summary>
	public void setSpriteDimensions(int id, float width, float height){
		m_sprites[id].width = width;
		m_sprites[id].height = height;
	}
	
	/// <summary>
	/// Also resizes the quad to the new frame.
	/// </summary>
	public void setSpriteFrame(int id, FFrame frame){
		m_sprites[id].frame = frame;
		m_sprites[id].width = frame.width;
		m_sprites[id].height = frame.height;
	}
	
	public void setSpriteColor(int id, Color color){
		setSpriteColor(id, color, true);
	}
	
	/// <summary>
	/// With setAlpha false only r, g and b change. Children that inherit colour (alpha) get the
	/// same r, g, b (alpha), and so on down.
	/// </summary>
	public void setSpriteColor(int id, Color color, bool setAlpha){
		setColor(id, color, true, setAlpha);
	}
	
	public void setSpriteAlpha(int id, float alpha){
		setColor(id, new Color(1f, 1f, 1f, alpha), false, true);
	}
	
	private void setColor(int id, Color color, bool setRgb, bool setAlpha){
		if(setRgb){
			m_sprites[id].color.r = color.r;
			m_sprites[id].color.g = color.g;
			m_sprites[id].color.b = color.b;
		}
		if(setAlpha){
			m_sprites[id].color.a = color.a;
		}
		
		for(int i=0; i<m_sprites[id].childAmount; i++){
			int child = m_sprites[id].children[i];
			bool childRgb = setRgb && m_sprites[child].p_inheritParentColor;
			bool childAlpha = setAlpha && m_sprites[child].p_inheritParentAlpha;
			if(childRgb || childAlpha){
				setColor(child, color, childRgb, childAlpha);
			}
		}
	}
	
	public void setSpriteVisibility(int id, bool visible){
		setSpriteVisibility(id, visible, true);
	}
	
	/// <summary>
	/// A hidden sprite gets no quad in the mesh. Its children keep their own visibility unless
	/// alsoChildren is set.
	/// </summary>
	public void setSpriteVisibility(int id, bool visible, bool alsoChildren){
		m_sprites[id].invisible = !visible;
		
		if(alsoChildren){
			for(int i=0; i<m_sprites[id].childAmount; i++){
				setSpriteVisibility(m_sprites[id].children[i], visible, true);
			}
		}
	}
	
	public void setSpriteBillboarding(int id, bool billboard){
		m_sprites[id].billboard = billboard;
	}
	
	public void setSpriteOrder(int id, float order){
		setSpriteOrder(id, order, false);
	}
	
	/// <summary>
	/// Sprites with a higher order draw on top. The draw list is re-sorted once, in the next update.
	/// </summary>
	public void setSpriteOrder(int id, float order, bool alsoChildren){
		m_sprites[id].sortValue = order;
		m_sortBySortValue = true;
		
		if(alsoChildren){
			for(int i=0; i<m_sprites[id].childAmount; i++){
				setSpriteOrder(m_sprites[id].children[i], order, true);
			}
		}
	}
	
	// tweens
	/// <summary>
	/// Returns the tween id (the engine's m_tweener holds it), or -1 when the tweener is full. The
	/// value is written to the sprite in every update, the start value while the delay runs;
	/// scale tweens use x, rotation tweens are euler angles, rgb is (r, g, b), alpha is x.
	/// </summary>
	public int addTweenToSprite(int id, TweenProperty property, TweenStyle tweenStyle, Vector3 startValue, Vector3 endValue, float duration, float delay){
		int tmpId = m_tweener.addTween(tweenStyle, startValue, endValue, duration, delay);
		if(tmpId >= 0){
			// check for tween arrays room
			if(m_sprites[id].tweens == null){
				m_sprites[id].tweens = new FSpriteTween[5];
			} else if(m_sprites[id].tweenAmount >= m_sprites[id].tweens.Length){
				FSpriteTween[] tmpTweens = m_sprites[id].tweens;
				m_sprites[id].tweens = new FSpriteTween[tmpTweens.Length + 5];
				tmpTweens.CopyTo(m_sprites[id].tweens, 0);
			}
			
			int index = m_sprites[id].tweenAmount;
			m_sprites[id].tweens[index].tweenId = tmpId;
			m_sprites[id].tweens[index].property = property;
			m_sprites[id].tweenAmount++;
		}
		return tmpId;
	}
	
	public void removeTweens(int id){
		for(int i=0; i<m_sprites[id].tweenAmount; i++){
			m_tweener.removeTween(m_sprites[id].tweens[i].tweenId);
			m_sprites[id].tweens[i].tweenId = -1;
		}
		m_sprites[id].tweenAmount = 0;
	}
	
	public int aliveTweenCount(int id){
		int count = 0;
		for(int i=0; i<m_sprites[id].tweenAmount; i++){
			if(m_tweener.m_tweens[m_sprites[id].tweens[i].tweenId].alive){
				count++;
			}
		}
		return count;
	}
	
	/// <summary>
	/// Writes each tween's current value to its property, then drops the tweens that ended (their
	/// final value has just been written). additivePosition values are summed on top of the
	/// position.
	/// </summary>
	private void getTweenedValues(int id){
		bool positionSet = false;
		bool hasAdditive = false;
		Vector3 additive = Vector3.zero;
		
		for(int i=0; i<m_sprites[id].tweenAmount; i++){
			Vector3 newVal = m_tweener.getTweenValue(m_sprites[id].tweens[i].tweenId);
			switch(m_sprites[id].tweens[i].property){
				case TweenProperty.position:
					setSpritePosition(id, newVal, false);
					positionSet = true;
				break;
				
				case TweenProperty.additivePosition:
					additive += newVal;
					hasAdditive = true;
				break;
				
				case TweenProperty.scale:
					setSpriteScale(id, newVal.x);
				break;
				
				case TweenProperty.child_and_local_scale:
					setSpriteChildScale(id, newVal.x);
					setSpriteScale(id, newVal.x);
				break;
				
				case TweenProperty.local_rot:
					setSpriteRotation(id, newVal);
				break;
				
				case TweenProperty.child_rot:
					setSpriteChildRotation(id, newVal);
				break;
				
				case TweenProperty.rgb:
					setSpriteColor(id, new Color(newVal.x, newVal.y, newVal.z, 1f), false);
				break;
				
				case TweenProperty.alpha:
					setSpriteAlpha(id, newVal.x);
				break;
			}
		}
		
		if(hasAdditive){
			// A position tween has just set the plain position; otherwise last update's offset
			// is still in it.
			Vector3 basePos = m_sprites[id].globalPos;
			if(!positionSet){
				basePos -= m_additiveOffsets[id];
			}
			setSpritePosition(id, basePos + additive, false);
		}
		// Once the additive tweens are gone their last offset stays in the position.
		m_additiveOffsets[id] = additive;
		
		// remove tweens that finished
		for(int i=m_sprites[id].tweenAmount-1; i>=0; i--){
			if(!m_tweener.m_tweens[m_sprites[id].tweens[i].tweenId].alive){
				for(int j=i+1; j<m_sprites[id].tweenAmount; j++){
					m_sprites[id].tweens[j-1] = m_sprites[id].tweens[j];
				}
				m_sprites[id].tweenAmount--;
				m_sprites[id].tweens[m_sprites[id].tweenAmount].tweenId = -1;
			}
		}
	}
	
	// hierarchy
	/// <summary>
	/// Recomputes the sprite's global position and inherited rotation and scale from its parent,
	/// then does the same for its children.
	/// </summary>
	private void updateSpriteTransform(int id){
		int parent = m_sprites[id].parent;
		if(parent >= 0){
			Vector3 offset = rotateByChildRotation(parent, m_sprites[id].localPos) * m_sprites[parent].inheritedChildScale;
			m_sprites[id].globalPos = m_sprites[parent].globalPos + offset;
			
			if(m_sprites[id].p_inheritParentRotation){
				m_sprites[id].inheritedAngle = m_sprites[parent].inheritedChildAngle + m_sprites[id].angle;
				m_sprites[id].inheritedChildAngle = m_sprites[parent].inheritedChildAngle + m_sprites[id].childAngle;
				m_sprites[id].inheritedRotation = m_sprites[parent].inheritedChildRotation * m_sprites[id].rotation;
				m_sprites[id].inheritedChildRotation = m_sprites[parent].inheritedChildRotation * m_sprites[id].childRotation;
			} else {
				setOwnRotation(id);
			}
			
			if(m_sprites[id].p_inheritParentScale){
				m_sprites[id].inheritedScale = m_sprites[parent].inheritedChildScale * m_sprites[id].scale;
				m_sprites[id].inheritedChildScale = m_sprites[parent].inheritedChildScale * m_sprites[id].childScale;
			} else {
				m_sprites[id].inheritedScale = m_sprites[id].scale;
				m_sprites[id].inheritedChildScale = m_sprites[id].childScale;
			}
		} else {
			m_sprites[id].globalPos = m_sprites[id].localPos;
			setOwnRotation(id);
			m_sprites[id].inheritedScale = m_sprites[id].scale;
			m_sprites[id].inheritedChildScale = m_sprites[id].childScale;
		}
		for(int i=0; i<m_sprites[id].childAmount; i++){
			updateSpriteTransform(m_sprites[id].children[i]);
		}
	}
	
	private void setOwnRotation(int id){
		m_sprites[id].inheritedAngle = m_sprites[id].angle;
		m_sprites[id].inheritedChildAngle = m_sprites[id].childAngle;
		m_sprites[id].inheritedRotation = m_sprites[id].rotation;
		m_sprites[id].inheritedChildRotation = m_sprites[id].childRotation;
	}
	
	private Vector3 rotateByChildRotation(int parent, Vector3 v){
		if(m_2dMode){
			return rotateZ(v, m_sprites[parent].inheritedChildAngle);
		}
		return m_sprites[parent].inheritedChildRotation * v;
	}
	
	/// <summary>
	/// The inverse of the placement in updateSpriteTransform. A parent with child scale 0 leaves
	/// the offset unscaled.
	/// </summary>
	private Vector3 globalToLocal(int parent, Vector3 globalPos){
		Vector3 offset = globalPos - m_sprites[parent].globalPos;
		if(m_2dMode){
			offset = rotateZ(offset, -m_sprites[parent].inheritedChildAngle);
		} else {
			offset = Quaternion.Inverse(m_sprites[parent].inheritedChildRotation) * offset;
		}
		float scale = m_sprites[parent].inheritedChildScale;
		if(scale != 0f){
			offset /= scale;
		}
		return offset;
	}
	
	/// <summary>
	/// Counter-clockwise by angle degrees, as Unity turns about z.
	/// </summary>
	private static Vector3 rotateZ(Vector3 v, float angle){
		float rad = angle * Mathf.Deg2Rad;
		float cos = Mathf.Cos(rad);
		float sin = Mathf.Sin(rad);
		return new Vector3(v.x * cos - v.y * sin, v.x * sin + v.y * cos, v.z);
	}
	
	// engine settings
	public void set2dMode(bool mode){
		m_2dMode = mode;
		updateAllTransforms();
	}
	
	public void setEngineGlobalScale(float scale){
		m_globalScale = scale;
	}
	
	public void setEngineRotation(Quaternion rotation){
		m_engineRotation = rotation;
	}
	
	private void updateAllTransforms(){
		for(int i=0; i<m_aliveCount; i++){
			int id = m_aliveList[i];
			if(m_sprites[id].parent < 0){
				updateSpriteTransform(id);
			}
		}
	}
	
	/// <summary>
	/// Advances the tweens by this frame's time, writes their values, then rebuilds the mesh.
	/// </summary>
	public void update(){
		m_tweener.update();
		
		for(int i=0; i<m_aliveCount; i++){
			int id = m_aliveList[i];
			if(m_sprites[id].tweenAmount > 0){
				getTweenedValues(id);
			}
		}
		
		if(m_sortBySortValue){
			sortAliveListBySortValue();
			m_sortBySortValue = false;
		}
		
		updateMesh();
	}
	
	/// <summary>
	/// Insertion sort by ascending sortValue; ties keep their order.
	/// </summary>
	private void sortAliveListBySortValue(){
		for(int i=1; i<m_aliveCount; i++){
			int j;
			int tmp = m_aliveList[i];
			float tmpValue = m_sprites[tmp].sortValue;
			
			for(j = i; j > 0 && m_sprites[m_aliveList[j-1]].sortValue > tmpValue; j--){
				m_aliveList[j] = m_aliveList[j-1];
			}
			m_aliveList[j] = tmp;
		}
	}
	
	// mesh
	/// <summary>
	/// Quads are written in draw order; vertDataId is the sprite's quad index, or -1 when hidden.
	/// Vertex order per quad: top left, top right, bottom left, bottom right.
	/// </summary>
	private void updateMesh(){
		int visible = 0;
		for(int i=0; i<m_aliveCount; i++){
			if(!m_sprites[m_aliveList[i]].invisible){
				visible++;
			}
		}
		if(visible > m_quadCapacity){
			resizeMesh(Mathf.Min(Mathf.Max(visible, m_quadCapacity * 2), m_maxSprites));
		}
		
		int quad = 0;
		for(int i=0; i<m_aliveCount; i++){
			int id = m_aliveList[i];
			if(m_sprites[id].invisible){
				m_sprites[id].vertDataId = -1;
			} else {
				m_sprites[id].vertDataId = quad;
				writeQuad(id, quad);
				quad++;
			}
		}
		
		// collapse the quads that were used last time but not now
		for(int v=quad*4; v<m_quadsUsed*4; v++){
			m_vertices[v] = Vector3.zero;
		}
		m_quadsUsed = quad;
		
		m_mesh.vertices = m_vertices;
		m_mesh.uv = m_uvs;
		m_mesh.colors = m_colors;
		m_mesh.RecalculateBounds();
	}
	
	private void writeQuad(int id, int quad){
		FSprite s = m_sprites[id];
		
		// quad axes
		if(m_2dMode){
			float rad = s.inheritedAngle * Mathf.Deg2Rad;
			s.relRight = new Vector3(Mathf.Cos(rad), Mathf.Sin(rad), 0f);
			s.relUp = new Vector3(-Mathf.Sin(rad), Mathf.Cos(rad), 0f);
		} else {
			Quaternion rot = m_engineRotation * s.inheritedRotation;
			if(s.billboard){
				// faces the camera, seen from the engine object's space
				rot = Quaternion.Inverse(m_gameObject.transform.rotation) * m_camera.transform.rotation * s.inheritedRotation;
			}
			s.relRight = rot * Vector3.right;
			s.relUp = rot * Vector3.up;
		}
		
		float size = s.inheritedScale * m_globalScale * 0.5f;
		Vector3 right = s.relRight * (s.width * size);
		Vector3 up = s.relUp * (s.height * size);
		
		int v = quad * 4;
		m_vertices[v] = s.globalPos - right + up;
		m_vertices[v+1] = s.globalPos + right + up;
		m_vertices[v+2] = s.globalPos - right - up;
		m_vertices[v+3] = s.globalPos + right - up;
		
		// frame rectangles count y from the top of the texture, uv from the bottom
		float u0 = (float)s.frame.x / m_texWidth;
		float u1 = (float)(s.frame.x + s.frame.width) / m_texWidth;
		float vTop = 1f - (float)s.frame.y / m_texHeight;
		float vBottom = 1f - (float)(s.frame.y + s.frame.height) / m_texHeight;
		if(s.frame.flipX){
			float tmp = u0;
			u0 = u1;
			u1 = tmp;
		}
		if(s.frame.flipY){
			float tmp = vTop;
			vTop = vBottom;
			vBottom = tmp;
		}
		m_uvs[v] = new Vector2(u0, vTop);
		m_uvs[v+1] = new Vector2(u1, vTop);
		m_uvs[v+2] = new Vector2(u0, vBottom);
		m_uvs[v+3] = new Vector2(u1, vBottom);
		
		m_colors[v] = s.color;
		m_colors[v+1] = s.color;
		m_colors[v+2] = s.color;
		m_colors[v+3] = s.color;
	}
	
	/// <summary>
	/// Only ever grows, so the new triangles never point past the vertices already in the mesh.
	/// </summary>
	private void resizeMesh(int quads){
		Vector3[] vertices = new Vector3[quads * 4];
		Vector2[] uvs = new Vector2[quads * 4];
		Color[] colors = new Color[quads * 4];
		if(m_vertices != null){
			m_vertices.CopyTo(vertices, 0);
			m_uvs.CopyTo(uvs, 0);
			m_colors.CopyTo(colors, 0);
		}
		m_vertices = vertices;
		m_uvs = uvs;
		m_colors = colors;
		
		// two clockwise triangles per quad: top left, top right, bottom left and bottom left, top
		// right, bottom right
		m_triangles = new int[quads * 6];
		for(int q=0; q<quads; q++){
			m_triangles[q*6] = q*4;
			m_triangles[q*6+1] = q*4+1;
			m_triangles[q*6+2] = q*4+2;
			m_triangles[q*6+3] = q*4+2;
			m_triangles[q*6+4] = q*4+1;
			m_triangles[q*6+5] = q*4+3;
		}
		m_quadCapacity = quads;
		
		m_mesh.vertices = m_vertices;
		m_mesh.uv = m_uvs;
		m_mesh.colors = m_colors;
		m_mesh.triangles = m_triangles;
	}
	
	/// <summary>
	/// Removes every sprite and tween. The mesh empties in the next update.
	/// </summary>
	public void clear(){
		for(int i=0; i<m_maxSprites; i++){
			if(m_sprites[i].alive){
				removeSprite(i);
			}
		}
		m_tweener.removeAllTweens();
	}
	
	/// <summary>
	/// A new GameObject holding a copy of the mesh as it is now, with the same material and layer.
	/// </summary>
	public GameObject cloneAsGameObject(){
		GameObject clone = new GameObject("FSpriteEngineClone");
		clone.layer = m_layer;
		
		Mesh mesh = new Mesh();
		mesh.vertices = m_mesh.vertices;
		mesh.uv = m_mesh.uv;
		mesh.colors = m_mesh.colors;
		mesh.triangles = m_mesh.triangles;
		
		MeshFilter filter = clone.AddComponent<MeshFilter>();
		filter.mesh = mesh;
		MeshRenderer meshRenderer = clone.AddComponent<MeshRenderer>();
		meshRenderer.material = m_material;
		
		return clone;
	}
	
	/// <summary>
	/// Removes every sprite and destroys the mesh and the game object. The engine should not be
	/// used afterwards.
	/// </summary>
	public void destroy(){
		clear();
		
		Object.Destroy(m_mesh);
		Object.Destroy(m_gameObject);
	}
}
