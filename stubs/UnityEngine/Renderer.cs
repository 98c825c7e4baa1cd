// Stand-in for Unity's Renderer and MeshRenderer: enabled and the material (a renderer's material is its own
// copy of the shared material, made on first use, as in Unity); nothing is drawn.
namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled = true;
		Material m_sharedMaterial;
		bool m_ownMaterial;

		public Material sharedMaterial { get { return m_sharedMaterial; } set { m_sharedMaterial = value; m_ownMaterial = false; } }

		public Material material {
			get {
				if (!m_ownMaterial) {
					m_sharedMaterial = m_sharedMaterial == null ? new Material((Shader)null) : new Material(m_sharedMaterial);
					m_ownMaterial = true;
				}
				return m_sharedMaterial;
			}
			set { m_sharedMaterial = value; m_ownMaterial = true; }
		}

		internal override Component cloneComponent()
		{
			Renderer c = (Renderer)base.cloneComponent();
			c.m_ownMaterial = false;
			return c;
		}
	}

	public sealed class MeshRenderer : Renderer { }
}
