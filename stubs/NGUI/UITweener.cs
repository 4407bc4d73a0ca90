// Stand-in for NGUI's UITweener and its AnimationOrTween enums: a tween tweens nothing here; it only
// records the direction it was last played in and treats each play as already finished. Also the
// UIWidgets and NGUITuning namespaces, which the game imports and takes nothing from.
using AnimationOrTween;
using UnityEngine;

namespace AnimationOrTween
{
	public enum Direction
	{
		Reverse = -1,
		Forward = 1
	}
}

// A namespace with no type in it does not exist for a using directive, so each holds a marker.
namespace UIWidgets { internal static class NamespaceMarker { } }

namespace NGUITuning { internal static class NamespaceMarker { } }

public class UITweener : MonoBehaviour
{
	/// <summary>Seconds before the tween starts; kept.</summary>
	public float delay;

	[SerializeField] Direction mDirection = Direction.Forward;
	// 0 at the start of the tween, 1 at its end.
	[SerializeField] float mFactor;

	public Direction direction { get { return mDirection; } }

	public void Play(bool forward)
	{
		mDirection = forward ? Direction.Forward : Direction.Reverse;
		mFactor = forward ? 1f : 0f;
	}

	public void PlayForward() { Play(true); }

	public void PlayReverse() { Play(false); }

	/// <summary>Plays back to the start from the end, and forward otherwise.</summary>
	public void Toggle() { Play(mFactor <= 0f); }
}
