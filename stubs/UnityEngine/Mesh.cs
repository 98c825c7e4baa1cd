// Stand-in for Unity's Mesh and MeshFilter: vertex data kept as arrays (nothing is drawn); a MeshFilter's
// mesh is its own copy of the shared mesh, made on first use, as in Unity.
namespace UnityEngine
{
	public sealed class Mesh : Object
	{
		Vector3[] m_vertices = new Vector3[0];
		Vector2[] m_uv = new Vector2[0];
		Color[] m_colors = new Color[0];
		int[] m_triangles = new int[0];

		public Mesh() { }

		// As in Unity, the arrays are copied in and out.
		public Vector3[] vertices { get { return (Vector3[])m_vertices.Clone(); } set { m_vertices = (Vector3[])value.Clone(); } }
		public Vector2[] uv { get { return (Vector2[])m_uv.Clone(); } set { m_uv = (Vector2[])value.Clone(); } }
		public Color[] colors { get { return (Color[])m_colors.Clone(); } set { m_colors = (Color[])value.Clone(); } }
		public int[] triangles { get { return (int[])m_triangles.Clone(); } set { m_triangles = (int[])value.Clone(); } }

		public void MarkDynamic() { }

		public void RecalculateBounds() { }

		internal override Object cloneAsset()
		{
			Mesh m = (Mesh)MemberwiseClone();
			m.m_vertices = vertices;
			m.m_uv = uv;
			m.m_colors = colors;
			m.m_triangles = triangles;
			return m;
		}
	}

	public sealed class MeshFilter : Component
	{
		Mesh m_sharedMesh;
		bool m_ownMesh;

		public Mesh sharedMesh { get { return m_sharedMesh; } set { m_sharedMesh = value; m_ownMesh = false; } }

		public Mesh mesh {
			get {
				if (!m_ownMesh && m_sharedMesh != null) {
					m_sharedMesh = (Mesh)m_sharedMesh.cloneAsset();
					m_sharedMesh.m_name = m_sharedMesh.m_name + " Instance";
				}
				if (m_sharedMesh == null)
					m_sharedMesh = new Mesh();
				m_ownMesh = true;
				return m_sharedMesh;
			}
			set { m_sharedMesh = value; m_ownMesh = true; }
		}

		internal override Component cloneComponent()
		{
			MeshFilter c = (MeshFilter)base.cloneComponent();
			c.m_ownMesh = false;
			return c;
		}
	}
}
