/*
 * Declares the UI layer's shared vocabulary: a parameterless callback delegate and enums for
 * element kind, nine-point pivot, animation wrap and playback, animated property, end-of-animation
 * action, fill direction, input state, and popup buttons and results.
 */
using UnityEngine;

namespace ixraLor {
	public delegate void UIDelegate();

	public enum UI_TYPE {
		None = 0,
		Pin,
		Board,
		Image,
		Sprite,
		FilledSprite,
		Round,
		RoundImage,
		Text,
		ShadowText,
	}

	/// <summary>
	/// Listed row by row from top-left; UIText maps each value to the TextAnchor at the same spot.
	/// </summary>
	public enum UI_PIVOT {
		TopLeft = 0,
		Top,
		TopRight,
		Left,
		Centre,
		Right,
		BottomLeft,
		Bottom,
		BottomRight,
	}

	public enum UI_WRAP_MODE {
		Once = 0,
		Infinite,
		PingPong,
	}

	public enum UI_PLAYBACK_TYPE {
		Play = 0,
		Rewind,
		Stop,
	}

	public enum UI_CLIP_TYPE {
		Position = 0,
		WorldPosition,
		Angles,
		Scale,
		Colour,
		Alpha,
		Sprite,
		Speed,
	}

	public enum UI_WHENDONE_TYPE {
		None = 0,
		DisenableRenderer,
		DeactiveEntity,
		DestroyEntity,
		DestroyAnimation,
		CallDelegate,
	}

	public enum UI_FILLED_TYPE {
		Horizontal = 0,
		Vertical,
		Radial,
	}

	public enum ControllerState {
		None = 0,
		Up,
		Down,
		Move,
		Hold,
	}

	public enum POPUP_TYPE {
		None = 0,
		NoButton,
		Ok,
		OkCancle,
		OkCancleClose,
		Loading,
	}
	public enum POPUP_STATE {
		None = 0,
		Ok,
		Cancle,
		Close,
		OtherUI,
	}
}
