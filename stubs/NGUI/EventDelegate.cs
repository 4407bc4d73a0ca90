// Stand-in for NGUI's EventDelegate: an entry in the onClick and onChange lists of buttons, toggles,
// sliders and popup lists, naming a method of a MonoBehaviour (found by name, private and inherited
// ones included, as NGUI finds it) or holding a plain callback.
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;

public class EventDelegate
{
	public delegate void Callback();

	readonly MonoBehaviour mTarget;
	readonly string mMethodName;
	Callback mCallback;
	MethodInfo mMethod;
	bool mSearched;

	public EventDelegate(Callback call)
	{
		mCallback = call;
	}

	public EventDelegate(MonoBehaviour target, string methodName)
	{
		mTarget = target;
		mMethodName = methodName;
	}

	/// <summary>Calls the method or callback; false when there is nothing alive to call.</summary>
	public bool Execute()
	{
		if (mTarget is null)
		{
			if (mCallback == null) return false;
			if (mCallback.Target is Object owner && !owner) return false;
			mCallback();
			return true;
		}
		if (!mTarget) return false;
		if (!mSearched) Find();
		if (mCallback != null)
		{
			mCallback();
			return true;
		}
		if (mMethod == null) return false;
		try
		{
			mMethod.Invoke(mTarget, null);
		}
		catch (TargetInvocationException e)
		{
			ExceptionDispatchInfo.Capture(e.InnerException).Throw();
		}
		return true;
	}

	void Find()
	{
		mSearched = true;
		for (System.Type t = mTarget.GetType(); t != null && mMethod == null; t = t.BaseType)
		{
			foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if (m.Name == mMethodName && m.GetParameters().Length == 0 && !m.ContainsGenericParameters)
				{
					mMethod = m;
					break;
				}
			}
		}
		if (mMethod == null)
			Debug.LogError("EventDelegate: no method " + mMethodName + "() on " + mTarget.GetType().Name);
		else if (mMethod.ReturnType == typeof(void))
			mCallback = (Callback)System.Delegate.CreateDelegate(typeof(Callback), mTarget, mMethod);
	}

	/// <summary>Runs every entry of the list; an entry that throws is logged and the others still run.</summary>
	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		for (int i = 0; i < list.Count; i++)
		{
			EventDelegate del = list[i];
			if (del == null) continue;
			try
			{
				del.Execute();
			}
			catch (System.Exception e)
			{
				Debug.LogException(e);
			}
		}
	}

	public static EventDelegate Add(List<EventDelegate> list, Callback callback)
	{
		if (list == null || callback == null) return null;
		foreach (EventDelegate existing in list)
			if (existing != null && existing.mTarget is null && existing.mCallback == callback) return existing;
		EventDelegate del = new EventDelegate(callback);
		list.Add(del);
		return del;
	}
}
