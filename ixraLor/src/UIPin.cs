using UnityEngine;

namespace ixraLor 
{
	/// <summary>
	/// UIPin just object holder in UI.
	/// </summary>
	public class UIPin : UIEntity 
	{
		public bool _IsAutoAdjustPosition		= true;
		public bool _IsAutoAdjustSize			= true;
		public bool _IsScreenBasePosition;
		
		protected bool _lastIsScreenBasePosition;
		protected UI_PIVOT _lastPivot 			= UI_PIVOT.Centre;
		protected Vector3 _lastPosition 		= Vector3.zero;
		protected Vector3 _lastAngles 			= Vector3.zero;
		protected Vector2 _lastScale 			= Vector2.zero;
		protected Vector2 _lastSize 			= Vector2.zero;
		protected Vector2 _scaledSize 			= Vector2.zero;
		protected Color _lastColour 			= Color.white;
		
		protected bool _lastIsAutoAdjustPosition= true;
		protected bool _lastIsAutoAdjustSize	= true;
		
		/// <summary>
		/// Initialise relational objects.
		/// </summary>
		/// <param name="parent">Parent Entity.</param>
		public override void Initialise (UIEntity parent)
		{
			// An entity that already has a cached transform has been set up, so a second call does
			// nothing.
			if (_cachedTransform) {
				return;
			}
			
			InitialiseEssential(parent);
			
			_type = UI_TYPE.Pin;
			
			// Only board can update self, because board have screen rect.
			_IsAutoUpdate = false;
		}
		
		/// <summary>
		/// Update entity data and set to rendering space.
		/// </summary>
		/// <param name="forceUpdate">Infroming updates necessity.</param>
		protected override void UpdateEntity(UIDirty forceUpdate)
		{
			// The order matters: the flag checks mark position dirty before UpdatePivot and
			// UpdatePosition read that flag.
			CheckForceUpdate(forceUpdate);
			
			UpdateIsAutoAdjustPosition();
			UpdateIsScreenBasePosition();
			UpdatePivot();
			UpdatePosition();
			UpdateAngles();
			UpdateScale();
			UpdateAlpha();
		}
		
		public virtual void WorldToUIPosition(Vector3 worldPosition)
		{
			Vector2 screenPosition = (Vector2)UIManager.GetMainCamera().WorldToScreenPoint(worldPosition);
			if (_IsAutoAdjustPosition) {
				// Dividing by the relative scale undoes the scaling that UpdatePosition applies,
				// per axis for a screen-based position, so the pin lands back on the same screen
				// point.
				if (_IsScreenBasePosition) {
					screenPosition.x /= UIVariable._ScreenWidthRelativeScale;
					screenPosition.y /= UIVariable._ScreenHeightRelativeScale;
				} else {
					screenPosition /= UIVariable._RelativeScale;
				}
			}
			
			float tempZ = _Position.z;
			_Position = screenPosition;
			_Position.z = tempZ;
		}
		
		/// <summary>
		/// Update about position adjust.
		/// </summary>
		/// <returns>Return whether updated.</returns>
		protected virtual bool UpdateIsAutoAdjustPosition()
		{
			if (_lastIsAutoAdjustPosition == _IsAutoAdjustPosition) {
				return false;
			}
			_dirty._IsDirtyPosition = true;
			_lastIsAutoAdjustPosition = _IsAutoAdjustPosition;
			return true;
		}
		
		/// <summary>
		/// Update about size adjust.
		/// </summary>
		/// <returns>Return whether updated.</returns>
		protected virtual bool UpdateIsAutoAdjustSize()
		{
			if (_lastIsAutoAdjustSize == _IsAutoAdjustSize) {
				return false;
			}
			_dirty._IsDirtySize = true;
			_lastIsAutoAdjustSize = _IsAutoAdjustSize;
			return true;
		}
		
		/// <summary>
		/// Update about screen base position.
		/// </summary>
		/// <returns>Return whether updated.</returns>
		protected virtual bool UpdateIsScreenBasePosition()
		{
			if (_lastIsScreenBasePosition == _IsScreenBasePosition) {
				return false;
			}
			_dirty._IsDirtyPosition = true;
			_lastIsScreenBasePosition = _IsScreenBasePosition;
			return true;
		}
		
		/// <summary>
		/// Update about pivot.
		/// </summary>
		/// <returns>Return whether updated.</returns>
		protected virtual bool UpdatePivot()
		{
			// The pivot is worked out again whenever position is dirty, because it depends on the
			// current screen size.
			if (_lastPivot == _Pivot && !_dirty._IsDirtyPosition) {
				return false;
			}
			_dirty._IsDirtyPosition = true;
			_lastPivot = _Pivot;
			
			float screenWidth = Screen.width;
			float screenHeight = Screen.height;
			Vector2 screenHalfSize = new Vector2(screenWidth, screenHeight) * 0.5f;
			
			_pixelPivot = new Vector3(screenHalfSize.x, screenHalfSize.y, 0.0f);
			if (_Pivot != UI_PIVOT.Centre) {
				switch (_Pivot) {
				case UI_PIVOT.TopRight:	case UI_PIVOT.Right:	case UI_PIVOT.BottomRight:
					_pixelPivot.x = screenWidth;
					break;
				case UI_PIVOT.Top:	case UI_PIVOT.Bottom:
					_pixelPivot.x = screenHalfSize.x;
					break;
				default:
					_pixelPivot.x = 0.0f;
					break;
				}
				
				switch (_Pivot) {
				case UI_PIVOT.TopLeft:	case UI_PIVOT.Top:	case UI_PIVOT.TopRight:
					_pixelPivot.y = screenHeight;
					break;
				case UI_PIVOT.Left:	case UI_PIVOT.Right:
					_pixelPivot.y = screenHalfSize.y;
					break;
				default:
					_pixelPivot.y = 0.0f;
					break;
				}
			}
			
			// This turns the pivot from screen-corner pixels into whole-pixel offsets from the
			// centre. For example, TopRight on 1920x1080 gives (960, 540).
			_pixelPivot.x = (int)(_pixelPivot.x - screenHalfSize.x);
			_pixelPivot.y = (int)(_pixelPivot.y - screenHalfSize.y);
			
			_originalPixelPivot = _pixelPivot;
			
			// Only pins take the offset relative to the parent; other types keep the absolute
			// screen-anchored pivot.
			if (_type != UI_TYPE.Pin) {
				return true;
			}
			
			if (_parentEntity) {
				_pixelPivot -= _parentEntity.OriginalPixelPivot;
			} else {
				if (UIVariable._IsWindowsUsePixelOffset) {
					switch (Application.platform) {
					case RuntimePlatform.WindowsPlayer:
					case RuntimePlatform.WindowsWebPlayer:
					case RuntimePlatform.WindowsEditor:
						_pixelPivot.x += 0.5f;
						_pixelPivot.y -= 0.5f;
						break;
					}
				}
			}
			
			return true;
		}
		
		/// <summary>
		/// Update about position.
		/// </summary>
		/// <returns>Return whether updated.</returns>
		protected virtual bool UpdatePosition()
		{
			if (_lastPosition == _Position && !_dirty._IsDirtyPosition) {
				return false;
			}
			_dirty._IsDirtyPosition = true;
			
			_lastPosition = _Position;
			_scaledPosition = _Position;
			// Positions are cut to whole design pixels before scaling, so unscaled UI sits on
			// pixel bounds.
			_scaledPosition.x = (int)_scaledPosition.x;
			_scaledPosition.y = (int)_scaledPosition.y;
			
			if (_IsAutoAdjustPosition) {
				// This reads the _last value, which UpdateIsScreenBasePosition has already brought
				// up to date this pass.
				if (_lastIsScreenBasePosition) {
					_scaledPosition.x *= UIVariable._ScreenWidthRelativeScale;
					_scaledPosition.y *= UIVariable._ScreenHeightRelativeScale;
				} else {
					_scaledPosition *= UIVariable._RelativeScale;
				}
			}
			
			// The result is changed to world units, with the pixel offset plus the pivot times the
			// units per pixel; z passes through unscaled.
			Vector3 transPosition = (_scaledPosition + _pixelPivot) * UIVariable._ScreenPerUnit;
			transPosition.z = _lastPosition.z;
			_cachedTransform.localPosition = transPosition;
			
			return true;
		}
		
		/// <summary>
		/// Update about angles.
		/// </summary>
		/// <returns>Return whether updated.</returns>
		protected virtual bool UpdateAngles()
		{
			if (_lastAngles == _Angles) {
				return false;
			}
			_lastAngles = _Angles;
			_cachedTransform.localEulerAngles = _lastAngles;
			return true;
		}
		
		/// <summary>
		/// Update about scale.
		/// </summary>
		/// <returns>Return whether updated.</returns>
		protected virtual bool UpdateScale()
		{
			if (_lastScale == _Scale) {
				return false;
			}
			_lastScale = _Scale;
			
			Vector3 localScale = _lastScale;
			localScale.z = 1.0f;
			_cachedTransform.localScale = localScale;
			return true;
		}
		
		/// <summary>
		/// Update about alpha
		/// </summary>
		/// <returns>Return whether updated.</returns>
		protected virtual bool UpdateAlpha()
		{
			if (_lastColour.a == _Colour.a && !_dirty._IsDirtyAlpha) {
				return false;
			}
			// A change in alpha marks the children dirty, because their result alpha is multiplied
			// by this one.
			_childrenDirty._IsDirtyAlpha = true;
			_resultAlpha = _lastColour.a = _Colour.a;
			if (_parentEntity) {
				_resultAlpha *= _parentEntity.ResultAlpha;
			}
			return true;
		}
		
		/// <summary>
		/// Gizmo to show gizmo.
		/// </summary>
		protected virtual void OnDrawGizmos()
		{
			Gizmos.DrawIcon(_cachedTransform.position, "ixraLor/pin.png", false);
		}
		
		/// <summary>
		/// Gizmo to show gizmo as selected.
		/// </summary>
		protected virtual void OnDrawGizmosSelected()
		{
			if (_parentEntity == null) {
				return;
			}
			
			Gizmos.color = UIConstant.HIERARCHY_LINE_COLOUR;
			Gizmos.DrawLine(_cachedTransform.position, _parentEntity.transform.position);
		}
	}
}
