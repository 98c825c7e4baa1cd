// Stand-in for Unity's Texture, Texture2D and TextAsset: a texture holds nothing (the game never reads one
// back); a text asset its text.
namespace UnityEngine
{
	public class Texture : Object { }

	public sealed class Texture2D : Texture { }

	public sealed class TextAsset : Object
	{
		internal string m_text;

		public string text { get { return m_text; } }
	}
}
