using UnityEngine;
using ixraLor;

namespace ixraLor {
	
	/// <summary>
	/// This class is a component of Effect Particle
	/// </summary>
	public class EffectParticle:MonoBehaviour {
		
		/// <summary>
		/// The linked emitter.
		/// </summary>
		public EffectEmitter _LinkedEmitter;
		/// <summary>
		/// The target transform.
		/// </summary>
		public Transform _OriginTransform;
		/// <summary>
		/// The type of the look at.
		/// </summary>
		public EFFECT_LOOKAT_TYPE _LookAtType;
		/// <summary>
		/// The life time.
		/// </summary>
		public float _LifeTime = 0.0f;
		/// <summary>
		/// The render queue offset.
		/// </summary>
		public int _RenderQueueOffset;
		/// <summary>
		/// The current texture.
		/// </summary>
		public string _Texture;
		/// <summary>
		/// The is use self base.
		/// </summary>
		public bool _IsUseSelfBase;
		/// <summary>
		/// The type of the moving.
		/// </summary>
		public EFFECT_MOVING_TYPE _MovingType;
		
		
		public Vector3 _Position = Vector3.zero;
		public Vector3 _Velocity = Vector3.zero;
		public Vector3 _Acceleration = Vector3.zero;
		public Vector3 _EulerAngle = Vector3.zero;
		public Vector3 _AngularVelocity = Vector3.zero;
		public Vector3 _AngularAcceleration = Vector3.zero;
		public Vector2 _BeginScale = Vector2.one;
		public Vector2 _EndScale = Vector2.one;
		public Color _BeginColour = Color.white;
		public Color _EndColour = Color.white;
		
		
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
		/// The sprite animating speed.
		/// </summary>
		public float _SpriteAnimatingSpeed;
		/// <summary>
		/// The size of the sprite tiles.
		/// </summary>
		public Vector2 _SpriteTileSize = Vector2.zero;
		/// <summary>
		/// The begin index of sprite.
		/// </summary>
		public int _BeginSpriteIndex;
		/// <summary>
		/// The end sprite index.
		/// </summary>
		public int _EndSpriteIndex;
		
		
		/// <summary>
		/// The cached transform.
		/// </summary>
		private Transform _cachedTransform;
		/// <summary>
		/// The cached mesh renderer.
		/// </summary>
		private MeshRenderer _cachedMeshRenderer;
		/// <summary>
		/// The cached mesh.
		/// </summary>
		private Mesh _cachedMesh;
		
		
		/// <summary>
		/// The life timer.
		/// </summary>
		private float _lifeTimer = 0.0f;
		/// <summary>
		/// The life progress.
		/// </summary>
		private float _lifeProgress = 0.0f;
		/// <summary>
		/// The result colour.
		/// </summary>
		private Color _resultColour = Color.white;
		/// <summary>
		/// The sprite play timer.
		/// </summary>
		private float _spritePlayTimer = 0.0f;
		/// <summary>
		/// The sprite play interval.
		/// </summary>
		private float _spritePlayInterval = 0.0f;
		/// <summary>
		/// The index of the sprite.
		/// </summary>
		private int _spriteIndex = 0;
		
		
		public void Initialise() {
			
			// Get Transform
			_cachedTransform = this.transform;
			
			// Create Meshfilter and Mesh
			MeshFilter meshFilter = this.gameObject.AddComponent<MeshFilter>();
			// Each particle owns its own mesh, so writing vertices, UVs and colours affects only
			// this quad.
			meshFilter.sharedMesh = _cachedMesh = Geometry.CreateRectangle( Vector2.one );
			
			// Create MeshRenderer and Material.
			_cachedMeshRenderer = this.gameObject.AddComponent<MeshRenderer>();
			_cachedMeshRenderer.sharedMaterial = Loader.LoadMaterial( "effect", _Texture );

			// Set Active False
			this.gameObject.SetActive( false );

		}
		
		public void Reset( EffectEmitter emitter, bool isUseColourAdd ) {
			// Unlinks from the previous owner so that emitter does not still list a reused
			// particle.
			if ( null!=_LinkedEmitter ) { _LinkedEmitter.RemoveParticle( this ); }
			
			// Set Mateiral and Texture.
			if ( isUseColourAdd ) {
				_cachedMeshRenderer.sharedMaterial = Loader.LoadMaterial( "effect_add", _Texture );
			} else {
				_cachedMeshRenderer.sharedMaterial = Loader.LoadMaterial( "effect", _Texture );
			}
			// 3000 is Unity's Transparent queue; the offset orders effects within it.
			_cachedMeshRenderer.sharedMaterial.renderQueue = EffectConstant.EFFECT_BASE_RENDER_QUEUE+_RenderQueueOffset;
			
			// Clamping Setup
			if ( _SpriteTileSize.x<1.0f ) { _SpriteTileSize.x = 1.0f; }
			// Tile counts are kept at least 1 to avoid division by zero in the sprite interval and
			// UV maths.
			if ( _SpriteTileSize.y<1.0f ) { _SpriteTileSize.y = 1.0f; }
			
			// Reset Member
			_LinkedEmitter = emitter;
			
			// Reset Life Time
			_lifeTimer = 0;
			_lifeProgress = 0;
			
			// Reset Texture Animating
			_spritePlayTimer = 0;
			// Spreads one pass over the whole sheet across the lifetime: life 2 and a 4x4 sheet
			// give 0.125 seconds per frame at speed 1.
			_spritePlayInterval = _LifeTime/(_SpriteTileSize.x*_SpriteTileSize.y);
			_spriteIndex = _BeginSpriteIndex;
			// A begin index outside the sheet falls back to frame 0; 4x4 allows 0 to 15.
			if ( _spriteIndex<0 || _spriteIndex>(int)(_SpriteTileSize.x*_SpriteTileSize.y)-1 ) { _spriteIndex = 0; } 
			UpdateSprite();
			
			// Reset Transform
			ResetTransform();
			
			// Reset Colour
			ResetColour();
			
			this.gameObject.SetActive( true );
			
		}
		
		public void TurnOff() {
			if ( null!=_LinkedEmitter ) { _LinkedEmitter.RemoveParticle( this ); } 
			this.gameObject.SetActive( false );
		}
		
		private void ResetTransform() {
			switch ( _MovingType ) {
			case EFFECT_MOVING_TYPE.None:
			case EFFECT_MOVING_TYPE.Play:
			case EFFECT_MOVING_TYPE.Random:
				// _Position is turned into world space once here; Move then keeps adding to it, so
				// this must run only once per reuse.
				if ( _IsUseSelfBase ) { _Position += _LinkedEmitter.transform.position; }
				_cachedTransform.position = _Position;
				break;
			case EFFECT_MOVING_TYPE.Absorb:
			case EFFECT_MOVING_TYPE.AbsorbRandom:
				// Set fresh from the offset, not added to where this pooled object last was.
				_cachedTransform.position = _Position;
				
				if ( null==_OriginTransform ) {
					if ( _LinkedEmitter ) { _cachedTransform.position += _LinkedEmitter.transform.position; }
				} else {
					_cachedTransform.position += _OriginTransform.position;
				}
				break;
			}
			// Set before LookAt, which then overwrites the rotation when a look-at type is chosen.
			_cachedTransform.localEulerAngles = _EulerAngle;
			LookAt();

			// Mesh
			Vector2 extents = _BeginScale*0.5f;
			Vector3[] meshVertices = new Vector3[4];
			meshVertices[0] = new Vector3( -extents.x, extents.y );
			meshVertices[1] = new Vector3( extents.x, extents.y );
			meshVertices[2] = new Vector3( -extents.x, -extents.y );
			meshVertices[3] = new Vector3( extents.x, -extents.y );
			_cachedMesh.vertices = meshVertices;
		}

		private void ResetColour() {
			_resultColour = _EndColour; 
			// With None the end colour is shown throughout; otherwise the begin colour is the
			// starting value.
			switch ( _ColouringType ) { case EFFECT_PINGPONG_TYPE.None: break; default: _resultColour.r = _BeginColour.r; _resultColour.g = _BeginColour.g; _resultColour.b = _BeginColour.b; break; }
			switch ( _AlphaingType ) { case EFFECT_PINGPONG_TYPE.None: break; default: _resultColour.a = _BeginColour.a; break; }
			Color[] resultColours = _cachedMesh.colors;
			for ( int i=0; i<_cachedMesh.vertexCount; i++ ) { resultColours[i] = _resultColour; }
			_cachedMesh.colors = resultColours;
		}
		
		private void FixedUpdate() {
			if (EffectManager._IsPauseEffects) { return; }
			
			Check();
			Move();
			LookAt();
			Rotate();
			Scale();
			Colouring();
		}
		
		private void Check() {
			float deltaTime = Time.deltaTime*EffectVariable.PlaySpeed;
			
			// Life time
			_lifeTimer += deltaTime;
			_lifeProgress = _lifeTimer/_LifeTime;
			// The rest of the step still runs after TurnOff on the frame the lifetime ends.
			if ( _lifeTimer>_LifeTime ) { TurnOff(); }
			
			// Texture Animating
			switch ( _SpriteAnimatingType ) {
			// Random picks one fixed frame at emit and does not animate.
			case EFFECT_SEGMENT_PLAY_TYPE.None:
			case EFFECT_SEGMENT_PLAY_TYPE.Random:
				return;
			default:
				_spritePlayTimer += deltaTime*_SpriteAnimatingSpeed;
				if ( _spritePlayTimer>_spritePlayInterval ) {
					_spritePlayTimer -= _spritePlayInterval;
					_spriteIndex++;
					if ( _SpriteAnimatingType==EFFECT_SEGMENT_PLAY_TYPE.SegmentPlay ) {
						// SegmentPlay loops between begin and end; other types wrap over the whole
						// sheet.
						if ( _spriteIndex>_EndSpriteIndex ) { _spriteIndex = _BeginSpriteIndex; }
					} else {
						if ( _spriteIndex>(int)(_SpriteTileSize.x*_SpriteTileSize.y)-1 ) { _spriteIndex = 0; }
					}
					UpdateSprite();
				}
				break;
			}
			
		}
		
		private void UpdateSprite() {
			Vector2 index = Vector2.zero;
			// Frames are counted left to right, top to bottom: index 6 in a 4-wide sheet is row 1,
			// column 2.
			index.y = _spriteIndex/(int)_SpriteTileSize.x;
			index.x = _spriteIndex - index.y*(int)_SpriteTileSize.x;
			
			Vector2 uvUnit = Math.Divide( 1.0f, _SpriteTileSize );
			// V offset is negative because rows go down from the top edge of the texture (v = 1).
			Vector2 offset = new Vector2( uvUnit.x*index.x, -uvUnit.y*index.y );
			
			Vector2[] uvCoords = new Vector2[4];
			uvCoords[0] = new Vector2( 0.0f, 1.0f ) + offset;
			uvCoords[1] = new Vector2( uvUnit.x, 1.0f ) + offset;
			uvCoords[2] = new Vector2( 0.0f, 1.0f - uvUnit.y ) + offset;
			uvCoords[3] = new Vector2( uvUnit.x, 1.0f - uvUnit.y ) + offset;
			_cachedMesh.uv = uvCoords;
		}
		
		private void Move() {
			switch ( _MovingType ) {
			case EFFECT_MOVING_TYPE.None:
				return;
			case EFFECT_MOVING_TYPE.Absorb:
			case EFFECT_MOVING_TYPE.AbsorbRandom:
				if ( null==_LinkedEmitter ) { return; }
				
				Vector3 position = _Position;
				Vector3 targetPosition = _LinkedEmitter.transform.position;
				
				if ( null==_OriginTransform ) {
					position += targetPosition;
				} else {
					position += _OriginTransform.position;
				}
				
				// The two end points are the same, so the particle moves from the start point to
				// the emitter over its life, and progress 1 reaches it.
				_cachedTransform.position = Math.QuadraticBezierCurves( position, targetPosition, targetPosition, _lifeProgress );
				break;
			default:
				float deltaTime = Time.deltaTime*EffectVariable.PlaySpeed;
				
				// Move "Position and Velocity"
				_Velocity += _Acceleration*deltaTime;
				_Position += _Velocity*deltaTime;
				
				// Update Transform
				_cachedTransform.position = _Position;
				// Self base already added the emitter position at reset; without it, the emitter
				// position is added every step so particles follow the emitter.
				if ( !_IsUseSelfBase && null!=_LinkedEmitter ) { _cachedTransform.position += _LinkedEmitter.transform.position; }
				break;
			}
		}
		
		private void LookAt() {
			switch ( _LookAtType ) {
			case EFFECT_LOOKAT_TYPE.None: return;
			case EFFECT_LOOKAT_TYPE.Camera: _cachedTransform.LookAt( EffectManager.CameraTransform ); break;
			case EFFECT_LOOKAT_TYPE.Parent: if ( _LinkedEmitter ) { _cachedTransform.LookAt( _LinkedEmitter.transform ); } break;
			// Uses the particle's own world height so the quad turns only about the vertical axis.
			case EFFECT_LOOKAT_TYPE.CameraHorizontal: _cachedTransform.LookAt( new Vector3( EffectManager.CameraTransform.position.x, _cachedTransform.position.y, EffectManager.CameraTransform.position.z ) ); break;
			case EFFECT_LOOKAT_TYPE.ParentHorizontal: if ( _LinkedEmitter ) { _cachedTransform.LookAt( new Vector3( _LinkedEmitter.transform.position.x, _cachedTransform.position.y, _LinkedEmitter.transform.position.z ) ); } break;
			}
			// Turns 180 degrees because LookAt aims +Z at the target, and the quad's visible face
			// points the other way.
			_cachedTransform.Rotate( 0, 180, 0, Space.Self );
		}
		
		private void Rotate() {
			switch ( _RotatingType ) { case EFFECT_PLAY_TYPE.None: return; }
			
			float deltaTime = Time.deltaTime*EffectVariable.PlaySpeed;
			_AngularVelocity += _AngularAcceleration*deltaTime;
			_EulerAngle += _AngularVelocity*deltaTime;

			switch ( _LookAtType ) {
			case EFFECT_LOOKAT_TYPE.None:
				_cachedTransform.localEulerAngles = _EulerAngle;
				break;
			default:
				// Added on top of the look-at rotation set earlier this step, so the spin stays
				// relative to the billboard facing.
				_cachedTransform.localEulerAngles += _EulerAngle;
				break;
			}
			
		}
		
		private void Scale() {
			if ( EFFECT_PINGPONG_TYPE.None==_ScalingType ) { return; }
			
			// Begin, middle and end points of the curve: Play reaches the end scale; PingPong uses
			// the end as the middle, so it goes out and returns.
			Vector2 a = _BeginScale; Vector2 b = a; Vector2 c = a;
			switch ( _ScalingType ) {
			case EFFECT_PINGPONG_TYPE.Play:
			case EFFECT_PINGPONG_TYPE.Random: b = c = _EndScale; break;
			case EFFECT_PINGPONG_TYPE.PingPong:
			case EFFECT_PINGPONG_TYPE.PingPongRandom: b = _EndScale; break;
			}
			Vector2 extents = Math.QuadraticBezierCurves( a, b, c, _lifeProgress );
			// Every type is halved to extents, as at reset.
			switch ( _ScalingType ) { case EFFECT_PINGPONG_TYPE.Play: case EFFECT_PINGPONG_TYPE.Random: case EFFECT_PINGPONG_TYPE.PingPong: case EFFECT_PINGPONG_TYPE.PingPongRandom: extents *= 0.5f; break; }
			Vector3[] meshVertices = new Vector3[4];
			meshVertices[0] = new Vector3( -extents.x, extents.y );
			meshVertices[1] = new Vector3( extents.x, extents.y );
			meshVertices[2] = new Vector3( -extents.x, -extents.y );
			meshVertices[3] = new Vector3( extents.x, -extents.y );
			_cachedMesh.vertices = meshVertices;
		}

		private void Colouring() {
			if ( EFFECT_PINGPONG_TYPE.None==_ColouringType && EFFECT_PINGPONG_TYPE.None==_AlphaingType ) { return; }

			_resultColour = _BeginColour;
			switch ( _ColouringType ) {
			case EFFECT_PINGPONG_TYPE.Play:
			case EFFECT_PINGPONG_TYPE.Random: _resultColour = Math.QuadraticBezierCurves( _BeginColour, _BeginColour, _EndColour, _lifeProgress ); break;
			case EFFECT_PINGPONG_TYPE.PingPong:
			// The middle point is doubled because a quadratic curve reaches only half way to its
			// middle point; begin 0 and end 1 peak at 1 when progress is 0.5.
			case EFFECT_PINGPONG_TYPE.PingPongRandom: _resultColour = Math.QuadraticBezierCurves( _BeginColour, _EndColour*2, _BeginColour, _lifeProgress ); break;
			// With None the end colour is shown throughout, as at reset.
			default: _resultColour = _EndColour; break;
			}

			switch ( _AlphaingType ) {
			case EFFECT_PINGPONG_TYPE.Play:
			case EFFECT_PINGPONG_TYPE.Random: _resultColour.a = Math.QuadraticBezierCurves( _BeginColour.a, _BeginColour.a, _EndColour.a, _lifeProgress ); break;
			case EFFECT_PINGPONG_TYPE.PingPong:
			case EFFECT_PINGPONG_TYPE.PingPongRandom: _resultColour.a = Math.QuadraticBezierCurves( _BeginColour.a, _EndColour.a*2, _BeginColour.a, _lifeProgress ); break;
			default: _resultColour.a = _EndColour.a; break;
			}
			Color[] resultColours = _cachedMesh.colors;
			for ( int i=0; i<_cachedMesh.vertexCount; i++ ) { resultColours[i] = _resultColour; }
			_cachedMesh.colors = resultColours;

		}
	}
}
