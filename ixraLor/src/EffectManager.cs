using UnityEngine;
using ixraLor;

namespace ixraLor {

	public class EffectManager:MonoBehaviour {
		
		/// <summary>
		/// Gets the transform of the camera.
		/// </summary>
		/// <value>
		/// The transform of the camera.
		/// </value>
		public static Transform CameraTransform {
			get { return _cachedCameraTrasform; }
		}
		
		
		/// <summary>
		/// The is pause effects.
		/// </summary>
		public static bool _IsPauseEffects = false;
		
		/// <summary>
		/// The maximum count of particles.
		/// </summary>
		private const int _particleMaxCount = EffectConstant.EFFECT_LIMIT;
		/// <summary>
		/// The particles.
		/// </summary>
		private static EffectParticle[] _particles;
		/// <summary>
		/// The cached camera trasform.
		/// </summary>
		private static Transform _cachedCameraTrasform;
		/// <summary>
		/// The manager object.
		/// </summary>
		private static GameObject _managerObject;
		/// <summary>
		/// The EffectManager.
		/// </summary>
		private static EffectManager _effectManager;
		/// <summary>
		/// The index of the particle counter.
		/// </summary>
		private static int _particleCounterIndex = 0;
	
		
		/// <summary>
		/// Initialise this instance.
		/// </summary>
		public static void Initialise() {
			// Unity's bool operator on a destroyed object is false, so a destroyed manager is
			// rebuilt here.
			if ( _effectManager ) { return; }
			
			_managerObject = new GameObject( "effect_manager" );
			_effectManager = _managerObject.AddComponent<EffectManager>();
			_effectManager.Create();
			
			// Falls back to creating a tagged camera so billboarding always has a target.
			if ( Camera.main ) { _cachedCameraTrasform = Camera.main.transform; return; }
			
			GameObject cameraObject = new GameObject( "main_camera" );
			cameraObject.AddComponent<Camera>();
			cameraObject.tag = "MainCamera";
			_cachedCameraTrasform = cameraObject.transform; 
		}

		/// <summary>
		/// Plays the emitter.
		/// </summary>
		/// <returns>
		/// The emitter.
		/// </returns>
		/// <param name='emitterName'>
		/// Emitter name.
		/// </param>
		/// <param name='position'>
		/// Position.
		/// </param>
		public static GameObject PlayEmitter( string emitterName, Vector3 position, Transform parent = null ) {
			return PlayEmitter( emitterName, position, Vector3.forward, parent );
		}

		public static GameObject PlayEmitter( string emitterName, Vector3 position, Vector3 forward, Transform parent = null ) {
			GameObject emitterObject = Loader.LoadPrefab( string.Format( "effects/{0}", emitterName ) );
			// The position is set as local after parenting, so it is relative to parent when one
			// is given and world space when null.
			emitterObject.transform.parent = parent;
			// Forward is set before position; the emitter's axes drive offsets when self direction
			// is off.
			emitterObject.transform.forward = forward;
			emitterObject.transform.localPosition = position;
			return emitterObject;
		}
		
		/// <summary>
		/// Gets the particle.
		/// </summary>
		/// <returns>
		/// The particle.
		/// </returns>
		public static EffectParticle GetParticle() {
			Initialise();
			
			// Round-robin over a fixed pool of 500: the 501st request reuses the first particle
			// even if it is still alive, so the result is never null.
			EffectParticle result = _particles[_particleCounterIndex];
			_particleCounterIndex++;
			if ( _particleCounterIndex>(_particleMaxCount-1) ) { _particleCounterIndex = 0; }
			return result;
		}
		
		/// <summary>
		/// Turns off all particle.
		/// </summary>
		public static void TurnOffAllParticle() {
			Initialise();
			
			for ( int i=0; i<_particles.Length; i++ ) {
				_particles[i].TurnOff();
			}
		}
		
		private void Create() {

			// Create Particle Effects.
			_particles = new EffectParticle[_particleMaxCount];
			for ( int i=0; i<_particleMaxCount; i++ ) { _particles[i] = CreateParticleEffect(); }
			// A new pool starts unpaused even if an earlier manager left effects paused.
			_IsPauseEffects = false;
		}
		
		private EffectParticle CreateParticleEffect() {
			GameObject particleObject = new GameObject( "particle" );
			particleObject.transform.parent = _effectManager.transform;
			// Hidden in the hierarchy so 500 pooled objects do not clutter the editor.
			particleObject.hideFlags = HideFlags.HideInHierarchy;
			EffectParticle particleEffect = particleObject.AddComponent<EffectParticle>();
			particleEffect.hideFlags = HideFlags.HideInInspector;
			particleEffect.Initialise();
			return particleEffect;
		}
		
	}
}
