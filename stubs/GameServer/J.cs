// Part of the game server stand-in: small helpers over System.Text.Json nodes.
using System.Globalization;
using System.Text.Json;
using System.Text.Json.Nodes;

public static class J
{
	public static long L(JsonNode n, string key, long def = 0)
	{
		JsonNode v = n == null ? null : n[key];
		if (v == null) return def;
		string s = v.ToJsonString().Trim('"');
		double d;
		if (double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out d)) return (long)d;
		return s == "true" ? 1 : def;
	}

	public static int I(JsonNode n, string key, int def = 0)
	{
		return (int)L(n, key, def);
	}

	public static string S(JsonNode n, string key)
	{
		JsonNode v = n == null ? null : n[key];
		if (v == null) return string.Empty;
		return v.GetValueKind() == JsonValueKind.String ? v.GetValue<string>() : v.ToJsonString();
	}

	public static void Add(JsonNode n, string key, long delta)
	{
		n[key] = L(n, key) + delta;
	}

	// The first object of the array whose key holds the given number, or null.
	public static JsonObject Find(JsonNode array, string key, long value)
	{
		if (array == null) return null;
		foreach (JsonNode e in array.AsArray())
		{
			if (e != null && L(e, key, long.MinValue) == value) return e.AsObject();
		}
		return null;
	}

	public static JsonObject Find(JsonNode array, string key, string value)
	{
		foreach (JsonNode e in array.AsArray())
		{
			if (S(e, key) == value) return e.AsObject();
		}
		return null;
	}

	public static JsonArray Arr(JsonNode n, string key)
	{
		if (n[key] == null) n[key] = new JsonArray();
		return n[key].AsArray();
	}
}
