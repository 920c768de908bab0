/*
 * Fixed values shared by the interface code: character size, depths, a minimum playback speed, the
 * default render queue, layer names and guide-line colours.
 */
using UnityEngine;

namespace ixraLor
{
	public static class UIConstant
	{
		#region Constant
		public const float CHARACTER_SIZE = 0.0176f;
		public const float POSITION_DEPTH = 10f;

        public const float ANIMATION_PLAYBACK_MINIMUM_SPEED = 0.01f;

        public const float DEFAULT_SHADOW_TEXT_DEPTH = 0.005f;
		public const int DEFAULT_RENDER_QUEUE = 4000;

		public const string LAYER_UI 		= "UI";
		public const string LAYER_UI_BUTTON = "UI Button";

		public static readonly Color SAFE_AREAS_LINE_COLOUR = new Color(0.5f, 0.5f, 0.5f, 1.0f);
		public static readonly Color HIERARCHY_LINE_COLOUR = new Color(0.5f, 1.0f, 0.7f, 1.0f);
		#endregion
	}
}
