/*
 * Keeps a one-argument delegate chain in which Add skips a method already listed and Del removes
 * only listed ones.
 */
using System;

namespace LorvoTix
{
	public class SafeAction<T> where T : class
	{
		private static Action<T> nil;
		/// <summary>
		/// Starts as an empty lambda, so the chain is non-null before any Add.
		/// </summary>
		Action<T> _handler = (a) => { };

		public void Add(Action<T> method)
		{
			if (_handler != null)
				foreach (Delegate i in _handler.GetInvocationList())
					if (i == method)
						return;
			_handler += method;
		}

		public void Del(Action<T> method)
		{
			if (_handler != null)
				foreach (Delegate i in _handler.GetInvocationList())
					if (i == method)
						_handler -= method;
		}
	}
}
