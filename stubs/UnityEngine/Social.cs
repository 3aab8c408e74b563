// Stand-in for UnityEngine's Social API (the engine is not here): there is no social platform, so the
// local user is never signed in and reports fail.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
	}
}

namespace UnityEngine
{
	public static class Social
	{
		private sealed class LocalUser : ILocalUser
		{
		}

		private static readonly ILocalUser user = new LocalUser();

		public static ILocalUser localUser
		{
			get { return user; }
		}

		public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			if (callback != null) callback(false);
		}
	}
}
