// Stand-in for Unity's Screen: the size the host sets (UnityHost.SetScreenSize) and the orientation settings.
namespace UnityEngine
{
	public enum ScreenOrientation { LandscapeLeft = 3 }

	public static class Screen
	{
		internal static int s_width = 1024, s_height = 768;

		public static int width { get { return s_width; } }
		public static int height { get { return s_height; } }
		public static ScreenOrientation orientation;
		public static bool autorotateToLandscapeLeft;
		public static bool autorotateToLandscapeRight;
		public static bool autorotateToPortrait;
		public static bool autorotateToPortraitUpsideDown;
	}
}
