using System.Collections.Generic;
using System.Globalization;

namespace Tyrant.Utils
{
	/// <summary>
	/// Reads typed values from a JSONObject. Every reader accepts a null object and falls back to
	/// its default when the key is absent or JSON null.
	/// </summary>
	public static class JSONUtils
	{
		static JSONObject Field(JSONObject json, string key)
		{
			if (json == null)
			{
				return null;
			}
			JSONObject f = json.GetField(key);
			if (f == null || f.type == JSONObject.Type.NULL)
			{
				return null;
			}
			return f;
		}

		public static int ToJSONInt(JSONObject json, string key)
		{
			return ToJSONInt(json, key, 0);
		}

		public static int ToJSONInt(JSONObject json, string key, int defaultValue)
		{
			return (int)ToJSONDouble(json, key, defaultValue);
		}

		public static long ToJSONLong(JSONObject json, string key, long defaultValue = 0)
		{
			return (long)ToJSONDouble(json, key, defaultValue);
		}

		public static double ToJSONDouble(JSONObject json, string key, double defaultValue = 0)
		{
			JSONObject f = Field(json, key);
			if (f == null)
			{
				return defaultValue;
			}
			switch (f.type)
			{
			case JSONObject.Type.NUMBER:
				return f.n;
			case JSONObject.Type.BOOL:
				return f.b ? 1 : 0;
			case JSONObject.Type.STRING:
				double d;
				return double.TryParse(f.str, NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? d : defaultValue;
			default:
				return defaultValue;
			}
		}

		public static bool ToJSONBool(JSONObject json, string key, bool defaultValue = false)
		{
			JSONObject f = Field(json, key);
			if (f == null)
			{
				return defaultValue;
			}
			switch (f.type)
			{
			case JSONObject.Type.BOOL:
				return f.b;
			case JSONObject.Type.NUMBER:
				return f.n != 0;
			case JSONObject.Type.STRING:
				return f.str == "1" || f.str.ToLowerInvariant() == "true";
			default:
				return defaultValue;
			}
		}

		/// <summary>
		/// Gives string.Empty for a missing key, so callers can read Length at once.
		/// </summary>
		public static string ToJSONString(JSONObject json, string key)
		{
			return ToJSONString(json, key, string.Empty);
		}

		/// <summary>
		/// A number comes back as invariant-culture text ("0.25"), so float.Parse reads it back.
		/// </summary>
		public static string ToJSONString(JSONObject json, string key, string defaultValue)
		{
			JSONObject f = Field(json, key);
			if (f == null)
			{
				return defaultValue;
			}
			switch (f.type)
			{
			case JSONObject.Type.STRING:
				return f.str;
			case JSONObject.Type.NUMBER:
				return f.n.ToString(CultureInfo.InvariantCulture);
			case JSONObject.Type.BOOL:
				return f.b ? "true" : "false";
			default:
				return f.ToString();
			}
		}

		/// <summary>
		/// Null for a missing key; otherwise one mapped item for each entry of the array (or object).
		/// </summary>
		public static List<T> ToJSONList<T>(JSONObject json, string key) where T : ServiceData, new()
		{
			if (json == null || json.GetField(key) == null)
			{
				return null;
			}
			var result = new List<T>();
			JSONObject f = json.GetField(key);
			if (f.list != null)
			{
				foreach (JSONObject j in f.list)
				{
					if (j != null && j.type != JSONObject.Type.NULL)
					{
						var item = new T();
						item.Map(j);
						result.Add(item);
					}
				}
			}
			return result;
		}

		/// <summary>
		/// The numbers of an array field; an empty list when the key is missing.
		/// </summary>
		public static List<int> ToJSONIntList(JSONObject json, string key)
		{
			var result = new List<int>();
			JSONObject f = Field(json, key);
			if (f != null && f.list != null)
			{
				foreach (JSONObject j in f.list)
				{
					if (j.type == JSONObject.Type.NUMBER)
					{
						result.Add((int)j.n);
					}
					else if (j.type == JSONObject.Type.STRING)
					{
						int v;
						if (int.TryParse(j.str, NumberStyles.Integer, CultureInfo.InvariantCulture, out v))
						{
							result.Add(v);
						}
					}
				}
			}
			return result;
		}
	}
}
