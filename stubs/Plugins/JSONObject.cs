// Stand-in for the JSONObject library: parses JSON text into a tree and prints it back.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

public class JSONObject
{
	public enum Type { NULL, STRING, NUMBER, OBJECT, ARRAY, BOOL }

	public Type type;
	public string str;
	public double n;
	public bool b;
	// In an OBJECT keys[i] names list[i]; in an ARRAY keys stays empty.
	public List<JSONObject> list = new List<JSONObject>();
	public List<string> keys = new List<string>();

	public JSONObject()
	{
		type = Type.OBJECT;
	}

	public JSONObject(string json)
	{
		int pos = 0;
		SkipSpace(json, ref pos);
		if (pos == json.Length)
		{
			type = Type.NULL;
			return;
		}
		ParseValue(this, json, ref pos);
		SkipSpace(json, ref pos);
		if (pos != json.Length)
			throw Error(json, pos);
	}

	private JSONObject(Type t)
	{
		type = t;
	}

	public static implicit operator bool(JSONObject o)
	{
		return o != null;
	}

	public bool HasField(string name)
	{
		return type == Type.OBJECT && keys.IndexOf(name) >= 0;
	}

	public JSONObject GetField(string name)
	{
		int i = type == Type.OBJECT ? keys.IndexOf(name) : -1;
		return i >= 0 ? list[i] : null;
	}

	public void AddField(string name, JSONObject value)
	{
		if (type == Type.NULL)
			type = Type.OBJECT;
		keys.Add(name);
		list.Add(value ?? new JSONObject(Type.NULL));
	}

	public void AddField(string name, string value)
	{
		AddField(name, value == null ? new JSONObject(Type.NULL) : new JSONObject(Type.STRING) { str = value });
	}

	public void AddField(string name, double value)
	{
		AddField(name, new JSONObject(Type.NUMBER) { n = value });
	}

	public void AddField(string name, bool value)
	{
		AddField(name, new JSONObject(Type.BOOL) { b = value });
	}

	public override string ToString()
	{
		StringBuilder sb = new StringBuilder();
		Print(sb);
		return sb.ToString();
	}

	private void Print(StringBuilder sb)
	{
		switch (type)
		{
			case Type.STRING: PrintString(sb, str); break;
			case Type.NUMBER: sb.Append(n.ToString("R", CultureInfo.InvariantCulture)); break;
			case Type.BOOL: sb.Append(b ? "true" : "false"); break;
			case Type.NULL: sb.Append("null"); break;
			default:
				bool obj = type == Type.OBJECT;
				sb.Append(obj ? '{' : '[');
				for (int i = 0; i < list.Count; i++)
				{
					if (i > 0)
						sb.Append(',');
					if (obj)
					{
						PrintString(sb, keys[i]);
						sb.Append(':');
					}
					list[i].Print(sb);
				}
				sb.Append(obj ? '}' : ']');
				break;
		}
	}

	private static void PrintString(StringBuilder sb, string s)
	{
		sb.Append('"');
		foreach (char c in s)
		{
			switch (c)
			{
				case '"': sb.Append("\\\""); break;
				case '\\': sb.Append("\\\\"); break;
				case '\n': sb.Append("\\n"); break;
				case '\r': sb.Append("\\r"); break;
				case '\t': sb.Append("\\t"); break;
				case '\b': sb.Append("\\b"); break;
				case '\f': sb.Append("\\f"); break;
				default:
					if (c < ' ')
						sb.Append("\\u").Append(((int)c).ToString("x4"));
					else
						sb.Append(c);
					break;
			}
		}
		sb.Append('"');
	}

	private static void ParseValue(JSONObject o, string s, ref int pos)
	{
		char c = s[pos];
		if (c == '{' || c == '[')
		{
			bool obj = c == '{';
			o.type = obj ? Type.OBJECT : Type.ARRAY;
			pos++;
			SkipSpace(s, ref pos);
			if (pos < s.Length && s[pos] == (obj ? '}' : ']'))
			{
				pos++;
				return;
			}
			while (true)
			{
				SkipSpace(s, ref pos);
				if (obj)
				{
					if (pos >= s.Length || s[pos] != '"')
						throw Error(s, pos);
					o.keys.Add(ParseString(s, ref pos));
					SkipSpace(s, ref pos);
					Expect(s, ref pos, ':');
					SkipSpace(s, ref pos);
				}
				if (pos >= s.Length)
					throw Error(s, pos);
				JSONObject child = new JSONObject(Type.NULL);
				ParseValue(child, s, ref pos);
				o.list.Add(child);
				SkipSpace(s, ref pos);
				if (pos < s.Length && s[pos] == ',')
				{
					pos++;
					continue;
				}
				Expect(s, ref pos, obj ? '}' : ']');
				return;
			}
		}
		if (c == '"')
		{
			o.type = Type.STRING;
			o.str = ParseString(s, ref pos);
		}
		else if (Word(s, ref pos, "true") || Word(s, ref pos, "false"))
		{
			o.type = Type.BOOL;
			o.b = c == 't';
		}
		else if (Word(s, ref pos, "null"))
		{
			o.type = Type.NULL;
		}
		else
		{
			int start = pos;
			while (pos < s.Length && "+-0123456789.eE".IndexOf(s[pos]) >= 0)
				pos++;
			if (!double.TryParse(s.Substring(start, pos - start), NumberStyles.Float, CultureInfo.InvariantCulture, out o.n))
				throw Error(s, start);
			o.type = Type.NUMBER;
		}
	}

	private static string ParseString(string s, ref int pos)
	{
		StringBuilder sb = new StringBuilder();
		pos++;
		while (pos < s.Length && s[pos] != '"')
		{
			char c = s[pos++];
			if (c != '\\')
			{
				sb.Append(c);
				continue;
			}
			if (pos >= s.Length)
				break;
			char e = s[pos++];
			switch (e)
			{
				case 'n': sb.Append('\n'); break;
				case 'r': sb.Append('\r'); break;
				case 't': sb.Append('\t'); break;
				case 'b': sb.Append('\b'); break;
				case 'f': sb.Append('\f'); break;
				case 'u':
					if (pos + 4 > s.Length)
						throw Error(s, pos);
					sb.Append((char)Convert.ToInt32(s.Substring(pos, 4), 16));
					pos += 4;
					break;
				default: sb.Append(e); break;
			}
		}
		Expect(s, ref pos, '"');
		return sb.ToString();
	}

	private static bool Word(string s, ref int pos, string word)
	{
		if (string.CompareOrdinal(s, pos, word, 0, word.Length) != 0)
			return false;
		pos += word.Length;
		return true;
	}

	private static void Expect(string s, ref int pos, char c)
	{
		if (pos >= s.Length || s[pos] != c)
			throw Error(s, pos);
		pos++;
	}

	private static void SkipSpace(string s, ref int pos)
	{
		while (pos < s.Length && char.IsWhiteSpace(s[pos]))
			pos++;
	}

	private static FormatException Error(string s, int pos)
	{
		return new FormatException("JSONObject: bad JSON at " + pos + " in: " + (s.Length > 80 ? s.Substring(0, 80) + "..." : s));
	}
}
