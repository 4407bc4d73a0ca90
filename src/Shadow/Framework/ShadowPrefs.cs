using System;
using System.Collections.Generic;
using UnityEngine;

namespace LorvoTix.Shadow
{
	/// <summary>
	/// Typed preference fields kept in PlayerPrefs. A field's change type says which way it may
	/// move: a Set field takes any value, a Max field never goes down, a Min field never goes up.
	/// Fields that are not local only are also kept on the game server: their changes are collected
	/// for the next sync, and the values the server sends back are applied as they come.
	/// </summary>
	public static class ShadowPrefs
	{
		#region Registry -/
		private static readonly Dictionary<string, Field> _fields = new Dictionary<string, Field>();

		/// <summary>
		/// Changes of synced fields since the last sync, by change type: the server keeps the larger
		/// of Max values, the smaller of Min values and overwrites Set values.
		/// </summary>
		public static readonly Dictionary<string, object> maxValueList = new Dictionary<string, object>();
		public static readonly Dictionary<string, object> minValueList = new Dictionary<string, object>();
		public static readonly Dictionary<string, object> setValueList = new Dictionary<string, object>();

		public static void Save()
		{
			PlayerPrefs.Save();
		}

		/// <summary>
		/// Wipes every stored preference; the registered fields go back to their defaults.
		/// </summary>
		public static void DeleteAll()
		{
			PlayerPrefs.DeleteAll();
			foreach (Field field in new List<Field>(_fields.Values))
			{
				field.Reset();
			}
		}

		/// <summary>
		/// Applies values that came from the server ("Outer.Inner" keys), whatever the change type,
		/// since the server has already merged them. Unknown keys are skipped.
		/// </summary>
		public static void Apply(IDictionary<string, object> values)
		{
			foreach (KeyValuePair<string, object> pair in values)
			{
				Field registered;
				if (_fields.TryGetValue(pair.Key, out registered) && pair.Value != null)
				{
					registered.Force(pair.Value);
				}
			}
		}
		#endregion

		#region Field -/
		public abstract class Field
		{
			public enum ChangeType
			{
				Set,
				Max,
				Min
			}

			public string key { get; private set; }
			public ChangeType changeType { get; private set; }
			public bool localOnly { get; private set; }

			protected Field(string key, ChangeType changeType, bool localOnly)
			{
				this.key = key;
				this.changeType = changeType;
				this.localOnly = localOnly;
			}

			/// <summary>
			/// The default of every field kept on the server: sending it wipes the player's progress
			/// there.
			/// </summary>
			public static IDictionary<string, object> nilValueList
			{
				get
				{
					Dictionary<string, object> values = new Dictionary<string, object>();
					foreach (Field registered in _fields.Values)
					{
						if (!registered.localOnly)
						{
							values[registered.key] = registered.defaultObject;
						}
					}
					return values;
				}
			}

			protected abstract object defaultObject { get; }

			internal abstract void Reset();

			internal abstract void Force(object value);

			protected static T Register<T>(string key, Func<T> create) where T : Field
			{
				Field registered;
				if (_fields.TryGetValue(key, out registered) && registered is T)
				{
					return (T)registered;
				}
				T created = create();
				_fields[key] = created;
				return created;
			}

			/// <summary>
			/// Keeps the change for the next sync with the server.
			/// </summary>
			protected void Track(object value)
			{
				if (localOnly)
				{
					return;
				}
				switch (changeType)
				{
					case ChangeType.Max:
						maxValueList[key] = value;
						break;
					case ChangeType.Min:
						minValueList[key] = value;
						break;
					default:
						setValueList[key] = value;
						break;
				}
			}
		}
		#endregion

		#region FieldInt -/
		public class FieldInt : Field
		{
			private int _value;
			private readonly int _default;

			public Action<int> onChange;

			private FieldInt(string key, int defaultValue, ChangeType changeType, bool localOnly) : base(key, changeType, localOnly)
			{
				_default = defaultValue;
				_value = PlayerPrefs.GetInt(key, defaultValue);
			}

			public static FieldInt Register(string key, int defaultValue, ChangeType changeType, bool localOnly)
			{
				return Register(key, () => new FieldInt(key, defaultValue, changeType, localOnly));
			}

			public int value
			{
				get { return _value; }
			}

			protected override object defaultObject
			{
				get { return _default; }
			}

			public void SetValue(int v)
			{
				if ((changeType == ChangeType.Max && v < _value) || (changeType == ChangeType.Min && v > _value))
				{
					return;
				}
				if (Store(v))
				{
					Track(v);
				}
			}

			public void IncValue(int v = 1)
			{
				SetValue(_value + v);
			}

			public void DecValue(int v = 1)
			{
				SetValue(_value - v);
			}

			public void MaxValue(int v)
			{
				SetValue(Math.Max(_value, v));
			}

			public void MinValue(int v)
			{
				SetValue(Math.Min(_value, v));
			}

			private bool Store(int v)
			{
				if (v == _value)
				{
					return false;
				}
				_value = v;
				PlayerPrefs.SetInt(key, v);
				if (onChange != null)
				{
					onChange(v);
				}
				return true;
			}

			internal override void Reset()
			{
				Store(_default);
			}

			internal override void Force(object value)
			{
				Store(Convert.ToInt32(value));
			}
		}
		#endregion

		#region FieldFloat -/
		public class FieldFloat : Field
		{
			private float _value;
			private readonly float _default;

			public Action<float> onChange;

			private FieldFloat(string key, float defaultValue, ChangeType changeType, bool localOnly) : base(key, changeType, localOnly)
			{
				_default = defaultValue;
				_value = PlayerPrefs.GetFloat(key, defaultValue);
			}

			public static FieldFloat Register(string key, float defaultValue, ChangeType changeType, bool localOnly)
			{
				return Register(key, () => new FieldFloat(key, defaultValue, changeType, localOnly));
			}

			public float value
			{
				get { return _value; }
			}

			protected override object defaultObject
			{
				get { return _default; }
			}

			public void SetValue(float v)
			{
				if ((changeType == ChangeType.Max && v < _value) || (changeType == ChangeType.Min && v > _value))
				{
					return;
				}
				if (Store(v))
				{
					Track(v);
				}
			}

			private bool Store(float v)
			{
				if (v == _value)
				{
					return false;
				}
				_value = v;
				PlayerPrefs.SetFloat(key, v);
				if (onChange != null)
				{
					onChange(v);
				}
				return true;
			}

			internal override void Reset()
			{
				Store(_default);
			}

			internal override void Force(object value)
			{
				Store(Convert.ToSingle(value, System.Globalization.CultureInfo.InvariantCulture));
			}
		}
		#endregion

		#region FieldString -/
		public class FieldString : Field
		{
			private string _value;
			private readonly string _default;

			private FieldString(string key, string defaultValue, ChangeType changeType, bool localOnly) : base(key, changeType, localOnly)
			{
				_default = defaultValue;
				_value = PlayerPrefs.GetString(key, defaultValue);
			}

			public static FieldString Register(string key, string defaultValue, ChangeType changeType, bool localOnly)
			{
				return Register(key, () => new FieldString(key, defaultValue, changeType, localOnly));
			}

			public string value
			{
				get { return _value; }
			}

			protected override object defaultObject
			{
				get { return _default; }
			}

			/// <summary>
			/// Strings have no order, so every change type takes the new value.
			/// </summary>
			public void SetValue(string v)
			{
				if (Store(v))
				{
					Track(v);
				}
			}

			private bool Store(string v)
			{
				if (v == _value)
				{
					return false;
				}
				_value = v;
				PlayerPrefs.SetString(key, v);
				return true;
			}

			internal override void Reset()
			{
				Store(_default);
			}

			internal override void Force(object value)
			{
				Store(Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture));
			}
		}
		#endregion
	}
}
