using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.Json;

namespace LorvoTix
{
	/// <summary>
	/// A small JSON DOM. A value has a type and public fields: str for strings (and the printed
	/// text of a baked value), f for numbers, b for booleans, and list with keys for arrays and
	/// objects. An object's keys run parallel to its list and may repeat. Every occurrence is kept
	/// in file order, because the catalogue files repeat the item class name as their key.
	/// </summary>
	public class ShadowJSON
	{
		#region Types -/
		public enum Type
		{
			NULL,
			STRING,
			NUMBER,
			OBJECT,
			ARRAY,
			BOOL,
			BAKED
		}

		public delegate void FieldNotFound(string name);
		#endregion

		#region Fields -/
		public Type type = Type.NULL;

		public List<ShadowJSON> list;

		public List<string> keys;

		public string str;

		public float f;

		public bool b;

		// A parsed integer keeps its exact value here, because a float holds only 24 bits. It is
		// used only while f still equals it, so a caller that writes f directly wins.
		private long _long;

		private bool _hasLong;

		private const int MaxParseDepth = 256;
		#endregion

		#region Constructors -/
		public ShadowJSON()
		{
		}

		public ShadowJSON(Type t)
		{
			this.type = t;
			if (t == Type.OBJECT || t == Type.ARRAY)
			{
				this.list = new List<ShadowJSON>();
				if (t == Type.OBJECT)
				{
					this.keys = new List<string>();
				}
			}
		}

		/// <summary>
		/// Parses JSON text. Trailing commas and comments are allowed. Text that is null, empty or
		/// invalid gives a NULL value and does not throw. maxDepth, storeExcessLevels and strict
		/// are kept for the callers' sake and have no effect.
		/// </summary>
		public ShadowJSON(string str, int maxDepth = -2, bool storeExcessLevels = false, bool strict = false)
		{
			if (string.IsNullOrWhiteSpace(str))
			{
				return;
			}

			JsonDocumentOptions options = new JsonDocumentOptions
			{
				AllowTrailingCommas = true,
				CommentHandling = JsonCommentHandling.Skip,
				MaxDepth = MaxParseDepth
			};

			try
			{
				using (JsonDocument document = JsonDocument.Parse(str, options))
				{
					this.Load(document.RootElement);
				}
			}
			catch (JsonException)
			{
				this.Clear();
			}
			catch (ArgumentException)
			{
				this.Clear();
			}
		}
		#endregion

		#region Properties -/
		public ShadowJSON this[int index]
		{
			get
			{
				if (this.list == null || index < 0 || index >= this.list.Count)
				{
					return null;
				}

				return this.list[index];
			}
			set
			{
				this.list[index] = value;
			}
		}

		/// <summary>
		/// Gets the first field with the key, or null. Setting replaces the first field with the
		/// key, or adds the field when there is none.
		/// </summary>
		public ShadowJSON this[string key]
		{
			get
			{
				return this.GetField(key);
			}
			set
			{
				int index = this.IndexOfKey(key);
				if (index >= 0)
				{
					this.list[index] = value;
				}
				else
				{
					this.AddField(key, value);
				}
			}
		}
		#endregion

		#region Operators -/
		/// <summary>
		/// True when the value exists, so that if (jo["Key"]) tests for the field.
		/// </summary>
		public static implicit operator bool(ShadowJSON o)
		{
			return o != null;
		}
		#endregion

		#region Methods -/
		/// <summary>
		/// Appends a field, keeping any earlier field with the same key. A value that is not an
		/// object becomes one first: an array's elements get their indices as keys, and anything
		/// else (including a baked value) starts empty. A null obj is stored as a NULL value.
		/// </summary>
		public void AddField(string name, ShadowJSON obj)
		{
			if (this.type != Type.OBJECT)
			{
				if (this.type == Type.ARRAY && this.list != null)
				{
					this.keys = new List<string>(this.list.Count);
					for (int i = 0; i < this.list.Count; ++i)
					{
						this.keys.Add(i.ToString(CultureInfo.InvariantCulture));
					}
				}
				else
				{
					this.list = new List<ShadowJSON>();
					this.keys = new List<string>();
				}

				this.type = Type.OBJECT;
				this.str = null;
			}

			if (this.list == null)
			{
				this.list = new List<ShadowJSON>();
			}
			if (this.keys == null)
			{
				this.keys = new List<string>();
			}

			this.keys.Add(name);
			this.list.Add(obj ?? new ShadowJSON());
		}

		/// <summary>
		/// The first field with the key, or null.
		/// </summary>
		public ShadowJSON GetField(string name)
		{
			int index = this.IndexOfKey(name);
			return index >= 0 ? this.list[index] : null;
		}

		/// <summary>
		/// A STRING gives its text, a NUMBER or BOOL its printed form, NULL gives null and an
		/// object or array its printed JSON.
		/// </summary>
		public bool GetField(ref string field, string name, FieldNotFound fail = null)
		{
			ShadowJSON value = this.GetField(name);
			if (value == null)
			{
				fail?.Invoke(name);
				return false;
			}

			switch (value.type)
			{
				case Type.STRING:
				case Type.BAKED:
					field = value.str;
					break;
				case Type.NULL:
					field = null;
					break;
				default:
					field = value.Print();
					break;
			}
			return true;
		}

		/// <summary>
		/// A NUMBER gives its value truncated, a BOOL 1 or 0, and a STRING its value when it reads
		/// as a number. Anything else counts as missing.
		/// </summary>
		public bool GetField(ref int field, string name, FieldNotFound fail = null)
		{
			ShadowJSON value = this.GetField(name);
			if (value != null)
			{
				switch (value.type)
				{
					case Type.NUMBER:
						if (value.ExactLong(out long exact) && exact >= int.MinValue && exact <= int.MaxValue)
						{
							field = (int)exact;
						}
						else
						{
							field = (int)value.f;
						}
						return true;
					case Type.BOOL:
						field = value.b ? 1 : 0;
						return true;
					case Type.STRING:
						if (value.str != null)
						{
							if (int.TryParse(value.str, NumberStyles.Integer, CultureInfo.InvariantCulture, out int parsedInt))
							{
								field = parsedInt;
								return true;
							}
							if (float.TryParse(value.str, NumberStyles.Float, CultureInfo.InvariantCulture, out float parsedFloat))
							{
								field = (int)parsedFloat;
								return true;
							}
						}
						break;
				}
			}

			fail?.Invoke(name);
			return false;
		}

		/// <summary>
		/// A NUMBER gives its value, a BOOL 1 or 0, and a STRING its value when it reads as a
		/// number. Anything else counts as missing.
		/// </summary>
		public bool GetField(ref float field, string name, FieldNotFound fail = null)
		{
			ShadowJSON value = this.GetField(name);
			if (value != null)
			{
				switch (value.type)
				{
					case Type.NUMBER:
						field = value.f;
						return true;
					case Type.BOOL:
						field = value.b ? 1f : 0f;
						return true;
					case Type.STRING:
						if (value.str != null && float.TryParse(value.str, NumberStyles.Float, CultureInfo.InvariantCulture, out float parsed))
						{
							field = parsed;
							return true;
						}
						break;
				}
			}

			fail?.Invoke(name);
			return false;
		}

		/// <summary>
		/// A BOOL gives its value, a NUMBER true when not zero, and a STRING its value when it
		/// reads "true" or "false". Anything else counts as missing.
		/// </summary>
		public bool GetField(ref bool field, string name, FieldNotFound fail = null)
		{
			ShadowJSON value = this.GetField(name);
			if (value != null)
			{
				switch (value.type)
				{
					case Type.BOOL:
						field = value.b;
						return true;
					case Type.NUMBER:
						field = value.f != 0f;
						return true;
					case Type.STRING:
						if (value.str != null && bool.TryParse(value.str.Trim(), out bool parsed))
						{
							field = parsed;
							return true;
						}
						break;
				}
			}

			fail?.Invoke(name);
			return false;
		}

		/// <summary>
		/// Turns the value into a BAKED one whose str holds its compact printed JSON. Printing it
		/// again emits that text unchanged. list and keys are left as they were, so fields can
		/// still be read; AddField turns it back into an object.
		/// </summary>
		public void Bake()
		{
			if (this.type != Type.BAKED)
			{
				this.str = this.Print();
				this.type = Type.BAKED;
			}
		}

		/// <summary>
		/// JSON text. Repeated keys are written repeated. pretty puts each element on its own line,
		/// indented with tabs. A baked value prints its stored text as it is.
		/// </summary>
		public string Print(bool pretty = false)
		{
			StringBuilder builder = new StringBuilder();
			this.Stringify(builder, pretty, 0);
			return builder.ToString();
		}

		public override string ToString()
		{
			return this.Print();
		}
		#endregion

		#region Private -/
		private int IndexOfKey(string name)
		{
			if (this.type != Type.OBJECT && this.type != Type.BAKED)
			{
				return -1;
			}
			if (this.keys == null || this.list == null)
			{
				return -1;
			}

			int count = Math.Min(this.keys.Count, this.list.Count);
			for (int i = 0; i < count; ++i)
			{
				if (string.Equals(this.keys[i], name, StringComparison.Ordinal))
				{
					return i;
				}
			}
			return -1;
		}

		private bool ExactLong(out long value)
		{
			value = this._long;
			return this._hasLong && (float)this._long == this.f;
		}

		private void Clear()
		{
			this.type = Type.NULL;
			this.list = null;
			this.keys = null;
			this.str = null;
			this.f = 0f;
			this.b = false;
			this._long = 0;
			this._hasLong = false;
		}

		private void Load(JsonElement element)
		{
			switch (element.ValueKind)
			{
				case JsonValueKind.Object:
					this.type = Type.OBJECT;
					this.list = new List<ShadowJSON>();
					this.keys = new List<string>();
					// EnumerateObject yields every property, repeated names included, in order.
					foreach (JsonProperty property in element.EnumerateObject())
					{
						ShadowJSON child = new ShadowJSON();
						child.Load(property.Value);
						this.keys.Add(property.Name);
						this.list.Add(child);
					}
					break;
				case JsonValueKind.Array:
					this.type = Type.ARRAY;
					this.list = new List<ShadowJSON>();
					foreach (JsonElement item in element.EnumerateArray())
					{
						ShadowJSON child = new ShadowJSON();
						child.Load(item);
						this.list.Add(child);
					}
					break;
				case JsonValueKind.String:
					this.type = Type.STRING;
					this.str = element.GetString();
					break;
				case JsonValueKind.Number:
					this.type = Type.NUMBER;
					if (element.TryGetInt64(out long integer))
					{
						this._long = integer;
						this._hasLong = true;
						this.f = (float)integer;
					}
					else
					{
						this.f = (float)element.GetDouble();
					}
					break;
				case JsonValueKind.True:
					this.type = Type.BOOL;
					this.b = true;
					break;
				case JsonValueKind.False:
					this.type = Type.BOOL;
					this.b = false;
					break;
				default:
					this.type = Type.NULL;
					break;
			}
		}

		private void Stringify(StringBuilder builder, bool pretty, int depth)
		{
			switch (this.type)
			{
				case Type.BAKED:
					builder.Append(this.str ?? "null");
					break;
				case Type.STRING:
					if (this.str == null)
					{
						builder.Append("null");
					}
					else
					{
						AppendString(builder, this.str);
					}
					break;
				case Type.NUMBER:
					this.AppendNumber(builder);
					break;
				case Type.BOOL:
					builder.Append(this.b ? "true" : "false");
					break;
				case Type.OBJECT:
					this.AppendContainer(builder, pretty, depth, true);
					break;
				case Type.ARRAY:
					this.AppendContainer(builder, pretty, depth, false);
					break;
				default:
					builder.Append("null");
					break;
			}
		}

		private void AppendContainer(StringBuilder builder, bool pretty, int depth, bool isObject)
		{
			int count = this.list == null ? 0 : this.list.Count;
			if (isObject)
			{
				count = this.keys == null ? 0 : Math.Min(count, this.keys.Count);
			}

			builder.Append(isObject ? '{' : '[');
			for (int i = 0; i < count; ++i)
			{
				if (i > 0)
				{
					builder.Append(',');
				}
				if (pretty)
				{
					builder.Append('\n');
					builder.Append('\t', depth + 1);
				}
				if (isObject)
				{
					AppendString(builder, this.keys[i] ?? string.Empty);
					builder.Append(pretty ? ": " : ":");
				}

				ShadowJSON child = this.list[i];
				if (child == null)
				{
					builder.Append("null");
				}
				else
				{
					child.Stringify(builder, pretty, depth + 1);
				}
			}
			if (pretty && count > 0)
			{
				builder.Append('\n');
				builder.Append('\t', depth);
			}
			builder.Append(isObject ? '}' : ']');
		}

		/// <summary>
		/// Integers print without a decimal point, other values in their shortest round-trip
		/// form, all in the invariant culture. JSON has no NaN or infinity, so those print null.
		/// </summary>
		private void AppendNumber(StringBuilder builder)
		{
			if (this.ExactLong(out long exact))
			{
				builder.Append(exact.ToString(CultureInfo.InvariantCulture));
			}
			else if (float.IsNaN(this.f) || float.IsInfinity(this.f))
			{
				builder.Append("null");
			}
			else if (this.f == MathF.Floor(this.f) && Math.Abs(this.f) < 1e15f)
			{
				builder.Append(((long)this.f).ToString(CultureInfo.InvariantCulture));
			}
			else
			{
				builder.Append(this.f.ToString("R", CultureInfo.InvariantCulture));
			}
		}

		private static void AppendString(StringBuilder builder, string value)
		{
			builder.Append('"');
			foreach (char c in value)
			{
				switch (c)
				{
					case '"':
						builder.Append("\\\"");
						break;
					case '\\':
						builder.Append("\\\\");
						break;
					case '\b':
						builder.Append("\\b");
						break;
					case '\f':
						builder.Append("\\f");
						break;
					case '\n':
						builder.Append("\\n");
						break;
					case '\r':
						builder.Append("\\r");
						break;
					case '\t':
						builder.Append("\\t");
						break;
					default:
						if (c < ' ' || c == '\u2028' || c == '\u2029')
						{
							builder.Append("\\u");
							builder.Append(((int)c).ToString("x4", CultureInfo.InvariantCulture));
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
		#endregion
	}
}
