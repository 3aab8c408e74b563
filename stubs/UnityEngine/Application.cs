// Stand-in for UnityEngine's Application (the engine is not here). There are no scenes: LoadLevel
// records the name and, at the end of the frame, destroys every object not kept with DontDestroyOnLoad.
using System;

namespace UnityEngine
{
	public static class Application
	{
		internal static string level = "";

		public static bool isEditor
		{
			get { return false; }
		}

		public static string loadedLevelName
		{
			get { return level; }
		}

		public static RuntimePlatform platform
		{
			get
			{
				if (OperatingSystem.IsWindows()) return RuntimePlatform.WindowsPlayer;
				if (OperatingSystem.IsMacOS()) return RuntimePlatform.OSXPlayer;
				return RuntimePlatform.LinuxPlayer;
			}
		}

		public static void LoadLevel(string name)
		{
			EngineHost.pendingLevel = name;
		}

		// As a player does: OnApplicationQuit to every behaviour, then the process ends.
		public static void Quit()
		{
			EngineHost.SendToAll("OnApplicationQuit");
			Environment.Exit(0);
		}
	}

	public enum RuntimePlatform
	{
		OSXPlayer = 1,
		WindowsPlayer = 2,
		IPhonePlayer = 8,
		LinuxPlayer = 13
	}
}
