using UnityEngine;

namespace ixraLor
{
	public enum EMITTER_PLAY_TYPE
	{
		None = 0,
		Once,
		Infinity,
	};
	public enum EFFECT_PLAY_TYPE
	{
		None = 0,
		Play,
		Random,
	};
	public enum EFFECT_PINGPONG_TYPE
	{
		None = 0,
		Play,
		PingPong,
		Random,
		PingPongRandom,
	};
	public enum CAMERA_NOISE_TYPE
	{
		Jagged = 0,
		Random,
	};
	public static class EffectConstant {
		/// <summary>
		/// Shared limits read by the effect code.
		/// </summary>
		public const int EFFECT_LIMIT = 500;
		public const int EFFECT_BASE_RENDER_QUEUE = 3000;
		public const float EMIT_INTERVAL_MINIMUM = 0.02f;
	}
	public enum EMITTER_DESTROY_TYPE
	{
		None = 0,
		Emitter,
		Object,
	};
	/// <summary>
	/// Every value is ignored when a related trail exists.
	/// </summary>
	public enum EFFECT_MOVING_TYPE		//관련된 트레일이 있다면 무시됩니다.
	{
		None = 0,
		/// <summary>
		/// Flies out from the ground.
		/// </summary>
		Play,		//바닥에서부터 날라갑니다.
		/// <summary>
		/// Applies a knockback effect.
		/// </summary>
		Absorb,		//넉백 효과를 부여합니다.
		/// <summary>
		/// Sprays to random positions with no set direction.
		/// </summary>
		Random,		//방향성 없이 랜덤한 위치로 분사됩니다.
		/// <summary>
		/// Sprays to random positions with no set direction and no gravity.
		/// </summary>
		AbsorbRandom,//중력 없이 방향성 없이 랜덤한 위치로 분사됩니다.
	};
	public enum EFFECT_LOOKAT_TYPE
	{
		None = 0,
		Camera,
		Parent,
		CameraHorizontal,
		ParentHorizontal,
	};
	public enum EFFECT_PLAY_OPTION_TYPE
	{
		Play = 0,
		Top,
		Bottom,
	};
	public enum EFFECT_SEGMENT_PLAY_TYPE
	{
		None = 0,
		Play,
		SegmentPlay,
		Random,
  }
}
