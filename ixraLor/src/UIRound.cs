/*
 * Shapes an elliptical round mesh and keeps a mesh collider on it so the entity can act as a
 * button. Each UpdateEntity pass runs its change checks in a fixed order: mode flags first, then
 * size and pivot, which move the vertices of the existing meshes in place, then smoothness, which
 * rebuilds the meshes outright. While the entity is a button, a second, larger mesh is kept only
 * for the collider. Pressing shrinks the transform, and this mesh keeps the hit area at its
 * unpressed size.
 */
using UnityEngine;
using System;

namespace ixraLor
{
	public class UIRound : UIBoard {
		
		/*====================================================================================================
										Serialize
	====================================================================================================*/
		/*====================================================================================================
	Data
====================================================================================================*/
		public int _Smoothness = 8;
	/*====================================================================================================
								Do not modify or use code below
====================================================================================================*/
	
		/*====================================================================================================
							Cache
	====================================================================================================*/
	protected Mesh _cachedMesh = null;
	/// <summary>
	/// Collider-only mesh sized at _scaledSize / _bePressedScale; it exists only while the entity
	/// is a button and is null otherwise.
	/// </summary>
	protected Mesh _cachedScaledMesh = null; // use for button effect
	
		/*====================================================================================================
							Update
	====================================================================================================*/
	protected int _lastSmoothness = 8;
	
		/*====================================================================================================
							Initialiser
	====================================================================================================*/
	public override void Initialise (UIEntity parent)
	{
		// Initialised already
		if (_cachedTransform)
			return;
		
		// 1. Default
		_type = UI_TYPE.Round;
		
		// 2. Common
		InitialiseEssential (parent);
		
		// 3. Mesh collider
		_cachedCollider = gameObject.AddComponent <MeshCollider> ();
		// The collider starts active only for buttons; UpdateIsButton switches it when the flag
		// later changes.
		_cachedCollider.enabled = _lastIsButton;
		
		// 4. Create mesh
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
		// UpdateIsButton runs before UpdateSize so that a newly enabled button already has its
		// scaled mesh when the size pass refits both meshes.
		UpdateIsButton ();
		UpdateIsBePressed ();
		
		// 2. Check transform
		UpdateSize ();	// Should update before checking position
		UpdatePivot ();	// Should update before checking position
		UpdatePosition ();
		UpdateAngles ();
		UpdateScale ();
		
		// 3. Check image property
		UpdateSmoothness ();
		
		// 4. Check value
		UpdateAlpha ();
	}
	
		/*====================================================================================================
									Value update
	====================================================================================================*/
	protected override bool UpdateIsButton ()
	{
		// 0. Update check
		if (_lastIsButton == _IsButton)
			return false; // No change
		
		// 1. Update
		_lastIsButton = _IsButton;
		
		// 2. Update collider
		_cachedCollider.enabled = _lastIsButton;
		
		// Enabling moves the object to the button layer and builds the enlarged collider mesh from
		// the current size; disabling returns it to the plain UI layer and frees that mesh.
		if (_lastIsButton)
		{
			gameObject.layer = LayerMask.NameToLayer ("UI Button");
			
			// Create scaled mesh
			Vector2 scaledMeshSize = (_scaledSize / _bePressedScale) * UIVariable._ScreenPerUnit;
			// When _bePressedScale is below 1, dividing by it enlarges the mesh, so once the
			// pressed transform is multiplied by the same factor its footprint matches the
			// unpressed size. With a scale of 0.9, a width of 100 gives a mesh about 111 wide, and
			// 111 x 0.9 is back to 100.
			_cachedScaledMesh = Geometry.CreateRound (scaledMeshSize, _lastSmoothness, false);
		}
		else
		{
			gameObject.layer = LayerMask.NameToLayer ("UI");
			
			// Remove scaled mesh
			if (_cachedScaledMesh)
				DestroyImmediate (_cachedScaledMesh);
			// Cleared so later checks in CreateMesh and UpdateVertex see no scaled mesh.
			_cachedScaledMesh = null;
		}
		
		return true;
	}
	
	protected override bool UpdateSize ()
	{
		// 0. Update check
		if (_lastSize == _Size && _dirty._IsDirtySize == false)
			return false; // No change
		
		// Size is snapped to whole pixels (100.6 becomes 101) and written back to _Size, so the
		// change check compares equal on the next pass.
		_Size.x = Mathf.Round (_Size.x);
		_Size.y = Mathf.Round (_Size.y);
		
		// 0.2. Update scaled position
		_dirty._IsDirtySize = true;
		
		// 1. Update
		_lastSize = _Size;
		_scaledSize = _Size;
		
		// 2. Check auto adjust
		if (_lastIsAutoAdjustSize)
		{
			// Auto adjust scales to the screen: per axis by the width and height ratios when
			// screen based, otherwise uniformly, so 200 x 100 at a relative scale of 1.5 becomes
			// 300 x 150.
			if (_lastIsScreenBaseSize)
			{
				_scaledSize.x *= UIVariable._ScreenWidthRelativeScale;
				_scaledSize.y *= UIVariable._ScreenHeightRelativeScale;
			}
			else
				_scaledSize *= UIVariable._RelativeScale;
		}

		// 3. Validate
		if (_scaledSize.x < 0)
			_scaledSize.x = 0;
		if (_scaledSize.y < 0)
			_scaledSize.y = 0;
		
		// 4. Update scale
		_bePressedScale = 1.0f - UIVariable._DefaultScreenWidth / _lastSize.x * UIVariable._DownedButtonSizeRatio;
		
		// 5. Update mesh 
		UpdateVertex (_cachedMesh, _scaledSize);
		// _bePressedScale above uses the unadjusted width, so wider entities shrink by a smaller
		// fraction: if DefaultScreenWidth x DownedButtonSizeRatio is 10, a width of 100 gives 0.9
		// and a width of 200 gives 0.95. Both meshes are then refitted in place rather than
		// rebuilt.
		if (_lastIsButton)
			UpdateVertex (_cachedScaledMesh, _scaledSize / _bePressedScale);
		
		return true;
	}
	
	protected override bool UpdatePivot ()
	{
		// connect to UpdateVertex (((UpdateSize))) to save performance
		bool result = base.UpdatePivot ();
		
		// Update mesh 
		if (result)
		{
			// Only a reported pivot change refits the vertices, recomputing them with the current
			// offset at the current size for both meshes.
			UpdateVertex (_cachedMesh, _scaledSize);
			if (_lastIsButton)
				UpdateVertex (_cachedScaledMesh, _scaledSize / _bePressedScale);
		}
		
		return result;
	}

	protected override void UpdateBePressedScale ()
	{
		// Pressing multiplies the transform by _bePressedScale and gives the collider the enlarged
		// mesh, so the hit area stays at the unpressed size; releasing puts the normal mesh back
		// on the collider.
		if (_lastIsBePressed)
		{
			_cachedTransform.localScale *= _bePressedScale;
			(_cachedCollider as MeshCollider).sharedMesh = _cachedScaledMesh;
		}
		else
		{
			(_cachedCollider as MeshCollider).sharedMesh = _cachedMesh;
		}
	}
	
		/*====================================================================================================
										Texture
	====================================================================================================*/
	protected virtual void CreateMesh ()
	{
		// 1. Delete old mesh
		if (_cachedMesh)
			DestroyImmediate (_cachedMesh);
		// Both meshes are destroyed before replacement so each smoothness rebuild does not leave
		// the previous Mesh objects behind.
		if (_cachedScaledMesh)
			DestroyImmediate (_cachedScaledMesh);
		
		// 2. Create mesh
		Vector2 meshSize = (_scaledSize) * UIVariable._ScreenPerUnit;
		// Sizes are converted to units and CreateRound is given _lastSmoothness, so callers must
		// set _lastSmoothness before calling this.
		_cachedMesh = Geometry.CreateRound (meshSize, _lastSmoothness, true);
		if (_lastIsButton)
		{
			Vector2 scaledMeshSize = (_scaledSize / _bePressedScale) * UIVariable._ScreenPerUnit;
			_cachedScaledMesh = Geometry.CreateRound (scaledMeshSize, _lastSmoothness, false);
		}
		else
			_cachedScaledMesh = null;
		
		// 3. Update mesh collider
		(_cachedCollider as MeshCollider).sharedMesh = _cachedMesh;
	}
	
		/*====================================================================================================
							Mesh
	====================================================================================================*/
	protected bool UpdateSmoothness ()
	{
		// 0. Update check
		if (_lastSmoothness == _Smoothness)
			return false;
		
		// Fewer than 4 segments is raised to 4: setting 2 while 8 is current stores 4 back into
		// _Smoothness and rebuilds, and the next pass sees 4 == 4 and does nothing.
		if (_Smoothness < 4)
			_Smoothness = 4;
		
		// 1. Update
		_lastSmoothness = _Smoothness;
		
		CreateMesh ();
		// The new mesh has default vertex colours, so colour and alpha are applied again.
		_dirty._IsDirtyColour = true;
		_dirty._IsDirtyAlpha = true;
		
		return true;
	}
	
	/// <summary>
	/// Refits an existing mesh without rebuilding it: vertex 0 keeps its position, vertex 1 goes to
	/// the top of the ellipse, and each later vertex steps from there toward +x by 360 /
	/// _lastSmoothness degrees, with sin for x and cos for y. Only positions change; colours and
	/// UVs stay.
	/// </summary>
	protected void UpdateVertex (Mesh mesh, Vector3 size)
	{
		if (!mesh)
			return;
		
		// Get data
		Vector3[] meshVertices = mesh.vertices;
		// size is in pixels; _ScreenPerUnit converts it to units before halving it to the two
		// radii.
		Vector3 halfSize = size * UIVariable._ScreenPerUnit * 0.5f;
		Vector3 offset = GetOddAdjustedOffset ();
		
		// Calculate round points
		meshVertices[1] = new Vector3 (0.0f, halfSize.y, 0.0f) + offset;
		float deltaAngle = 360.0f / _lastSmoothness;
		float realAngle = 0.0f;
		int vertexCount = meshVertices.Length;
		// The loop length comes from the mesh's own vertex count, not from smoothness. At
		// smoothness 8 the step is 45 degrees, so vertex 3 sits at 90 degrees: (halfSize.x, 0)
		// plus the offset.
		for (int i = 2; i < vertexCount; ++i)
		{
			realAngle = deltaAngle * (i - 1) * Mathf.Deg2Rad;
			meshVertices[i] = new Vector3 (Mathf.Sin (realAngle) * halfSize.x, Mathf.Cos (realAngle) * halfSize.y, 0.0f) + offset;
		}
		
		// Update data
		mesh.vertices = meshVertices;
		mesh.RecalculateBounds ();
	}
	
		/*====================================================================================================
										For development
	====================================================================================================*/
	protected override void OnDrawGizmos ()
	{
		// Pre-calculate
		Vector3 center = _cachedTransform.position;
		// The icon sits at the world position moved back by the pivot in units, and the frame size
		// follows lossyScale.
		Vector3 pixelPivot = _pixelPivot * UIVariable._ScreenPerUnit;
		Vector3 frameSize = _scaledSize * UIVariable._ScreenPerUnit;
		frameSize = Math.Multiply (frameSize, _cachedTransform.lossyScale);
		
		// Draw icon
		if (_type == UI_TYPE.Round)
			Gizmos.DrawIcon (center - pixelPivot, "ixraLor/round.png", false);
		else
			Gizmos.DrawIcon (center - pixelPivot, "ixraLor/round_image.png", false);
		
		// Draw mesh
		Gizmos.color = new Color (0.9f, 0.89f, 0.64f, 1.0f);
		Vector3[] meshVertices = _cachedMesh.vertices;
		int meshVertexCount = meshVertices.Length;
		// The outline joins vertices 1 through the last in order and then closes from last to
		// first; vertex 0 is not part of the outline. Offsets are scaled by lossyScale and added
		// to the world position.
		for (int i = 1; i < meshVertexCount - 1; ++i)
		{
			Vector3 from = Math.Multiply (meshVertices[i], _cachedTransform.lossyScale);
			Vector3 to = Math.Multiply (meshVertices[i + 1], _cachedTransform.lossyScale);
			Gizmos.DrawLine (center + from, center + to);
		}
		
		// Connect first one and last one
		Vector3 first = Math.Multiply (meshVertices[1], _cachedTransform.lossyScale);
		Vector3 last = Math.Multiply (meshVertices[meshVertexCount - 1], _cachedTransform.lossyScale);
		Gizmos.DrawLine (center + first, center + last);
		
		// Draw cube
		Gizmos.color = new Color (0.0f, 0.0f, 0.0f, 0.0f);
		// The cube's colour has zero alpha, so it draws nothing visible.
		Gizmos.DrawCube (center, frameSize);
	}
}
}
