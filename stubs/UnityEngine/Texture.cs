// Stand-in for Unity's Texture, Texture2D and TextAsset: a texture is only its size; a text asset its text.
namespace UnityEngine
{
	public class Texture : Object
	{
		internal int m_width, m_height;

		public virtual int width { get { return m_width; } }
		public virtual int height { get { return m_height; } }
	}

	public sealed class Texture2D : Texture
	{
		internal Texture2D(int width, int height)
		{
			m_width = width;
			m_height = height;
		}
	}

	public sealed class TextAsset : Object
	{
		internal string m_text;

		public string text { get { return m_text; } }
	}
}
