// Stand-in for Unity's Application: the platform the host sets, OpenURL printed to standard output, Quit
// through UnityHost, LoadLevel done by UnityHost at the end of the frame; the internet is always reachable.
using System;

namespace UnityEngine
{
	public enum RuntimePlatform { IPhonePlayer = 8, Android = 11 }

	public enum NetworkReachability { NotReachable = 0, ReachableViaLocalAreaNetwork = 2 }

	public static class Application
	{
		internal static RuntimePlatform s_platform = RuntimePlatform.Android;
		internal static int s_loadedLevel;

		public static RuntimePlatform platform { get { return s_platform; } }
		public static bool isEditor { get { return false; } }
		public static int targetFrameRate = -1;
		public static int loadedLevel { get { return s_loadedLevel; } }
		public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }

		public static void OpenURL(string url) { Console.WriteLine("OpenURL: " + url); }

		public static void Quit() { UnityHost.Quit(); }

		public static void LoadLevel(int index) { UnityHost.s_pendingLevel = index; }
	}
}
