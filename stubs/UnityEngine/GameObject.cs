// Stand-in for Unity's GameObject: name, tag, layer, components (added by type or by type name, with
// Awake on adding), the Unity 4 component shortcuts and the scene searches.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal List<Component> m_components = new List<Component>();
		internal Transform m_transform;
		internal bool m_inScene;
		internal bool m_dontDestroyOnLoad;

		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name) : this(name, true) { }

		// A scene object, or (inScene false) a prefab's object loaded by Resources.
		internal GameObject(string name, bool inScene)
		{
			m_name = name;
			m_inScene = inScene;
			m_transform = new Transform();
			attach(m_transform, false);
			if (inScene)
				UnityHost.s_objects.Add(this);
		}

		// A copy made by Instantiate: the source's local placement under the given parent.
		internal GameObject(string name, Transform source, Transform parent) : this(name, true)
		{
			m_transform.m_localPosition = source.m_localPosition;
			m_transform.m_localRotation = source.m_localRotation;
			m_transform.m_localScale = source.m_localScale;
			if (parent != null) {
				m_transform.m_parent = parent;
				parent.m_children.Add(m_transform);
			}
		}

		public Transform transform { get { return m_transform; } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }

		// Awake for the behaviours in this hierarchy (a copy Instantiate has just filled in).
		internal void awakeHierarchy()
		{
			foreach (Component c in m_components.ToArray())
				if (c is MonoBehaviour)
					UnityHost.send((MonoBehaviour)c, "Awake");
			foreach (Transform child in m_transform.m_children.ToArray())
				child.gameObject.awakeHierarchy();
		}

		internal void attach(Component c, bool awake)
		{
			c.m_gameObject = this;
			m_components.Add(c);
			if (c is MonoBehaviour && m_inScene) {
				UnityHost.s_behaviours.Add((MonoBehaviour)c);
				if (awake)
					UnityHost.send((MonoBehaviour)c, "Awake");
			}
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type componentType)
		{
			Component c = (Component)Activator.CreateInstance(componentType, true);
			attach(c, true);
			return c;
		}

		public Component AddComponent(string className) { return AddComponent(UnityHost.findType(className)); }

		public Component GetComponent(Type type)
		{
			foreach (Component c in m_components)
				if (type.IsInstanceOfType(c))
					return c;
			return null;
		}

		public T GetComponent<T>() where T : Component
		{
			return (T)GetComponent(typeof(T));
		}

		Component GetComponentInChildren(Type type)
		{
			Component c = GetComponent(type);
			if (c != null)
				return c;
			foreach (Transform child in m_transform.m_children) {
				c = child.gameObject.GetComponentInChildren(type);
				if (c != null)
					return c;
			}
			return null;
		}

		public T GetComponentInChildren<T>() where T : Component
		{
			return (T)GetComponentInChildren(typeof(T));
		}

		// Calls the method on every behaviour of this object.
		public void SendMessage(string methodName)
		{
			foreach (Component c in m_components.ToArray())
				if (c is MonoBehaviour)
					UnityHost.send((MonoBehaviour)c, methodName);
		}

		public static GameObject Find(string name)
		{
			foreach (GameObject go in UnityHost.s_objects)
				if (go.m_name == name)
					return go;
			return null;
		}
	}
}
