namespace Tyrant.Utils
{
	public static class StringExtensions
	{
		/// <summary>
		/// The text as an int; 0 when it is not a whole number.
		/// </summary>
		public static int ToInt(this string s)
		{
			int v;
			return int.TryParse(s, out v) ? v : 0;
		}
	}
}
