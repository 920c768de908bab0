/*
 * Implements a rectangular UI entity that can also serve as a button. UpdateEntity runs a fixed
 * sequence of steps. Each step compares a public field with its cached _last copy, or checks a
 * dirty flag, and acts only on a change. Steps raise dirty flags for later steps, so a size change
 * forces the pivot to be recomputed and a press forces the scale to be reapplied. Button mode
 * toggles a box collider and layer, and a pressed button shrinks visually while its collider keeps
 * its world size. Gizmo methods draw the board's bounds and its link to the parent in the editor.
 */
using UnityEngine;
using System;

namespace ixraLor
{
	public class UIBoard : UIPin
	{
		public bool _IsScreenBaseSize;
		public bool _IsButton;
		
		protected Collider _cachedCollider;
		
		internal bool _IsBePressed;
		
		protected bool _lastIsScreenBaseSize;
		protected bool _lastIsButton;
		protected bool _lastIsBePressed;
		
		protected float _bePressedScale = 1.0f;
		
		
		
		/// <summary>
		/// A cached transform means the board is already initialised, so the collider is added only
		/// once. It starts enabled according to _lastIsButton, and UpdateIsButton syncs it once
		/// _IsButton differs.
		/// </summary>
		public override void Initialise(UIEntity parent)
		{
			if(_cachedTransform)
				return;
		
			InitialiseEssential(parent);
			
			_type = UI_TYPE.Board;
			
			_cachedCollider = gameObject.AddComponent<BoxCollider>();
			_cachedCollider.enabled = _lastIsButton;
		}
		
		/// <summary>
		/// The order matters: the flag steps set dirty bits that UpdateSize, UpdatePivot and
		/// UpdateScale read. UpdatePivot also needs the _scaledSize that UpdateSize has just
		/// produced.
		/// </summary>
		protected override void UpdateEntity(UIDirty forceUpdate)
		{
            CheckForceUpdate(forceUpdate);

            UpdateIsAutoAdjustPosition();
			UpdateIsAutoAdjustSize();
			UpdateIsScreenBasePosition();
			UpdateIsScreenBaseSize();
			UpdateIsButton();
			UpdateIsBePressed();
			UpdateSize();
			UpdatePivot();
			UpdatePosition();
			UpdateAngles();
			UpdateScale();
			UpdateAlpha();
		}
		
		/// <summary>
		/// Switching between screen-based and uniform scaling only marks the size dirty, so
		/// UpdateSize recomputes it.
		/// </summary>
		protected virtual bool UpdateIsScreenBaseSize()
		{
			if(_lastIsScreenBaseSize == _IsScreenBaseSize)
				return false;
			
			_dirty._IsDirtySize = true;
			_lastIsScreenBaseSize = _IsScreenBaseSize;
			
			return true;
		}
		
		/// <summary>
		/// A button moves to the "UI Button" layer and sizes its collider to the scaled size
		/// converted to world units, while any other board goes back to "UI".
		/// </summary>
		protected virtual bool UpdateIsButton()
		{
			if(_lastIsButton == _IsButton)
				return false;
			
			_lastIsButton = _IsButton;
			
			_cachedCollider.enabled = _lastIsButton;
			
			if(_lastIsButton)
			{
				gameObject.layer = LayerMask.NameToLayer("UI Button");
				(_cachedCollider as BoxCollider).size = _scaledSize * UIVariable._ScreenPerUnit;
			}
			else gameObject.layer = LayerMask.NameToLayer("UI");

			return true;
		}
		
		/// <summary>
		/// Presses are ignored while the board is not a button, and a change marks the scale dirty.
		/// </summary>
		protected virtual bool UpdateIsBePressed()
		{
			if(!_lastIsButton)
				return false;
			
			if(_lastIsBePressed == _IsBePressed)
				return false;
			
			_dirty._IsDirtyScale = true;
			_lastIsBePressed = _IsBePressed;
			
			return true;
		}
		
		/// <summary>
		/// Rounds the size to whole pixels, then optionally scales it per axis by the screen
		/// factors or uniformly by one factor, and clamps negatives to zero. The pressed factor
		/// depends on the size: with default width 640, width 320 and ratio 0.05, it is 1 - 2 *
		/// 0.05 = 0.9.
		/// </summary>
		protected virtual bool UpdateSize()
		{
			if(_lastSize == _Size && !_dirty._IsDirtySize)
				return false;

			_Size.x = Mathf.Round(_Size.x);
			_Size.y = Mathf.Round(_Size.y);
			
			_dirty._IsDirtySize = true;
			_lastSize = _Size;
			_scaledSize = _Size;

			if(_lastIsAutoAdjustSize)
			{
				if(_lastIsScreenBaseSize)
				{
					_scaledSize.x *= UIVariable._ScreenWidthRelativeScale;
					_scaledSize.y *= UIVariable._ScreenHeightRelativeScale;
				}
				else _scaledSize *= UIVariable._RelativeScale;
			}
			
	        if(_scaledSize.x < 0.0f)
	            _scaledSize.x = 0.0f;
	        
	        if(_scaledSize.y < 0.0f)
	        	_scaledSize.y = 0.0f;
			
			if(_lastIsButton)
				(_cachedCollider as BoxCollider).size = _scaledSize * UIVariable._ScreenPerUnit;
			
			_bePressedScale = 1.0f - UIVariable._DefaultScreenWidth / _lastSize.x * UIVariable._DownedButtonSizeRatio;

			return true;
		}
		
		/// <summary>
		/// Turns the pivot into a fraction of the half-size: left +0.5, right -0.5, top -0.5,
		/// bottom +0.5 and Centre 0. The fraction is multiplied per axis by the scaled size, so
		/// TopLeft on 100 by 40 gives (50, -20).
		/// </summary>
		protected override bool UpdatePivot()
		{
			if(_lastPivot == _Pivot && !_dirty._IsDirtySize)
				return false;
			
			_dirty._IsDirtyPosition = true;
			_lastPivot = _Pivot;
			_pixelPivot = Vector3.zero;
			
			if(_Pivot != UI_PIVOT.Centre)
			{			
				switch(_lastPivot)
				{
				case UI_PIVOT.TopLeft:
				case UI_PIVOT.Left:
				case UI_PIVOT.BottomLeft:
					_pixelPivot.x = 0.5f;
					break;

				case UI_PIVOT.TopRight:
				case UI_PIVOT.Right:
				case UI_PIVOT.BottomRight:
					_pixelPivot.x = -0.5f;
					break;

				default:
					_pixelPivot.x = 0.0f;
					break;
				}
				
				switch(_lastPivot)
				{
				case UI_PIVOT.TopLeft:
				case UI_PIVOT.Top:
				case UI_PIVOT.TopRight:
					_pixelPivot.y = -0.5f;
					break;

				case UI_PIVOT.BottomLeft:
				case UI_PIVOT.Bottom:
				case UI_PIVOT.BottomRight:
					_pixelPivot.y = 0.5f;
					break;

				default:
					_pixelPivot.y = 0.0f;
					break;
				}
			}
			_pixelPivot = Math.Multiply(_pixelPivot, _scaledSize);
			
			return true;
		}

		/// <summary>
		/// Forces z to 1 so only x and y scale, then layers the pressed shrink on top for buttons.
		/// </summary>
		protected override bool UpdateScale()
		{
			if(_lastScale == _Scale && !_dirty._IsDirtyScale)
				return false;
			
			_lastScale = _Scale;
			Vector3 zoomVector = _lastScale;
			zoomVector.z = 1.0f;
			
			_cachedTransform.localScale = zoomVector;
			
			if(_lastIsButton)
				UpdateBePressedScale();

			return true;
		}
		
		/// <summary>
		/// Resets the collider to the base size. When pressed, it shrinks the transform by the
		/// factor and enlarges the collider by its inverse, so the collider's world size stays the
		/// same.
		/// </summary>
		protected virtual void UpdateBePressedScale()
		{
			(_cachedCollider as BoxCollider).size = _scaledSize * UIVariable._ScreenPerUnit;
			
			if(!_lastIsBePressed)
				return;
			
			_cachedTransform.localScale *= _bePressedScale;
			
			(_cachedCollider as BoxCollider).size /= _bePressedScale;
		}

		/// <summary>
		/// An odd pixel size on an axis the pivot centres on gets a half-pixel shift: Left and
		/// Right shift y, Top and Bottom shift x, and Centre shifts both. A width of 101 with
		/// Centre gives x + 0.5, returned in world units.
		/// </summary>
		protected Vector3 GetOddAdjustedOffset()
		{
			Vector3 adjustedOffset = Vector3.zero;
			switch(_lastPivot)
			{
			case UI_PIVOT.Left:
			case UI_PIVOT.Right:

				if(Mathf.Round(_scaledSize.y) % 2 != 0)
					adjustedOffset.y -= 0.5f;
				break;
				
			case UI_PIVOT.Top:
			case UI_PIVOT.Bottom:

				if(Mathf.Round(_scaledSize.x) % 2 != 0)
					adjustedOffset.x += 0.5f;
				break;
			
			case UI_PIVOT.Centre:
				
				if(Mathf.Round(_scaledSize.x) % 2 != 0)
					adjustedOffset.x += 0.5f;
				
				if(Mathf.Round(_scaledSize.y) % 2 != 0)
					adjustedOffset.y -= 0.5f;
				break;
			}
			return adjustedOffset * UIVariable._ScreenPerUnit;
		}
		
		/// <summary>
		/// Draws the type icon at the pivot point, rotated with the transform. A type without an
		/// icon passes a null path. The bounds are drawn as a wire cube plus a fully transparent
		/// solid cube.
		/// </summary>
		protected override void OnDrawGizmos()
		{
			Vector3 position = _cachedTransform.position;
			Vector3 difference = _pixelPivot * UIVariable._ScreenPerUnit;
			Vector3 scale = (Vector3)_scaledSize * UIVariable._ScreenPerUnit;
			
			scale = Math.Multiply(scale, _cachedTransform.lossyScale);
			
			difference = _cachedTransform.rotation * difference;
			
			string icon = null;
			switch(_type)
			{
			case UI_TYPE.Board:
				icon = "ixraLor/board.png";
				break;
				
			case UI_TYPE.Image:
				icon = "ixraLor/image.png";
				break;
				
			case UI_TYPE.Sprite:
				icon = "ixraLor/sprite.png";
				break;
				
			case UI_TYPE.FilledSprite:
				icon = "ixraLor/filled_sprite.png";
				break;
			}

			Gizmos.DrawIcon(position - difference, icon, false);
			
			Gizmos.color = new Color(0.75f, 0.64f, 0.9f, 1.0f);
			Gizmos.DrawWireCube(position, scale);
			
			Gizmos.color = new Color(0, 0, 0, 0);
			Gizmos.DrawCube(position, scale);
		}
		
		/// <summary>
		/// Draws a line from the pivot point to the parent's position, and draws nothing for a
		/// board without a parent.
		/// </summary>
		protected override void OnDrawGizmosSelected()
		{
			if(!_parentEntity)
				return;
			
			Vector3 position = _cachedTransform.position;
			Vector3 difference = _pixelPivot * UIVariable._ScreenPerUnit;
			
			Gizmos.color = UIConstant.HIERARCHY_LINE_COLOUR;
			Gizmos.DrawLine(position - difference, _parentEntity.transform.position);
		}
	}
}
