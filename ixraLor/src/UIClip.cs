/*
 * Plays one animated property of an interface element from a time-ordered chain of keyframes.
 * Frames are appended in time order and linked to their neighbours. Each UpdateClip call reads the
 * owning animation's elapsed time and finds or advances to the segment that contains it. It
 * handles the chain's end by playback direction and wrap mode, then writes the interpolated value
 * to the linked entity or to the animation's speed. The active segment persists between calls in
 * _CurrentFrame, _ElapsedTime and _Duration, and clearing _CurrentFrame forces a fresh search.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ixraLor
{
	[System.Serializable]
	public class UIClip
	{
		/// <summary>
		/// Start frame of the active segment; it is null until a search finds one and is cleared
		/// again when the clip stops at an unwrapped end.
		/// </summary>
		public UIFrame _CurrentFrame;
		public float _ElapsedTime;
		/// <summary>
		/// Length of the active segment, used as the divisor of every interpolation.
		/// </summary>
		public float _Duration;

		private UI_CLIP_TYPE _type;
		private UIAnimation _linkedAnimation;
		private List<UIFrame> _frames = new List<UIFrame>();
		private UIFrame _beginFrame;
		private UIFrame _endFrame;

		public UIClip(UIAnimation animation, UI_CLIP_TYPE clipType)
		{
			_linkedAnimation = animation;
			_type = clipType;
		}

		/// <summary>
		/// Builds fresh frames that copy each time and value, so the copy shares no frames or links
		/// with the original.
		/// </summary>
		public UIClip(UIAnimation animation, UIClip original)
		{
			_linkedAnimation = animation;
			_type = original._type;

			UIFrame frame = null;
			for(int i = 0; i < original.FrameCount; ++i)
			{
				frame = original.GetFrame(i);
				AddFrame(frame._Time, frame._Value);
			}
		}

		public UI_CLIP_TYPE Type
		{
			get { return _type; }
		}

		public UIFrame BeginFrame
		{
			get { return _beginFrame; }
		}

		public UIFrame EndFrame
		{
			get { return _endFrame; }
		}

		public int FrameCount
		{
			get { return _frames.Count; }
		}
		#region Public Functions

		/// <summary>
		/// A frame earlier than the last one is dropped without notice, which keeps the chain in
		/// non-decreasing time; an equal time is kept and makes a zero-length segment.
		/// </summary>
		public void AddFrame(UIFrame frame)
		{
			if(_frames.Count > 0)
			{
				UIFrame previous = _frames[_frames.Count - 1];
				if(frame._Time < previous._Time) return;

				previous._Next = frame;
				frame._Previous = previous;
				// This is only a provisional length; PickFrame and the playback loops overwrite it
				// with the active segment's length.
				_Duration = frame._Time - previous._Time;
				
				_endFrame = frame;
			}
			else
			{
				_beginFrame = frame;
				_endFrame = frame;
			}
			
			_frames.Add(frame);
		}

		public void AddFrame(float time, Vector3 value)
		{
			AddFrame(new UIFrame(time, value));
		}

		public void AddFrame(float time, float x, float y = 0f, float z = 0f)
		{
			AddFrame(new UIFrame(time, x, y, z));
		}

		public void AddFrame(float time, int x)
		{
			AddFrame(new UIFrame(time, x, 0.0f, 0.0f));
		}

		public void AddFrame(float time)
		{
			AddFrame(new UIFrame(time, 0.0f, 0.0f, 0.0f));
		}

		public void ClearFrames()
		{
			_frames.Clear();
			_CurrentFrame = null;

			_beginFrame = null;
			_endFrame = null;
		}

		public UIFrame GetFrame(int index)
		{
			if(index < 0 || index > _frames.Count - 1) return null;
			return _frames[index];
		}

		/// <summary>
		/// Matches by exact float equality and returns null when no stored time is equal.
		/// </summary>
		public UIFrame GetFrame(float time)
		{
			return _frames.Find(
			delegate (ixraLor.UIFrame frame)
			{
				return frame._Time == time;
			});
		}

		public void UpdateClip()
		{
            if (FrameCount < 2)
            {
                return;
            }

            if (_CurrentFrame == null)
            {
                // If the animation time lies outside every segment, no frame is picked and the
                // clip does nothing this update.
                PickCurrentFrame(_linkedAnimation.ElapsedTime);

                if (_CurrentFrame == null)
                {
                    return;
                }
            }

            // Stops the division by zero in Interpolate when two frames share a time.
            if (_Duration == 0.0f)
            {
                return;
            }

            _ElapsedTime = _linkedAnimation.ElapsedTime - _CurrentFrame._Time;

            if (_linkedAnimation.PlayBackType == UI_PLAYBACK_TYPE.Play)
            {
                // Advances one segment per pass, so a large time jump can cross several frames in
                // one update.
                while (_ElapsedTime >= _Duration)
                {
                    _CurrentFrame = _CurrentFrame._Next;

                    if (_CurrentFrame._Next == null)
                    {
                        // A clip that ends before the animation does is set to the end of its
                        // last segment and applied once. _CurrentFrame is then cleared, so the
                        // next update searches again.
                        if (EndFrame._Time != _linkedAnimation._Duration)
                        {
                            _CurrentFrame = EndFrame._Previous;
                            _ElapsedTime = _Duration;

                            AnimateFrame();

                            _CurrentFrame = null;
                            return;
                        }

                        // At the animation's end an Infinite clip holds its end, as Once does,
                        // until the animation's own wrap restarts every clip.
                        if (_linkedAnimation._WrapMode == UI_WRAP_MODE.Once || _linkedAnimation._WrapMode == UI_WRAP_MODE.Infinite)
                        {
                            _CurrentFrame = EndFrame._Previous;
                            _ElapsedTime = _Duration;
                            break;
                        }
                        else if (_linkedAnimation._WrapMode == UI_WRAP_MODE.PingPong)
                        {
                            _CurrentFrame = EndFrame._Previous;
                            // Reflects the overshoot back into the last segment: with a length of
                            // 1 and 1.25 elapsed, playback sits at 0.75.
                            _ElapsedTime = _Duration - (_ElapsedTime - _Duration);
                            break;
                        }
                    }

                    _ElapsedTime = _linkedAnimation.ElapsedTime - _CurrentFrame._Time;
                    _Duration = _CurrentFrame._Next._Time - _CurrentFrame._Time;
                }
            }
            else if (_linkedAnimation.PlayBackType == UI_PLAYBACK_TYPE.Rewind)
            {
                // This mirrors the forward loop and steps back while the time is at or before the
                // segment start.
                while (_ElapsedTime <= 0)
                {
                    _CurrentFrame = _CurrentFrame._Previous;

                    if (_CurrentFrame == null)
                    {
                        if (BeginFrame._Time != 0.0f)
                        {
                            _CurrentFrame = BeginFrame;
                            _ElapsedTime = 0.0f;

                            AnimateFrame();

                            _CurrentFrame = null;
                            return;
                        }

                        if (_linkedAnimation._WrapMode == UI_WRAP_MODE.Once)
                        {
                            _CurrentFrame = BeginFrame;
                            _ElapsedTime = 0.0f;
                            break;
                        }
                        else if (_linkedAnimation._WrapMode == UI_WRAP_MODE.PingPong)
                        {
                            _CurrentFrame = BeginFrame;
                            // Turns the overshoot before the first frame into a forward offset, so
                            // -0.25 becomes 0.25.
                            _ElapsedTime = _ElapsedTime * -1;
                            break;
                        }
                        else if (_linkedAnimation._WrapMode == UI_WRAP_MODE.Infinite)
                        {
                            _CurrentFrame = EndFrame._Previous;
                        }
                    }

                    _ElapsedTime = _linkedAnimation.ElapsedTime - _CurrentFrame._Time;
                    _Duration = _CurrentFrame._Next._Time - _CurrentFrame._Time;
                }
            }

            AnimateFrame();
		}

		private void AnimateFrame()
		{
			// Each clip type writes one target, and single-value types read only the frames' x
			// component.
			var pin = _linkedAnimation.LinkedEntity;

			switch(_type)
			{
				case UI_CLIP_TYPE.Position:
					// Restores the entity's own z, so only x and y are animated.
					float prevZ = pin._Position.z;
					pin._Position = this.Interpolate3();
					pin._Position.z = prevZ;
					break;

				case UI_CLIP_TYPE.WorldPosition:
					pin.WorldToUIPosition(this.Interpolate3());
					break;

				case UI_CLIP_TYPE.Angles:
					pin._Angles = this.Interpolate3();
					break;

				case UI_CLIP_TYPE.Scale:
					pin._Scale = this.Interpolate3();
					break;

				case UI_CLIP_TYPE.Alpha:
					pin._Colour.a = this.Interpolate();
					break;

				case UI_CLIP_TYPE.Speed:
					this._linkedAnimation._PlayingSpeed = this.Interpolate();
					break;

				// Writes red, green and blue only, leaving alpha to its own clip type.
				case UI_CLIP_TYPE.Colour:
					Vector3 interpolatedValue = this.Interpolate3();
					pin._Colour.r = interpolatedValue.x;
					pin._Colour.g = interpolatedValue.y;
					pin._Colour.b = interpolatedValue.z;
					break;

				case UI_CLIP_TYPE.Sprite:
					if(pin.Type != UI_TYPE.Sprite) break;
					UISprite sprite = pin as UISprite;

					// The index is not blended: it is the current frame's x truncated to an
					// integer, so it switches at each keyframe and only on sprite entities; at the
					// end of the segment it is the next key's.
					sprite._SpriteIndex = (int)(_ElapsedTime < _Duration ? _CurrentFrame : _CurrentFrame._Next)._Value.x;
					break;
			}
		}
        #endregion

        #region Private Functions
        private void PickCurrentFrame(float animationElapedTime)
		{
			// Checks segments from both ends toward the middle, so five frames are tried in the
			// order 0, 3, 1, 2. The first segment whose inclusive bounds hold the time wins.
			for(int i = 0; i< _frames.Count/2; ++i)
			{
				if(PickFrame(i, animationElapedTime)) break;
				if(PickFrame(_frames.Count-2-i, animationElapedTime)) break;
			}
		}

        private Vector3 Interpolate3()
		{
			// At 0.5 into a 2-second segment from 0 to 10, progress is 0.25 and the value is 2.5;
			// Lerp clamps progress to 0..1.
			float progress = _ElapsedTime / _Duration;

			Vector3 previousValue = _CurrentFrame._Value;
			Vector3 nextValue = _CurrentFrame._Next._Value;

			return Vector3.Lerp(previousValue, nextValue, progress);
		}

		private float Interpolate()
		{
			float progress = _ElapsedTime / _Duration;

			float previousValue = _CurrentFrame._Value.x;
			float nextValue = _CurrentFrame._Next._Value.x;

			return Mathf.Lerp(previousValue, nextValue, progress);
		}

		private bool PickFrame(int index, float animationElapsedTime)
		{
			float previousFrameTime = _frames[index]._Time;	
			if(animationElapsedTime < previousFrameTime) return false;

			float nextFrameTime = _frames[index+1]._Time;
			if(animationElapsedTime > nextFrameTime) return false;

			_CurrentFrame = _frames[index];
			_Duration = nextFrameTime - previousFrameTime;

			return true;
		}
		#endregion		
	}
}
