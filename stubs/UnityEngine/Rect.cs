// Stand-in for Unity's Rect: position and size of a rectangle.
namespace UnityEngine
{
	public struct Rect
	{
		public float x;
		public float y;
		public float width;
		public float height;

		public Rect(float left, float top, float width, float height)
		{
			this.x = left; this.y = top; this.width = width; this.height = height;
		}
	}
}
