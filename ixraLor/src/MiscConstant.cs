/*
 * Shared constants: the ping-time threshold, time limit and targets for the online check, input
 * index limits, the standard popup height and a hold dead zone.
 */
namespace ixraLor
{
	public class MiscConstant
	{
		public const int MINIMAL_PING = 10;

		public const int PING_TIMEOUT = 1000;

		public const int TOUCH_INDEX_LIMIT = 5;

		public const int MOUSE_BUTTON_INDEX_LIMIT = 4;

		public const float POPUP_HEIGHT = 350.0f;

		public const float HOLD_DEAD_ZONE = 15.0f;

		public const string PING_HOST = "unity3d.com";

		public const string PING_ADDRESS = "75.126.59.147";
	}
}
