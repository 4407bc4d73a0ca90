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

		#region Typed fields -/
		/// <summary>
		/// A field of one type: its value is read from PlayerPrefs at registration, and each change
		/// is stored there, raised through onChange and kept for the next sync.
		/// </summary>
		public abstract class Field<T> : Field
		{
			private T _value;
			private readonly T _default;

			public Action<T> onChange;

			protected Field(string key, T defaultValue, ChangeType changeType, bool localOnly) : base(key, changeType, localOnly)
			{
				_default = defaultValue;
				_value = Load(key, defaultValue);
			}

			public T value
			{
				get { return _value; }
			}

			protected override object defaultObject
			{
				get { return _default; }
			}

			protected abstract T Load(string key, T defaultValue);

			protected abstract void Save(string key, T v);

			protected abstract T Convert(object value);

			/// <summary>
			/// A Max field takes only a larger value, a Min field only a smaller one.
			/// </summary>
			public void SetValue(T v)
			{
				int order = Comparer<T>.Default.Compare(v, _value);
				if ((changeType == ChangeType.Max && order < 0) || (changeType == ChangeType.Min && order > 0))
				{
					return;
				}
				if (Store(v))
				{
					Track(v);
				}
			}

			private bool Store(T v)
			{
				if (EqualityComparer<T>.Default.Equals(v, _value))
				{
					return false;
				}
				_value = v;
				Save(key, v);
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
				Store(Convert(value));
			}
		}

		public class FieldInt : Field<int>
		{
			private FieldInt(string key, int defaultValue, ChangeType changeType, bool localOnly) : base(key, defaultValue, changeType, localOnly)
			{
			}

			public static FieldInt Register(string key, int defaultValue, ChangeType changeType, bool localOnly)
			{
				return Register(key, () => new FieldInt(key, defaultValue, changeType, localOnly));
			}

			public void IncValue(int v = 1)
			{
				SetValue(value + v);
			}

			public void DecValue(int v = 1)
			{
				SetValue(value - v);
			}

			public void MaxValue(int v)
			{
				SetValue(Math.Max(value, v));
			}

			public void MinValue(int v)
			{
				SetValue(Math.Min(value, v));
			}

			protected override int Load(string key, int defaultValue) { return PlayerPrefs.GetInt(key, defaultValue); }

			protected override void Save(string key, int v) { PlayerPrefs.SetInt(key, v); }

			protected override int Convert(object value) { return System.Convert.ToInt32(value); }
		}

		public class FieldFloat : Field<float>
		{
			private FieldFloat(string key, float defaultValue, ChangeType changeType, bool localOnly) : base(key, defaultValue, changeType, localOnly)
			{
			}

			public static FieldFloat Register(string key, float defaultValue, ChangeType changeType, bool localOnly)
			{
				return Register(key, () => new FieldFloat(key, defaultValue, changeType, localOnly));
			}

			protected override float Load(string key, float defaultValue) { return PlayerPrefs.GetFloat(key, defaultValue); }

			protected override void Save(string key, float v) { PlayerPrefs.SetFloat(key, v); }

			protected override float Convert(object value) { return System.Convert.ToSingle(value, System.Globalization.CultureInfo.InvariantCulture); }
		}

		public class FieldString : Field<string>
		{
			private FieldString(string key, string defaultValue, ChangeType changeType, bool localOnly) : base(key, defaultValue, changeType, localOnly)
			{
			}

			public static FieldString Register(string key, string defaultValue, ChangeType changeType, bool localOnly)
			{
				return Register(key, () => new FieldString(key, defaultValue, changeType, localOnly));
			}

			protected override string Load(string key, string defaultValue) { return PlayerPrefs.GetString(key, defaultValue); }

			protected override void Save(string key, string v) { PlayerPrefs.SetString(key, v); }

			protected override string Convert(object value) { return System.Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture); }
		}
		#endregion
	}
}
