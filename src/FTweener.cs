using UnityEngine;

/// <summary>
/// Fixed-capacity pool of value tweens addressed by index. Each update() call advances every live
/// tween by Time.deltaTime, so tweens of an owner that stops calling update (a paused game) stand
/// still. Values are Vector3; the float forms use x only.
/// </summary>
public class FTweener {
	/// <summary>
	/// One tween slot. currentVal holds the start value until the delay has passed, and keeps the
	/// last value after the tween ends, until the slot is reused.
	/// </summary>
	public struct FTween {
		public bool alive;
		public TweenStyle style;
		
		public Vector3 startVal;
		public Vector3 endVal;
		public Vector3 currentVal;
		
		public float duration;
		public float delay;
		public float time;	// time since the tween was added, delay included
		
		// A mirrored tween goes to endVal and back, so one pass lasts twice the duration.
		public bool mirror;
		// Passes still to play after the current one; -1 repeats forever.
		public int repeatTimes;
	}
	
	public FTween[] m_tweens;
	int m_maxTweens;
	/// <summary>
	/// Tweens alive at the start of the last update, a tween ending in it included, plus tweens
	/// added since. Owners that read values only while this is above 0 still get the final value.
	/// </summary>
	public int m_tweensAlive;
	
	public FTweener(int capacity){
		m_maxTweens = capacity;
		m_tweens = new FTween[m_maxTweens];
		m_tweensAlive = 0;
	}
	
	public int addTween(TweenStyle style, float startValue, float endValue, float duration){
		return addTween(style, new Vector3(startValue, 0f, 0f), new Vector3(endValue, 0f, 0f), duration, 0f);
	}
	
	public int addTween(TweenStyle style, float startValue, float endValue, float duration, float delay){
		return addTween(style, new Vector3(startValue, 0f, 0f), new Vector3(endValue, 0f, 0f), duration, delay);
	}
	
	/// <summary>
	/// Returns the tween id, or -1 when every slot is in use.
	/// </summary>
	public int addTween(TweenStyle style, Vector3 startValue, Vector3 endValue, float duration, float delay){
		for(int i=0; i<m_maxTweens; i++){
			if(!m_tweens[i].alive){
				m_tweens[i].alive = true;
				m_tweens[i].style = style;
				m_tweens[i].startVal = startValue;
				m_tweens[i].endVal = endValue;
				m_tweens[i].currentVal = startValue;
				m_tweens[i].duration = duration;
				m_tweens[i].delay = delay;
				m_tweens[i].time = 0f;
				m_tweens[i].mirror = false;
				m_tweens[i].repeatTimes = 0;
				
				m_tweensAlive ++;
				return i;
			}
		}
		return -1;
	}
	
	public void setTweenMirror(int id){
		m_tweens[id].mirror = true;
	}
	
	public void setTweenRepeatTimes(int id, int times){
		m_tweens[id].repeatTimes = times;
	}
	
	public Vector3 getTweenValue(int id){
		return m_tweens[id].currentVal;
	}
	
	/// <summary>
	/// Ids of -1 and of tweens that already ended are ignored.
	/// </summary>
	public void removeTween(int id){
		if(id >= 0 && m_tweens[id].alive){
			m_tweens[id].alive = false;
			m_tweensAlive --;
		}
	}
	
	public void removeAllTweens(){
		for(int i=0; i<m_maxTweens; i++){
			m_tweens[i].alive = false;
		}
		m_tweensAlive = 0;
	}
	
	/// <summary>
	/// A tween still in its delay writes nothing. A tween that reaches its end writes its final
	/// value (the start value again when mirrored) and is marked dead in the same call.
	/// </summary>
	public void update(){
		float delta = Time.deltaTime;
		int count = 0;
		for(int i=0; i<m_maxTweens; i++){
			if(m_tweens[i].alive){
				count ++;
				m_tweens[i].time += delta;
				
				float t = m_tweens[i].time - m_tweens[i].delay;
				if(t < 0f){
					continue;
				}
				
				float duration = m_tweens[i].duration;
				float passLength = m_tweens[i].mirror ? duration * 2f : duration;
				if(t >= passLength){
					if(m_tweens[i].repeatTimes != 0 && passLength > 0f){
						// Starts the next pass; the overshoot carries over into it.
						if(m_tweens[i].repeatTimes > 0){
							m_tweens[i].repeatTimes --;
						}
						t = t % passLength;
						m_tweens[i].time = m_tweens[i].delay + t;
					} else {
						t = passLength;
						m_tweens[i].alive = false;
					}
				}
				
				// Position along one direction of travel, 0..1; the second half of a mirrored pass
				// runs back from 1 to 0.
				float pos = duration > 0f ? t / duration : (m_tweens[i].mirror ? 2f : 1f);
				if(pos > 1f){
					pos = 2f - pos;
				}
				
				float eased = ease(m_tweens[i].style, pos);
				m_tweens[i].currentVal = m_tweens[i].startVal + (m_tweens[i].endVal - m_tweens[i].startVal) * eased;
			}
		}
		m_tweensAlive = count;
	}
	
	/// <summary>
	/// Maps 0..1 to the eased 0..1 (the back and elastic styles overshoot it on the way).
	/// </summary>
	private static float ease(TweenStyle style, float t){
		switch(style){
			case TweenStyle.in_out_quad:
				return t < 0.5f ? 2f * t * t : 1f - (2f - 2f * t) * (2f - 2f * t) * 0.5f;
			
			case TweenStyle.in_quad:
				return t * t;
			
			case TweenStyle.out_quad:
				return t * (2f - t);
			
			case TweenStyle.in_out_cubic:
				return t < 0.5f ? 4f * t * t * t : 1f - (2f - 2f * t) * (2f - 2f * t) * (2f - 2f * t) * 0.5f;
			
			case TweenStyle.out_bounce:
				if(t < 1f / 2.75f){
					return 7.5625f * t * t;
				} else if(t < 2f / 2.75f){
					t -= 1.5f / 2.75f;
					return 7.5625f * t * t + 0.75f;
				} else if(t < 2.5f / 2.75f){
					t -= 2.25f / 2.75f;
					return 7.5625f * t * t + 0.9375f;
				}
				t -= 2.625f / 2.75f;
				return 7.5625f * t * t + 0.984375f;
			
			case TweenStyle.ease_in_back:
				return t * t * (2.70158f * t - 1.70158f);
			
			case TweenStyle.ease_out_back:
				t -= 1f;
				return t * t * (2.70158f * t + 1.70158f) + 1f;
			
			case TweenStyle.out_elastic:
				if(t <= 0f || t >= 1f){
					return t <= 0f ? 0f : 1f;
				}
				return Mathf.Pow(2f, -10f * t) * Mathf.Sin((t * 10f - 0.75f) * (2f * Mathf.PI / 3f)) + 1f;
		}
		return t;
	}
}
