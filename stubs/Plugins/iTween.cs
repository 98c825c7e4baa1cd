// Stand-in for the iTween animation library: Hash, ShakePosition and Stop. A shake is an iTween
// component on the shaken object that moves its position by a random offset each frame, shrinking
// over the given "time" (by up to "amount" per axis), and then puts the position back.
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour {
	private Vector3 m_amount;
	private float m_time;
	private float m_elapsed;
	private Vector3 m_originalPosition;

	public static Hashtable Hash( params object[] _args ) {
		Hashtable hashTable = new Hashtable( _args.Length / 2 );
		for( int i = 0; i < _args.Length - 1; i += 2 ) {
			hashTable.Add( _args[i], _args[i + 1] );
		}
		return hashTable;
	}

	/// <summary>
	/// A new shake on an object that is still shaking starts over from the position it had before.
	/// </summary>
	public static void ShakePosition( GameObject _target, Hashtable _args ) {
		iTween tween = _target.GetComponent<iTween>();
		if( tween == null ) {
			tween = _target.AddComponent<iTween>();
			tween.m_originalPosition = _target.transform.position;
		}
		tween.m_amount = (Vector3)_args["amount"];
		tween.m_time = (float)_args["time"];
		tween.m_elapsed = 0f;
	}

	/// <summary>
	/// Ends the object's tween where it is, as iTween does.
	/// </summary>
	public static void Stop( GameObject _target ) {
		iTween tween = _target.GetComponent<iTween>();
		if( tween != null ) {
			Destroy( tween );
		}
	}

	void Update() {
		m_elapsed += Time.deltaTime;
		if( m_elapsed >= m_time ) {
			transform.position = m_originalPosition;
			Destroy( this );
			return;
		}
		float diminishing = 1f - m_elapsed / m_time;
		Vector3 offset = new Vector3(
			Random.Range( -m_amount.x, m_amount.x ) * diminishing,
			Random.Range( -m_amount.y, m_amount.y ) * diminishing,
			Random.Range( -m_amount.z, m_amount.z ) * diminishing );
		transform.position = m_originalPosition + offset;
	}
}
