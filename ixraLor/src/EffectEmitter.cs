using UnityEngine;
using ixraLor;
using System.Collections.Generic;


namespace ixraLor {

	/// <summary>
	/// Global speed multiplier applied to every emitter and particle timer; 0 freezes them, 2 runs
	/// them twice as fast.
	/// </summary>
	public static class EffectVariable {
		
		private static float _playSpeed = 1.0f;
		
		public static float PlaySpeed {
			get { return _playSpeed; }
			set {
				// Negative speeds are clamped to 0 so timers never run backwards.
				if ( value < 0.0f ) { value = 0.0f; }
				_playSpeed = value; } }
		
	}


	[System.Serializable]
	public class EffectEmitter:MonoBehaviour {
		
		/// <summary>
		/// The emitter play type.
		/// </summary>
		public EMITTER_PLAY_TYPE _EmitterPlayType;
		/// <summary>
		/// The type of the emitter destroy.
		/// </summary>
		public EMITTER_DESTROY_TYPE _EmitterDestroyType;
		/// <summary>
		/// The type of the look at.
		/// </summary>
		public EFFECT_LOOKAT_TYPE _LookAtType;
		/// <summary>
		/// The target transform.
		/// </summary>
		public Transform _OriginTransform;
		/// <summary>
		/// The play delay.
		/// </summary>
		public float _PlayDelay;
		/// <summary>
		/// The emission duration.
		/// </summary>
		public float _EmissionDuration = 5.0f;
		/// <summary>
		/// The emission interval.
		/// </summary>
		public float _EmissionInterval = 0.25f;
		/// <summary>
		/// The destruction delay.
		/// </summary>
		public float _DestructionDelay;
		/// <summary>
		/// The particle life time.
		/// </summary>
		public float _ParticleLifeTime = 5.0f;
		/// <summary>
		/// The is life time rendom.
		/// </summary>
		public bool _IsRendomLifeTime;
		/// <summary>
		/// The particle life time offset.
		/// </summary>
		public float _ParticleLifeTimeOffset = 5.0f;
		/// <summary>
		/// The particle texture.
		/// </summary>
		public string _ParticleTexture = "entities/particle";
		/// <summary>
		/// The render queue offset.
		/// </summary>
		public int _RenderQueueOffset;
		/// <summary>
		/// The number of emission.
		/// </summary>
		public int _NumberOfEmission = 1;
		/// <summary>
		/// The is use square scaling.
		/// </summary>
		public bool _IsSquareScaling;
		/// <summary>
		/// The is use self base.
		/// </summary>
		public bool _IsUseSelfBase = true;
		/// <summary>
		/// The is use self direction.
		/// </summary>
		public bool _IsUseSelfDirection = true;
		/// <summary>
		/// The is use colour add.
		/// </summary>
		public bool _IsUseColourAdd = true;
		/// <summary>
		/// The moving type.
		/// </summary>
		public EFFECT_MOVING_TYPE _MovingType;
		
		
		public Vector3 _Position = Vector3.zero;
		public Vector3 _PositionOffset = Vector3.zero;
		public Vector3 _Velocity = Vector3.zero;
		public Vector3 _VelocityOffset = Vector3.zero;
		public Vector3 _Acceleration = Vector3.zero;
		public Vector3 _AccelerationOffset = Vector3.zero;
		public Vector3 _EulerAngle = Vector3.zero;
		public Vector3 _EulerAngleOffset = Vector3.zero;
		public Vector3 _AngularVelocity = Vector3.zero;
		public Vector3 _AngularVelocityOffset = Vector3.zero;
		public Vector3 _AngularAcceleration = Vector3.zero;
		public Vector3 _AngularAccelerationOffset = Vector3.zero;
		
		public Vector2 _BeginScale = Vector2.one;
		public Vector2 _BeginScaleOffset = Vector2.one;
		public Vector2 _EndScale = Vector2.one;
		public Vector2 _EndScaleOffset = Vector2.one;
		public Color _BeginColour = Color.white;
		public Color _EndColour = Color.white;
		public Color _BeginColourOffset = Color.white;
		public Color _EndColourOffset = Color.white;
		
		/// <summary>
		/// The type of the rotating.
		/// </summary>
		public EFFECT_PLAY_TYPE _RotatingType;
		/// <summary>
		/// The type of the scaling.
		/// </summary>
		public EFFECT_PINGPONG_TYPE _ScalingType;
		/// <summary>
		/// The type of the colouring.
		/// </summary>
		public EFFECT_PINGPONG_TYPE _ColouringType;
		/// <summary>
		/// The type of the alphaing.
		/// </summary>
		public EFFECT_PINGPONG_TYPE _AlphaingType;
		/// <summary>
		/// The type of the sprite animating.
		/// </summary>
		public EFFECT_SEGMENT_PLAY_TYPE _SpriteAnimatingType;
		/// <summary>
		/// The size of the sprite tiles.
		/// </summary>
		public Vector2 _SpriteTileSize = Vector2.one*4.0f;
		/// <summary>
		/// The sprite animating speed.
		/// </summary>
		public float _SpriteAnimatingSpeed = 1.0f;
		/// <summary>
		/// The begin sprite index.
		/// </summary>
		public int _BeginSpriteIndex;
		/// <summary>
		/// The end sprite index.
		/// </summary>
		public int _EndSpriteIndex;
		
		
		public int _EffectAudio = -1;
		
		public int _CameraWiggle = -1;
		
		
		/// <summary>
		/// The cached transform.
		/// </summary>
		private Transform _cachedTransform;
		/// <summary>
		/// The current emission container.
		/// </summary>
		private List<EffectParticle> _particles = new List<EffectParticle>();
		/// <summary>
		/// The play timer.
		/// </summary>
		private float _playTimer = 0.0f;
		/// <summary>
		/// The emission timer.
		/// </summary>
		private float _EmissionTimer = 0.0f;
		/// <summary>
		/// The destruction timer.
		/// </summary>
		private float _destructionTimer = 0.0f;
		
		
		public void RemoveParticle(EffectParticle particle) {
			if ( null==particle ) { return; }
			if ( _particles.Contains(particle) ) { _particles.Remove(particle); }
		}
		
		public void TurnOffParticle() {
			for ( int i=0; i<_particles.Count; i++ ) {
				_particles[i].gameObject.SetActive(false);
			}
			_particles.Clear();
		}
		
		public void Reset() {
			// Starting negative makes the play timer count up through the delay first; a delay of
			// 0.5 starts it at -0.5.
			_playTimer = -Mathf.Abs( _PlayDelay );
			// Starting at one full interval makes the first FixedUpdate emit at once instead of
			// one interval later.
			_EmissionTimer = _EmissionInterval;
			_destructionTimer = 0;
		}
		
		// Use this for initialization
		private void Start() {
			EffectManager.Initialise();
			_cachedTransform = this.transform;
			_playTimer = -Mathf.Abs( _PlayDelay );
			_EmissionTimer = _EmissionInterval;
		}
		
		private void FixedUpdate() {
			if (EffectManager._IsPauseEffects) { return; }
			// Play may disable this component but still runs before Emit and Destroy in the same
			// step, so the last step still emits and counts towards destruction.
			Play();
			Emit();
			Destroy();
		}

		private void Play() {
			// The clock runs for every type, so an Infinity emitter also waits out its play delay.
			_playTimer += Time.deltaTime * EffectVariable.PlaySpeed;
			if ( EMITTER_PLAY_TYPE.Infinity==_EmitterPlayType ) { return; }
			// Durations below 0.02 are raised to 0.02 so a zero value still gives at least one
			// step.
			if ( _EmissionDuration<0.02f ) { _EmissionDuration = 0.02f; }
			if ( _playTimer<_EmissionDuration ) { return; }
			// Disabling stops FixedUpdate, so only an emitter that is never destroyed is disabled;
			// one to be destroyed stays on until Destroy's countdown ends, and Emit stops.
			if ( EMITTER_DESTROY_TYPE.None==_EmitterDestroyType ) { this.enabled = false; }
		}
		
		private void Emit() {
			// Nothing is emitted during the play delay, nor by a timed emitter after the step its
			// duration ended in.
			if ( _playTimer<0.0f ) { return; }
			if ( EMITTER_PLAY_TYPE.Infinity!=_EmitterPlayType && _playTimer-Time.deltaTime*EffectVariable.PlaySpeed>=_EmissionDuration ) { return; }
			// Intervals below 0.02 are raised to 0.02 so the while loop below always ends.
			if ( _EmissionInterval<EffectConstant.EMIT_INTERVAL_MINIMUM ) { _EmissionInterval = EffectConstant.EMIT_INTERVAL_MINIMUM; }
			_EmissionTimer += Time.deltaTime * EffectVariable.PlaySpeed;
			// Catches up on missed intervals: with interval 0.25 and 0.6 seconds gained, two
			// bursts are emitted and 0.1 carries over.
			while ( _EmissionTimer>=_EmissionInterval ) {
				_EmissionTimer -= _EmissionInterval;
				for ( int i=0; i<_NumberOfEmission; i++ ) { EmitParticle(); }
				// Once a burst.
				Audio.PlayEffect(_EffectAudio);
				Wiggler.MakeWiggle(_CameraWiggle);
			}
		}
		
		private void EmitParticle() {
			// The pool hands particles out in a ring, so a particle may still be live for another
			// emitter; Reset unlinks it from that emitter.
			EffectParticle particle = EffectManager.GetParticle();
			if ( null==particle ) { return; }
			
			particle._OriginTransform = _OriginTransform;
			
			// Random.Range takes the two values as bounds, so the offset field is the other end of
			// the range, not an amount added on.
			if ( _IsRendomLifeTime ) { particle._LifeTime = Random.Range( _ParticleLifeTime, _ParticleLifeTimeOffset ); } else { particle._LifeTime = _ParticleLifeTime; }
			particle._Texture = _ParticleTexture;
			particle._RenderQueueOffset = _RenderQueueOffset;
			particle._LookAtType = _LookAtType;
			particle._IsUseSelfBase = _IsUseSelfBase;
			
			particle._MovingType = _MovingType;
			particle._RotatingType = _RotatingType;
			particle._ScalingType = _ScalingType;
			particle._ColouringType = _ColouringType;
			particle._AlphaingType = _AlphaingType;
			particle._SpriteAnimatingType = _SpriteAnimatingType;
			
			particle._SpriteTileSize = _SpriteTileSize;
			particle._SpriteAnimatingSpeed = _SpriteAnimatingSpeed;
			
			switch ( particle._MovingType ) {
			case EFFECT_MOVING_TYPE.Random:
			case EFFECT_MOVING_TYPE.AbsorbRandom:
				// As with lifetime, each Offset field is the second bound of the random range, not
				// a delta.
				particle._Position = Math.RandomRange( _Position, _PositionOffset );
				particle._Velocity = Math.RandomRange( _Velocity, _VelocityOffset );
				particle._Acceleration = Math.RandomRange( _Acceleration, _AccelerationOffset );
				break;
			default:
				particle._Position = _Position;
				particle._Velocity = _Velocity;
				particle._Acceleration = _Acceleration;
				break;
			}
			
			switch ( particle._RotatingType ) {
			case EFFECT_PLAY_TYPE.Random:
				particle._EulerAngle = Math.RandomRange( _EulerAngle, _EulerAngleOffset );
				particle._AngularVelocity = Math.RandomRange( _AngularVelocity, _AngularVelocityOffset );
				particle._AngularAcceleration = Math.RandomRange( _AngularAcceleration, _AngularAccelerationOffset );
				break;
			default:
				particle._EulerAngle = _EulerAngle;
				particle._AngularVelocity = _AngularVelocity;
				particle._AngularAcceleration = _AngularAcceleration;
				break;
			}
			
			switch ( particle._ScalingType ) {
			case EFFECT_PINGPONG_TYPE.Random:
			case EFFECT_PINGPONG_TYPE.PingPongRandom:
				particle._BeginScale = Math.RandomRange( _BeginScale, _BeginScaleOffset );
				particle._EndScale = Math.RandomRange( _EndScale, _EndScaleOffset );
				break;
			default:
				particle._BeginScale = _BeginScale;
				particle._EndScale = _EndScale;
				break;
			}
			
			// Square scaling copies x into y after any randomising, so the y range is ignored.
			if ( _IsSquareScaling ) {
				particle._BeginScale.y = particle._BeginScale.x;
				particle._EndScale.y = particle._EndScale.x;
			}
			
			
			// Colour channels and alpha are set by separate switches so each can be random or
			// fixed on its own.
			switch ( particle._ColouringType ) {
			case EFFECT_PINGPONG_TYPE.Random:
			case EFFECT_PINGPONG_TYPE.PingPongRandom:
				particle._BeginColour.r = Random.Range( _BeginColour.r, _BeginColourOffset.r );
				particle._BeginColour.g = Random.Range( _BeginColour.g, _BeginColourOffset.g );
				particle._BeginColour.b = Random.Range( _BeginColour.b, _BeginColourOffset.b );
				particle._EndColour.r = Random.Range( _EndColour.r, _EndColourOffset.r );
				particle._EndColour.g = Random.Range( _EndColour.g, _EndColourOffset.g );
				particle._EndColour.b = Random.Range( _EndColour.b, _EndColourOffset.b );
				break;
			default:
				particle._BeginColour.r = _BeginColour.r;
				particle._BeginColour.g = _BeginColour.g;
				particle._BeginColour.b = _BeginColour.b;
				particle._EndColour.r = _EndColour.r;
				particle._EndColour.g = _EndColour.g;
				particle._EndColour.b = _EndColour.b;
				break;
			}
			
			switch ( particle._AlphaingType ) {
			case EFFECT_PINGPONG_TYPE.Random:
			case EFFECT_PINGPONG_TYPE.PingPongRandom:
				particle._BeginColour.a = Random.Range( _BeginColour.a, _BeginColourOffset.a );
				particle._EndColour.a = Random.Range( _EndColour.a, _EndColourOffset.a );
				break;
			default:
				particle._BeginColour.a = _BeginColour.a;
				particle._EndColour.a = _EndColour.a;
				break;
			}
			
			switch ( particle._SpriteAnimatingType ) {
			case EFFECT_SEGMENT_PLAY_TYPE.Random:
				// The upper bound is +1 because the int form of Random.Range excludes it; the end
				// index is not written in this case, so the particle keeps whatever end index it
				// last held.
				particle._BeginSpriteIndex = Random.Range( _BeginSpriteIndex, _EndSpriteIndex+1 );
				break;
			default:
				particle._BeginSpriteIndex = _BeginSpriteIndex;
				particle._EndSpriteIndex = _EndSpriteIndex;
				break;
			}

			// Treats the offsets as local to the emitter: x along its right, y along its up, z
			// along its forward. Without this, they are used as world axes.
			if ( _IsUseSelfDirection ) {
				Vector3 position, velocity, acceleration;
				Vector3 right, up, forward;
				
				position = particle._Position;
				velocity = particle._Velocity;
				acceleration = particle._Acceleration;
				
				right = _cachedTransform.right;
				up = _cachedTransform.up;
				forward = _cachedTransform.forward;
				
				particle._Position = position.x * right + position.y * up + position.z * forward;
				particle._Velocity = velocity.x * right + velocity.y * up + velocity.z * forward;
				particle._Acceleration = acceleration.x * right + acceleration.y * up + acceleration.z * forward;
			}
			
			// Reset must come after every field above is set, because it reads lifetime, tile
			// size, scale and colour to build the quad.
			particle.Reset(this, _IsUseColourAdd);
			_particles.Add(particle);
			
		}
		
		private void Destroy() {
			// With None the emitter and its GameObject stay after emitting stops.
			if ( EMITTER_DESTROY_TYPE.None==_EmitterDestroyType ) { return; }
			_destructionTimer += Time.deltaTime * EffectVariable.PlaySpeed;
			if ( _destructionTimer<_DestructionDelay ) { return; }
			
			// Only forgets the list; the particles keep playing in the pool until their lifetime
			// ends.
			_particles.Clear();
			
			if ( _EmitterDestroyType==EMITTER_DESTROY_TYPE.Emitter ) {
				// Removes only this component; the GameObject remains.
				Destroy(this);
			} else if ( _EmitterDestroyType==EMITTER_DESTROY_TYPE.Object ) {
				Destroy(this.gameObject);
			}
		}
		
	}
}
