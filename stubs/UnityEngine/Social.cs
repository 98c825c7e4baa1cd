// Stand-in for Unity's Social API (UnityEngine.SocialPlatforms): there is no sign-in, so the local user is
// never authenticated and reports answer false.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		bool authenticated { get; }
	}

	class LocalUser : ILocalUser
	{
		public bool authenticated { get { return false; } }
	}
}

namespace UnityEngine
{
	public static class Social
	{
		static readonly ILocalUser s_localUser = new LocalUser();

		public static ILocalUser localUser { get { return s_localUser; } }

		public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			if (callback != null)
				callback(false);
		}
	}
}
