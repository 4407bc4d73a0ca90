// Stand-in for the Unity engine's coroutines and yield instructions: a coroutine runs to its first
// yield when started, then resumes on later frames after the object it yields is done (null: next
// frame; WaitForSeconds: game time; WaitWhile/WaitUntil and other custom instructions: checked each
// frame; a nested enumerator: when it ends; an AsyncOperation: when it is done).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour owner;
		internal readonly IEnumerator routine;
		readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
		object _waitingOn;
		float _resumeTime;
		int _startFrame;
		internal bool finished;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			this.owner = owner;
			this.routine = routine;
			_stack.Push(routine);
		}

		internal void Stop()
		{
			finished = true;
			owner.coroutines.Remove(this);
		}

		bool Ready()
		{
			object w = _waitingOn;
			if (w is WaitForSeconds) return Time.time >= _resumeTime - 0.0001f;
			if (w is AsyncOperation op) return op.isDone;
			return Time.frameCount > _startFrame;
		}

		/// <summary>Called by the engine once a frame; also at start, to run up to the first yield.</summary>
		internal void Step()
		{
			if (finished) return;
			if (_started && !Ready()) return;
			_started = true;
			while (!finished && _stack.Count > 0)
			{
				IEnumerator top = _stack.Peek();
				bool moved;
				try
				{
					moved = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					Stop();
					return;
				}
				if (finished) return;
				if (!moved)
				{
					_stack.Pop();
					continue;
				}
				object current = top.Current;
				if (current is IEnumerator nested)
				{
					_stack.Push(nested);
					continue;
				}
				_waitingOn = current;
				_startFrame = Time.frameCount;
				if (current is WaitForSeconds wfs) _resumeTime = Time.time + wfs.seconds;
				return;
			}
			if (_stack.Count == 0) Stop();
		}

		bool _started;
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }

		public object Current { get { return null; } }

		public bool MoveNext() { return keepWaiting; }

		public void Reset() { }
	}

	public sealed class WaitWhile : CustomYieldInstruction
	{
		readonly Func<bool> _predicate;

		public WaitWhile(Func<bool> predicate) { _predicate = predicate; }

		public override bool keepWaiting { get { return _predicate(); } }
	}

	public sealed class WaitUntil : CustomYieldInstruction
	{
		readonly Func<bool> _predicate;

		public WaitUntil(Func<bool> predicate) { _predicate = predicate; }

		public override bool keepWaiting { get { return !_predicate(); } }
	}

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
	}
}
