// Stand-in for Unity's physics, only what the game uses: Rigidbody (no simulation), the colliders,
// Physics.OverlapSphere, LayerMask.NameToLayer, and OnTriggerEnter sent when two colliders start to overlap
// (one of them a trigger, one with a Rigidbody on its object or a parent, on layers that may
// collide), checked each fixed step.
// Shapes in world space: spheres and capsules as segments with a radius, boxes and meshes as axis-aligned
// boxes.
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Rigidbody : Component
	{
		public bool isKinematic;
		public bool useGravity = true;
		public float mass = 1f;
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;

		public Rigidbody attachedRigidbody {
			get {
				for (Transform t = transform; t != null; t = t.m_parent) {
					Rigidbody r = t.gameObject.GetComponent<Rigidbody>();
					if (r != null)
						return r;
				}
				return null;
			}
		}

		// The world shape: a segment a-b with a radius, or (box true) the box min=a, max=b.
		internal virtual void shape(out Vector3 a, out Vector3 b, out float radius, out bool box)
		{
			a = b = transform.position;
			radius = 0f;
			box = false;
		}

		internal float scale {
			get {
				Vector3 s = transform.lossyScale;
				return Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
			}
		}

		// The world box around local points.
		internal void worldBox(Vector3[] points, out Vector3 min, out Vector3 max)
		{
			min = max = transform.TransformPoint(points.Length > 0 ? points[0] : Vector3.zero);
			foreach (Vector3 p in points) {
				Vector3 w = transform.TransformPoint(p);
				min = V3.min(min, w);
				max = V3.max(max, w);
			}
		}
	}

	public sealed class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;

		internal override void shape(out Vector3 a, out Vector3 b, out float r, out bool box)
		{
			a = b = transform.TransformPoint(center);
			r = radius * scale;
			box = false;
		}
	}

	public sealed class CapsuleCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
		public float height = 2f;

		internal override void shape(out Vector3 a, out Vector3 b, out float r, out bool box)
		{
			Vector3 c = transform.TransformPoint(center);
			Vector3 axis = transform.rotation * Vector3.up;
			float s = scale;
			r = radius * s;
			float half = Mathf.Max(0f, height * 0.5f * s - r);
			a = c - axis * half;
			b = c + axis * half;
			box = false;
		}
	}

	public sealed class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;

		internal override void shape(out Vector3 a, out Vector3 b, out float r, out bool box)
		{
			List<Vector3> corners = new List<Vector3>();
			for (int i = 0; i < 8; i++)
				corners.Add(center + V3.scale(size * 0.5f, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1)));
			worldBox(corners.ToArray(), out a, out b);
			r = 0f;
			box = true;
		}
	}

	public sealed class MeshCollider : Collider
	{
		public Mesh sharedMesh;

		internal override void shape(out Vector3 a, out Vector3 b, out float r, out bool box)
		{
			worldBox(sharedMesh == null ? new Vector3[0] : sharedMesh.vertices, out a, out b);
			r = 0f;
			box = true;
		}
	}

	public static class LayerMask
	{
		// Unity's built-in layers and the project's (8 the UI, 10 the power-ups).
		static readonly string[] s_names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "", "", "", "UI", "Game", "Powerups" };

		public static int NameToLayer(string layerName) { return System.Array.IndexOf(s_names, layerName); }
	}

	public static class Physics
	{
		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
		{
			List<Collider> found = new List<Collider>();
			foreach (Collider c in colliders())
				if ((layerMask & (1 << c.gameObject.layer)) != 0 && overlap(position, position, radius, false, c))
					found.Add(c);
			return found.ToArray();
		}

		static List<Collider> colliders()
		{
			List<Collider> list = new List<Collider>();
			foreach (GameObject go in UnityHost.s_objects)
				if (go.isAlive() && go.activeInHierarchy)
					foreach (Component c in go.m_components)
						if (c is Collider && ((Collider)c).enabled && !c.m_destroyed)
							list.Add((Collider)c);
			return list;
		}

		static bool overlap(Vector3 a, Vector3 b, float r, bool box, Collider other)
		{
			Vector3 oa, ob;
			float or;
			bool obox;
			other.shape(out oa, out ob, out or, out obox);
			if (box && obox)
				return a.x <= ob.x && oa.x <= b.x && a.y <= ob.y && oa.y <= b.y && a.z <= ob.z && oa.z <= b.z;
			if (box)
				return segmentHitsBox(oa, ob, a - Vector3.one * or, b + Vector3.one * or);
			if (obox)
				return segmentHitsBox(a, b, oa - Vector3.one * r, ob + Vector3.one * r);
			return segmentDistance(a, b, oa, ob) <= r + or;
		}

		// Slab test of the segment p-q against the box min-max.
		static bool segmentHitsBox(Vector3 p, Vector3 q, Vector3 min, Vector3 max)
		{
			float t0 = 0f, t1 = 1f;
			Vector3 d = q - p;
			for (int i = 0; i < 3; i++) {
				float di = V3.get(d, i), pi = V3.get(p, i), lo = V3.get(min, i), hi = V3.get(max, i);
				if (Mathf.Abs(di) < 1e-6f) {
					if (pi < lo || pi > hi)
						return false;
					continue;
				}
				float ta = (lo - pi) / di, tb = (hi - pi) / di;
				t0 = Mathf.Max(t0, Mathf.Min(ta, tb));
				t1 = Mathf.Min(t1, Mathf.Max(ta, tb));
				if (t0 > t1)
					return false;
			}
			return true;
		}

		// The shortest distance between the segments p1-q1 and p2-q2.
		static float segmentDistance(Vector3 p1, Vector3 q1, Vector3 p2, Vector3 q2)
		{
			Vector3 d1 = q1 - p1, d2 = q2 - p2, r = p1 - p2;
			float a = Vector3.Dot(d1, d1), e = Vector3.Dot(d2, d2), f = Vector3.Dot(d2, r);
			float s, t;
			if (a <= 1e-6f && e <= 1e-6f)
				return (p1 - p2).magnitude;
			if (a <= 1e-6f) {
				s = 0f;
				t = Mathf.Clamp01(f / e);
			} else {
				float c = Vector3.Dot(d1, r);
				if (e <= 1e-6f) {
					t = 0f;
					s = Mathf.Clamp01(-c / a);
				} else {
					float b = Vector3.Dot(d1, d2), denom = a * e - b * b;
					s = denom != 0f ? Mathf.Clamp01((b * f - c * e) / denom) : 0f;
					t = (b * s + f) / e;
					if (t < 0f) {
						t = 0f;
						s = Mathf.Clamp01(-c / a);
					} else if (t > 1f) {
						t = 1f;
						s = Mathf.Clamp01((b - c) / a);
					}
				}
			}
			return ((p1 + d1 * s) - (p2 + d2 * t)).magnitude;
		}

		// The layer collision matrix of the project's physics settings: the pairs of layers that pass through
		// each other. The host sets it (Unity read it from the project).
		internal static HashSet<long> s_ignoredLayers = new HashSet<long>();

		public static void IgnoreLayerCollision(int layer1, int layer2)
		{
			s_ignoredLayers.Add((long)System.Math.Min(layer1, layer2) << 32 | (uint)System.Math.Max(layer1, layer2));
		}

		static bool ignoresLayers(int a, int b)
		{
			return s_ignoredLayers.Contains((long)System.Math.Min(a, b) << 32 | (uint)System.Math.Max(a, b));
		}

		// One fixed step's trigger check: OnTriggerEnter for each pair that overlaps now and did not before.
		internal static void checkTriggers(HashSet<long> previous)
		{
			List<Collider> list = colliders();
			HashSet<long> now = new HashSet<long>();
			List<Collider[]> entered = new List<Collider[]>();
			for (int i = 0; i < list.Count; i++)
				for (int j = i + 1; j < list.Count; j++) {
					Collider c1 = list[i], c2 = list[j];
					Rigidbody r1 = c1.attachedRigidbody, r2 = c2.attachedRigidbody;
					if (!c1.isTrigger && !c2.isTrigger || r1 == null && r2 == null || r1 == r2 || ignoresLayers(c1.gameObject.layer, c2.gameObject.layer))
						continue;
					Vector3 a, b;
					float r;
					bool box;
					c1.shape(out a, out b, out r, out box);
					if (!overlap(a, b, r, box, c2))
						continue;
					long key = ((long)Mathf.Min(c1.m_id, c2.m_id) << 32) | (long)Mathf.Max(c1.m_id, c2.m_id);
					now.Add(key);
					if (!previous.Contains(key))
						entered.Add(new Collider[] { c1, c2 });
				}
			previous.Clear();
			previous.UnionWith(now);
			foreach (Collider[] pair in entered) {
				sendTrigger(pair[0], pair[1]);
				sendTrigger(pair[1], pair[0]);
			}
		}

		// To the collider's object, and to its Rigidbody's object if that is another; disabled behaviours too.
		static void sendTrigger(Collider to, Collider other)
		{
			if (!to.isAlive() || !other.isAlive())
				return;
			List<GameObject> targets = new List<GameObject>();
			targets.Add(to.gameObject);
			Rigidbody body = to.attachedRigidbody;
			if (body != null && body.gameObject != to.gameObject)
				targets.Add(body.gameObject);
			foreach (GameObject go in targets)
				foreach (Component c in go.m_components.ToArray())
					if (c is MonoBehaviour && ((MonoBehaviour)c).m_awoken && c.isAlive())
						UnityHost.send((MonoBehaviour)c, "OnTriggerEnter", other);
		}
	}
}
