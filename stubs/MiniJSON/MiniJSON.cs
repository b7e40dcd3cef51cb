// Stand-in for the MiniJSON plugin (MiniJSON.jsonEncode/jsonDecode, MiniJsonExtensions) (see README).
using System;
using System.Collections;
using System.Globalization;
using System.Text;

/// <summary>
/// JSON to and from Hashtable / ArrayList. Decoding gives Hashtable for objects, ArrayList for arrays,
/// double for every number, string, bool and null; invalid JSON decodes to null.
/// </summary>
public class MiniJSON
{
	public static object jsonDecode(string json)
	{
		if (json == null)
		{
			return null;
		}
		var parser = new Parser(json);
		try
		{
			object value = parser.ParseValue();
			parser.SkipWhite();
			return parser.AtEnd ? value : null;
		}
		catch (FormatException)
		{
			return null;
		}
	}

	public static string jsonEncode(object json)
	{
		var builder = new StringBuilder();
		return SerializeValue(json, builder) ? builder.ToString() : null;
	}

	static bool SerializeValue(object value, StringBuilder builder)
	{
		if (value == null)
		{
			builder.Append("null");
		}
		else if (value is string || value is char)
		{
			SerializeString(value.ToString(), builder);
		}
		else if (value is bool)
		{
			builder.Append((bool)value ? "true" : "false");
		}
		else if (value is IDictionary)
		{
			builder.Append('{');
			bool first = true;
			foreach (DictionaryEntry entry in (IDictionary)value)
			{
				if (!first)
				{
					builder.Append(',');
				}
				SerializeString(Convert.ToString(entry.Key, CultureInfo.InvariantCulture), builder);
				builder.Append(':');
				if (!SerializeValue(entry.Value, builder))
				{
					return false;
				}
				first = false;
			}
			builder.Append('}');
		}
		else if (value is IList)
		{
			builder.Append('[');
			bool first = true;
			foreach (object item in (IList)value)
			{
				if (!first)
				{
					builder.Append(',');
				}
				if (!SerializeValue(item, builder))
				{
					return false;
				}
				first = false;
			}
			builder.Append(']');
		}
		else if (value is float)
		{
			builder.Append(((float)value).ToString("R", CultureInfo.InvariantCulture));
		}
		else if (value is double)
		{
			builder.Append(((double)value).ToString("R", CultureInfo.InvariantCulture));
		}
		else if (value is Enum)
		{
			builder.Append(Convert.ToInt64(value, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture));
		}
		else if (value is IConvertible && value.GetType().IsPrimitive || value is decimal)
		{
			builder.Append(((IConvertible)value).ToString(CultureInfo.InvariantCulture));
		}
		else
		{
			// Any other object cannot be written: the whole encode gives null.
			return false;
		}
		return true;
	}

	static void SerializeString(string str, StringBuilder builder)
	{
		builder.Append('"');
		foreach (char c in str)
		{
			switch (c)
			{
				case '"': builder.Append("\\\""); break;
				case '\\': builder.Append("\\\\"); break;
				case '\b': builder.Append("\\b"); break;
				case '\f': builder.Append("\\f"); break;
				case '\n': builder.Append("\\n"); break;
				case '\r': builder.Append("\\r"); break;
				case '\t': builder.Append("\\t"); break;
				default:
					if (c < ' ')
					{
						builder.Append("\\u").Append(((int)c).ToString("x4"));
					}
					else
					{
						builder.Append(c);
					}
					break;
			}
		}
		builder.Append('"');
	}

	class Parser
	{
		readonly string json;
		int index;

		public Parser(string json)
		{
			this.json = json;
		}

		public bool AtEnd { get { return index >= json.Length; } }

		public void SkipWhite()
		{
			while (index < json.Length && char.IsWhiteSpace(json[index]))
			{
				index++;
			}
		}

		char Next()
		{
			if (index >= json.Length)
			{
				throw new FormatException("unexpected end");
			}
			return json[index++];
		}

		public object ParseValue()
		{
			SkipWhite();
			if (AtEnd)
			{
				throw new FormatException("no value");
			}
			char c = json[index];
			switch (c)
			{
				case '{': return ParseObject();
				case '[': return ParseArray();
				case '"': return ParseString();
			}
			if (c == '-' || (c >= '0' && c <= '9'))
			{
				return ParseNumber();
			}
			if (Match("true")) return true;
			if (Match("false")) return false;
			if (Match("null")) return null;
			throw new FormatException("bad token at " + index);
		}

		bool Match(string word)
		{
			if (string.CompareOrdinal(json, index, word, 0, word.Length) != 0)
			{
				return false;
			}
			index += word.Length;
			return true;
		}

		Hashtable ParseObject()
		{
			var table = new Hashtable();
			index++; // {
			SkipWhite();
			if (!AtEnd && json[index] == '}')
			{
				index++;
				return table;
			}
			while (true)
			{
				SkipWhite();
				if (AtEnd || json[index] != '"')
				{
					throw new FormatException("key expected at " + index);
				}
				string key = ParseString();
				SkipWhite();
				if (Next() != ':')
				{
					throw new FormatException("':' expected at " + index);
				}
				table[key] = ParseValue();
				SkipWhite();
				char c = Next();
				if (c == '}')
				{
					return table;
				}
				if (c != ',')
				{
					throw new FormatException("',' expected at " + index);
				}
			}
		}

		ArrayList ParseArray()
		{
			var list = new ArrayList();
			index++; // [
			SkipWhite();
			if (!AtEnd && json[index] == ']')
			{
				index++;
				return list;
			}
			while (true)
			{
				list.Add(ParseValue());
				SkipWhite();
				char c = Next();
				if (c == ']')
				{
					return list;
				}
				if (c != ',')
				{
					throw new FormatException("',' expected at " + index);
				}
			}
		}

		string ParseString()
		{
			var builder = new StringBuilder();
			index++; // "
			while (true)
			{
				char c = Next();
				if (c == '"')
				{
					return builder.ToString();
				}
				if (c != '\\')
				{
					builder.Append(c);
					continue;
				}
				c = Next();
				switch (c)
				{
					case '"': case '\\': case '/': builder.Append(c); break;
					case 'b': builder.Append('\b'); break;
					case 'f': builder.Append('\f'); break;
					case 'n': builder.Append('\n'); break;
					case 'r': builder.Append('\r'); break;
					case 't': builder.Append('\t'); break;
					case 'u':
						if (index + 4 > json.Length)
						{
							throw new FormatException("bad \\u escape");
						}
						builder.Append((char)int.Parse(json.Substring(index, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture));
						index += 4;
						break;
					default:
						throw new FormatException("bad escape at " + index);
				}
			}
		}

		double ParseNumber()
		{
			int start = index;
			while (index < json.Length && "0123456789+-.eE".IndexOf(json[index]) >= 0)
			{
				index++;
			}
			double number;
			if (!double.TryParse(json.Substring(start, index - start), NumberStyles.Float, CultureInfo.InvariantCulture, out number))
			{
				throw new FormatException("bad number at " + start);
			}
			return number;
		}
	}
}

public static class MiniJsonExtensions
{
	public static Hashtable hashtableFromJson(this string json)
	{
		return MiniJSON.jsonDecode(json) as Hashtable;
	}
}
