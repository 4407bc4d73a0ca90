// Stand-in for the engine's analytics (UnityEngine.Analytics.Analytics): as the service does, it
// refuses a custom event without a name (InvalidData) or with more than 10 parameters (TooManyItems).
using System.Collections.Generic;

namespace UnityEngine.Analytics
{
	public enum AnalyticsResult
	{
		Ok,
		TooManyItems,
		InvalidData
	}

	public static class Analytics
	{
		const int MaxParameters = 10;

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
			return AnalyticsResult.Ok;
		}
	}
}
