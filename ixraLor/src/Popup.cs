/*
 * Runs one shared modal dialog whose widgets all live in static fields, so only one popup can
 * exist at a time. Initialise finds or adds a Popup component on the ui_manager object and builds
 * the widget tree under _Pin, and every public entry calls it first. OpenPopup records the type
 * and event index, resets the wait timer, sizes the board, lays out the widgets through SetPopup
 * and then shows the pin. Callers such as Terminator poll GetControl each frame to learn which
 * button was released. FixedUpdate turns a no-button popup into an error popup after a timeout.
 */
using UnityEngine;

namespace ixraLor
{
	public class Popup : MonoBehaviour
	{
		/// <summary>
		/// BIG_MARGIN serves twice: as the gap between the buttons and the board's bottom edge, and
		/// as the no-button timeout in seconds.
		/// </summary>
		protected const float BIG_MARGIN = 30.0f;

		protected const float SMALL_MARGIN = 10.0f;

		public static UIShadowText _Text;

		public static UISprite _LoadingImage;

		public static UIBoard _OkButton;

		public static UIBoard _CancleButton;

		public static UIBoard _CloseButton;

		public static UISprite _OkImage;

		public static UISprite _CancleImage;

		public static UIImage _CloseImage;

		public static UIShadowText _OkText;

		public static UIShadowText _CancleText;

		public static UIShadowText _CloseText;

		public static UIImage _Board;

		/// <summary>
		/// Picks the layout in SetPopup and decides whether FixedUpdate counts time. ClosePopup
		/// sets it to None, but a button press in GetControl leaves it as it was.
		/// </summary>
		protected static POPUP_TYPE _type;

		protected static POPUP_STATE _state;

		protected static Popup _popup;

		/// <summary>
		/// An opaque number chosen by the opener and read back through Event, for example the quit
		/// index that Terminator checks after OK.
		/// </summary>
		protected static int _event;

		// Waiting..

		protected static float _waitingTimer;

		/// <summary>
		/// Root of every popup widget, so toggling it shows or hides the whole dialog. It stays
		/// null until Create runs.
		/// </summary>
		public static UIPin _Pin = null;
		/// <summary>
		/// Returns at once after the first successful call. If ui_manager is missing, UIManager is
		/// asked to create it and the search runs again. Create runs only when the component has to
		/// be added here.
		/// </summary>
		public static void Initialise()
		{
			if (null != _popup)
			{
				return;
			}

			GameObject parent = GameObject.Find("ui_manager");

			if (null == parent)
			{
				UIManager.Initialise();
				parent = GameObject.Find("ui_manager");
			}

			_popup = parent.GetComponent<Popup>();

			if (null == _popup)
			{
				_popup = parent.AddComponent<Popup>();
				_popup.Create();
			}
		}
		/// <summary>
		/// Order matters: _type and the board height must be set before SetPopup, because SetPopup
		/// picks the layout from the type and derives positions from the height. Resetting
		/// _waitingTimer restarts the timeout for each new popup.
		/// </summary>
		public static void OpenPopup(float height, string text, POPUP_TYPE type, int eventIndex)
		{
			Initialise();

			_type = type;
			_event = eventIndex;

			_waitingTimer = 0.0f;

			_Board._Size.y = height;

			_popup.SetPopup(text);

			_Pin.SetActive(true);
			_Pin.UpdateChildren(null, true);
		}
		public static void SetOkPopup(float height, string text, int eventIndex = 0)
		{
			OpenPopup(height, text, POPUP_TYPE.Ok, eventIndex);
		}
		public static void SetOkCanclePopup(float height, string text, int eventIndex = 0)
		{
			OpenPopup(height, text, POPUP_TYPE.OkCancle, eventIndex);
		}
		public static void SetOkCancleClosePopup(float height, string text, int eventIndex = 0)
		{
			OpenPopup(height, text, POPUP_TYPE.OkCancleClose, eventIndex);
		}
		/// <summary>
		/// Unless another popup replaces it within 30 seconds of scaled time, FixedUpdate swaps it
		/// for an OK popup reading "Unknown error".
		/// </summary>
		public static void SetNoButtonPopup(float height, string text)
		{
			OpenPopup(height, text, POPUP_TYPE.NoButton, 0);
		}
		/// <summary>
		/// The text is passed empty and then hidden. A loading popup never times out, because
		/// FixedUpdate counts only for NoButton.
		/// </summary>
		public static void SetLoadingPopup(float height)
		{
			OpenPopup(height, string.Empty, POPUP_TYPE.Loading, 0);
		}
		/// <summary>
		/// Does nothing if the popup was never created.
		/// </summary>
		public static void ClosePopup()
		{
			if (null == _Pin)
			{
				return;
			}

			_type = POPUP_TYPE.None;
			_Pin.SetActive(false);
		}
		/// <summary>
		/// Reports a button only after touch 0 has been pressed and released while the popup is
		/// shown. Otherwise it returns None.
		/// </summary>
		public static POPUP_STATE GetControl()
		{
			Initialise();

			_state = POPUP_STATE.None;

			if (!_Pin.Active || !UIManager.CheckButtonTouch(0) || !UIManager.CheckButtonDownUp(0))
			{
				return _state;
			}

			return GetControl(UIManager.GetUppedButton(0));
		}
		/// <summary>
		/// On a match the popup is hidden and the state returned. Any other entity yields OtherUI
		/// and keeps the popup open, so taps elsewhere are ignored.
		/// </summary>
		public static POPUP_STATE GetControl(UIEntity uppedEntity)
		{
			Initialise();

			_state = POPUP_STATE.None;

			if (!_Pin.Active || null == uppedEntity)
			{
				return _state;
			}

			if (uppedEntity == _OkButton)
			{
				_state = POPUP_STATE.Ok;
			}
			else if (uppedEntity == _CancleButton)
			{
				_state = POPUP_STATE.Cancle;
			}
			else if (uppedEntity == _CloseButton)
			{
				_state = POPUP_STATE.Close;
			}
			else
			{
				_state = POPUP_STATE.OtherUI;
				return _state;
			}

			_Pin.SetActive(false);
			return _state;
		}
		public static bool CheckActive()
		{
			Initialise();

			return _Pin.Active;
		}

		/// <summary>
		/// Time.deltaTime inside FixedUpdate gives the fixed step, and it is scaled by PlaySpeed
		/// here. Example: at speed 1 the error appears after 30 seconds, at speed 2 after 15, and
		/// at speed 0 never.
		/// </summary>
		public void FixedUpdate()
		{
			if (_type != POPUP_TYPE.NoButton)
			{
				return;
			}

			// waiting..

			_waitingTimer += Time.deltaTime * MiscVariable.PlaySpeed;

			if (_waitingTimer < BIG_MARGIN)
			{
				return;
			}

			// SetOkPopup changes _type to Ok, which stops further counting.
			SetOkPopup(MiscConstant.POPUP_HEIGHT, "Unknown error");

			return;
		}
		/// <summary>
		/// Builds every widget once and leaves the pin hidden at the end. The cancel and close
		/// widgets are copies of the OK button, image and text, re-parented and then adjusted, so
		/// later changes to the OK setup carry over to them. The z offsets give each layer its own
		/// depth: spinner -0.1, text -0.2, buttons -0.3.
		/// </summary>
		protected virtual void Create()
		{
			_Pin = UIManager.CreateEntity<UIPin>(null, "popup_pin");
			_Pin._Position = new Vector2(0.0f, 50.0f);
			_Pin._Position.z = -9.0f;

			_Board = UIManager.CreateEntity<UIImage>(_Pin, "popup_back");
			_Board._Size = new Vector3(700.0f, 300.0f);
			_Board._Texture = "white";
			_Board._IsAutoUpdate = false;
			_Board._IsScreenBaseSize = true;

			_LoadingImage = UIManager.CreateEntity<UISprite>(_Pin, "popup_centre_image");
			_LoadingImage._Texture = "loading";
			_LoadingImage._Position = new Vector3(0.0f, 0.0f, -0.1f);
			_LoadingImage._Size = new Vector3(64.0f, 128.0f);
			_LoadingImage._SpriteSize = new Vector2(5.0f, 1.0f);
			_LoadingImage._FrameInterval = 25.0f / 1000.0f;
			_LoadingImage._IsUseAlpha = true;
			_LoadingImage._IsAnimateSprite = true;

			_Text = UIManager.CreateEntity<UIShadowText>(_Pin, "popup_text");
			_Text._Position = new Vector3(0.0f, 70.0f, -0.2f);
			_Text._Text = "text";
			_Text._Alignment = TextAlignment.Center;
			_Text._ShadowColour = new Color(0.5f, 0.5f, 0.5f, 0.5f);
			_Text._IsAutoUpdate = false;

			_OkButton = UIManager.CreateEntity<UIBoard>(_Pin, "popup_ok_button");
			_OkButton._Position = new Vector3(0.0f, 0.0f, -0.3f);
			_OkButton._Size = new Vector3(200.0f, 100.0f);
			_OkButton._IsButton = true;
			_OkImage = UIManager.CreateEntity<UISprite>(_OkButton, "popup_ok_image");
			_OkImage._Size = _OkButton._Size;
			_OkImage._Texture = "popup_button";
			_OkImage._SpriteSize = new Vector2(1.0f, 4.0f);
			_OkImage._SpriteIndex = 0;
			_OkImage._IsUseAlpha = true;
			_OkText = UIManager.CreateEntity<UIShadowText>(_OkButton, "popup_ok_text");
			_OkText._Position = new Vector3(0.0f, 0.0f, -0.1f);
			_OkText._Size.x = 40.0f;
			_OkText._Text = Locale.GetString(MiscVariable._OkTextIndex);

			_CancleButton = UIManager.CopyEntity<UIBoard>(_OkButton, "popup_cancle_button");
			// This mirrors the OK x set in SetPopup. Example: if _DefaultScreenWidth were 1000,
			// cancel sits at 500 - 100 - 60 = 340 and OK at -340.
			_CancleButton._Position = new Vector3(UIVariable._DefaultScreenWidth * 0.5f + _OkButton._Size.x * -0.5f - 60.0f, 0.0f, -0.3f);
			_CancleImage = UIManager.CopyEntity<UISprite>(_OkImage, "popup_cancle_image");
			_CancleImage._SpriteIndex = 1;
			_CancleImage.SetParent(_CancleButton);
			_CancleText = UIManager.CopyEntity<UIShadowText>(_OkText, "popup_cancle_text");
			_CancleText._Text = Locale.GetString(MiscVariable._CancleTextIndex);
			_CancleText.SetParent(_CancleButton);

			_CloseButton = UIManager.CopyEntity<UIImage>(_OkButton, "popup_close_button");
			_CloseButton._Size = new Vector3(90.0f, 90.0f);
			_CloseButton._Position = new Vector3(UIVariable._DefaultScreenWidth * 0.5f + _CloseButton._Size.x * -0.5f - SMALL_MARGIN, 0.0f, -0.3f);
			_CloseImage = UIManager.CopyEntity<UIImage>(_OkImage, "popup_close_image");
			_CloseImage._Size = _CloseButton._Size;
			_CloseImage._Texture = "popup_close";
			_CloseImage.SetParent(_CloseButton);
			_CloseText = UIManager.CopyEntity<UIShadowText>(_OkText, "popup_close_text");
			_CloseText._Text = "X";
			_CloseText.SetParent(_CloseButton);

			_Pin.SetActive(false);
		}
		/// <summary>
		/// For every type except Loading, the text is set and placed at 20% of the board height
		/// above centre. The cancel button's input and white colour are restored, and the spinner
		/// is hidden.
		/// </summary>
		protected virtual void SetPopup(string text)
		{
			if (POPUP_TYPE.Loading != _type)
			{
				_Text._Text = text;
				_Text.UpdateSelf(null);
				_Text._Position.y = _Board._Size.y * 0.2f;

				_CancleButton._IsButton = true;
				_CancleButton._Colour = Color.white;

				_Text.SetActive(true);
				_LoadingImage.SetActive(false);
			}

			switch (_type)
			{
				case POPUP_TYPE.Ok:
					_OkButton._Position.x = 0.0f;
					// The button's bottom edge sits BIG_MARGIN above the board's bottom edge.
					// Example: height 350 gives -175 + 50 + 30 = -95.
					_OkButton._Position.y = _Board._Size.y * -0.5f + _OkButton._Size.y * 0.5f + BIG_MARGIN;
					_OkButton.SetActive(true);
					_CancleButton.SetActive(false);
					_CloseButton.SetActive(false);
					break;
				case POPUP_TYPE.OkCancle:
					_OkButton._Position.x = UIVariable._DefaultScreenWidth * -0.5f + _OkButton._Size.x * 0.5f + 60.0f;
					_OkButton._Position.y = _Board._Size.y * -0.5f + _OkButton._Size.y * 0.5f + BIG_MARGIN;
					_CancleButton._Position.y = _OkButton._Position.y;
					_OkButton.SetActive(true);
					_CancleButton.SetActive(true);
					_CloseButton.SetActive(false);
					break;
				case POPUP_TYPE.OkCancleClose:
					_OkButton._Position.x = UIVariable._DefaultScreenWidth * -0.5f + _OkButton._Size.x * 0.5f + 60.0f;
					_OkButton._Position.y = _Board._Size.y * -0.5f + _OkButton._Size.y * 0.5f + BIG_MARGIN;
					_CancleButton._Position.y = _OkButton._Position.y;
					// Top-right corner: top edge minus half of its 90-unit size minus 15. Example:
					// height 350 gives 175 - 45 - 15 = 115.
					_CloseButton._Position.y = _Board._Size.y * 0.5f - _CloseButton._Size.y * 0.5f - 15.0f;
					_OkButton.SetActive(true);
					_CancleButton.SetActive(true);
					_CloseButton.SetActive(true);
					break;
				case POPUP_TYPE.NoButton:
					// With no buttons below it, the text is centred vertically.
					_Text._Position.y = 0.0f;
					_OkButton.SetActive(false);
					_CancleButton.SetActive(false);
					_CloseButton.SetActive(false);
					break;
				case POPUP_TYPE.Loading:
					// The text keeps its old content and is only hidden.
					_Text.SetActive(false);
					_OkButton.SetActive(false);
					_CancleButton.SetActive(false);
					_CloseButton.SetActive(false);
					_LoadingImage.SetActive(true);
					break;
			}
		}

		public static POPUP_TYPE Type
		{
			get
			{
				return _type;
			}
		}

		public static POPUP_STATE State
		{
			get
			{
				return _state;
			}
		}

		public static int Event
		{
			get
			{
				return _event;
			}
		}
	}
}
