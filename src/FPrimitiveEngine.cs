/*
 * Draws outline shapes out of stretched, rotated sprites held in one sprite engine. createLine
 * makes one sprite per segment. createBox and createCircle add a hidden parent sprite and attach
 * their line sprites to it as children, so the whole shape hangs off one id. Every sprite uses the
 * full m_tw by m_th frame.
 */
using UnityEngine;

public class FPrimitiveEngine {
	
	public FSpriteEngine m_spriteEngine;
	public static int m_tw = 128;
	public static int m_th = 128;
	
	/// <summary>
	/// Thickness given to each line sprite as its width.
	/// </summary>
	public float m_lineWidth = 2;
	
	public FPrimitiveEngine( string materialPath, Camera cam, int layer) {
		m_spriteEngine = new FSpriteEngine(materialPath, cam, layer, 2000, m_tw, m_th, true, false);
	}
	public void update()
	{		
		m_spriteEngine.update();
	}
	
	public void clear()
	{
		m_spriteEngine.clear();
	}
	
	public int createLine( Vector2 p1, Vector2 p2)
	{
		Vector2 p = p1 - p2;
		Vector2 mid = p1 - (p * 0.5f);
		// Angle in degrees: a segment from (0,0) to (0,10) gives p (0,10) and 180 degrees. The
		// sprite then gets the line width across and the segment length along.
		float angle = Mathf.Atan2(p.x, -p.y) * 57.29578f;
		
		int spriteId = m_spriteEngine.addSprite( mid, new FFrame(0, 0, m_tw, m_th) );
		// A negative id means no sprite was added; it is still returned so callers can check it.
		if(spriteId >= 0)
		{
			m_spriteEngine.setSpriteRotation(spriteId, new Vector3(0.0f, 0.0f, angle));
			m_spriteEngine.setSpriteDimensions(spriteId, m_lineWidth, p.magnitude);
		}
		return spriteId;
	}
	
	public int createBox(Vector2 pos, float width, float height, bool createAngleMarker)
	{
		FFrame frame = new FFrame(0, 0, m_tw, m_th);
		
		int spriteId = m_spriteEngine.addSprite( pos, frame );
		if(spriteId >= 0)
		{
			// The parent only groups the edges, so it is hidden.
			m_spriteEngine.setSpriteVisibility(spriteId, false, false);
			
			Vector2 p1 = new Vector2(pos.x - width * 0.5f, pos.y - height * 0.5f);
			Vector2 p2 = new Vector2(pos.x + width * 0.5f, pos.y - height * 0.5f);
			Vector2 p3 = new Vector2(pos.x - width * 0.5f, pos.y + height * 0.5f);
			Vector2 p4 = new Vector2(pos.x + width * 0.5f, pos.y + height * 0.5f);
			
			int lineAId = createLine(p1, p2);
			int lineBId = createLine(p1, p3);
			int lineCId = createLine(p2, p4);
			int lineDId = createLine(p3, p4);
			
			m_spriteEngine.addChildToSprite(spriteId, lineAId);
			m_spriteEngine.addChildToSprite(spriteId, lineBId);
			m_spriteEngine.addChildToSprite(spriteId, lineCId);
			m_spriteEngine.addChildToSprite(spriteId, lineDId);
			
			if(createAngleMarker)
			{
				// The marker runs from the centre to the middle of the bottom edge.
				int lineEId = createLine(pos, new Vector2(pos.x, p1.y));
				m_spriteEngine.addChildToSprite(spriteId, lineEId);
			}
		}
		return spriteId;
	}
	
	public int createCircle(Vector2 pos, float radius, bool createAngleMarker)
	{
		FFrame frame = new FFrame(0, 0, m_tw, m_th);
		
		int divs = 8;
		
		int spriteId = m_spriteEngine.addSprite( pos, frame );
		if(spriteId >= 0)
		{
			m_spriteEngine.setSpriteVisibility(spriteId, false, false);
			
			float angleDelta = 360.0f / divs;
			float curAngle = 0.0f;
			
			Vector2 p1 = Vector2.zero;
			
			// Nine points give eight segments, and the last point comes back round to the first so
			// the outline closes. x uses sin and y uses cos, so angle 0 is straight up.
			for(int v = 0; v < divs + 1; v++)
			{
				Vector2 p2 = pos + new Vector2(Mathf.Sin(curAngle * 0.017453292f), Mathf.Cos(curAngle * 0.017453292f)) * radius;
				
				if(v > 0)
				{
					int lineAId = createLine(p2, p1);
					m_spriteEngine.addChildToSprite(spriteId, lineAId);
				}
				
				p1 = p2;
				curAngle = ToolBox.getCappedAngle(curAngle + angleDelta);
			}
			
			if(createAngleMarker)
			{
				// At 180 degrees the marker points straight down from the centre, matching the box
				// marker.
				int lineEId = createLine(pos, pos + new Vector2(Mathf.Sin(180 * 0.017453292f), Mathf.Cos(180 * 0.017453292f)) * radius);
				m_spriteEngine.addChildToSprite(spriteId, lineEId);
			}
		}
		return spriteId;
	}
	
	
	
	public void destroy()
	{
		m_spriteEngine.destroy();
	}
}
