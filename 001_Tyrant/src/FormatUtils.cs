using System;

/// <summary>
/// Time spans for labels. Negative spans show as zero.
/// </summary>
public static class FormatUtils
{
	/// <summary>
	/// "1:02:03", or "0:45" under an hour; days add to the hours ("26:00:00").
	/// </summary>
	public static string TimeDigital(long seconds)
	{
		seconds = Math.Max(0, seconds);
		long h = seconds / 3600, m = seconds / 60 % 60, s = seconds % 60;
		return h > 0 ? string.Format("{0}:{1:00}:{2:00}", h, m, s) : string.Format("{0}:{1:00}", m, s);
	}

	/// <summary>
	/// The two largest units: "2d 3h", "1h 20m", "5m 30s", "45s".
	/// </summary>
	public static string TimeConcise(long seconds)
	{
		string[] parts = Parts(seconds, "d", "h", "m", "s", false);
		int first = Array.FindIndex(parts, p => p != null);
		if (first < 0)
		{
			return "0s";
		}
		if (first < 3 && parts[first + 1] != null)
		{
			return parts[first] + " " + parts[first + 1];
		}
		return parts[first];
	}

	/// <summary>
	/// Every unit in words: "1 hour 20 minutes 5 seconds".
	/// </summary>
	public static string TimeFull(long seconds)
	{
		string[] parts = Parts(seconds, " day", " hour", " minute", " second", true);
		string text = string.Join(" ", Array.FindAll(parts, p => p != null));
		return text.Length > 0 ? text : "0 seconds";
	}

	static string[] Parts(long seconds, string d, string h, string m, string s, bool plural)
	{
		seconds = Math.Max(0, seconds);
		long[] values = { seconds / 86400, seconds / 3600 % 24, seconds / 60 % 60, seconds % 60 };
		string[] units = { d, h, m, s };
		var parts = new string[4];
		for (int i = 0; i < 4; i++)
		{
			if (values[i] > 0)
			{
				parts[i] = values[i] + units[i] + (plural && values[i] != 1 ? "s" : string.Empty);
			}
		}
		return parts;
	}
}
