// Stand-in for Unity's Component and Behaviour: the link to the GameObject, the Unity 4 shortcuts and
// the component searches; a component made with new (not AddComponent) compares equal to null.
namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject m_gameObject;

		internal override bool isAlive() { return !m_destroyed && m_gameObject != null && !m_gameObject.m_destroyed; }

		public GameObject gameObject { get { return m_gameObject; } }
		public Transform transform { get { return m_gameObject.m_transform; } }

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }

		public T GetComponent<T>() where T : Component { return m_gameObject.GetComponent<T>(); }
		public T GetComponentInChildren<T>() where T : Component { return m_gameObject.GetComponentInChildren<T>(); }

		// The copy Instantiate attaches to the copied GameObject; components with inner state override it.
		internal virtual Component cloneComponent()
		{
			Component c = (Component)MemberwiseClone();
			c.m_gameObject = null;
			return c;
		}
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}
}
