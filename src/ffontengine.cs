/*
 * Loads a bitmap font description and turns text into glyph sprites in its own sprite engine. The
 * constructor reads space-separated key=value records line by line into a 256-entry glyph table
 * and sizes the sprite engine from the texture size. createString and createRadialString add a
 * hidden anchor sprite and attach one child sprite per visible glyph, laid out in rows or around a
 * circle. The anchor id is what the later setters, rotation and removal take.
 * createEntityFromEngineAndClear bakes everything currently drawn into a single entity and then
 * clears the engine.
 */
using UnityEngine;
using System.IO;

public class FFontEngine {
	
	
	private TextAsset m_fontProperties;
	private StringReader sr;
	/// <summary>
	/// Indexed by character code, so only codes below 256 can be drawn, and the layout loops skip
	/// higher codes.
	/// </summary>
	private FCharacter[] m_characters = new FCharacter[256];
	private int m_width;
	private int m_height;
	public float m_lineHeight;
	private int m_baseLine;
	public FSpriteEngine m_spriteEngine;
	
	public FFontEngine(string _fontFolder, int maxCharacters, Camera cam, int layer, bool useDynamicMeshResize) {
		
		m_fontProperties = Resources.Load(_fontFolder + "/properties") as TextAsset;
		
		sr = new StringReader(m_fontProperties.text);
		
		string line;
		
		while((line = sr.ReadLine()) != null) {
			
			string[] ary = line.Split(new char[]{' '});
			
			//Texture Properties (common)
			if(ary[0] == "common") {
				
				// The common record is read by position: line height, base, texture width and
				// texture height must be its second to fifth fields.
				string[] lHeight = ary[1].Split(new char[]{'='});
				m_lineHeight = System.Convert.ToInt32(lHeight[1]);
				
				string[] base_ = ary[2].Split(new char[]{'='});
				m_baseLine = System.Convert.ToInt32(base_[1]);
				
				string[] width = ary[3].Split(new char[]{'='});
				m_width 		= System.Convert.ToInt32(width[1]);
				
				string[] height = ary[4].Split(new char[]{'='});
				m_height 		= System.Convert.ToInt32(height[1]);
				
			//character data
			}else if(ary[0] == "char") {
				string[] id = ary[1].Split(new char[]{'='});
				
				int n = System.Convert.ToInt32(id[1]);
				// Id 0 is left empty, and other ids must be below 256 to fit the table. Fields are
				// matched by key, so their order is free and unknown keys are ignored.
				if(n > 0){
					m_characters[n] = new FCharacter();
					for(int i = 1; i < ary.Length; i++){
						id = ary[i].Split(new char[]{'='});
							
						if(id[0] == "x")
							m_characters[n].x 			= System.Convert.ToInt32(id[1]);
						else if(id[0] == "y")
							m_characters[n].y 			= System.Convert.ToInt32(id[1]);
						else if(id[0] == "width")
							m_characters[n].width 		= System.Convert.ToInt32(id[1]);
						else if(id[0] == "height")
							m_characters[n].height 		= System.Convert.ToInt32(id[1]);
						else if(id[0] == "xoffset")
							m_characters[n].offsetX 	= System.Convert.ToInt32(id[1]);
						else if(id[0] == "yoffset")
							m_characters[n].offsetY 	= System.Convert.ToInt32(id[1]);
						else if(id[0] == "xadvance")
							m_characters[n].xAdvance 	= System.Convert.ToInt32(id[1]);
					}
				}
				
			}
			
			
		}//End of while read line loop
		// The sprite engine is built only after parsing, since it needs the texture width and
		// height from the common record.
		m_spriteEngine = new FSpriteEngine(_fontFolder+"/material", cam, layer, maxCharacters, m_width, m_height, useDynamicMeshResize, true);
	}
	
	public void setGlobalScale(float scale)
	{
		m_spriteEngine.setEngineGlobalScale(scale);
	}
	
	public void destroy()
	{
		m_spriteEngine.destroy();
	}
	
	public void update()
	{		
		m_spriteEngine.update();
	}
	
	public void clear()
	{
		m_spriteEngine.clear();
	}
	
	public void removeStringWithAnchor(int anchorId)
	{
		m_spriteEngine.removeSprite(anchorId);
	}
	
	public int createRadialString( string _string, Vector3 pos, float size, float radius, float startAngle, int mirrors, bool flipped, FAlign align)
	{
		int anchorId = m_spriteEngine.addSprite( pos.x, pos.y, pos.z, new FFrame(0, 0, m_width, m_height) );
			
		if(anchorId >= 0)
		{
			createRadialString(anchorId, _string, size, radius, startAngle, mirrors, flipped, align);
		}
		
		return anchorId;		
	}
	
	public void createRadialString( int anchorId, string _string, float size, float radius, float startAngle, int mirrors, bool flipped, FAlign align)
	{
	
		// The text is drawn mirrors + 1 times, spaced evenly around the circle.
		int count = mirrors + 1;
			
		if(anchorId >= 0)
		{
			m_spriteEngine.removeAndDeleteAllChildrenFromSprite(anchorId);
			Vector3 globalAnchorPos = m_spriteEngine.m_sprites[anchorId].globalPos;
			m_spriteEngine.setSpriteVisibility(anchorId, false, false);
			float angleInc = 360.0f / count;
			float curAngle = 0.0f;
			
			float appliedScale = m_spriteEngine.m_globalScale * size;
			float circumference = Mathf.PI * radius * 2.0f;
			// Degrees per unit of arc length. Example: radius 100 gives a circumference of about
			// 628.3, or about 0.573 degrees per unit, so a glyph advancing 12 units spans about
			// 6.9 degrees.
			float angleFactor = 360.0f / circumference;
			
			float pixWidth = 0.0f;
			for(int v = 0; v < _string.Length; v++)
			{
				int i = (int)_string[v];	
				if(i >= m_characters.Length) continue;
				// Radial text spaces glyphs at 1.2 times their advance, here and in the placement
				// loop.
				float scalar = 1.2f;
				pixWidth += m_characters[i].xAdvance * scalar * appliedScale;
			}
			
			// CENTER keeps the full width, so the start moves back by half of it. RIGHT doubles
			// it, so the start moves back by the whole width. LEFT starts at startAngle.
			if(align == FAlign.LEFT) pixWidth = 0.0f;
			else if(align == FAlign.RIGHT) pixWidth *= 2.0f;
			if(flipped)
				startAngle =  startAngle + angleFactor * pixWidth * 0.5f;
			else
				startAngle =  startAngle -angleFactor * pixWidth * 0.5f;
			
			for(int j = 0; j < count; j++)
			{
				float angle = startAngle + curAngle;
				
				int i;
				foreach (char letter in _string) 
				{			
					i = letter;
					
					if(i >= m_characters.Length) continue;
					float advanceAngle = angleFactor * (m_characters[i].xAdvance * 1.2f * appliedScale);
					float offsetAngle = angleFactor * ((m_characters[i].offsetX + m_characters[i].width * 0.5f) * appliedScale);
					float offsetRadius = (m_lineHeight - m_characters[i].offsetY - (m_characters[i].height / 2.0f)) * appliedScale;
					offsetRadius -= m_lineHeight / 2.0f;
					
					// Flipped text runs the other way round the circle, and its frames are flipped
					// on both axes.
					if(flipped)
					{
						advanceAngle *= -1;
						offsetAngle *= -1;
					}
					
					// x uses sin and y uses cos, so angle 0 is straight up from the anchor and
					// larger angles go clockwise.
					float x = (angle + offsetAngle) * 0.017453292f;
					float offSinX = Mathf.Sin(x) * (radius + offsetRadius);
					float offCosX = Mathf.Cos(x) * (radius + offsetRadius);
					
					Vector3 pos = globalAnchorPos;
					pos.x += offSinX;
					pos.y += offCosX;
					
					if(m_characters[i].width > 0)
					{
						FFrame frame = new FFrame(m_characters[i].x, m_characters[i].y, m_characters[i].width, m_characters[i].height, flipped, flipped);
						int spriteId = m_spriteEngine.addSprite(pos.x, pos.y, pos.z, frame);
						
						if(spriteId >= 0)
						{
							m_spriteEngine.addChildToSprite(anchorId, spriteId, true, true, true, true);
							// Each glyph is turned to face outward at the middle of its own
							// advance.
							m_spriteEngine.setSpriteRotation(spriteId, new Vector3(0.0f, 0.0f, -(angle + advanceAngle * 0.5f)));
							m_spriteEngine.setSpriteScale(spriteId, size);
						}
					}
					
					angle += advanceAngle;
					
					
				}
				
				curAngle += angleInc;
			}
		}
	}
	
	public int createString( string _string, Vector3 pos, float size, FAlign xAlign, FAlign yAlign)
	{
		int anchorId = m_spriteEngine.addSprite( pos.x, pos.y, pos.z, new FFrame(0, 0, m_width, m_height) );
			
		if(anchorId >= 0)
		{
			createString(anchorId, _string, size, xAlign, yAlign);
		}
		
		return anchorId;		
	}
	
	public void createString( int anchorId, string _string, float size, FAlign xAlign, FAlign yAlign)
	{
		if(anchorId >= 0)
		{
			// Any earlier text on this anchor is removed, so calling again replaces the string.
			m_spriteEngine.removeAndDeleteAllChildrenFromSprite(anchorId);
			Vector3 topOffset = m_spriteEngine.m_sprites[anchorId].globalPos;
			m_spriteEngine.setSpriteVisibility(anchorId, false, false);
			
			float appliedScale = m_spriteEngine.m_globalScale * size;
			string[] lines = _string.Split('\n');
			
			// Rows start half a line below the anchor. Example: three lines with line height 32
			// and scale 1 give totalHeight 96; CENTER adds 48, so the first row sits 32 above the
			// anchor.
			topOffset.y -= m_lineHeight * 0.5f * appliedScale;
			
			int lineCount = lines.GetLength(0);
			float totalHeight = lineCount * m_lineHeight * appliedScale; 
			
			if(yAlign == FAlign.CENTER)
			{
					topOffset.y += totalHeight * 0.5f;
			}
			else if(yAlign == FAlign.BOTTOM)
			{
				topOffset.y += totalHeight;
			}
			
			foreach (string line in lines) 
			{
				float pixWidth = 0.0f;
				for(int v = 0; v < line.Length; v++)
				{
					int c = (int)line[v];	
					if(c >= m_characters.Length) continue;
					pixWidth += (m_characters[c].xAdvance * 1.0f) * appliedScale;
				}
				
				float xOffset = 0.0f;
				if(xAlign == FAlign.LEFT)
				{
					xOffset = 0.0f;
				}
				else if(xAlign == FAlign.RIGHT)
				{
					// RIGHT ends the row at the anchor and CENTER centres it on the anchor; row
					// width is the sum of the xAdvance values.
					xOffset = -pixWidth;
				}
				else if(xAlign == FAlign.CENTER)
				{
					xOffset = -pixWidth * 0.5f;
				}
					
				Vector3 spawnOffset = topOffset;
				spawnOffset.x += xOffset;
				
				int i;
				foreach (char letter in line) 
				{			
					i = letter;
					
					if(i >= m_characters.Length) continue;
					Vector3 pos = spawnOffset;
					// The position is the centre of the glyph box, measured from the pen position
					// and the baseline.
					pos.x += (m_characters[i].offsetX + m_characters[i].width * 0.5f) * appliedScale;
					pos.y += (m_lineHeight - m_characters[i].offsetY - (m_characters[i].height / 2.0f)) * appliedScale;
					pos.y -= m_baseLine * appliedScale;
					
					// Zero-width glyphs add no sprite but still advance the pen.
					if(m_characters[i].width > 0)
					{
						FFrame frame = new FFrame(m_characters[i].x, m_characters[i].y, m_characters[i].width, m_characters[i].height);
						int spriteId = m_spriteEngine.addSprite(pos.x, pos.y, pos.z, frame);
						
						if(spriteId >= 0)
						{
							m_spriteEngine.setSpriteScale(spriteId, size);
							m_spriteEngine.addChildToSprite(anchorId, spriteId, true, true, true, true);
						}
					}
					
					spawnOffset.x += (m_characters[i].xAdvance) * appliedScale;
					
				}
				
				topOffset.y -= m_lineHeight * appliedScale;
			}
		}
	}
	
	public int createEntityFromEngineAndClear(FEntityEngine entityEngine, Vector3 position)
	{
		int id = entityEngine.addEntity(EntityType.Text, position, false);
		if(id >= 0)
		{
			// The sprite engine is updated first so the clone holds the current glyphs.
			m_spriteEngine.update();
			GameObject textClone = m_spriteEngine.cloneAsGameObject();
		
			// The clone's vertices, colors, UVs and triangles go into a new Mesh, which is set on
			// the clone before it is passed on.
			Mesh mesh = new Mesh();
			MeshFilter filter = textClone.GetComponent(typeof(MeshFilter)) as MeshFilter;
			mesh.vertices = filter.mesh.vertices;
			mesh.colors = filter.mesh.colors;
			mesh.uv = filter.mesh.uv;
			mesh.triangles = filter.mesh.triangles;
			filter.mesh = mesh;
			
			entityEngine.createEntityGameObject(id, textClone, 1.0f, "FontEngineClone");		
			// The clone is destroyed after createEntityGameObject, and clear then removes all
			// strings, so the text exists only in the entity.
			UnityEngine.Object.Destroy (textClone);
			
			clear();
		}
		
		return id;
	}
	
	public void setStringOrientation(int anchorId, float angle)
	{
		Vector3 rot = new Vector3(0.0f, 0.0f, angle);
		// The anchor and its glyph children get the same angle so the string turns as one.
		m_spriteEngine.setSpriteChildRotation(anchorId, rot);	
		m_spriteEngine.setSpriteRotation(anchorId, rot);	
	}
	
	public void rotateString(int anchorId, float angle)
	{
		float rotAngle;
		if(m_spriteEngine.m_2dMode)
		{
			// In 2D mode the current angle comes from the angle field, otherwise from the z Euler
			// angle of rotation.
			rotAngle = m_spriteEngine.m_sprites[anchorId].angle + angle;
		}
		else
		{
			rotAngle = m_spriteEngine.m_sprites[anchorId].rotation.eulerAngles.z + angle;	
		}
		setStringOrientation(anchorId, rotAngle);	
	}
	
	public void setStringScale(int anchorId, float scale)
	{
		m_spriteEngine.setSpriteChildScale(anchorId, scale);	
		m_spriteEngine.setSpriteScale(anchorId, scale);		
	}
	
	public void setStringColor(int anchorId, Color color)
	{
		m_spriteEngine.setSpriteColor(anchorId, color, false);	
	}
	
	public void setStringAlpha(int anchorId, float alpha)
	{
		m_spriteEngine.setSpriteAlpha(anchorId, alpha);	
	}
}
