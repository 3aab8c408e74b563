namespace SynCore
{
	/// <summary>
	/// Log categories, used as the type argument of _Log.
	/// </summary>
	public static class SLog
	{
		public class Assets
		{
		}
	}
}
