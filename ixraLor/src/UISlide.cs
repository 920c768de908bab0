/*
 * Turns a series of pointer positions into a decaying push that builds up in _Result. Reset with
 * the starting point first, so the first Slide measures from that point. Slide takes the step
 * between the last two points, clamped per axis. Update, called each frame, eases that force
 * toward zero by friction and adds a share of it to _Result.
 */
using UnityEngine;
using System;

namespace ixraLor
{
	[Serializable]
	public class UISlide {
		/*====================================================================================================
										Serialize
	====================================================================================================*/
		/*====================================================================================================
	Data
====================================================================================================*/
		public Vector2 _Result = Vector2.zero;
		public float _Friction = 10.0f;
		public float _ApplyStrength = 0.45f;
		public float _ForceLimit = 30.0f;
	
	/*====================================================================================================
								Do not modify or use code below
====================================================================================================*/
		/*====================================================================================================
							Update
	====================================================================================================*/
		private Vector2 _previousPoint = Vector2.zero;
		private Vector2 _currentPoint = Vector2.zero;
		private Vector2 _force = Vector2.zero;

		public Vector2 Force { get { return _force; } }
		
		public UISlide ()
		{
		}
		
		public void Reset (Vector2 point)
		{
			_previousPoint = _currentPoint = point;
			_force = Vector2.zero;
		}

		public void Reset ()
		{
			Reset (Vector2.zero);
		}
		
		public void Slide (Vector2 point, bool invertX = false)
		{
			_previousPoint = _currentPoint;
			_currentPoint = point;
			_force = _currentPoint - _previousPoint;
			// A step of (50, -5) with a limit of 30 becomes (30, -5); the x inversion is applied
			// after clamping.
			if (_force.x > _ForceLimit)
				_force.x = _ForceLimit;
			else if (_force.x < -_ForceLimit)
				_force.x = -_ForceLimit;
			
			if (_force.y > _ForceLimit)
				_force.y = _ForceLimit;
			else if (_force.y < -_ForceLimit)
				_force.y = -_ForceLimit;
			
			if (invertX)
				_force.x *= -1.0f;
		}
		
		public void Update ()
		{
			// Lerp clamps its factor to 1, so a long frame stops the force at once. At 1/60 s,
			// play speed 1 and friction 10, the force (30, -5) keeps five sixths and becomes (25,
			// -4.17), and _Result gains (11.25, -1.875) at strength 0.45.
			_force = Vector2.Lerp (_force, Vector2.zero, Time.deltaTime * UIVariable.PlaySpeed * _Friction);
			_Result += _force * _ApplyStrength;
		}
	}
}
