/*
 * Plays a sprite sheet on the UIImage quad by pointing its UVs at one cell of a grid of
 * _SpriteSize columns and rows. After the image updates, each pass runs three chained steps. The
 * grid size gives the cell's UV size, the index (advanced by a timer while animating) gives the
 * cell's UV offset, and the UVs are rewritten when the index step marks the mesh dirty. A grid
 * size change marks the type dirty, which forces the index step to recompute the offset in the
 * same pass.
 */
using UnityEngine;
using System;

namespace ixraLor
{
	public class UISprite : UIImage {

		/*====================================================================================================
								Serialize
	====================================================================================================*/
		/*====================================================================================================
	Data
====================================================================================================*/
		public Vector2 _SpriteSize = Vector2.one;
		/// <summary>
		/// Seconds per frame, measured on time scaled by UIVariable.PlaySpeed; each step moves 1 +
		/// _FrameSkip cells.
		/// </summary>
		public float _FrameInterval = 0.1f;
		public int _FrameSkip = 0;
		public int _SpriteIndex = 0;
		public bool _IsAnimateSprite = false;
		public bool _IsOneShotSpriteAnimation = false;
		
	/*====================================================================================================
								Do not modify or use code below
====================================================================================================*/
		/*====================================================================================================
							Update
	====================================================================================================*/
		protected float _spriteAnimationTimer = 0.0f;
		protected Vector2 _lastSpriteSize = Vector2.one;
		protected Vector2 _uvSize = Vector2.zero;
		protected Vector2 _uvOffset = Vector2.zero;
		protected int _lastSpriteIndex = 0;
		protected bool _lastIsAnimateSprite = false;
		
		/*====================================================================================================
							Initialiser
	====================================================================================================*/
		public override void Initialise (UIEntity parent)
		{
			// 1. SuperClass
			base.Initialise (parent);
			
			// 2. Default
			_type = UI_TYPE.Sprite;
		}
		
		/*====================================================================================================
							Update function
	====================================================================================================*/
		protected override void UpdateEntity (UIDirty forceUpdate)
		{
			// 0. Check force update
			CheckForceUpdate (forceUpdate);

			// 1. Check optional variables
			UpdateIsAutoAdjustPosition ();
			UpdateIsAutoAdjustSize ();
			UpdateIsScreenBasePosition ();
			UpdateIsScreenBaseSize ();
			UpdateIsButton ();
			UpdateIsBePressed ();
			UpdateIsUseAdd (); // Call UIImage
			UpdateIsUseAlpha ();
			UpdateIsAnimateSprite ();
			
			// 2. Check transform
			UpdateSize ();	// Should update before checking position
			UpdatePivot ();	// Should update before checking position
			UpdatePosition ();
			UpdateAngles ();
			UpdateScale ();
			
			// 3. Check image property
			UpdateTexture ();
			
			// 4. Check value
			UpdateColour ();
			UpdateAlpha ();

			// Sprite steps run last and in this order because each feeds the next through the type
			// and mesh dirty flags.
			UpdateSpriteSize ();
			UpdateSpriteIndex ();
			UpdateMeshUV ();
		}
		
		/*====================================================================================================
										Update sub value
	====================================================================================================*/
		protected virtual bool UpdateIsAnimateSprite ()
		{
			// 0. Update check
			if (_lastIsAnimateSprite == _IsAnimateSprite)
				return false; // No change
			
			// 1. Update
			_lastIsAnimateSprite = _IsAnimateSprite;
			
			return true;
		}

		protected virtual bool UpdateSpriteSize ()
		{
			// 0. Update check
			if (_lastSpriteSize == _SpriteSize && _dirty._IsDirtyType == false)
				return false; // No change
			
			// 0.1 Refresh
			if (_SpriteSize.x == 0)
				_SpriteSize.x = 1;
			if (_SpriteSize.y == 0)
				_SpriteSize.y = 1;
			
			// 1. Update
			_dirty._IsDirtyType = true;
			_lastSpriteSize = _SpriteSize;
			// Zero grid counts become 1 first, then the cell size is one over each grid count, so
			// a 4 x 2 sheet gives cells 0.25 wide and 0.5 high.
			_uvSize = Math.Divide (1, _lastSpriteSize);
			
			return true;
		}
		
		protected virtual bool UpdateSpriteIndex ()
		{
			if (_lastIsAnimateSprite)
			{
				// At most one step is taken per call, and the time left over past the interval
				// carries into the next frame.
				_spriteAnimationTimer += Time.deltaTime * UIVariable.PlaySpeed;
				if (_spriteAnimationTimer > _FrameInterval)
				{
					_spriteAnimationTimer -= _FrameInterval;
					_SpriteIndex += 1 + _FrameSkip;
					// Past the last cell the index restarts at 0 instead of wrapping by remainder:
					// on 4 x 2 (cells 0 to 7), index 6 with a skip of 1 reaches 8 and becomes 0.
					// One-shot mode clears _IsAnimateSprite, which UpdateIsAnimateSprite applies
					// on the next pass.
					if (_SpriteIndex > (int)(_lastSpriteSize.x * _lastSpriteSize.y - 1))
					{
						_SpriteIndex = 0;
						if (_IsOneShotSpriteAnimation)
							_IsAnimateSprite = false;
					}
				}
			}
			
			// 2. Update check
			if (_lastSpriteIndex == _SpriteIndex && _dirty._IsDirtyType == false )
				return false; // No change
			
			// 3. Update
			_dirty._IsDirtyMesh = true;
			_lastSpriteIndex = _SpriteIndex;
			int index = _lastSpriteIndex;
			// A single-cell sheet always shows cell 0.
			if (Vector2.one == _lastSpriteSize)
				index = 0;
			Vector2 spritePosition = Vector2.zero;
			// Cells count left to right, then top to bottom: index 5 on 4 columns is row 1, column
			// 1, giving an offset of (0.25, -0.5); v goes negative because rows run down from the
			// top edge at v = 1.
			spritePosition.y = index / (int)_lastSpriteSize.x;
			spritePosition.x = index - (spritePosition.y * (int)_lastSpriteSize.x);
			_uvOffset = new Vector2 (_uvSize.x * spritePosition.x, -_uvSize.y * spritePosition.y);
			
			return true;
		}
		
		protected virtual void UpdateMeshUV ()
		{
			if (_dirty._IsDirtyMesh == false)
				return;
			
			// UVs start from the cell's top-left at (0, 1) and are assigned by index as top-left,
			// top-right, bottom-left, bottom-right. With offset (0.25, -0.5) and cell (0.25, 0.5),
			// corner 0 is (0.25, 0.5) and corner 3 is (0.5, 0).
			Vector2[] uvs = new Vector2 [4];
			uvs[0] = new Vector2 (0f, 1f) + _uvOffset;
			uvs[1] = new Vector2 (_uvSize.x, 1f) + _uvOffset;
			uvs[2] = new Vector2 (0f, 1f - _uvSize.y) + _uvOffset;
			uvs[3] = new Vector2 (_uvSize.x, 1f - _uvSize.y) + _uvOffset;

			_cachedMesh.uv = uvs;
		}
	}
}
