// Stand-in for Firebase Analytics (Firebase.Analytics.FirebaseAnalytics): the events the game logs
// are kept in memory, in order, for tests to read (FirebaseAnalytics.LoggedEvents).
using System.Collections.Generic;

namespace Firebase.Analytics
{
	public static class FirebaseAnalytics
	{
		/// <summary>An event as the game logged it: its name and its one parameter, if any.</summary>
		public sealed class LoggedEvent
		{
			internal LoggedEvent(string name, string parameterName, object parameterValue)
			{
				Name = name;
				ParameterName = parameterName;
				ParameterValue = parameterValue;
			}

			public string Name { get; private set; }
			public string ParameterName { get; private set; }
			public object ParameterValue { get; private set; }
		}

		static readonly List<LoggedEvent> _events = new List<LoggedEvent>();

		/// <summary>A copy of the events logged so far, oldest first.</summary>
		public static IReadOnlyList<LoggedEvent> LoggedEvents
		{
			get
			{
				lock (_events)
				{
					return _events.ToArray();
				}
			}
		}

		public static void ClearLoggedEvents()
		{
			lock (_events)
			{
				_events.Clear();
			}
		}

		public static void LogEvent(string name)
		{
			Add(name, null, null);
		}

		public static void LogEvent(string name, string parameterName, int parameterValue)
		{
			Add(name, parameterName, parameterValue);
		}

		public static void LogEvent(string name, string parameterName, long parameterValue)
		{
			Add(name, parameterName, parameterValue);
		}

		public static void LogEvent(string name, string parameterName, double parameterValue)
		{
			Add(name, parameterName, parameterValue);
		}

		public static void LogEvent(string name, string parameterName, string parameterValue)
		{
			Add(name, parameterName, parameterValue);
		}

		static void Add(string name, string parameterName, object parameterValue)
		{
			lock (_events)
			{
				_events.Add(new LoggedEvent(name, parameterName, parameterValue));
			}
		}
	}
}
