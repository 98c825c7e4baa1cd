using UnityEngine;

/// <summary>
/// Copies Input's touches once a frame, so every reader sees the same touches and can mark them
/// consumed. Positions are screen pixels with the origin at the bottom left, as
/// Camera.WorldToScreenPoint gives them.
/// </summary>
public static class FTouchManager {
	const int MAX_TOUCHES = 10;
	
	public static FTouch[] m_touches;
	public static int m_touchAmount;
	
	/// <summary>
	/// Scales every entity's touch area; 1 keeps the sizes as they are set.
	/// </summary>
	public static float touchAreaSizeMultiplier = 1f;
	
	/// <summary>
	/// Call once a frame, before anything reads the touches. wasConsumed starts false again for
	/// every copied touch. Touches past the buffer size are left out.
	/// </summary>
	public static void update(){
		if(m_touches == null){
			m_touches = new FTouch[MAX_TOUCHES];
		}
		
		Touch[] touches = Input.touches;
		m_touchAmount = Mathf.Min(touches.Length, MAX_TOUCHES);
		for(int i=0; i<m_touchAmount; i++){
			m_touches[i].fingerId = touches[i].fingerId;
			m_touches[i].position = touches[i].position;
			m_touches[i].deltaPosition = touches[i].deltaPosition;
			m_touches[i].phase = touches[i].phase;
			m_touches[i].wasConsumed = false;
		}
	}
	
	/// <summary>
	/// Inside when the touch lies within radius of centre (on the edge counts).
	/// </summary>
	public static bool isTouchInside(int touchIndex, Vector2 centre, float radius){
		Vector2 diff = m_touches[touchIndex].position - centre;
		return diff.sqrMagnitude <= radius * radius;
	}
	
	/// <summary>
	/// Inside when the touch lies in the rectangle of the given full width and height around
	/// centre.
	/// </summary>
	public static bool isTouchInside(int touchIndex, Vector2 centre, Vector2 size){
		Vector2 diff = m_touches[touchIndex].position - centre;
		return Mathf.Abs(diff.x) <= size.x * 0.5f && Mathf.Abs(diff.y) <= size.y * 0.5f;
	}
}
