// Stand-in for the engine's analytics (UnityEngine.Analytics.Analytics): the custom events the game
// sends are kept in memory, in order, for tests to read (Analytics.Events). As the service does, it
// refuses an event without a name (InvalidData) or with more than 10 parameters (TooManyItems).
using System.Collections.Generic;

namespace UnityEngine.Analytics
{
	public enum AnalyticsResult
	{
		Ok,
		NotInitialized,
		AnalyticsDisabled,
		TooManyItems,
		SizeLimitReached,
		TooManyRequests,
		InvalidData,
		UnsupportedPlatform
	}

	public static class Analytics
	{
		/// <summary>A custom event as the game sent it: its name and a copy of its parameters.</summary>
		public sealed class RecordedEvent
		{
			internal RecordedEvent(string name, IReadOnlyDictionary<string, object> data)
			{
				Name = name;
				Data = data;
			}

			public string Name { get; private set; }
			public IReadOnlyDictionary<string, object> Data { get; private set; }
		}

		const int MaxParameters = 10;

		static readonly List<RecordedEvent> _events = new List<RecordedEvent>();

		/// <summary>The events accepted so far, oldest first.</summary>
		public static IReadOnlyList<RecordedEvent> Events
		{
			get { return _events; }
		}

		public static void ClearEvents()
		{
			_events.Clear();
		}

		public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
		{
			if (string.IsNullOrEmpty(customEventName))
			{
				return AnalyticsResult.InvalidData;
			}
			if (eventData != null && eventData.Count > MaxParameters)
			{
				return AnalyticsResult.TooManyItems;
			}
			Dictionary<string, object> copy = eventData != null ? new Dictionary<string, object>(eventData) : new Dictionary<string, object>();
			_events.Add(new RecordedEvent(customEventName, copy));
			return AnalyticsResult.Ok;
		}
	}
}
