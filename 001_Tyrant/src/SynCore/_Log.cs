using UnityEngine;

namespace SynCore
{
	/// <summary>
	/// Category logger: the category's name, the error code and its arguments go to Debug.LogError.
	/// </summary>
	public static class _Log<TCategory>
	{
		public static void Error(int code, params object[] args)
		{
			Debug.LogError("[" + typeof(TCategory).Name + "] error " + code + ": " + string.Join(", ", args));
		}
	}
}
