// Stand-in for NGUI's input side (UICamera and UIEventListener): the host sets UICamera's current
// camera and touch, then sends the touch messages (OnPress, OnClick, OnDrag, ...) to the touched
// object, as UICamera does; UIEventListener passes them on to its delegates.
using UnityEngine;

public class UICamera : MonoBehaviour
{
	/// <summary>A touch or the mouse: where it is on the screen.</summary>
	public class MouseOrTouch
	{
		public Vector2 pos;
	}

	/// <summary>The camera that saw the current event; the host sets it.</summary>
	public static Camera currentCamera;

	/// <summary>The touch that caused the current event; the host sets it.</summary>
	public static MouseOrTouch currentTouch = new MouseOrTouch();

	/// <summary>-1, -2, -3: left, right, middle mouse button; 0 and up: finger touches; the host sets it.</summary>
	public static int currentTouchID = -100;
}

public class UIEventListener : MonoBehaviour
{
	public delegate void VoidDelegate(GameObject go);

	public delegate void BoolDelegate(GameObject go, bool state);

	public delegate void VectorDelegate(GameObject go, Vector2 delta);

	public delegate void KeyCodeDelegate(GameObject go, KeyCode key);

	public VoidDelegate onClick;
	public VoidDelegate onDoubleClick;
	public BoolDelegate onPress;
	public VectorDelegate onDrag;
	public VoidDelegate onDragStart;
	public VoidDelegate onDragEnd;
	public VoidDelegate onDragOver;
	public VoidDelegate onDragOut;
	public KeyCodeDelegate onKey;

	/// <summary>The listener on the object, added if it has none.</summary>
	public static UIEventListener Get(GameObject go)
	{
		UIEventListener listener = go.GetComponent<UIEventListener>();
		if (listener == null) listener = go.AddComponent<UIEventListener>();
		return listener;
	}

	void OnClick() { if (onClick != null) onClick(gameObject); }

	void OnDoubleClick() { if (onDoubleClick != null) onDoubleClick(gameObject); }

	void OnPress(bool isPressed) { if (onPress != null) onPress(gameObject, isPressed); }

	void OnDrag(Vector2 delta) { if (onDrag != null) onDrag(gameObject, delta); }

	void OnDragStart() { if (onDragStart != null) onDragStart(gameObject); }

	void OnDragEnd() { if (onDragEnd != null) onDragEnd(gameObject); }

	void OnDragOver(GameObject draggedObject) { if (onDragOver != null) onDragOver(gameObject); }

	void OnDragOut(GameObject draggedObject) { if (onDragOut != null) onDragOut(gameObject); }

	void OnKey(KeyCode key) { if (onKey != null) onKey(gameObject, key); }
}
