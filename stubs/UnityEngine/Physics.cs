// Stand-in for Unity's physics, only what the game uses: Rigidbody (no simulation), the colliders,
// Physics.OverlapSphere, LayerMask.NameToLayer, and OnTriggerEnter sent when two colliders start to overlap
// (one of them a trigger, one with a Rigidbody on its object, on layers that may collide), checked each
// fixed step.
// Shapes in world space: spheres and capsules as segments with a radius.
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Rigidbody : Component
	{
		public bool isKinematic;
		public bool useGravity;
		public float mass;
	}

	public class Collider : Component
	{
		public bool isTrigger;

		// The world shape: a segment a-b with a radius. A MeshCollider, which the game never adds at run
		// time, is a point.
		internal virtual void shape(out Vector3 a, out Vector3 b, out float radius)
		{
			a = b = transform.position;
			radius = 0f;
		}

		internal float scale {
			get {
				Vector3 s = transform.lossyScale;
				return Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
			}
		}
	}

	public sealed class SphereCollider : Collider
	{
		public float radius;

		internal override void shape(out Vector3 a, out Vector3 b, out float r)
		{
			a = b = transform.position;
			r = radius * scale;
		}
	}

	public sealed class CapsuleCollider : Collider
	{
		public Vector3 center;
		public float radius;
		public float height;

		internal override void shape(out Vector3 a, out Vector3 b, out float r)
		{
			Vector3 c = transform.TransformPoint(center);
			Vector3 axis = transform.rotation * Vector3.up;
			float s = scale;
			r = radius * s;
			float half = Mathf.Max(0f, height * 0.5f * s - r);
			a = c - axis * half;
			b = c + axis * half;
		}
	}

	public sealed class MeshCollider : Collider
	{
		public Mesh sharedMesh;
	}

	public static class LayerMask
	{
		// The project's layers the code and the prefabs name.
		public static int NameToLayer(string layerName) { return layerName == "UI" ? 8 : layerName == "Powerups" ? 10 : -1; }
	}

	public static class Physics
	{
		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
		{
			List<Collider> found = new List<Collider>();
			foreach (Collider c in colliders())
				if ((layerMask & (1 << c.gameObject.layer)) != 0 && overlap(position, position, radius, c))
					found.Add(c);
			return found.ToArray();
		}

		static List<Collider> colliders()
		{
			List<Collider> list = new List<Collider>();
			foreach (GameObject go in UnityHost.s_objects)
				foreach (Component c in go.m_components)
					if (c is Collider)
						list.Add((Collider)c);
			return list;
		}

		static bool overlap(Vector3 a, Vector3 b, float r, Collider other)
		{
			Vector3 oa, ob;
			float or;
			other.shape(out oa, out ob, out or);
			return segmentDistance(a, b, oa, ob) <= r + or;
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
					if (!c1.isTrigger && !c2.isTrigger || c1.GetComponent<Rigidbody>() == null && c2.GetComponent<Rigidbody>() == null || ignoresLayers(c1.gameObject.layer, c2.gameObject.layer))
						continue;
					Vector3 a, b;
					float r;
					c1.shape(out a, out b, out r);
					if (!overlap(a, b, r, c2))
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

		// To every behaviour of the collider's object, disabled ones too.
		static void sendTrigger(Collider to, Collider other)
		{
			foreach (Component c in to.gameObject.m_components.ToArray())
				if (c is MonoBehaviour)
					UnityHost.send((MonoBehaviour)c, "OnTriggerEnter", other);
		}
	}
}
