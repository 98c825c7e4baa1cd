// Stand-in for Unity's GameObject: name, tag, layer, active state, components (added by type or by type
// name, with Awake on adding), the Unity 4 component shortcuts and the scene searches.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal List<Component> m_components = new List<Component>();
		internal Transform m_transform;
		internal bool m_activeSelf = true;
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

		public GameObject gameObject { get { return this; } }
		public Transform transform { get { return m_transform; } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }

		public bool activeSelf { get { return m_activeSelf; } }

		public bool activeInHierarchy {
			get { return m_activeSelf && (m_transform.m_parent == null || m_transform.m_parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			if (value == m_activeSelf)
				return;
			bool was = activeInHierarchy;
			m_activeSelf = value;
			if (!was && activeInHierarchy)
				awakeHierarchy();
			else if (was && !activeInHierarchy)
				UnityHost.stopCoroutinesIn(this);
		}

		// Awake for the behaviours in this hierarchy that are active and have not had it yet.
		internal void awakeHierarchy()
		{
			if (!m_inScene || !activeInHierarchy)
				return;
			foreach (Component c in m_components.ToArray())
				if (c is MonoBehaviour)
					UnityHost.awake((MonoBehaviour)c);
			foreach (Transform child in m_transform.m_children.ToArray())
				child.gameObject.awakeHierarchy();
		}

		internal void attach(Component c, bool awake)
		{
			c.m_gameObject = this;
			m_components.Add(c);
			if (c is MonoBehaviour && m_inScene) {
				UnityHost.s_behaviours.Add((MonoBehaviour)c);
				if (awake && activeInHierarchy)
					UnityHost.awake((MonoBehaviour)c);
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

		public Component AddComponent(string className)
		{
			Type t = UnityHost.findType(className);
			if (t == null) {
				Debug.LogError("Can't add component because class '" + className + "' doesn't exist!");
				return null;
			}
			return AddComponent(t);
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in m_components)
				if (type.IsInstanceOfType(c) && !c.m_destroyed)
					return c;
			return null;
		}

		public T GetComponent<T>() where T : Component
		{
			return (T)GetComponent(typeof(T));
		}

		internal Component GetComponentInChildren(Type type)
		{
			if (!activeInHierarchy && m_inScene)
				return null;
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

		// Calls the method on every behaviour of this object (a coroutine method is started).
		public void SendMessage(string methodName)
		{
			bool received = false;
			if (activeInHierarchy)
				foreach (Component c in m_components.ToArray())
					if (c is MonoBehaviour && UnityHost.has((MonoBehaviour)c, methodName)) {
						received = true;
						object r = UnityHost.send((MonoBehaviour)c, methodName);
						if (r is System.Collections.IEnumerator)
							((MonoBehaviour)c).StartCoroutine((System.Collections.IEnumerator)r);
					}
			if (!received)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public static GameObject Find(string name)
		{
			foreach (GameObject go in UnityHost.s_objects) {
				if (!go.isAlive() || !go.activeInHierarchy)
					continue;
				if (name.Contains("/")) {
					string path = name.TrimStart('/');
					int slash = path.IndexOf('/');
					if (go.m_transform.m_parent == null && go.m_name == path.Substring(0, slash)) {
						Transform t = go.m_transform.Find(path.Substring(slash + 1));
						if (t != null && t.gameObject.activeInHierarchy)
							return t.gameObject;
					}
				} else if (go.m_name == name)
					return go;
			}
			return null;
		}
	}
}
