// Stand-in for Unity's Object: names, Destroy at the end of the frame, the null comparison of destroyed
// objects, Instantiate (a deep copy of a GameObject hierarchy and its components), DontDestroyOnLoad and
// FindObjectsOfType.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		static int s_lastId;
		internal readonly int m_id = ++s_lastId;
		internal bool m_destroyed;
		internal string m_name = "";

		public string name { get { return m_name; } set { m_name = value; } }
		public HideFlags hideFlags { get; set; }

		// A destroyed object, or a component made with new instead of AddComponent, is "null" for Unity.
		internal virtual bool isAlive() { return !m_destroyed; }

		static bool isNull(Object o) { return (object)o == null || !o.isAlive(); }

		public static bool operator ==(Object a, Object b)
		{
			bool an = isNull(a), bn = isNull(b);
			if (an || bn)
				return an && bn;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public static implicit operator bool(Object o) { return !isNull(o); }

		public override bool Equals(object o) { return o is Object ? this == (Object)o : (o == null && isNull(this)); }
		public override int GetHashCode() { return base.GetHashCode(); }

		public static void Destroy(Object obj)
		{
			if (!isNull(obj))
				UnityHost.s_destroys.Add(obj);
		}

		public static void DestroyObject(Object obj) { Destroy(obj); }

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target is Component ? ((Component)target).gameObject : target as GameObject;
			if (go != null)
				go.m_transform.root.gameObject.m_dontDestroyOnLoad = true;
		}

		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject go in UnityHost.s_objects) {
				if (type.IsInstanceOfType(go))
					found.Add(go);
				foreach (Component c in go.m_components)
					if (type.IsInstanceOfType(c))
						found.Add(c);
			}
			return found.ToArray();
		}

		public static Object Instantiate(Object original)
		{
			return cloneObject((GameObject)original, null, null);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return cloneObject((GameObject)original, position, rotation);
		}

		// Asset objects (materials, meshes) that renderers and mesh filters copy; Mesh overrides it.
		internal virtual Object cloneAsset() { return (Object)MemberwiseClone(); }

		// The game instantiates GameObjects only (prefabs and scene objects).
		static GameObject cloneObject(GameObject source, Vector3? position, Quaternion? rotation)
		{
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject copy = copyHierarchy(source, null, map);
			foreach (KeyValuePair<Object, Object> pair in map)
				if (pair.Value is Component)
					copyFields((Component)pair.Key, (Component)pair.Value, map);
			copy.m_name = source.m_name + "(Clone)";
			if (position.HasValue) {
				copy.transform.position = position.Value;
				copy.transform.rotation = rotation.Value;
			}
			copy.awakeHierarchy();
			return copy;
		}

		static GameObject copyHierarchy(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject copy = new GameObject(source.m_name, source.m_transform, parent);
			map[source] = copy;
			map[source.m_transform] = copy.m_transform;
			copy.tag = source.tag;
			copy.layer = source.layer;
			foreach (Component c in source.m_components) {
				if (c is Transform)
					continue;
				Component cc = (Component)c.cloneComponent();
				copy.attach(cc, false);
				map[c] = cc;
			}
			foreach (Transform child in source.m_transform.m_children)
				copyHierarchy(child.gameObject, copy.m_transform, map);
			return copy;
		}

		// The copy of a project component (already a field-by-field clone): references into the copied
		// hierarchy point at their copies, arrays and lists are copied. Unity's own components copy themselves.
		static void copyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			for (Type t = from.GetType(); t != null && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsInitOnly)
						f.SetValue(to, copyValue(f.GetValue(from), map));
		}

		static object copyValue(object v, Dictionary<Object, Object> map)
		{
			if (v is Object) {
				Object mapped;
				return map.TryGetValue((Object)v, out mapped) ? mapped : v;
			}
			if (v is Array) {
				Array a = (Array)((Array)v).Clone();
				for (int i = 0; i < a.Length; i++)
					a.SetValue(copyValue(a.GetValue(i), map), i);
				return a;
			}
			if (v is IList && v.GetType().IsGenericType) {
				IList l = (IList)Activator.CreateInstance(v.GetType());
				foreach (object e in (IList)v)
					l.Add(copyValue(e, map));
				return l;
			}
			return v;
		}
	}

	public enum HideFlags { HideAndDontSave = 13 }
}
