/*
 * Plays a keyframed animation on a linked UI entity through eight clips: position, world position,
 * angles, scale, colour, alpha, sprite index and playing speed. Initialise either builds empty
 * clips or copies them from another animation, with each clip constructed around this animation.
 * Play only proceeds when this animation is the entity's current one. It stretches the duration to
 * the longest clip, picks the start time and snaps the entity to the first or last keyframes. Each
 * UpdateAnimation call then clamps the speed, moves the elapsed time forwards or backwards,
 * applies the wrap mode at either end and updates every clip.
 */
using UnityEngine;
using System;

namespace ixraLor
{
	[Serializable]
	public class UIAnimation
	{
		public UI_WRAP_MODE _WrapMode;
		public UI_WHENDONE_TYPE _WhenDoneType;
		public UIDelegate _UIDelegate;
		
		/// <summary>
		/// Length of one pass in the same time units as the keyframes; ResetDuration can only raise
		/// it, never lower it.
		/// </summary>
		public float _Duration;
		/// <summary>
		/// Per-animation speed multiplier; it takes effect only after UpdatePlayingSpeed copies it
		/// into _lastPlayingSpeed.
		/// </summary>
		public float _PlayingSpeed = 1.0f;
		
		private string _name = "none";
		
		private UIPin _linkedEntity;
		
		private UI_PLAYBACK_TYPE _playbackType = UI_PLAYBACK_TYPE.Stop;
		
		private UIClip _positionClip;
		private UIClip _worldPositionClip;
		private UIClip _anglesClip;
		private UIClip _scaleClip;
		private UIClip _colourClip;
		private UIClip _alphaClip;
		private UIClip _spriteClip;
		private UIClip _speedClip;
		
		/// <summary>
		/// Current playback time, kept between 0 and _Duration by the wrap handling in Animate.
		/// </summary>
		private float _elapsedTime;
		
		/// <summary>
		/// The speed Animate actually uses, which is the last _PlayingSpeed seen after clamping to
		/// the minimum.
		/// </summary>
		private float _lastPlayingSpeed = 1.0f;
		
		
		
		/// <summary>
		/// Builds one empty clip per channel and leaves the duration, elapsed time and wrap
		/// settings as they were.
		/// </summary>
		public void Initialise(UIPin linkingEntity, string name)
		{
			_linkedEntity = linkingEntity;
			
			_name = name;
			
			_positionClip = new UIClip(this, UI_CLIP_TYPE.Position);
			_worldPositionClip = new UIClip(this, UI_CLIP_TYPE.WorldPosition);
			_anglesClip = new UIClip(this, UI_CLIP_TYPE.Angles);
			
			_scaleClip = new UIClip(this, UI_CLIP_TYPE.Scale);
			
			_colourClip = new UIClip(this, UI_CLIP_TYPE.Colour);
			_alphaClip = new UIClip(this, UI_CLIP_TYPE.Alpha);
			
			_spriteClip = new UIClip(this, UI_CLIP_TYPE.Sprite);
			
			_speedClip = new UIClip(this, UI_CLIP_TYPE.Speed);
		}
		
		/// <summary>
		/// A null original returns at once, leaving every field unchanged. The playback type and
		/// _lastPlayingSpeed are not copied, and the elapsed time is.
		/// </summary>
		public void Initialise(UIPin linkingEntity, UIAnimation original, string name)
		{
			if(original == null)
				return;
			
			_WrapMode = original._WrapMode;
			_WhenDoneType = original._WhenDoneType;
			_UIDelegate = original._UIDelegate;
			
			_elapsedTime = original._elapsedTime;
			_Duration = original._Duration;
			_PlayingSpeed = original._PlayingSpeed;
			
			_name = name;
			
			_linkedEntity = linkingEntity;

			_positionClip = new UIClip(this, original._positionClip);
			_worldPositionClip = new UIClip(this, original._worldPositionClip);
			_anglesClip = new UIClip(this, original._anglesClip);
			
			_scaleClip = new UIClip(this, original._scaleClip);

			_colourClip = new UIClip(this, original._colourClip);
			_alphaClip = new UIClip(this, original._alphaClip);
			
			_spriteClip = new UIClip(this, original._spriteClip);
			
			_speedClip = new UIClip(this, original._speedClip);
		}
		
		/// <summary>
		/// Because the linked entity becomes null, Play and UpdateAnimation return at once, so the
		/// nulled clips are not touched until Initialise runs again.
		/// </summary>
		public void Clear()
		{
			_WrapMode = UI_WRAP_MODE.Once;
			_playbackType = UI_PLAYBACK_TYPE.Stop;
			_WhenDoneType = UI_WHENDONE_TYPE.None;
			_UIDelegate = null;
			
			_linkedEntity = null;
			
			_Duration = 0.0f;
			_elapsedTime = 0.0f;
			_PlayingSpeed = 1.0f;
			
			_name = null;
			
			_positionClip = null;
			_worldPositionClip = null;
			_anglesClip = null;
			
			_scaleClip = null;
			
			_colourClip = null;
			_alphaClip = null;
			
			_spriteClip = null;
			
			_speedClip = null;
			
			_lastPlayingSpeed = 1.0f;
		}
		
		// UI_PLAYBACK_TYPE.Play : f(e, d) {(0, 0), (d, d)}
		// UI_PLAYBACK_TYPE.Rewind : f(e, d) {(d, d), (0, 0)}
		// e = beginTime, d = duration
		
		public void Play(UI_PLAYBACK_TYPE playbackType = UI_PLAYBACK_TYPE.Play, float beginTime = 0.0f)
		{
			// Passing Stop changes nothing, and an animation that is not the entity's current one
			// is ignored.
			if(playbackType == UI_PLAYBACK_TYPE.Stop)
				return;
			if(!_linkedEntity || this != _linkedEntity.CurrentUIAnimation)
				return;
			
			_playbackType = playbackType;
			_elapsedTime = beginTime;
			
			// Order matters: the duration must be known before the rewind start time is chosen,
			// and both before the entity is snapped to its start values, which runs an update.
			ResetDuration();
	
			// A begin time of zero means start at the natural end for the direction: with Rewind
			// and a duration of 2 the time becomes 2. A nonzero begin time is kept as given in
			// either direction.
			if(Mathf.Approximately(0.0f, _elapsedTime))
				ResetElapedTime();
			
			// ResetEntity writes the start keyframes and refreshes the entity. ResetClip then
			// makes every clip look up its frame again from scratch.
			ResetEntity();
			ResetClip();
			
			// Re-enables the object and its renderer, which undoes the DeactiveEntity and
			// DisenableRenderer done-actions of an earlier run.
			_linkedEntity.SetActive(true);
			
			if(_linkedEntity.renderer)
				_linkedEntity.renderer.enabled = true;
		}
		
		public void Play(float beginTime, UI_PLAYBACK_TYPE playbackType = UI_PLAYBACK_TYPE.Play)
		{
			Play(playbackType, beginTime);
		}
		
		/// <summary>
		/// Only the playback flag changes, so the elapsed time and entity values stay where they
		/// stopped. Play starts again from its begin time.
		/// </summary>
		public void Stop()
		{
			_playbackType = UI_PLAYBACK_TYPE.Stop;
		}
		
		/// <summary>
		/// Only clips with at least two keyframes count. Example: with _Duration 0, position ending
		/// at 1.5 and alpha at 2.0, the result is 2.0, but a duration already set to 3 stays 3.
		/// </summary>
		public void ResetDuration()
		{
			if(_positionClip.FrameCount > 1 && _Duration < _positionClip.EndFrame._Time)
				_Duration = _positionClip.EndFrame._Time;
			
			if(_worldPositionClip.FrameCount > 1 && _Duration < _worldPositionClip.EndFrame._Time)
				_Duration = _worldPositionClip.EndFrame._Time;

			if(_anglesClip.FrameCount > 1 && _Duration < _anglesClip.EndFrame._Time)
				_Duration = _anglesClip.EndFrame._Time;
			
			if(_scaleClip.FrameCount > 1 && _Duration < _scaleClip.EndFrame._Time)
				_Duration = _scaleClip.EndFrame._Time;
			
			if(_colourClip.FrameCount > 1 && _Duration < _colourClip.EndFrame._Time)
				_Duration = _colourClip.EndFrame._Time;
			
			if(_alphaClip.FrameCount > 1 && _Duration < _alphaClip.EndFrame._Time)
				_Duration = _alphaClip.EndFrame._Time;
			
			if(_spriteClip.FrameCount > 1 && _Duration < _spriteClip.EndFrame._Time)
				_Duration = _spriteClip.EndFrame._Time;
			
			if(_speedClip.FrameCount > 1 && _Duration < _speedClip.EndFrame._Time)
				_Duration = _speedClip.EndFrame._Time;
		}
		
		public void UpdateAnimation()
		{
			if(!_linkedEntity)
				return;
			
			UpdatePlayingSpeed();
			Animate();
		}
		
		/// <summary>
		/// Work happens only when the public speed has changed. A value below the minimum is
		/// written back into _PlayingSpeed, so the clamp is visible from outside.
		/// </summary>
		private void UpdatePlayingSpeed()
		{
			if(_lastPlayingSpeed == _PlayingSpeed)
				return;

			if(_PlayingSpeed < UIConstant.ANIMATION_PLAYBACK_MINIMUM_SPEED)
				_PlayingSpeed = UIConstant.ANIMATION_PLAYBACK_MINIMUM_SPEED;
			
			_lastPlayingSpeed = _PlayingSpeed;
		}
		
		private void Animate()
		{
			// A zero duration means no clip had two keyframes and none was set by hand, so time
			// does not advance.
			if(_playbackType == UI_PLAYBACK_TYPE.Stop || _Duration == 0.0f)
				return;
			
			if(_playbackType == UI_PLAYBACK_TYPE.Play)
			{
				// Time is scaled by the global play speed and by this animation's speed.
				_elapsedTime += Time.deltaTime * UIVariable.PlaySpeed * _lastPlayingSpeed;
				if(_elapsedTime >= _Duration)
				{
					switch(_WrapMode)
					{
					case UI_WRAP_MODE.Infinite:
						
						// Subtracting keeps the overshoot: with duration 1 and elapsed 1.2, the
						// next pass starts at 0.2.
						_elapsedTime -= _Duration;
						ResetClip();
						break;
						
					case UI_WRAP_MODE.Once:
						
						// The clips are still updated below on this frame, with the time past the
						// end.
						_playbackType = UI_PLAYBACK_TYPE.Stop;
						
						switch(_WhenDoneType)
						{
						case UI_WHENDONE_TYPE.DisenableRenderer:
							
							if(_linkedEntity.renderer)
								_linkedEntity.renderer.enabled = false;
							break;
							
						case UI_WHENDONE_TYPE.DeactiveEntity:
							
							_linkedEntity.SetActive(false);
							break;
							
						case UI_WHENDONE_TYPE.DestroyEntity:
							
							GameObject.Destroy(_linkedEntity.gameObject);
							break;
							
						case UI_WHENDONE_TYPE.DestroyAnimation:
							
							_linkedEntity.RemoveAnimation(this);
							// Returning here skips the clip updates below for this frame.
							return; // Notice
							
						case UI_WHENDONE_TYPE.CallDelegate:
							
							if(_UIDelegate != null)
								_UIDelegate();
							break;
						}
						break;
						
					case UI_WRAP_MODE.PingPong:
						
						// Reflects the overshoot: with duration 1 and elapsed 1.2, playback
						// continues backwards from 0.8.
						_elapsedTime = _Duration - (_elapsedTime - _Duration);
						_playbackType = UI_PLAYBACK_TYPE.Rewind;
						break;
					}
				}
			}
			
			else if(_playbackType == UI_PLAYBACK_TYPE.Rewind)
			{
				_elapsedTime -= Time.deltaTime * UIVariable.PlaySpeed * _lastPlayingSpeed;
				if(_elapsedTime <= 0.0f)
				{
					switch(_WrapMode)
					{
					case UI_WRAP_MODE.Infinite:
						
						// Wraps to the end: with elapsed -0.1 and duration 1, it becomes 0.9.
						_elapsedTime += _Duration;
						ResetClip();
						break;
						
					case UI_WRAP_MODE.Once:
						
						// Rewinding once just stops, and no done-action runs in this direction.
						_playbackType = UI_PLAYBACK_TYPE.Stop;
						break;
						
					case UI_WRAP_MODE.PingPong:
						
						// Reflects past zero: an elapsed time of -0.1 becomes 0.1 and plays
						// forward.
						_elapsedTime *= -1.0f;
						_playbackType = UI_PLAYBACK_TYPE.Play;
						break;
					}
				}
			}
			
			// Every clip is updated after time has moved, including on the frame where playback
			// stops.
			_positionClip.UpdateClip();
			_worldPositionClip.UpdateClip();
			_anglesClip.UpdateClip();
			_scaleClip.UpdateClip();
			_colourClip.UpdateClip();
			_alphaClip.UpdateClip();
			_spriteClip.UpdateClip();
			_speedClip.UpdateClip();
		}
		
		private void ResetElapedTime()
		{
			if(_playbackType == UI_PLAYBACK_TYPE.Rewind)
				_elapsedTime = _Duration;
			else _elapsedTime = 0.0f;
		}
		
		/// <summary>
		/// Rewind uses each clip's last keyframe and any other direction uses the first. Only
		/// channels with at least two keyframes are written.
		/// </summary>
		private void ResetEntity()
		{
			if(_playbackType == UI_PLAYBACK_TYPE.Rewind)
			{
				if(_positionClip.FrameCount > 1)
					_linkedEntity._Position = _positionClip.EndFrame._Value;
				
				if(_worldPositionClip.FrameCount > 1)
					_linkedEntity.WorldToUIPosition(_worldPositionClip.EndFrame._Value);
				
				if(_anglesClip.FrameCount > 1)
					_linkedEntity._Angles = _anglesClip.EndFrame._Value;

				if(_scaleClip.FrameCount > 1)
					_linkedEntity._Scale = _scaleClip.EndFrame._Value;
				
				if(_colourClip.FrameCount > 1)
				{
					// Colour keyframes carry RGB in x, y and z, while alpha and the sprite index
					// use x alone.
					_linkedEntity._Colour.r = _colourClip.EndFrame._Value.x;
					_linkedEntity._Colour.g = _colourClip.EndFrame._Value.y;
					_linkedEntity._Colour.b = _colourClip.EndFrame._Value.z;
				}
				
				if(_alphaClip.FrameCount > 1)
					_linkedEntity._Colour.a = _alphaClip.EndFrame._Value.x;
				
				// Casts the value to int, which truncates toward zero. Only sprite entities are
				// cast and written.
				if(_linkedEntity.Type == UI_TYPE.Sprite && _spriteClip.FrameCount > 1)
					(_linkedEntity as UISprite)._SpriteIndex = (int)_spriteClip.EndFrame._Value.x;
				
				// The speed clip sets _PlayingSpeed, and the next UpdatePlayingSpeed clamps it and
				// applies it.
				if(_speedClip.FrameCount > 1)
					_PlayingSpeed = _speedClip.EndFrame._Value.x;
			}
			else
			{
				if(_positionClip.FrameCount > 1)
					_linkedEntity._Position = _positionClip.BeginFrame._Value;
				
				if(_worldPositionClip.FrameCount > 1)
					_linkedEntity.WorldToUIPosition(_worldPositionClip.BeginFrame._Value);
				
				if(_anglesClip.FrameCount > 1)
					_linkedEntity._Angles = _anglesClip.BeginFrame._Value;
				
				if(_scaleClip.FrameCount > 1)
					_linkedEntity._Scale = _scaleClip.BeginFrame._Value;
				
				if(_colourClip.FrameCount > 1)
				{
					_linkedEntity._Colour.r = _colourClip.BeginFrame._Value.x;
					_linkedEntity._Colour.g = _colourClip.BeginFrame._Value.y;
					_linkedEntity._Colour.b = _colourClip.BeginFrame._Value.z;
				}
				
				if(_alphaClip.FrameCount > 1)
					_linkedEntity._Colour.a = _alphaClip.BeginFrame._Value.x;
				
				if(_linkedEntity.Type == UI_TYPE.Sprite && _spriteClip.FrameCount > 1)
					(_linkedEntity as UISprite)._SpriteIndex = (int)_spriteClip.BeginFrame._Value.x;
				
				if(_speedClip.FrameCount > 1)
					_PlayingSpeed = _speedClip.BeginFrame._Value.x;
			}
			
			// Pushes the values just written into the entity at once.
			_linkedEntity.UpdateSelf();
		}
		
		private void ResetClip()
		{
			_positionClip._CurrentFrame = null;
			_worldPositionClip._CurrentFrame = null;
			_anglesClip._CurrentFrame = null;
			
			_scaleClip._CurrentFrame = null;
			
			_colourClip._CurrentFrame = null;
			_alphaClip._CurrentFrame = null;
			
			_spriteClip._CurrentFrame = null;
			
			_speedClip._CurrentFrame = null;
		}
		
		public string Name
		{
			get { return _name; }
		}
		
		public UI_PLAYBACK_TYPE PlayBackType
		{
			get { return _playbackType; }
		}

		public UIPin LinkedEntity
		{
			get { return _linkedEntity; }
		}
		
		public UIClip Position
		{
			get { return _positionClip; }
		}
		
		public UIClip WorldPosition
		{
			get { return _worldPositionClip; }
		}
		
		public UIClip Angles
		{
			get { return _anglesClip; }
		}
		
		public UIClip Scale
		{
			get { return _scaleClip; }
		}
		
		public UIClip Colour
		{
			get { return _colourClip; }
		}
		
		public UIClip Alpha
		{
			get { return _alphaClip; }
		}
		
		public UIClip Sprite
		{
			get { return _spriteClip; }
		}
		
		public UIClip Speed
		{
			get { return _speedClip; }
		}
		
		public float ElapsedTime
		{
			get { return _elapsedTime; }
		}
	}
}
