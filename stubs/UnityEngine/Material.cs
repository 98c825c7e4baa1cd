// Stand-in for Unity's Material, Shader and GL: colour, main texture and its scale/offset kept per property
// name; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Shader : Object
	{
		internal Shader(string name) { m_name = name; }
	}

	public sealed class Material : Object
	{
		public Shader shader;
		Dictionary<string, Color> m_colors = new Dictionary<string, Color>();
		Dictionary<string, Texture> m_textures = new Dictionary<string, Texture>();
		Dictionary<string, Vector2> m_scales = new Dictionary<string, Vector2>();
		Dictionary<string, Vector2> m_offsets = new Dictionary<string, Vector2>();

		public Material(Shader shader) { this.shader = shader; }

		// Unity 4 compiles shader source given as text; here it only names the shader.
		public Material(string contents) { shader = new Shader(contents); }

		public Material(Material source)
		{
			m_name = source.m_name;
			shader = source.shader;
			m_colors = new Dictionary<string, Color>(source.m_colors);
			m_textures = new Dictionary<string, Texture>(source.m_textures);
			m_scales = new Dictionary<string, Vector2>(source.m_scales);
			m_offsets = new Dictionary<string, Vector2>(source.m_offsets);
		}

		public Color color { get { return getColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return getTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

		Color getColor(string propertyName)
		{
			Color c;
			return m_colors.TryGetValue(propertyName, out c) ? c : Color.white;
		}

		public void SetColor(string propertyName, Color color) { m_colors[propertyName] = color; }

		Texture getTexture(string propertyName)
		{
			Texture t;
			return m_textures.TryGetValue(propertyName, out t) ? t : null;
		}

		public void SetTexture(string propertyName, Texture texture) { m_textures[propertyName] = texture; }
		public void SetTextureScale(string propertyName, Vector2 scale) { m_scales[propertyName] = scale; }
		public void SetTextureOffset(string propertyName, Vector2 offset) { m_offsets[propertyName] = offset; }
		public bool SetPass(int pass) { return true; }

		internal override Object cloneAsset() { return new Material(this); }
	}

	public static class GL
	{
		public const int LINES = 1;

		public static void Begin(int mode) { }
		public static void End() { }
		public static void Color(Color c) { }
		public static void Vertex3(float x, float y, float z) { }
	}
}
