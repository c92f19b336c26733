/*
 * A small JSON reader and writer. Deserialize gives Dictionary<string, object> for objects,
 * List<object> for arrays, long for whole numbers, double for other numbers, string, bool or null;
 * text that is not valid JSON gives null. Serialize writes those types back, any IDictionary or
 * IList, other numbers, enums and chars; anything else is written as its ToString in quotes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

/// <summary>
/// Reading runs a recursive-descent Parser that moves one cursor, pos, through the text: ParseValue
/// peeks at the next non-space character and hands off to ParseObject, ParseArray, ParseString or
/// ParseNumber, which call ParseValue again for nested values. Every syntax error the parser finds
/// is thrown as FormatException, and Deserialize turns that into null. Writing mirrors it:
/// WriteValue appends to one StringBuilder and recurses through dictionaries and lists, with
/// WriteString doing all quoting and escaping.
/// </summary>
public static class RenrivanMiniJSON
{
	public static object Deserialize(string json)
	{
		if (json == null)
		{
			return null;
		}
		Parser parser = new Parser(json);
		// Only FormatException is caught; every error the parser raises, including a bad hex
		// escape passed to int.Parse, is of that type.
		try
		{
			object value = parser.ParseValue();
			parser.SkipWhite();
			// Anything after the value means the text was not one JSON value.
			return parser.AtEnd ? value : null;
		}
		catch (FormatException)
		{
			return null;
		}
	}

	public static string Serialize(object obj)
	{
		StringBuilder builder = new StringBuilder();
		WriteValue(builder, obj);
		return builder.ToString();
	}

	static void WriteValue(StringBuilder builder, object value)
	{
		if (value == null)
		{
			builder.Append("null");
		}
		else if (value is string)
		{
			WriteString(builder, (string)value);
		}
		else if (value is bool)
		{
			builder.Append((bool)value ? "true" : "false");
		}
		else if (value is IDictionary)
		{
			IDictionary dict = (IDictionary)value;
			builder.Append('{');
			bool first = true;
			// Keys of any type are written through ToString as quoted names, so an int key 5 reads
			// back as the string "5".
			foreach (DictionaryEntry entry in dict)
			{
				if (!first)
				{
					builder.Append(',');
				}
				first = false;
				WriteString(builder, entry.Key.ToString());
				builder.Append(':');
				WriteValue(builder, entry.Value);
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
				first = false;
				WriteValue(builder, item);
			}
			builder.Append(']');
		}
		else if (value is char)
		{
			WriteString(builder, value.ToString());
		}
		else if (value is float)
		{
			// "R" keeps every digit, so a float reads back equal.
			builder.Append(((float)value).ToString("R", CultureInfo.InvariantCulture));
		}
		else if (value is double)
		{
			builder.Append(((double)value).ToString("R", CultureInfo.InvariantCulture));
		}
		else if (value is Enum)
		{
			// An enum is written as its number, so a member worth 2 is written 2 and reads back as
			// long 2, not as the enum.
			builder.Append(Convert.ToInt64(value, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture));
		}
		else if (value is IConvertible && IsNumber(value))
		{
			// These read back as long or double, so a byte 7 returns as long 7 and a decimal 1.5
			// as double 1.5.
			builder.Append(Convert.ToString(value, CultureInfo.InvariantCulture));
		}
		else
		{
			WriteString(builder, value.ToString());
		}
	}

	static bool IsNumber(object value)
	{
		return value is int || value is long || value is short || value is byte || value is sbyte
			|| value is uint || value is ulong || value is ushort || value is decimal;
	}

	static void WriteString(StringBuilder builder, string text)
	{
		builder.Append('"');
		foreach (char c in text)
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
		string json;
		/// <summary>
		/// Each Parse method starts with pos on its opening character and leaves it just past what
		/// it consumed.
		/// </summary>
		int pos;

		public Parser(string json)
		{
			this.json = json;
		}

		public bool AtEnd
		{
			get { return pos >= json.Length; }
		}

		public void SkipWhite()
		{
			while (pos < json.Length && char.IsWhiteSpace(json[pos]))
			{
				pos++;
			}
		}

		/// <summary>
		/// Throwing here turns running off the end inside a string, object or array into a
		/// FormatException.
		/// </summary>
		char Next()
		{
			if (pos >= json.Length)
			{
				throw new FormatException("JSON ends early");
			}
			return json[pos++];
		}

		void Expect(string word)
		{
			if (string.CompareOrdinal(json, pos, word, 0, word.Length) != 0)
			{
				throw new FormatException("JSON: expected " + word + " at " + pos);
			}
			pos += word.Length;
		}

		public object ParseValue()
		{
			SkipWhite();
			if (AtEnd)
			{
				throw new FormatException("JSON ends early");
			}
			// Peeked, not consumed: ParseObject, ParseArray and ParseString step past their own
			// opening character.
			char c = json[pos];
			switch (c)
			{
			case '{': return ParseObject();
			case '[': return ParseArray();
			case '"': return ParseString();
			case 't': Expect("true"); return true;
			case 'f': Expect("false"); return false;
			case 'n': Expect("null"); return null;
			default:
				if (c == '-' || char.IsDigit(c))
				{
					return ParseNumber();
				}
				throw new FormatException("JSON: unexpected " + c + " at " + pos);
			}
		}

		Dictionary<string, object> ParseObject()
		{
			Dictionary<string, object> result = new Dictionary<string, object>();
			pos++;
			SkipWhite();
			// Checked before the loop so {} needs no name; a trailing comma, as in {"a":1,}, then
			// fails the name check.
			if (!AtEnd && json[pos] == '}')
			{
				pos++;
				return result;
			}
			while (true)
			{
				SkipWhite();
				if (AtEnd || json[pos] != '"')
				{
					throw new FormatException("JSON: expected a name at " + pos);
				}
				string name = ParseString();
				SkipWhite();
				if (Next() != ':')
				{
					throw new FormatException("JSON: expected : at " + pos);
				}
				// A repeated name overwrites the earlier value: {"a":1,"a":2} gives a = 2.
				result[name] = ParseValue();
				SkipWhite();
				char c = Next();
				if (c == '}')
				{
					return result;
				}
				if (c != ',')
				{
					throw new FormatException("JSON: expected , or } at " + pos);
				}
			}
		}

		List<object> ParseArray()
		{
			List<object> result = new List<object>();
			pos++;
			SkipWhite();
			if (!AtEnd && json[pos] == ']')
			{
				pos++;
				return result;
			}
			while (true)
			{
				// A trailing comma, as in [1,], reaches ParseValue on ']' and throws there.
				result.Add(ParseValue());
				SkipWhite();
				char c = Next();
				if (c == ']')
				{
					return result;
				}
				if (c != ',')
				{
					throw new FormatException("JSON: expected , or ] at " + pos);
				}
			}
		}

		string ParseString()
		{
			StringBuilder builder = new StringBuilder();
			pos++;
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
				case 'b': builder.Append('\b'); break;
				case 'f': builder.Append('\f'); break;
				case 'n': builder.Append('\n'); break;
				case 'r': builder.Append('\r'); break;
				case 't': builder.Append('\t'); break;
				case 'u':
					// Exactly four hex digits must follow; each escape becomes one UTF-16 char, so
					// a surrogate pair arrives as two escapes appended one after the other.
					if (pos + 4 > json.Length)
					{
						throw new FormatException("JSON ends early");
					}
					builder.Append((char)int.Parse(json.Substring(pos, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture));
					pos += 4;
					break;
				default:
					// \" \\ \/ stand for the character itself.
					builder.Append(c);
					break;
				}
			}
		}

		object ParseNumber()
		{
			int start = pos;
			bool whole = true;
			// Any run of sign, digit, dot and exponent characters is taken and TryParse judges it.
			while (pos < json.Length && "+-0123456789.eE".IndexOf(json[pos]) >= 0)
			{
				if (".eE".IndexOf(json[pos]) >= 0)
				{
					whole = false;
				}
				pos++;
			}
			string number = json.Substring(start, pos - start);
			long l;
			// "12" gives long 12; "1.5" or "1e3" gives double, 1e3 as 1000.0; a whole number too
			// big for long, such as twenty nines, falls through to double.
			if (whole && long.TryParse(number, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out l))
			{
				return l;
			}
			double d;
			if (double.TryParse(number, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
			{
				return d;
			}
			// A run such as "--1" or "1.2.3" passes neither parse and ends here.
			throw new FormatException("JSON: bad number " + number);
		}
	}
}
