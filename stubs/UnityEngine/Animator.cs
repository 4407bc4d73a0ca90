// Stand-in for the Unity engine's Animator: it holds the clips of its controller (given by the host,
// since controllers are assets), picks the clip whose condition matches an integer parameter or the
// state named in Play, advances it with game time and raises the clip's animation events through
// SendMessage, as the engine does. A clip may lead on to another when it ends (an exit-time
// transition). Nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
	public class AnimationEvent
	{
		public float time;
		public string functionName;
		public int intParameter;
		public bool hasParameter;

		public AnimationEvent(float time, string functionName)
		{
			this.time = time;
			this.functionName = functionName;
		}

		public AnimationEvent(float time, string functionName, int intParameter) : this(time, functionName)
		{
			this.intParameter = intParameter;
			hasParameter = true;
		}
	}

	public class AnimationClip
	{
		public string name;
		/// <summary>The integer parameter and value that lead into this clip (a transition condition); null for none.</summary>
		public string parameter;
		public int value;
		public float length;
		public readonly List<AnimationEvent> events = new List<AnimationEvent>();
		/// <summary>The clip that follows when this one ends; null to stay on its last frame.</summary>
		public string next;
	}

	public class Animator : Behaviour
	{
		AnimationClip _current;
		float _time;
		bool _fresh;

		/// <summary>The clips of the controller.</summary>
		public readonly List<AnimationClip> clips = new List<AnimationClip>();

		internal override void OnBecameActive()
		{
			if (!Engine.animators.Contains(this)) Engine.animators.Add(this);
		}

		internal override void SendDestroy()
		{
			Engine.animators.Remove(this);
			base.SendDestroy();
		}

		public void SetInteger(string name, int value)
		{
			if (_current != null && _current.parameter == name && _current.value == value) return;
			foreach (AnimationClip clip in clips)
			{
				if (clip.parameter == name && clip.value == value)
				{
					Begin(clip);
					return;
				}
			}
		}

		public void Play(string stateName)
		{
			foreach (AnimationClip clip in clips)
			{
				if (clip.name == stateName)
				{
					Begin(clip);
					return;
				}
			}
		}

		void Begin(AnimationClip clip)
		{
			_current = clip;
			_time = 0f;
			_fresh = true;
		}

		/// <summary>Advances the current clip by one frame's time and raises the events it passes.</summary>
		internal void Tick(float dt)
		{
			if (_current == null) return;
			AnimationClip clip = _current;
			float from = _time;
			float to = _time + dt;
			foreach (AnimationEvent e in clip.events.ToArray())
			{
				bool passed = _fresh ? e.time <= to : (e.time > from && e.time <= to);
				if (!passed) continue;
				if (e.hasParameter) gameObject.SendMessage(e.functionName, e.intParameter, SendMessageOptions.DontRequireReceiver);
				else gameObject.SendMessage(e.functionName, null, SendMessageOptions.DontRequireReceiver);
				if (_current != clip) return;
			}
			_fresh = false;
			_time = to;
			if (_time >= clip.length && clip.next != null)
			{
				foreach (AnimationClip n in clips)
				{
					if (n.name == clip.next)
					{
						Begin(n);
						break;
					}
				}
			}
		}
	}
}
