using System;

namespace LorvoTix.Shadow
{
	/// <summary>
	/// A broadcast channel per tag type, e.g. Signaller&lt;Signaller_NetworkChange, bool&gt;; the
	/// context view raises the application and network ones.
	/// </summary>
	public class Signaller<TSIGNALLER, T>
	{
		private static Signaller<TSIGNALLER, T> _instance;
		private Action<T> _listeners;

		public static Signaller<TSIGNALLER, T> instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = new Signaller<TSIGNALLER, T>();
				}
				return _instance;
			}
		}

		public void AddListener(Action<T> a)
		{
			_listeners -= a;
			_listeners += a;
		}

		public void RemoveListener(Action<T> a)
		{
			_listeners -= a;
		}

		public void Dispatch(T value)
		{
			if (_listeners != null)
			{
				_listeners(value);
			}
		}
	}

	/// <summary>Raised with the new state when the network becomes reachable or stops being so.</summary>
	public class Signaller_NetworkChange
	{
	}

	/// <summary>Raised when the application gains or loses focus.</summary>
	public class Signaller_ApplicationFocus
	{
	}

	/// <summary>Raised when the application is paused or resumed.</summary>
	public class Signaller_ApplicationPause
	{
	}
}
