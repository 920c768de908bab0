/*
 * Renders the round mesh from UIRound with a MeshRenderer and per-vertex colours that carry the
 * entity's colour and alpha. Its material comes from UIManager, keyed by texture name and two
 * blending flags. Initialisation repeats the base steps instead of calling them, so the MeshFilter
 * exists before the CreateMesh override assigns the mesh to it. Each pass adds flag checks, a
 * texture check and colour writes to the base order. Dirty flags link these steps, so a smoothness
 * rebuild or a flag change is followed by recolouring or a material fetch later in the same pass.
 */
using UnityEngine;

namespace ixraLor
{
	public sealed class UIRoundImage : UIRound {

		/*====================================================================================================
										Serialize
	====================================================================================================*/
		/*====================================================================================================
	Data
====================================================================================================*/
		public string _Texture = "white";
		public bool _IsUseColourAdd = false;
		public bool _IsUseAlpha = false;
		
	/*====================================================================================================
								Do not modify or use code below
====================================================================================================*/
		/*====================================================================================================
							Cache
	====================================================================================================*/
		private MeshFilter _cachedFilter = null;
		private MeshRenderer _cachedRenderer = null;
		private Material _cachedMaterial = null;
		
		/*====================================================================================================
							Update
	====================================================================================================*/
		private string _lastTexture = "white";
		private bool _lastIsUseColourAdd = false;
		private bool _lastIsUseAlpha = false;
		
		/*====================================================================================================
							Initialiser
	====================================================================================================*/
		public override void Initialise (UIEntity parent)
		{
			// Initialised already
			if (_cachedTransform)
				return;

			// 1. Default
			_type = UI_TYPE.RoundImage;

			// 2. Common
			InitialiseEssential (parent);

			// 3. Renderer & Filter
			_cachedFilter = gameObject.AddComponent <MeshFilter> ();
			_cachedRenderer = gameObject.AddComponent <MeshRenderer> ();
			// Starts on the plain white material with both flags off, matching the _lastTexture
			// and flag defaults, so no fetch happens until one of them changes.
			_cachedMaterial = UIManager.GetMaterial ("white", false, false);
			_cachedRenderer.sharedMaterial = _cachedMaterial;
			
			// 4. Mesh collider
			_cachedCollider = gameObject.AddComponent <MeshCollider> ();
			_cachedCollider.enabled = _lastIsButton;
			
			// 5. Create mesh
			CreateMesh ();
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
			// Flag checks run before UpdateTexture so a flag change marks the type dirty and the
			// material is fetched again in this same pass.
			UpdateIsUseAdd ();
			UpdateIsUseAlpha ();
			
			// 2. Check transform
			UpdateSize ();	// Should update before checking position
			UpdatePivot ();	// Should update before checking position
			UpdatePosition ();
			UpdateAngles ();
			UpdateScale ();
			
			// 3. Check image property
			UpdateSmoothness ();
			// UpdateColour and UpdateAlpha come after UpdateSmoothness, which flags both dirty. A
			// rebuilt mesh therefore gets its vertex colours back in the same pass.
			UpdateTexture ();

			// 4. Check value
			UpdateColour ();
			UpdateAlpha ();
		}

		protected override bool UpdateAlpha ()
		{
			// 0. Update check
			if (_lastColour.a == _Colour.a && _dirty._IsDirtyAlpha == false)
				return false; // No change
			
			// Children are flagged so they recompute their alpha against this new value.
			_childrenDirty._IsDirtyAlpha = true;
			
			// 1. Update
			_lastColour.a = _Colour.a;

			// 2. Apply alpha to vertex colours
			Color[] meshColours = _cachedMesh.colors;
			// Effective alpha is this entity's alpha times the parent's result, so 0.5 under a
			// parent at 0.8 gives 0.4. It is written to every vertex, and the RGB in the vertex
			// colours is left as is.
			_resultAlpha = _lastColour.a * _parentEntity.ResultAlpha;
			for (int i = 0; i < _cachedMesh.vertexCount; ++i)
				meshColours[i].a = _resultAlpha;
			_cachedMesh.colors = meshColours;

			return true;
		}
		
		/*====================================================================================================
										Texture
	====================================================================================================*/
		protected override void CreateMesh ()
		{
			// 1. Create mesh
			base.CreateMesh ();

			// The base has destroyed the old mesh and made a new one, so the filter must be
			// pointed at the new one.
			_cachedFilter.sharedMesh = _cachedMesh;
		}

		/*====================================================================================================
										Texture
	====================================================================================================*/
		private bool UpdateIsUseAdd ()
		{
			// 0. Update check
			if (_IsUseColourAdd == _lastIsUseColourAdd)
				return false;
			
			// Marking the type dirty makes UpdateTexture fetch a material for the new flag
			// combination even when the texture name has not changed.
			_dirty._IsDirtyType = true;
			
			// 1. Update
			_lastIsUseColourAdd = _IsUseColourAdd;

			return true;
		}

		private bool UpdateIsUseAlpha ()
		{
			// 0. Update check
			if (_IsUseAlpha == _lastIsUseAlpha)
				return false;
			
			_dirty._IsDirtyType = true;
			
			// 1. Update
			_lastIsUseAlpha = _IsUseAlpha;

			return true;
		}

		private bool UpdateTexture ()
		{
			// 0. Update check
			if (_lastTexture == _Texture && _dirty._IsDirtyType == false)
				return false;
			
			// 1. Update
			_lastTexture = _Texture;

			// Materials are looked up by texture name plus both flags, and sharedMaterial assigns
			// the material without making a per-renderer copy.
			_cachedMaterial = UIManager.GetMaterial (_lastTexture, _lastIsUseColourAdd, _lastIsUseAlpha);
			_cachedRenderer.sharedMaterial = _cachedMaterial;

			return true;
		}

		private bool UpdateColour ()
		{
			// 0. Update check
			if (_dirty._IsDirtyColour == false && _lastColour.r == _Colour.r && _lastColour.g == _Colour.g && _lastColour.b == _Colour.b)
				return false;
			
			// 1. Update
			_lastColour.r = _Colour.r;
			_lastColour.g = _Colour.g;
			_lastColour.b = _Colour.b;

			// 2. Apply RGB to vertex colours
			Color[] meshColours = _cachedMesh.colors;
			// Only RGB is written, since alpha belongs to UpdateAlpha; the check above ignores
			// alpha, so an alpha-only change does not run this loop.
			for (int i = 0; i < _cachedMesh.vertexCount; ++i)
			{
				meshColours[i].r = _lastColour.r;
				meshColours[i].g = _lastColour.g;
				meshColours[i].b = _lastColour.b;
			}
			_cachedMesh.colors = meshColours;

			return true;
		}
	}
}
