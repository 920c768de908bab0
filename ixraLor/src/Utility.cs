/*
 * Checks whether the device is online by pinging. On phones it first checks Unity's reachability
 * flag and pings a fixed address. Elsewhere it resolves a host name through DNS and pings the
 * first address found. Either way it waits, sleeping, until the ping is done or PING_TIMEOUT has
 * passed, and reports online only when the time exceeds MINIMAL_PING.
 */
using UnityEngine;
using System.Net;

namespace ixraLor
{
	public class Utility : MonoBehaviour
	{
		public Utility()
		{

		}

        // Check if online.

        public static bool Ping()
		{
			switch (Application.platform)
			{
				case RuntimePlatform.IPhonePlayer:
				case RuntimePlatform.Android:
					{
						bool isOnline = false;

						if (Application.internetReachability == NetworkReachability.NotReachable)
						{
							break;
						}

						UnityEngine.Ping ping = new UnityEngine.Ping(MiscConstant.PING_ADDRESS);

						// A ping with no answer within PING_TIMEOUT ms is given up, and its time of -1
						// reads as offline.
						System.DateTime deadline = System.DateTime.Now.AddMilliseconds(MiscConstant.PING_TIMEOUT);
						while (false == ping.isDone && System.DateTime.Now < deadline)
						{
							System.Threading.Thread.Sleep(1);
						}

						// A round trip of MINIMAL_PING or less counts as offline.
						if (ping.time > MiscConstant.MINIMAL_PING)
						{
							isOnline = true;
						}

						return isOnline;
					}

				default:
					{
						// Any DNS exception, or an empty address list, reports offline.
						IPHostEntry hostEntry = null;

						try
						{
							hostEntry = Dns.GetHostEntry(MiscVariable._PingHost);
						}
						catch
						{
							return false;
						}

						if (null != hostEntry && 0 < hostEntry.AddressList.Length)
						{
							UnityEngine.Ping ping = new UnityEngine.Ping(hostEntry.AddressList[0].ToString());

							System.DateTime deadline = System.DateTime.Now.AddMilliseconds(MiscConstant.PING_TIMEOUT);
							while (false == ping.isDone && System.DateTime.Now < deadline)
							{
								System.Threading.Thread.Sleep(1);
							}

							if (ping.time > MiscConstant.MINIMAL_PING)
							{
								return true;
							}
						}
					}
					break;
			}

			return false;
		}
	}
}
