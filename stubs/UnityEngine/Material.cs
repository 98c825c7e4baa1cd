// Stand-in for Unity's Material, Shader and GL: a material keeps its colour, the one thing the game reads
// back; textures and their scale/offset are taken and dropped, as nothing is drawn.
namespace UnityEngine
{
	public sealed class Shader : Object
	{
		internal Shader() { }
	}

	public sealed class Material : Object
	{
		public Shader shader;
		Color m_color = Color.white;

		internal Material() { }

		// Unity 4 compiles shader source given as text; here it only makes a shader.
		public Material(string contents) { shader = new Shader(); }

		public Color color { get { return m_color; } set { m_color = value; } }
		public Texture mainTexture { set { } }

		// "_Color" is the main colour (color).
		public void SetColor(string propertyName, Color color)
		{
			if (propertyName == "_Color")
				m_color = color;
		}

		public void SetTextureScale(string propertyName, Vector2 scale) { }
		public void SetTextureOffset(string propertyName, Vector2 offset) { }
		public bool SetPass(int pass) { return true; }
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
