using UnityEngine;

namespace Example
{
	/// <summary>
	/// Touches on the battle field, as NGUI's UICamera passes them to the touched object: the
	/// position (a point of the map) is where the camera shows it on the screen, and the field's
	/// input object gets OnPress, OnClick (and OnDoubleClick for a second tap within 0.25 s), or
	/// OnDragStart, OnDrag along the way, OnDragEnd and the release.
	/// </summary>
	public static class Touches
	{
		const float DoubleClickTime = 0.25f;
		const int DragSteps = 10;
		static float _lastTap = -1f;

		static GameObject Field()
		{
			return (GameObject)Panels.Resolve("ViewPanel_LevelField.rootInput");
		}

		static void At(Vector2 point)
		{
			UICamera.currentCamera = Camera.main;
			UICamera.currentTouchID = -1;
			UICamera.currentTouch.pos = Camera.main.WorldToScreenPoint(point);
		}

		public static void Tap(float x, float y)
		{
			GameObject field = Field();
			At(new Vector2(x, y));
			field.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
			field.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
			field.SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver);
			if (_lastTap >= 0f && Time.time - _lastTap <= DoubleClickTime)
			{
				field.SendMessage("OnDoubleClick", null, SendMessageOptions.DontRequireReceiver);
				_lastTap = -1f;
			}
			else
			{
				_lastTap = Time.time;
			}
		}

		public static void Drag(float x1, float y1, float x2, float y2)
		{
			GameObject field = Field();
			Vector2 from = new Vector2(x1, y1);
			Vector2 to = new Vector2(x2, y2);
			At(from);
			field.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
			field.SendMessage("OnDragStart", null, SendMessageOptions.DontRequireReceiver);
			Vector2 last = from;
			for (int i = 1; i <= DragSteps; i++)
			{
				Vector2 point = Vector2.Lerp(from, to, i / (float)DragSteps);
				At(point);
				field.SendMessage("OnDrag", point - last, SendMessageOptions.DontRequireReceiver);
				last = point;
			}
			field.SendMessage("OnDragEnd", null, SendMessageOptions.DontRequireReceiver);
			field.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
			_lastTap = -1f;
		}
	}
}
