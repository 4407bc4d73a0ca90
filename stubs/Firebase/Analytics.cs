// Stand-in for Firebase Analytics (Firebase.Analytics.FirebaseAnalytics): the analytics service is
// not rebuilt; each event the game logs is written to the engine's console.
using UnityEngine;

namespace Firebase.Analytics
{
	public static class FirebaseAnalytics
	{
		public static void LogEvent(string name)
		{
			Debug.Log("FirebaseAnalytics: " + name);
		}

		public static void LogEvent(string name, string parameterName, int parameterValue)
		{
			LogEvent(name, parameterName, parameterValue.ToString());
		}

		public static void LogEvent(string name, string parameterName, long parameterValue)
		{
			LogEvent(name, parameterName, parameterValue.ToString());
		}

		public static void LogEvent(string name, string parameterName, double parameterValue)
		{
			LogEvent(name, parameterName, parameterValue.ToString(System.Globalization.CultureInfo.InvariantCulture));
		}

		public static void LogEvent(string name, string parameterName, string parameterValue)
		{
			Debug.Log("FirebaseAnalytics: " + name + " " + parameterName + "=" + parameterValue);
		}
	}
}
