/*
 * Typed signals that deliver each dispatch twice: first to the concrete class's typed event, then
 * through the base to untyped listeners given the signal and the arguments boxed into an object
 * array. The base keeps persistent and one-shot listeners; a one-shot set runs once, on the next
 * dispatch after it is added. GetTypes lists the argument types in the order Dispatch passes them.
 */
using System;
using System.Collections.Generic;

namespace LorvoTix.Shadow
{
	/// <summary>
	/// Shared part of the signals: listeners that take the signal and the dispatched arguments.
	/// </summary>
	public abstract class BaseSignal : IBaseSignal
	{
		private Action<IBaseSignal, object[]> _listener;
		private Action<IBaseSignal, object[]> _once;

		public void Dispatch(object[] args)
		{
			if (_listener != null)
			{
				_listener(this, args);
			}
			Action<IBaseSignal, object[]> once = _once;
			// Clearing before the call means a one-shot callback that calls AddOnce again is kept
			// for the next dispatch, not dropped with the set that is running.
			_once = null;
			if (once != null)
			{
				once(this, args);
			}
		}

		public void AddListener(Action<IBaseSignal, object[]> callback)
		{
			// Removing first keeps one registration per callback: adding the same delegate twice
			// still calls it once per dispatch.
			_listener -= callback;
			_listener += callback;
		}

		public void AddOnce(Action<IBaseSignal, object[]> callback)
		{
			_once -= callback;
			_once += callback;
		}

		public void RemoveListener(Action<IBaseSignal, object[]> callback)
		{
			_listener -= callback;
			_once -= callback;
		}

		public abstract List<Type> GetTypes();
	}

	public class Signal : BaseSignal
	{
		public event Action Listener;

		public void Dispatch()
		{
			if (Listener != null)
			{
				Listener();
			}
			Dispatch(new object[0]);
		}

		public override List<Type> GetTypes()
		{
			return new List<Type>();
		}
	}

	public class Signal<T> : BaseSignal
	{
		public event Action<T> Listener;

		public void Dispatch(T a)
		{
			if (Listener != null)
			{
				Listener(a);
			}
			Dispatch(new object[] { a });
		}

		public override List<Type> GetTypes()
		{
			return new List<Type> { typeof(T) };
		}
	}

	public class Signal<T1, T2> : BaseSignal
	{
		public event Action<T1, T2> Listener;

		public void Dispatch(T1 a, T2 b)
		{
			if (Listener != null)
			{
				Listener(a, b);
			}
			Dispatch(new object[] { a, b });
		}

		public override List<Type> GetTypes()
		{
			return new List<Type> { typeof(T1), typeof(T2) };
		}
	}

	public class Signal<T1, T2, T3> : BaseSignal
	{
		public event Action<T1, T2, T3> Listener;

		public void Dispatch(T1 a, T2 b, T3 c)
		{
			if (Listener != null)
			{
				Listener(a, b, c);
			}
			Dispatch(new object[] { a, b, c });
		}

		public override List<Type> GetTypes()
		{
			return new List<Type> { typeof(T1), typeof(T2), typeof(T3) };
		}
	}
}
