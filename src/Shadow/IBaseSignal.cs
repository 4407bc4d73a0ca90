/*
 * Signal contract: each callback gets the signal itself plus the object array passed to Dispatch.
 */
using System;
using System.Collections.Generic;

namespace LorvoTix.Shadow
{
	public interface IBaseSignal
	{
		void Dispatch(object[] args);

		void AddListener(Action<IBaseSignal, object[]> callback);

		void AddOnce(Action<IBaseSignal, object[]> callback);

		void RemoveListener(Action<IBaseSignal, object[]> callback);

		List<Type> GetTypes();
	}
}
