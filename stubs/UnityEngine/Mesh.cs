// Stand-in for Unity's Mesh and MeshFilter: vertex data kept as arrays (nothing is drawn); a MeshFilter's
// mesh is its own: a new one, or a copy of the one it shares with the object it was copied from (made on
// first use, as in Unity).
namespace UnityEngine
{
	public sealed class Mesh : Object
	{
		Vector3[] m_vertices = new Vector3[0];
		Vector2[] m_uv = new Vector2[0];
		Color[] m_colors = new Color[0];
		int[] m_triangles = new int[0];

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
		Mesh m_mesh;
		bool m_ownMesh;

		public Mesh mesh {
			get {
				if (m_mesh == null)
					m_mesh = new Mesh();
				else if (!m_ownMesh)
					m_mesh = (Mesh)m_mesh.cloneAsset();
				m_ownMesh = true;
				return m_mesh;
			}
			set { m_mesh = value; m_ownMesh = true; }
		}

		internal override Component cloneComponent()
		{
			MeshFilter c = (MeshFilter)base.cloneComponent();
			c.m_ownMesh = false;
			return c;
		}
	}
}
