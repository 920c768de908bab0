/*
 * A round marker under the finger while a brick is held: it grows in on SizeUp and shrinks away on
 * SizeDown.
 */
using UnityEngine;
using ixraLor;

public class TouchPoint : MonoBehaviour
{
	private UIImage _image;
	private float _scale;

	public void Create()
	{
		// The pin anchors at the bottom-left corner, where screen points start.
		UIPin pin = UIManager.CreateEntity<UIPin>(null, "touch_point_pin");
		pin._Pivot = UI_PIVOT.BottomLeft;

		_image = UIManager.CreateEntity<UIImage>(pin, "touch_point_image");
		_image._Pivot = UI_PIVOT.Centre;
		_image._Position.z = -0.3f;
		_image._Size = new Vector2(120, 120);
		_image._Scale = Vector2.zero;
		_image._Texture = "touch_point";
		_image._IsUseAlpha = true;
	}

	public void SizeUp()
	{
		_scale = 1;
	}

	public void SizeDown()
	{
		_scale = 0;
	}

	public void SetPosition(Vector2 screenPoint)
	{
		_image._Position.x = screenPoint.x / UIVariable._RelativeScale;
		_image._Position.y = screenPoint.y / UIVariable._RelativeScale;
	}

	private void FixedUpdate()
	{
		_image._Scale = Vector2.Lerp(_image._Scale, Vector2.one * _scale, Time.deltaTime * 15f);
	}
}
