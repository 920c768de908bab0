/*
 * Pairs an audio clip with a volume that defaults to full, 1.
 */
using UnityEngine;

namespace ixraLor
{
	public class AudioInfo
	{
		public AudioClip _Clip;

		public float _Volume = 1.0f;
	}
}
