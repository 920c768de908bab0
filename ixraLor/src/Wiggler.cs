/*
 * Shakes the main camera. A static Initialise attaches one instance to the camera and loads
 * numbered settings from text, six tokens per entry. MakeWiggle precomputes a list of offset
 * points around the camera's current local position, with magnitudes shrinking linearly.
 * FixedUpdate then interpolates between consecutive points, spending an equal interval on each,
 * and snaps back to the base position when the list runs out. All callers share the one static
 * instance.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace ixraLor
{
	public class Wiggler : MonoBehaviour
	{
		private Transform _cachedTransform;
		
		private Vector3[] _wigglePoints;
		/// <summary>
		/// The local position the shake starts from and returns to.
		/// </summary>
		private Vector3 _basePoint = Vector3.zero;
		private Vector3 _previousPoint = Vector3.zero;
		private Vector3 _currentPoint = Vector3.zero;
		
		/// <summary>
		/// Time spent inside the current segment, which runs from 0 up to _interval.
		/// </summary>
		private float _elapedTime;
		private float _interval = 1.0f;
		
		/// <summary>
		/// Index of the current segment's start point. A value of -1 means the first segment runs
		/// from the base to point 0.
		/// </summary>
		private int _wiggleIndex;
		private bool _isWiggle;
		
		[Serializable]
		public class WiggleSetting
		{
			public CAMERA_NOISE_TYPE _NoiseType;
			public float _VerticalMagnitude = 1.0f;
			public float _HorizontalMagnitude = 1.0f;
			public float _Duration = 1.0f;
			public int _Frenquancy = 1;
		}
		/// <summary>
		/// Keyed by the index in the text. Add throws on a duplicate key, which ends loading early.
		/// </summary>
		public Dictionary<int, WiggleSetting> _Settings = new Dictionary<int, WiggleSetting>();
		
		
		
		// ----- static ----- //
		private static Wiggler _wiggler = null;
		
		/// <summary>
		/// Idempotent: does nothing when there is no main camera or a shake component already
		/// exists, and reuses one already on the camera, loading its settings, before adding a new
		/// one.
		/// </summary>
		public static void Initialise()
		{
			if(!Camera.main)
				return;
			if(_wiggler)
				return;
			
			GameObject go = Camera.main.gameObject;
			
			_wiggler = go.GetComponent<Wiggler>();
			if(!_wiggler)
				_wiggler = go.AddComponent<Wiggler>();
			_wiggler.Create();
		}
		
		public static void MakeWiggle(int wiggleIndex)
		{
			Initialise();
			
			// Without a main camera there is nothing to shake.
			if(!_wiggler)
				return;
			// Index -1 requests no shake.
			if(wiggleIndex == -1)
				return;
			if(!_wiggler._Settings.ContainsKey(wiggleIndex))
				return;
			
			WiggleSetting setting = _wiggler._Settings[wiggleIndex];
	
			// A frequency of zero or a duration of zero or less does nothing.
			if(setting._Frenquancy == 0 || setting._Duration <= 0.0f)
				return;

			// Set wiggle points.
			int size = setting._Frenquancy;
			// Random gives one random point per frequency plus a final base point. Jagged
			// alternates a random point with the base. Frequency 3 gives 4 or 6 points, and the
			// interval is the duration divided by that count.
			if(setting._NoiseType == CAMERA_NOISE_TYPE.Random)
				size++;
			else size *= 2;
			
			// Puts the camera back at its base before a new shake, so a running shake's offset
			// does not become the new base.
			if(_wiggler._isWiggle && _wiggler._wigglePoints != null)
				_wiggler._cachedTransform.localPosition = _wiggler._basePoint;
			
			_wiggler._basePoint = _wiggler._cachedTransform.localPosition;
			_wiggler._interval = setting._Duration / (float)size;
			
			_wiggler._wigglePoints = new Vector3[size];
			
			Vector3 wigglePoint = Vector3.zero;
			float decreaseRatio = 1.0f;
			float verticalMagnitude = 0.0f;
			float horizontalMagnitude = 0.0f;
			
			for(int i = 0; i < _wiggler._wigglePoints.Length; i++)
			{
				// Magnitude falls linearly with the index: with 6 points, i = 0, 2 and 4 give 1,
				// 0.667 and 0.333.
				decreaseRatio = 1.0f - (float)i / (float)_wiggler._wigglePoints.Length;
				verticalMagnitude = setting._VerticalMagnitude * decreaseRatio;
				horizontalMagnitude = setting._HorizontalMagnitude * decreaseRatio;
				
				wigglePoint = new Vector3(UnityEngine.Random.Range(-horizontalMagnitude, horizontalMagnitude),
						UnityEngine.Random.Range(-verticalMagnitude, verticalMagnitude));

				wigglePoint = _wiggler._cachedTransform.localRotation * wigglePoint;
				
				// The random vector sets only the direction. Its length becomes the scaled
				// vertical magnitude, so the horizontal magnitude affects direction alone. A zero
				// vector normalises to zero and lands on the base.
				_wiggler._wigglePoints[i] = _wiggler._basePoint + wigglePoint.normalized * verticalMagnitude;
				
				if(setting._NoiseType == CAMERA_NOISE_TYPE.Jagged)
				{
					_wiggler._wigglePoints[i + 1] = _wiggler._basePoint;
					i++;
				}
			}
			if(setting._NoiseType == CAMERA_NOISE_TYPE.Random)
				_wiggler._wigglePoints[_wiggler._wigglePoints.Length - 1] = _wiggler._basePoint;
			
			// Starts with segment -1, which runs from the base to the first point.
			_wiggler._previousPoint = _wiggler._basePoint;
			_wiggler._currentPoint = _wiggler._wigglePoints[0];
			_wiggler._elapedTime = 0.0f;
			_wiggler._wiggleIndex = -1;
			_wiggler._isWiggle = true;
		}
		
		
		
		// ----- private ----- //
		private void Create()
		{
			_cachedTransform = transform;
			
			// A null text leaves the settings empty, so every MakeWiggle call returns early.
			string text = Loader.LoadText("wiggle");
			
			if(text == null)
				return;
			
			// index, type, vertical, horizontal, duration, frenquancy,
			string[] tokens = Text.GetTokens(text);
			
			try
			{
				// Reads entries six tokens at a time. A bad number or duplicate index is logged,
				// and the entries read before it are kept.
				for(int i = 0; i < tokens.Length; i += 6)
				{
					CAMERA_NOISE_TYPE type = CAMERA_NOISE_TYPE.Jagged;
					// Only "r" selects Random, and any other token means Jagged.
					if(tokens[i + 1] == "r")
						type = CAMERA_NOISE_TYPE.Random;

					AddSetting(Convert.ToInt32(tokens[i]),
							type,
							Convert.ToSingle(tokens[i + 2]),
							Convert.ToSingle(tokens[i + 3]),
							Convert.ToSingle(tokens[i + 4]),
							Convert.ToInt32(tokens[i + 5]));
				}
			}
			catch(FormatException formatException)
			{
				Debug.LogError(formatException.Message);
			}
			catch(ArgumentException argumentException)
			{
				Debug.LogError(argumentException.Message);
			}
			text = null;
		}
		
		private void FixedUpdate()
		{
			PlayWiggle();
		}
		
		private void PlayWiggle()
		{
			if(!_isWiggle)
				return;
			if(_wigglePoints.Length < 2)
				return;
			
			// Sets the position before advancing time, so each step shows the interpolation for
			// the time reached on the previous step.
			float ratio = _elapedTime / _interval;
			transform.localPosition = Vector3.Lerp(_previousPoint, _currentPoint, ratio);
			
			_elapedTime += Time.deltaTime * MiscVariable.PlaySpeed;
			// The loop can skip several segments at once. With interval 0.1 and elapsed 0.25, it
			// advances two and leaves 0.05.
			while(_elapedTime > _interval)
			{
				_elapedTime -= _interval;
				_wiggleIndex++;
				
				// The last segment ends at the last point, and past it the shake ends at the base
				// position.
				if(_wiggleIndex > _wigglePoints.Length - 2)
				{
					_isWiggle = false;
					transform.localPosition = _basePoint;
					return;
				}
				
				_previousPoint = _wigglePoints[_wiggleIndex];
				_currentPoint = _wigglePoints[_wiggleIndex + 1];
			}
		}
		
		private void AddSetting(int index, CAMERA_NOISE_TYPE type, float verticalMagnitude, float horizontalMagnitude, float duration, int frenquancy)
		{
			WiggleSetting setting = new WiggleSetting();
			
			setting._NoiseType = type;
			setting._VerticalMagnitude = verticalMagnitude;
			setting._HorizontalMagnitude = horizontalMagnitude;
			setting._Duration = duration;
			setting._Frenquancy = frenquancy;
			
			_Settings.Add(index, setting);
		}
	}
}
