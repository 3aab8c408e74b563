// Stand-in for UnityEngine's Debug (the engine is not here): the log goes to the console.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		public static void Log(object message)
		{
			Console.WriteLine(message ?? "Null");
		}

		public static void LogWarning(object message)
		{
			Console.WriteLine("Warning: " + (message ?? "Null"));
		}

		public static void LogError(object message)
		{
			Console.Error.WriteLine("Error: " + (message ?? "Null"));
		}
	}
}
