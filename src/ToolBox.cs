using UnityEngine;

/// <summary>
/// Small number helpers.
/// </summary>
public static class ToolBox {
	/// <summary>
	/// Wraps value into [min, max), as a ring buffer index or an angle wraps: with 0 and 30, 31
	/// gives 1 and -1 gives 29.
	/// </summary>
	public static float getRolledValue(float value, float min, float max){
		float range = max - min;
		float rolled = value - min;
		rolled -= Mathf.Floor(rolled / range) * range;
		// A value just below min can round up to exactly range; that wraps to min.
		if(rolled >= range){
			rolled = 0f;
		}
		return min + rolled;
	}
	
	/// <summary>
	/// Where value lies between min and max, from 0 at min to 1 at max, held within 0..1.
	/// </summary>
	public static float getPositionBetween(float value, float min, float max){
		return Mathf.Clamp01((value - min) / (max - min));
	}
	
	/// <summary>
	/// The angle in degrees wrapped into [0, 360).
	/// </summary>
	public static float getCappedAngle(float angle){
		return getRolledValue(angle, 0f, 360f);
	}
}
