using UnityEngine;

namespace LorvoTix.Shadow
{
	/// <summary>
	/// The project's logging entry, handed on to the engine's console.
	/// </summary>
	public static class ShadowDebug
	{
		public static void Log(object m)
		{
			Debug.Log(m);
		}

		public static void LogWarning(object m)
		{
			Debug.LogWarning(m);
		}

		public static void LogError(object m)
		{
			Debug.LogError(m);
		}
	}
}
