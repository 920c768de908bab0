/*
 * One coloured bar of the column, a doubly linked list from BeginBrick (top) down _LowerBrick.
 * _Position is in the game view's design units: x the sideways offset, y the bar's top edge. Each
 * step the bar eases toward its place (the lowest top edge at Variable._BrickFrameBottom, each one
 * above a brick height higher) and, by its state, back to x = 0 or off the screen and back.
 */
using UnityEngine;
using ixraLor;

public class Brick : MonoBehaviour
{
	public static Brick BeginBrick;

	public UIImage BrickImage;
	public BrickState _State;
	public int _UsingColourIndex;
	public Vector3 _Position;
	public float _SlideBeginPoint;
	public float _SlidePreviousPoint;
	public float _SlideCurrentPoint;
	public Brick _UpperBrick;
	public Brick _LowerBrick;

	private UIImage _shadowImage;
	private float _slideDelay;
	private bool _isSlideLeft;

	public void Create(UIPin parent)
	{
		// The image takes the game view's Top pivot, so its position is its top edge.
		BrickImage = UIManager.CreateEntity<UIImage>(parent, "brick_image");
		BrickImage._IsScreenBaseSize = true;

		// Centred on the bar (the parent's transform is the bar's centre), then offset down.
		_shadowImage = UIManager.CreateEntity<UIImage>(BrickImage, "brick_shadow_image");
		_shadowImage._Pivot = UI_PIVOT.Centre;
		_shadowImage._Colour = new Color(0, 0, 0, 0.25f);
		_shadowImage._IsUseAlpha = true;
		_shadowImage._IsScreenBaseSize = true;

		_Position.y = Variable._BrickFrameBottom;
		ResetPosition(false);
	}

	public void SetColour(int index)
	{
		_UsingColourIndex = index;
		BrickImage._Colour = Variable._CurrentPalette[index];
	}

	public void Hold()
	{
		_State = BrickState.Hold;
	}

	public void Release()
	{
		_State = BrickState.Release;
	}

	/// <summary>
	/// The new colour counts at once (the indicators draw from it); it shows once the bar is off the
	/// screen.
	/// </summary>
	public void Slide(bool isLeft, int newColourIndex, float delay)
	{
		_State = BrickState.Slide;
		_UsingColourIndex = newColourIndex;
		_isSlideLeft = isLeft;
		_slideDelay = delay;
	}

	/// <summary>
	/// Fits the bar and its shadow to the current brick height; with isImmediately the bar also
	/// jumps to its place.
	/// </summary>
	public void ResetPosition(bool isImmediately)
	{
		BrickImage._Size = new Vector2(UIVariable._DefaultScreenWidth, Variable._BrickHeight);
		_shadowImage._Size = BrickImage._Size;
		_shadowImage._Position = new Vector3(0, -Variable._ShadowPosition, 0.01f);

		if (isImmediately)
			_Position.y = GetDestinationY();
	}

	public void DestroyBrick()
	{
		Destroy(BrickImage.gameObject);
		Destroy(gameObject);
	}

	private float GetDestinationY()
	{
		int below = 0;
		for (Brick brick = _LowerBrick; brick; brick = brick._LowerBrick)
			below++;

		// Upper bars sit nearer the camera, so each shadow falls over the bar below.
		_Position.z = below * -0.02f;
		return Variable._BrickFrameBottom + below * Variable._BrickHeight;
	}

	private void FixedUpdate()
	{
		float rate = Time.deltaTime * Constant.BRICK_LERP_SPEED.x;
		_Position.y = Mathf.Lerp(_Position.y, GetDestinationY(), Time.deltaTime * Constant.BRICK_LERP_SPEED.y);

		switch (_State)
		{
			case BrickState.Release:
				_Position.x = Mathf.Lerp(_Position.x, 0, rate);
				if (Mathf.Abs(_Position.x) < 1)
				{
					_Position.x = 0;
					_State = BrickState.None;
				}
				break;
			case BrickState.Slide:
				if (_slideDelay > 0)
				{
					_slideDelay -= Time.deltaTime;
					break;
				}
				// The screen's width in design units; past it the bar is out of sight.
				float edge = Screen.width / UIVariable._RelativeScale;
				_Position.x = Mathf.Lerp(_Position.x, _isSlideLeft ? -edge * 2 : edge * 2, rate);
				if (Mathf.Abs(_Position.x) > edge)
				{
					SetColour(_UsingColourIndex);
					Release();
				}
				break;
		}

		BrickImage._Position = _Position;
	}
}
