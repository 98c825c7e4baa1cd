// Stand-in for Unity's Rect: the game only builds rectangles and never reads them back, so nothing is kept.
namespace UnityEngine
{
	public struct Rect
	{
		public Rect(float left, float top, float width, float height) { }
	}
}
