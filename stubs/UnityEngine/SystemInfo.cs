// Stand-in for Unity's SystemInfo: a fixed Android device.
namespace UnityEngine
{
	public static class SystemInfo
	{
		public static string operatingSystem { get { return "Android OS 4.4.2 / API-19"; } }
		public static int systemMemorySize { get { return 2048; } }
	}
}
