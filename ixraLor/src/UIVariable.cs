/*
 * Holds global settings for the interface code, initialised to defaults: screen and unit scale
 * factors, a reference resolution, text and camera defaults, font resource paths and a global play
 * speed. Because these members are static and writable, a change made anywhere is seen by every
 * reader at once.
 */
using UnityEngine;

namespace ixraLor
{
	public static class UIVariable
	{
		#region Public Variables
		public static float _UnitPerScreen = 1f;
		public static float _ScreenPerUnit = 1f;

		public static float _DefaultAspectRatio = 1f;

		public static float _RelativeScale = 1f;
		public static float _AspectRatioRelativeScale = 1f;
		public static float _ScreenWidthRelativeScale = 1f;
		public static float _ScreenHeightRelativeScale = 1f;

		public static float _DefaultScreenWidth = 1136f;
		public static float _DefaultScreenHeight = 640f;

		public static float _DownedButtonSizeRatio = 0.02f;
		public static float _DefaultLineSpacing = 1f;

		public static UnityEngine.Rect _DefaultMainCameraViewportRect = new UnityEngine.Rect(0f, 0f, 1f, 1f);
		public static Vector2 _DefaultTextShadowPosition = new Vector2(2f, -2f);
		public static Color _DefaultTextColour = Color.black;
		public static Color _DefaultTextShadowColour = new Color(0.5f, 0.5f, 0.5f, 0.5f);
		
		public static int _StandaloneScreenWidth = 1136;
		public static int _StandaloneScreenHeight = 640;
		public static bool _IsWindowsUsePixelOffset = false;

		public static bool _IsUICameraClearSolidColour = false;
		public static Color _DefaultUICameraBackgroundColour = new Color(1f,1f,1f);

		public static string _FontPath = "fonts/Arial";
		public static string _MainFontPath = "fonts/Arial";
		public static string _AltFontPath = "fonts/Arial";

		private static float _playSpeed = 1f;
		/// <summary>
		/// Negative values are clamped to zero, so setting -2 stores 0; there is no upper limit.
		/// </summary>
		public static float PlaySpeed
		{
			get { return _playSpeed; }
			set
			{
				if(value < 0.0f)
				{
					value = 0.0f;
				}
				_playSpeed = value;
			}
		}
		#endregion
	}
}
