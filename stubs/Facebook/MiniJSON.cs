// Stand-in for the MiniJSON parser that ships with the Facebook SDK for Unity (Facebook.MiniJSON):
// objects become Dictionary<string, object>, arrays List<object>, whole numbers long, other numbers
// double, plus string, bool and null; malformed text gives null. Serialize writes the same shapes
// back (the stand-in's Graph answers are written with it).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace Facebook.MiniJSON
{
	public static class Json
	{
		public static object Deserialize(string json)
		{
			if (json == null)
			{
				return null;
			}
			Parser parser = new Parser(json);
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

		public static string Serialize(object obj)
		{
			StringBuilder sb = new StringBuilder();
			Write(sb, obj);
			return sb.ToString();
		}

		static void Write(StringBuilder sb, object value)
		{
			switch (value)
			{
				case null:
					sb.Append("null");
					break;
				case string s:
					WriteString(sb, s);
					break;
				case bool b:
					sb.Append(b ? "true" : "false");
					break;
				case IDictionary dict:
					{
						sb.Append('{');
						bool first = true;
						foreach (DictionaryEntry entry in dict)
						{
							if (!first) sb.Append(',');
							first = false;
							WriteString(sb, entry.Key.ToString());
							sb.Append(':');
							Write(sb, entry.Value);
						}
						sb.Append('}');
						break;
					}
				case IList list:
					{
						sb.Append('[');
						for (int i = 0; i < list.Count; i++)
						{
							if (i > 0) sb.Append(',');
							Write(sb, list[i]);
						}
						sb.Append(']');
						break;
					}
				case double d:
					sb.Append(d.ToString("R", CultureInfo.InvariantCulture));
					break;
				case sbyte or byte or short or ushort or int or uint or long or ulong:
					sb.Append(Convert.ToString(value, CultureInfo.InvariantCulture));
					break;
				default:
					WriteString(sb, value.ToString());
					break;
			}
		}

		static void WriteString(StringBuilder sb, string s)
		{
			sb.Append('"');
			foreach (char c in s)
			{
				switch (c)
				{
					case '"': sb.Append("\\\""); break;
					case '\\': sb.Append("\\\\"); break;
					case '\b': sb.Append("\\b"); break;
					case '\f': sb.Append("\\f"); break;
					case '\n': sb.Append("\\n"); break;
					case '\r': sb.Append("\\r"); break;
					case '\t': sb.Append("\\t"); break;
					default:
						if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4"));
						else sb.Append(c);
						break;
				}
			}
			sb.Append('"');
		}

		sealed class Parser
		{
			readonly string _text;
			int _pos;

			internal Parser(string text)
			{
				_text = text;
			}

			internal bool AtEnd { get { return _pos >= _text.Length; } }

			internal void SkipWhite()
			{
				while (_pos < _text.Length && char.IsWhiteSpace(_text[_pos])) _pos++;
			}

			char Peek()
			{
				if (_pos >= _text.Length) throw new FormatException("unexpected end");
				return _text[_pos];
			}

			void Expect(string word)
			{
				if (string.CompareOrdinal(_text, _pos, word, 0, word.Length) != 0) throw new FormatException("expected " + word);
				_pos += word.Length;
			}

			internal object ParseValue()
			{
				SkipWhite();
				char c = Peek();
				switch (c)
				{
					case '{': return ParseObject();
					case '[': return ParseArray();
					case '"': return ParseString();
					case 't': Expect("true"); return true;
					case 'f': Expect("false"); return false;
					case 'n': Expect("null"); return null;
					default:
						if (c == '-' || char.IsDigit(c)) return ParseNumber();
						throw new FormatException("unexpected " + c);
				}
			}

			Dictionary<string, object> ParseObject()
			{
				Dictionary<string, object> result = new Dictionary<string, object>();
				_pos++;
				SkipWhite();
				if (Peek() == '}')
				{
					_pos++;
					return result;
				}
				while (true)
				{
					SkipWhite();
					if (Peek() != '"') throw new FormatException("expected a key");
					string key = ParseString();
					SkipWhite();
					if (Peek() != ':') throw new FormatException("expected ':'");
					_pos++;
					result[key] = ParseValue();
					SkipWhite();
					char c = Peek();
					_pos++;
					if (c == '}') return result;
					if (c != ',') throw new FormatException("expected ',' or '}'");
				}
			}

			List<object> ParseArray()
			{
				List<object> result = new List<object>();
				_pos++;
				SkipWhite();
				if (Peek() == ']')
				{
					_pos++;
					return result;
				}
				while (true)
				{
					result.Add(ParseValue());
					SkipWhite();
					char c = Peek();
					_pos++;
					if (c == ']') return result;
					if (c != ',') throw new FormatException("expected ',' or ']'");
				}
			}

			string ParseString()
			{
				StringBuilder sb = new StringBuilder();
				_pos++;
				while (true)
				{
					char c = Peek();
					_pos++;
					if (c == '"') return sb.ToString();
					if (c != '\\')
					{
						sb.Append(c);
						continue;
					}
					char e = Peek();
					_pos++;
					switch (e)
					{
						case '"': sb.Append('"'); break;
						case '\\': sb.Append('\\'); break;
						case '/': sb.Append('/'); break;
						case 'b': sb.Append('\b'); break;
						case 'f': sb.Append('\f'); break;
						case 'n': sb.Append('\n'); break;
						case 'r': sb.Append('\r'); break;
						case 't': sb.Append('\t'); break;
						case 'u':
							if (_pos + 4 > _text.Length) throw new FormatException("bad escape");
							sb.Append((char)int.Parse(_text.Substring(_pos, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture));
							_pos += 4;
							break;
						default: throw new FormatException("bad escape");
					}
				}
			}

			object ParseNumber()
			{
				int start = _pos;
				while (_pos < _text.Length && "+-0123456789.eE".IndexOf(_text[_pos]) >= 0) _pos++;
				string number = _text.Substring(start, _pos - start);
				if (number.IndexOfAny(new[] { '.', 'e', 'E' }) < 0 && long.TryParse(number, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out long whole))
				{
					return whole;
				}
				if (double.TryParse(number, NumberStyles.Float, CultureInfo.InvariantCulture, out double d))
				{
					return d;
				}
				throw new FormatException("bad number " + number);
			}
		}
	}
}
