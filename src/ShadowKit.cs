using System;
using UnityEngine;

namespace LorvoTix
{
	public static class ShadowHelper
	{

		public static string ToPrefsKey(this Enum e)
		{
			// A nested enum's FullName uses '+', e.g. "A.B+State"; with value Idle this gives
			// "A.B.State.Idle" after the replace.
			var retVal = string.Format("{0}.{1}", e.GetType().FullName, e.ToString());
			retVal = retVal.Replace('+', '.');
			return retVal;
		}
	}

	/// <summary>
	/// Action helper class.
	/// </summary>
	public static class ActionHelper
	{
		/// <summary>
		/// Safes to add to an event listener.
		/// </summary>
		public static void SafeAdd(ref Action handler, Action target)
		{
			// A null handler has no invocation list, so the scan is skipped and the first target
			// is added directly.
			if (handler != null)
				foreach (Delegate i in handler.GetInvocationList())
					if (i == target)
						return;
			handler += target;
		}
		/// <summary>
		/// Safes to add to an event listener. (with 1 Template)
		/// </summary>
		public static void SafeAdd<T>(ref Action<T> handler, Action<T> target)
		{
			if (handler != null)
				foreach (Delegate i in handler.GetInvocationList())
					if (i == target)
						return;
			handler += target;
		}
		/// <summary>
		///  Safes to remove from event listener.
		/// </summary>
		public static void SafeRem(ref Action handler, Action target)
		{
			// Removing a null target, or one not present, leaves handler unchanged.
			if (handler != null)
				foreach (Delegate i in handler.GetInvocationList())
					if (i == target)
						handler -= target;
		}
		/// <summary>
		/// Safes to remove to event listener. (with 1 Template)
		/// </summary>
		public static void SafeRem<T>(ref Action<T> handler, Action<T> target)
		{
			if (handler != null)
				foreach (Delegate i in handler.GetInvocationList())
					if (i == target)
						handler -= target;
		}
	}
}
