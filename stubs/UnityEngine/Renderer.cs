// Stand-in for Unity's Renderer and MeshRenderer: enabled and the material (a renderer's material is its own:
// a new one, or a copy of the one it shares with the object it was copied from, made on first use, as in
// Unity); nothing is drawn.
namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled = true;
		Material m_material;
		bool m_ownMaterial;

		public Material material {
			get {
				if (m_material == null)
					m_material = new Material();
				else if (!m_ownMaterial)
					m_material = (Material)m_material.cloneAsset();
				m_ownMaterial = true;
				return m_material;
			}
			set { m_material = value; m_ownMaterial = true; }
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
