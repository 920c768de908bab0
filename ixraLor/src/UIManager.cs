/*
 * Builds and runs a screen-space UI from static calls. Most public calls first run Initialise,
 * which creates one hidden manager object with an orthographic UI camera and resets the shared
 * static state. Entities made through CreateEntity or CopyEntity go into one flat registry; Start
 * refreshes every entry, and Update does it again whenever the screen size changes.
 * UpdateUIVariables recomputes the screen scale factors in UIVariable that the entities use for
 * layout. Button touches are tracked per touch index in four parallel arrays: current hit,
 * released, pressed and previously pressed button.
 */
using UnityEngine;
using System.Collections.Generic;

namespace ixraLor
{
	/// <summary>
	/// UI Manager.
	/// </summary>
	public class UIManager : MonoBehaviour 
	{
		/// <summary>
		/// Registry searched by GetEntity and refreshed by Start; entries are added only by
		/// CreateEntity (which CopyEntity also uses) and removed only by RemoveEntity.
		/// </summary>
		private static List<UIEntity> _childEntities		= new List<UIEntity>();
		private static GameObject _managerObject 			= null;
		private static UIManager _uiManager 				= null;
		private static UIDelegate _screenSizeChangeCallback = null;
		
		/// <summary>
		/// These four arrays are allocated by Clear with TOUCH_INDEX_LIMIT slots and stay null
		/// until Initialise has run, so touch methods call Initialise before indexing them.
		/// </summary>
		private static UIEntity[] _touchedButton 		= null; 
		private static UIEntity[] _uppedButton 			= null;
		private static UIEntity[] _downedButton 		= null;
		private static UIEntity[] _previousDownedButton = null;
		
		private static Camera _cachedMainCamera 			= null;
		private static Camera _cachedUICamera 			= null;
		private static Transform _cachedTransform 			= null;
		/// <summary>
		/// Last screen size seen by UpdateUIVariables; Update compares against it to detect a
		/// resolution change.
		/// </summary>
		private static int _lastScreenWidth					= 0;
		private static int _lastScreenHeight				= 0;
		
		/// <summary>
		/// The early return relies on Unity's object truth test, so a destroyed manager counts as
		/// missing and the whole rig is rebuilt.
		/// </summary>
		public static void Initialise()
		{
			if (_uiManager) {
				return;
			}
			
			// Clear empties the registry and reallocates the touch arrays, so entities registered
			// under a destroyed manager are forgotten.
			Clear();
			
			_managerObject = new GameObject("ui_manager");
			_uiManager = _managerObject.AddComponent<UIManager>();
			_uiManager.Create();
			
			// Runs before any entity exists, so the first positions are computed with real scale
			// factors.
			UpdateUIVariables();
			
			switch (Application.platform) {
			case RuntimePlatform.WindowsPlayer:
			case RuntimePlatform.OSXPlayer:
			case RuntimePlatform.LinuxPlayer:
				// The new resolution differs from the stored _lastScreenWidth/_lastScreenHeight,
				// so the next Update recomputes scales and refreshes entities.
				Screen.SetResolution(UIVariable._StandaloneScreenWidth, UIVariable._StandaloneScreenHeight, false);
				break;
			}
		}
		
		public static Camera GetMainCamera()
		{
			Initialise();
			
			return _cachedMainCamera;
		}
		
		public static Transform GetTransform()
		{
			Initialise();
			
			return _cachedTransform;
		}
		
		/// <summary>
		/// Only a pin may have no parent; any other type without one is destroyed and null is
		/// returned. A pin always copies its parent's pivot, while other types copy it only when
		/// the parent inherits pivots.
		/// </summary>
		public static T CreateEntity<T>(UIEntity parent, string name) where T : UIPin
		{
			Initialise();
			
			GameObject entityObject = new GameObject();
			T newEntity = entityObject.AddComponent<T>();
			// Type is set inside Initialise, so the parent check below must come after this call.
			newEntity.Initialise(parent);
			
			if (parent == null && newEntity.Type != UI_TYPE.Pin) {
				Destroy(entityObject);
				Debug.LogError("only just pin can have no parent");
				return null;
			}
			
			newEntity.name = name;
			
			if (parent != null) {
				if (newEntity.Type == UI_TYPE.Pin || parent._IsInheritPivot) {
					newEntity._Pivot = parent._Pivot;
				}
			}
			
			_childEntities.Add(newEntity);
			
			return newEntity;
		}
		
		/// <summary>
		/// Creates a sibling under the original's parent, then copies the base fields and whatever
		/// type-specific fields both sides share. A name equal to the original's gets a suffix,
		/// e.g. "button" becomes "button(copied)".
		/// </summary>
		public static T CopyEntity<T>(UIPin original, string name) where T : UIPin
		{
			Initialise();
			
			if (original == null) {
				return null;
			}
			
			if (original.name == name) {
				name = string.Format("{0}{1}", original.name, "(copied)");
			}
			
			T newEntity = CreateEntity<T>(original.ParentEntity, name);
			
			// A parentless original that is not a pin cannot be recreated by CreateEntity, so null
			// is returned here.
			if (newEntity == null) {
				return null;
			}
			
			newEntity._Pivot = original._Pivot;
			newEntity._Position = original._Position;
			newEntity._Angles = original._Angles;
			newEntity._Scale = original._Scale;
			newEntity._Size = original._Size;
			newEntity._Colour = original._Colour;
			newEntity._IsAutoUpdate = original._IsAutoUpdate;
			newEntity._IsInheritPivot = original._IsInheritPivot;
			newEntity._IsAutoAdjustPosition = original._IsAutoAdjustPosition;
			newEntity._IsAutoAdjustSize = original._IsAutoAdjustSize;
			newEntity._IsScreenBasePosition = original._IsScreenBasePosition;
			
			// Walks the class chain from the base down: text then shadow text, or board then
			// round/round image or image/sprite/filled sprite. Each level stops with a break as
			// soon as either side does not share the next class.
			switch (original.Type) {
			case UI_TYPE.Pin:
				break;
			case UI_TYPE.Text:
			case UI_TYPE.ShadowText:
				if (newEntity.Type == UI_TYPE.Text || newEntity.Type == UI_TYPE.ShadowText) {
					UIText copiedText = original as UIText;
					UIText copiedNewText = newEntity as UIText;
					
					copiedNewText._Alignment = copiedText._Alignment;
					copiedNewText._Text = copiedText._Text;
					copiedNewText._LineSpacing = copiedText._LineSpacing;
					copiedNewText._WordwrapWidth = copiedText._WordwrapWidth;
					copiedNewText._IsWordwrap = copiedText._IsWordwrap;
					
					if (original.Type == UI_TYPE.ShadowText && newEntity.Type == UI_TYPE.ShadowText) {
						UIShadowText copiedShadowText = original as UIShadowText;
						UIShadowText copiedNewShadowText = newEntity as UIShadowText;
						copiedNewShadowText._ShadowPosition = copiedShadowText._ShadowPosition;
						copiedNewShadowText._ShadowColour = copiedShadowText._ShadowColour;
					}
				}
				break;
			default:
				// A text target copied from a non-text original receives only the base fields.
				if (newEntity.Type == UI_TYPE.Text || newEntity.Type == UI_TYPE.ShadowText) {
					break;
				}
				
				UIBoard copiedEntity = original as UIBoard;
				UIBoard copiedNewEntity = newEntity as UIBoard;
				
				copiedNewEntity._IsScreenBaseSize = copiedEntity._IsScreenBaseSize;
				copiedNewEntity._IsButton = copiedEntity._IsButton;
				
				if (original.Type == UI_TYPE.Board || newEntity.Type == UI_TYPE.Board) {
					break;
				}
				// Round and image types share nothing below the board.
				if ((original is UIRound) != (newEntity is UIRound)) {
					break;
				}
				
				if (original.Type == UI_TYPE.Round || original.Type == UI_TYPE.RoundImage) {
					UIRound copiedRound = original as UIRound;
					UIRound copiedNewRound = newEntity as UIRound;
					copiedNewRound._Smoothness = copiedRound._Smoothness;
					if (original.Type == UI_TYPE.Round || newEntity.Type == UI_TYPE.Round) {
						break;
					}
					
					UIRoundImage copiedRoundImage = original as UIRoundImage;
					UIRoundImage copiedNewRoundImage = newEntity as UIRoundImage;
					copiedNewRoundImage._Texture = copiedRoundImage._Texture;
					copiedNewRoundImage._IsUseColourAdd = copiedRoundImage._IsUseColourAdd;
					copiedNewRoundImage._IsUseAlpha = copiedRoundImage._IsUseAlpha;
				} else {
					UIImage copiedImage = original as UIImage;
					UIImage copiedNewImage = newEntity as UIImage;
					copiedNewImage._Texture = copiedImage._Texture;
					copiedNewImage._IsUseAlpha = copiedImage._IsUseAlpha;
					if (original.Type == UI_TYPE.Image || newEntity.Type == UI_TYPE.Image) {
						break;
					}
					
					UISprite copiedSprite = original as UISprite;
					UISprite copiedNewSprite = newEntity as UISprite;
					copiedNewSprite._SpriteSize = copiedSprite._SpriteSize;
					copiedNewSprite._FrameInterval = copiedSprite._FrameInterval;
					copiedNewSprite._SpriteIndex = copiedSprite._SpriteIndex;
					copiedNewSprite._IsAnimateSprite = copiedSprite._IsAnimateSprite;
					// Filled-sprite fields are copied only when both original and copy are filled
					// sprites.
					if (original.Type != UI_TYPE.FilledSprite || newEntity.Type != UI_TYPE.FilledSprite) {
						break;
					}
					
					UIFilledSprite copiedFilledSprite = original as UIFilledSprite;
					UIFilledSprite copiedNewFilledSprite = newEntity as UIFilledSprite;
					copiedNewFilledSprite._FillType = copiedFilledSprite._FillType;
					copiedNewFilledSprite._FillAmount = copiedFilledSprite._FillAmount;
					copiedNewFilledSprite._IsFillUp = copiedFilledSprite._IsFillUp;
				}
				break;
			}
			
			// 애니메이션을 가지고 있으면 가지고 있는 애니메이션을 전부 복사한다.
			UIAnimation copiedAnimation = null;
			// Each animation is attached to the copy by CopyUIAnimation; empty slots are skipped.
			for (int i = 0; i < original.UIAnimationCount; ++i) {
				copiedAnimation = original.GetAnimation(i);
				
				if (copiedAnimation != null) {
					CopyUIAnimation(newEntity, copiedAnimation, copiedAnimation.Name);
				}
			}
			
			return newEntity;
		}
		
		/// <summary>
		/// A null parent returns null before anything is created. The copy is first made under the
		/// original's parent and then moved; with isCopyPivot false it keeps the original's pivot,
		/// copied earlier.
		/// </summary>
		public static T CopyEntity<T>(UIPin original, UIPin parent, string name, bool isCopyPivot = true) where T : UIPin
		{
			if (parent == null) {
				return null;
			}
			
			T newEntity = CopyEntity<T>(original, name);
			
			if (newEntity == null) {
				return null;
			}
			
			if (isCopyPivot) {
				newEntity._Pivot = parent._Pivot;
			}
			
			newEntity.SetParent(parent);
			
			return newEntity;
		}
		
		/// <summary>
		/// Only drops the entity from the registry, so Start and GetEntity stop seeing it; the
		/// GameObject itself is left alone.
		/// </summary>
		public static void RemoveEntity(UIEntity entity)
		{
			if (entity == null) {
				return;
			}
			
			Initialise();
			
			if (_childEntities.Contains(entity)) {
				_childEntities.Remove(entity);
			}
		}
		
		/// <summary>
		/// Returns the first registered entity with that name in creation order, or null when none
		/// matches.
		/// </summary>
		public static UIEntity GetEntity(string name)
		{
			Initialise();
			
			return _childEntities.Find((entity) => {
				return entity.name == name;
			});
		}
		
		public static UIAnimation CreateUIAnimation(UIPin linkingEntity, string name)
		{
			return CopyUIAnimation(linkingEntity, null, name);
		}
		
		/// <summary>
		/// With a null original the animation is initialised fresh; with a null linkingEntity it is
		/// returned but attached to nothing.
		/// </summary>
		public static UIAnimation CopyUIAnimation(UIPin linkingEntity, UIAnimation original, string name)
		{
			Initialise();
			
			UIAnimation newAnimation = new UIAnimation();
			if (original != null) {
				newAnimation.Initialise(linkingEntity, original, name);
			} else {
				newAnimation.Initialise(linkingEntity, name);
			}
			
			if (linkingEntity != null) {
				linkingEntity.AddAnimation(newAnimation);
			}
			
			return newAnimation;
		}
		
		/// <summary>
		/// Casts a ray from the UI camera through the touch point, up to 20 units, against the "UI
		/// Button" layer only. A miss clears every slot for that index. A hit replaces the current
		/// button and updates the down/up slots by touch state. Index out of range returns false.
		/// </summary>
		public static bool CheckButtonTouch(int touchIndex)
		{
			Initialise();
			
			if (touchIndex < 0 || touchIndex > _touchedButton.Length - 1) {
				return false;
			}
			
			RaycastHit hitInfo = new RaycastHit();
			Ray touchPointToRay = _cachedUICamera.ScreenPointToRay(Controller.GetTouchPoint(touchIndex));
			// NameToLayer gives a layer index; shifting 1 by it gives the single-bit mask Raycast
			// expects.
			int layerMask = 1 << LayerMask.NameToLayer("UI Button");
			if (!Physics.Raycast(touchPointToRay, out hitInfo, 20.0f, layerMask)) {
				ResetButtonTouch(touchIndex);
				return false;
			}
			
			// Clears the pressed flag on the previously hit button, so sliding from one button
			// onto another leaves only the new one pressed.
			if (_touchedButton[touchIndex]) {
				(_touchedButton[touchIndex] as UIBoard)._IsBePressed = false;
			}
			
			_touchedButton[touchIndex] = hitInfo.transform.GetComponent<UIEntity>();
			switch (Controller.GetTouchState(touchIndex)) {
			case ControllerState.Down:
				_uppedButton[touchIndex] = null;
				_previousDownedButton[touchIndex] = _downedButton[touchIndex];
				_downedButton[touchIndex] = _touchedButton[touchIndex];
				(_touchedButton[touchIndex] as UIBoard)._IsBePressed = true;
				break;
			case ControllerState.Move:
			case ControllerState.Hold:
				_uppedButton[touchIndex] = null;
				(_touchedButton[touchIndex] as UIBoard)._IsBePressed = true;
				break;
			// Up sets no pressed flag, so the released button shows unpressed. The button that was
			// down moves to the previous slot for CheckButtonDownUp to compare.
			case ControllerState.Up:
				_uppedButton[touchIndex] = _touchedButton[touchIndex];
				_previousDownedButton[touchIndex] = _downedButton[touchIndex];
				_downedButton[touchIndex] = null;
				break;
			// The hit is already stored in _touchedButton even though false is returned for other
			// states.
			default:
				return false;
			}
			
			return true;
		}
		
		public static void ResetButtonTouch(int touchIndex)
		{
			Initialise();
			
			if (touchIndex < 0 || touchIndex > _touchedButton.Length - 1) {
				return;
			}
			
			if (_touchedButton[touchIndex]) {
				(_touchedButton[touchIndex] as UIBoard)._IsBePressed = false;
			}
			
			_touchedButton[touchIndex] = null;
			_uppedButton[touchIndex] = null;
			_downedButton[touchIndex] = null;
			_previousDownedButton[touchIndex] = null;
		}
		
		/// <summary>
		/// True only on the Up frame when the released button is the one that was pressed, which
		/// needs CheckButtonTouch to have run first for this index. Example: press A, slide onto B,
		/// release on B; upped is B and previous down is A, so the result is false.
		/// </summary>
		public static bool CheckButtonDownUp(int touchIndex)
		{
			Initialise();
			
			if (touchIndex < 0 || touchIndex > _touchedButton.Length - 1) {
				return false;
			}
			
			if (Controller.GetTouchState(touchIndex) != ControllerState.Up) {
				return false;
			}
			
			if (!_uppedButton[touchIndex]) {
				return false;
			}
			
			if (_uppedButton[touchIndex] != _previousDownedButton[touchIndex]) {
				return false;
			}
			
			return true;
		}
		
		public static UIEntity GetTouchedButton(int touchIndex)
		{
			Initialise();
			
			if (touchIndex < 0 || touchIndex > _touchedButton.Length - 1) {
				return null;
			}
			
			return _touchedButton[touchIndex];
		}
		
		public static UIEntity GetUppedButton(int touchIndex)
		{
			Initialise();
			
			if (touchIndex < 0 || touchIndex > _uppedButton.Length - 1) {
				return null;
			}
			
			return _uppedButton[touchIndex];
		}
		
		public static UIEntity GetDownedButton(int touchIndex)
		{
			Initialise();
			
			if (touchIndex < 0 || touchIndex > _downedButton.Length - 1) {
				return null;
			}
			
			return _downedButton[touchIndex];
		}
		
		/// <summary>
		/// Sizes are scaled the same way positions are, by the screen-based or relative scale, so
		/// the test matches what is drawn. Points on the edge count as outside.
		/// </summary>
		public static bool CheckEntityInside(UIBoard entity, Vector2 point)
		{
			if (!entity) {
				return false;
			}
			
			Initialise();
			
			Vector3 entityPosition = _cachedUICamera.WorldToScreenPoint(entity.CachedTransform.position);
			Vector3 entitySize = entity._Size;
			if (entity._IsScreenBaseSize) {
				entitySize.x *= UIVariable._ScreenWidthRelativeScale;
				entitySize.y *= UIVariable._ScreenHeightRelativeScale;
			} else {
				entitySize *= UIVariable._RelativeScale;
			}
			// The implicit conversion to Vector2 drops z. Example: size (100, 50) at relative
			// scale 2 becomes 200×100; centred at screen (400, 300) it spans x 300–500 and y
			// 250–350.
			Vector2 maxPoint = entityPosition + (entitySize * 0.5f);
			Vector2 minPoint = entityPosition + (entitySize * -0.5f);
			if (point.x > minPoint.x && point.x < maxPoint.x && point.y > minPoint.y && point.y < maxPoint.y) {
				return true;
			} else {
				return false;
			}
		}
		
		/// <summary>
		/// The viewport point always comes from the UI camera, and the ray is then cast from the
		/// chosen camera. This maps a UI position onto a ray in the main camera's world. A null
		/// entity gives a default Ray.
		/// </summary>
		public static Ray EntityPositionToRay(UIEntity entity, bool isUseMainCamera = true)
		{
			if (!entity) {
				return new Ray();
			}
			
			Initialise();
			
			Camera cachedCamera = isUseMainCamera ? _cachedMainCamera : _cachedUICamera;
			Vector3 viewportPosition = _cachedUICamera.WorldToViewportPoint(entity.CachedTransform.position);
			return cachedCamera.ViewportPointToRay(viewportPosition);
		}
		
		/// <summary>
		/// The shader name is built from the flags, e.g. isAdd and isAlpha give "ui_add_alpha", and
		/// the material path is "ui/" plus name. Initialise is not called here.
		/// </summary>
		public static Material GetMaterial(string name, bool isAdd = false, bool isAlpha = false)
		{
			string shaderName = "ui";
			if (isAdd) {
				shaderName += "_add";
			}
			if (isAlpha) {
				shaderName += "_alpha";
			}
			
			return Loader.LoadMaterial(shaderName, string.Format("ui/{0}", name));
		}
		
		public static Color GetUICameraBackgroundColour()
		{
			Initialise();
			
			return _cachedUICamera.backgroundColor;
		}
		
		public static void SetUICameraBackgroundColour(Color colour)
		{
			Initialise();
			
			_cachedUICamera.backgroundColor = colour;
		}
		
		/// <summary>
		/// The clamp makes _RelativeScale equal the smaller of the width and height ratios. With
		/// defaults of 1280×720 and a 2048×1536 screen, the aspect ratio scale is 0.75 and the
		/// height scale is 2.133, giving 1.6, which is 2048/1280. _UnitPerScreen is half the pixel
		/// height, matching the UI camera's orthographic size of 1, so _ScreenPerUnit turns pixels
		/// into world units.
		/// </summary>
		public static void UpdateUIVariables()
		{
			float screenWidth = _lastScreenWidth = Screen.width;
			float screenHeight = _lastScreenHeight = Screen.height;
			
			UIVariable._DefaultAspectRatio = UIVariable._DefaultScreenWidth / UIVariable._DefaultScreenHeight;
			UIVariable._UnitPerScreen = screenHeight * 0.5f;
			UIVariable._ScreenPerUnit = 1 / UIVariable._UnitPerScreen;
			UIVariable._AspectRatioRelativeScale = screenWidth / screenHeight / UIVariable._DefaultAspectRatio;
			UIVariable._ScreenWidthRelativeScale = screenWidth / UIVariable._DefaultScreenWidth;
			UIVariable._ScreenHeightRelativeScale = screenHeight / UIVariable._DefaultScreenHeight;
			if (UIVariable._AspectRatioRelativeScale > 1.0f) {
				UIVariable._AspectRatioRelativeScale = 1.0f;
			}
			UIVariable._RelativeScale = UIVariable._AspectRatioRelativeScale * UIVariable._ScreenHeightRelativeScale;
		}
		
		/// <summary>
		/// Drops references without destroying the old objects, then clears the Loader cache and
		/// forces a garbage collection.
		/// </summary>
		private static void Clear()
		{
			_managerObject 		= null;
			_uiManager			= null;
			
			_childEntities.Clear();
			
			_touchedButton 			= new UIEntity[MiscConstant.TOUCH_INDEX_LIMIT];
			_uppedButton 			= new UIEntity[MiscConstant.TOUCH_INDEX_LIMIT];
			_downedButton 			= new UIEntity[MiscConstant.TOUCH_INDEX_LIMIT];
			_previousDownedButton 	= new UIEntity[MiscConstant.TOUCH_INDEX_LIMIT];
			
			_cachedMainCamera 		= null;
			_cachedUICamera 		= null;
			_cachedTransform 		= null;
			
			Loader.Clear();
			System.GC.Collect();
		}
		
		/// <summary>
		/// Pushes every registered entity through a full update with all dirty flags set. Update
		/// calls this too after a resize.
		/// </summary>
		private void Start()
		{
			for (int i = 0; i < _childEntities.Count; ++i) {
				_childEntities[i].UpdateSelf(UIDirty.AllTrue);
			}
		}
		
		/// <summary>
		/// A change of screen size recomputes the scales, refreshes every entity as Start does,
		/// then calls the screen size change callback.
		/// </summary>
		private void Update()
		{
			if (_lastScreenWidth == Screen.width && _lastScreenHeight == Screen.height) {
				return;
			}
			
			UpdateUIVariables();
			Start();
			if (_screenSizeChangeCallback != null) {
				_screenSizeChangeCallback();
			}
		}
		
		private void Create()
		{
			// -1 leaves the frame rate to the platform default.
			Application.targetFrameRate = -1;
			
			_cachedTransform = transform;
			_cachedTransform.position = new Vector3(0.0f, 1000.0f, 0.0f);
			
			// The UI camera renders only the "UI" and "UI Button" layers.
			int layerMask = 1 << LayerMask.NameToLayer("UI");
			layerMask |= 1 << LayerMask.NameToLayer("UI Button");
			
			GameObject cameraObject = new GameObject("ui_camera");
			cameraObject.transform.parent = _cachedTransform;
			cameraObject.transform.localPosition = new Vector3(0.0f, 0.0f, -10.0f);
			_cachedUICamera = cameraObject.AddComponent<Camera>();
			_cachedUICamera.cullingMask = layerMask;
			_cachedUICamera.orthographic = true;
			// An orthographic size of 1 makes the screen height span two world units, which is
			// what UpdateUIVariables' half-height pixel ratio assumes.
			_cachedUICamera.orthographicSize = 1.0f;
			// With the camera at local z -10, these clip planes cover local z -11 to 11 around the
			// manager.
			_cachedUICamera.nearClipPlane = -1.0f;
			_cachedUICamera.farClipPlane = 21.0f;
			// Depth 10 draws this camera after any camera with a lower depth.
			_cachedUICamera.depth = 10.0f;
			_cachedUICamera.renderingPath = RenderingPath.Forward;
			
			if (UIVariable._IsUICameraClearSolidColour) {
				_cachedUICamera.clearFlags = CameraClearFlags.SolidColor;
				_cachedUICamera.backgroundColor = UIVariable._DefaultUICameraBackgroundColour;
			} else {
				_cachedUICamera.clearFlags = CameraClearFlags.Depth;
			}
			
			// If no camera is tagged main, the UI camera takes the role and the tag. Otherwise the
			// existing main camera gets the configured viewport rect.
			_cachedMainCamera = Camera.main;
			if (_cachedMainCamera == null) {
				_cachedMainCamera = _cachedUICamera;
				_cachedMainCamera.tag = "MainCamera";
			} else {
				_cachedMainCamera.rect = UIVariable._DefaultMainCameraViewportRect;
			}
			
			// In the fallback case the main camera is the UI camera, so the listener goes on the
			// UI camera object either way.
			if (!_cachedMainCamera.GetComponent<AudioListener>()) {
				cameraObject.AddComponent<AudioListener>();
			}
		}
		
		/// <summary>
		/// Draws editor guides: the UI camera's view box, a centre cross, and paired vertical lines
		/// with icons where 16:9, 3:2 and 4:3 edges (or their portrait forms) fall at the current
		/// height. In landscape, for example, the 16:9 lines sit 1.7778 × height either side of
		/// centre.
		/// </summary>
		private void OnDrawGizmos()
		{
			Transform cameraTransform = _cachedUICamera.transform;
			
			float cameraHeight = _cachedUICamera.orthographicSize;
			float cameraWidth = cameraHeight * (_cachedUICamera.pixelRect.xMax / _cachedUICamera.pixelRect.yMax);
			
			// The focus point is 20 units ahead of the camera; the wire cube is centred halfway
			// there and is 20 deep.
			Vector3 focus = cameraTransform.forward * 10.0f * 2.0f;
			Vector3 focusPosition = cameraTransform.position + focus;
			Vector3 unitPerScreen = cameraTransform.up * cameraHeight;
			Vector3 rightForBillboard = cameraTransform.right * cameraWidth;
			Vector3 widthOffset = Vector3.zero, widthOffset1_2 = Vector3.zero, widthOffset1_3 = Vector3.zero;
			
			if (cameraWidth > cameraHeight) {
				widthOffset = cameraTransform.right * cameraHeight * 1.7777778f;
				widthOffset1_2 = cameraTransform.right * cameraHeight * 1.5f;
				widthOffset1_3 = cameraTransform.right * cameraHeight * 1.3333334f;
			} else {
				widthOffset = cameraTransform.right * cameraHeight * 0.5625f;
				widthOffset1_2 = cameraTransform.right * cameraHeight * 0.66666670f;
				widthOffset1_3 = cameraTransform.right * cameraHeight * 0.75f;
			}
			
			if (UIVariable._IsWindowsUsePixelOffset) {
				switch (Application.platform) {
				case RuntimePlatform.WindowsPlayer:
				case RuntimePlatform.WindowsWebPlayer:
				case RuntimePlatform.WindowsEditor:
					focusPosition.x += (0.5f * UIVariable._ScreenPerUnit);
					focusPosition.y -= (0.5f * UIVariable._ScreenPerUnit);
					break;
				}
			}
			
			Vector3 topCenter = focusPosition + unitPerScreen;
			Vector3 bottomCenter = focusPosition + -unitPerScreen;
			
			Gizmos.color = UIConstant.SAFE_AREAS_LINE_COLOUR;
			Gizmos.DrawWireCube(focusPosition + -focus * 0.5f, new Vector3(cameraWidth * 2.0f, cameraHeight * 2.0f, 20.0f));
			
			float crossWidth = 0.05f;
			Gizmos.DrawLine(focusPosition + (unitPerScreen * crossWidth * cameraWidth), focusPosition + -(unitPerScreen * crossWidth * cameraWidth));
			Gizmos.DrawLine(focusPosition + -(rightForBillboard * crossWidth), focusPosition + (rightForBillboard * crossWidth));
			
			Gizmos.color = UIConstant.SAFE_AREAS_LINE_COLOUR * 1.5f;
			if (cameraWidth > cameraHeight) {
				Gizmos.DrawIcon(topCenter + -widthOffset, "ixraLor/16_9.png", false);
				Gizmos.DrawIcon(topCenter + -widthOffset1_3, "ixraLor/4_3.png", false);
				Gizmos.DrawIcon(topCenter + -widthOffset1_2, "ixraLor/3_2.png", false);
			} else {
				Gizmos.DrawIcon(topCenter + -widthOffset, "ixraLor/9_16.png", false);
				Gizmos.DrawIcon(topCenter + -widthOffset1_3, "ixraLor/3_4.png", false);
				Gizmos.DrawIcon(topCenter + -widthOffset1_2, "ixraLor/2_3.png", false);
			}
			
			Gizmos.DrawLine(topCenter + widthOffset, bottomCenter + widthOffset);
			Gizmos.DrawLine(topCenter + -widthOffset, bottomCenter + -widthOffset);
			Gizmos.DrawLine(topCenter + widthOffset1_3, bottomCenter + widthOffset1_3);
			Gizmos.DrawLine(topCenter + -widthOffset1_3, bottomCenter + -widthOffset1_3);
			Gizmos.DrawLine(topCenter + widthOffset1_2, bottomCenter + widthOffset1_2);
			Gizmos.DrawLine(topCenter + -widthOffset1_2, bottomCenter + -widthOffset1_2);
		}
		
		/// <summary>
		/// Write-only and holds a single delegate: setting it replaces any earlier one, and null
		/// disables the call in Update.
		/// </summary>
		public static UIDelegate ScreenSizeChangeCallback {
			set {
				_screenSizeChangeCallback = value;
			}
		}
	}
}
