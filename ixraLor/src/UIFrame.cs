/*
 * Holds one keyframe, a time and a three-component value, plus neighbour links that
 * UIClip.AddFrame sets when it chains frames.
 */
using UnityEngine;

namespace ixraLor
{
	[System.Serializable]
	public class UIFrame 
	{
		#region Public Functions

		public UIFrame(float time, Vector3 value)
		{
			_Value = value;
			_Time = time;
		}

		public UIFrame(float time, float x, float y, float z)
		{
            _Value.x = x;
            _Value.y = y;
            _Value.z = z;
            _Time = time;
		}

		/// <summary>
		/// Writes go straight into the stored vector field, so they change the frame itself.
		/// </summary>
		public float X
		{
			get { return _Value.x; }
			set { _Value.x = value; }
		}

		public float Y
		{
			get { return _Value.y; }
			set { _Value.y = value; }
		}

		public float Z
		{
			get { return _Value.z; }
			set { _Value.z = value; }
		}
		#endregion

		#region Public Variables
		public UIFrame _Previous;
		public UIFrame _Next;
		public float _Time;
		#endregion
		public Vector3 _Value = Vector3.zero;
	}
}
