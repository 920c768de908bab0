/*
 * Process-wide settings in static fields: volumes, the text indices used for popup buttons and the
 * quit prompt, and a play speed.
 */
namespace ixraLor
{
	public class MiscVariable
	{
		public static bool _IsUseTurnPitch;

		public MiscVariable()
		{

		}

		public static float _MusicMasterVolume = 0.7f;

		public static float _EffectMasterVolume = 0.7f;

		public static float _VolumeTuneSpeed = 3.0f;

		public static int _OkTextIndex = 10000;

		public static int _CancleTextIndex = 10001;

		public static int _QuitEventIndex = 10002;

		// The host the network check resolves off phones; config points it at this machine.
		public static string _PingHost = MiscConstant.PING_HOST;

		private static float _playSpeed = 1.0f;
		public static float PlaySpeed
		{
			get
			{
				return _playSpeed;
			}

			set
			{
				// Negative speeds are clamped to 0, so timers scaled by PlaySpeed, such as the
				// popup timeout, stop instead of running backwards.
				if (value < 0.0f)
				{
					value = 0.0f;
				}
				
				_playSpeed = value;
			}
		}
	}
}
