/*
 * Lazily creates one persistent GameObject that carries a T component, caching it in m_instance,
 * which is separate for each T.
 */
using UnityEngine;


public abstract class MonoSingleton<T> : MonoBehaviour
{
	protected static T m_instance;

	protected MonoSingleton()
	{}

	public static T Instance 
	{
		get
		{
			if( m_instance == null )
			{
				ensureInstance();
			}

			return m_instance;
		}
	}

	
	public static void ensureInstance()
	{
		if( m_instance != null )
			return;

		// Make one
		GameObject go = new GameObject();
		// The component is added by type-name string, so T's class name must match a component
		// type.
		T comp = (T)(object) go.AddComponent(typeof(T).Name);
		go.name = typeof(T).Name;
		DontDestroyOnLoad( go );
		m_instance = comp;
	}
}
