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
				this.keys = new List<string>();
			}
		}

		/// <summary>
		/// Parses JSON text; trailing commas and comments are allowed. Text that is empty or
		/// invalid gives a NULL value. maxDepth, storeExcessLevels and strict have no effect.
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
				CommentHandling = JsonCommentHandling.Skip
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
				this.type = Type.NULL;
			}
		}
		#endregion

		#region Properties -/
		/// <summary>
		/// The element at the index, or null.
		/// </summary>
		public ShadowJSON this[int index]
		{
			get
			{
				return (this.list != null && index >= 0 && index < this.list.Count) ? this.list[index] : null;
			}
		}

		/// <summary>
		/// The first field with the key, or null.
		/// </summary>
		public ShadowJSON this[string key]
		{
			get
			{
				return this.GetField(key);
			}
		}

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
		/// Appends a field, keeping any earlier field with the same key; a value that is not an
		/// object becomes an empty one first.
		/// </summary>
		public void AddField(string name, ShadowJSON obj)
		{
			if (this.type != Type.OBJECT)
			{
				this.type = Type.OBJECT;
				this.list = new List<ShadowJSON>();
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
			int index = (this.type == Type.OBJECT) ? this.keys.IndexOf(name) : -1;
			return index >= 0 ? this.list[index] : null;
		}

		/// <summary>
		/// A STRING gives its text, anything else its printed JSON.
		/// </summary>
		public bool GetField(ref string field, string name, FieldNotFound fail = null)
		{
			ShadowJSON value = this.Found(name, fail);
			if (value == null)
			{
				return false;
			}
			field = (value.type == Type.STRING) ? value.str : value.Print();
			return true;
		}

		public bool GetField(ref int field, string name, FieldNotFound fail = null)
		{
			ShadowJSON value = this.Found(name, fail, Type.NUMBER);
			if (value == null)
			{
				return false;
			}
			field = (int)value.f;
			return true;
		}

		public bool GetField(ref float field, string name, FieldNotFound fail = null)
		{
			ShadowJSON value = this.Found(name, fail, Type.NUMBER);
			if (value == null)
			{
				return false;
			}
			field = value.f;
			return true;
		}

		public bool GetField(ref bool field, string name, FieldNotFound fail = null)
		{
			ShadowJSON value = this.Found(name, fail, Type.BOOL);
			if (value == null)
			{
				return false;
			}
			field = value.b;
			return true;
		}

		/// <summary>
		/// Turns the value into a BAKED one whose str holds its printed JSON, which printing it
		/// again gives unchanged.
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
		/// JSON text; repeated keys are written repeated. pretty puts each element on its own line,
		/// indented with tabs.
		/// </summary>
		public string Print(bool pretty = false)
		{
			StringBuilder builder = new StringBuilder();
			this.Stringify(builder, pretty, 0);
			return builder.ToString();
		}
		#endregion

		#region Private -/
		/// <summary>
		/// The field with the key (and of that type, when one is given); otherwise fail hears the
		/// name and the result is null.
		/// </summary>
		private ShadowJSON Found(string name, FieldNotFound fail, Type? type = null)
		{
			ShadowJSON value = this.GetField(name);
			if (value == null || (type.HasValue && value.type != type.Value))
			{
				if (fail != null)
				{
					fail(name);
				}
				return null;
			}
			return value;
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
					this.f = (float)element.GetDouble();
					break;
				case JsonValueKind.True:
				case JsonValueKind.False:
					this.type = Type.BOOL;
					this.b = element.ValueKind == JsonValueKind.True;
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
					builder.Append(this.str);
					break;
				case Type.STRING:
					builder.Append(JsonSerializer.Serialize(this.str));
					break;
				case Type.NUMBER:
					builder.Append(this.f.ToString("R", CultureInfo.InvariantCulture));
					break;
				case Type.BOOL:
					builder.Append(this.b ? "true" : "false");
					break;
				case Type.OBJECT:
				case Type.ARRAY:
					bool isObject = this.type == Type.OBJECT;
					builder.Append(isObject ? '{' : '[');
					for (int i = 0; i < this.list.Count; ++i)
					{
						builder.Append(i > 0 ? "," : string.Empty);
						if (pretty)
						{
							builder.Append('\n').Append('\t', depth + 1);
						}
						if (isObject)
						{
							builder.Append(JsonSerializer.Serialize(this.keys[i])).Append(pretty ? ": " : ":");
						}
						this.list[i].Stringify(builder, pretty, depth + 1);
					}
					if (pretty && this.list.Count > 0)
					{
						builder.Append('\n').Append('\t', depth);
					}
					builder.Append(isObject ? '}' : ']');
					break;
				default:
					builder.Append("null");
					break;
			}
		}
		#endregion
	}
}
