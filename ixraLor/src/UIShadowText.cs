/*
 * Adds a drop shadow to UIText by keeping a second TextMesh on a hidden child object that mirrors
 * the main text's font size, anchor, alignment, line spacing and wrapped text. Each mirrored
 * property is copied inside an override of the base step that changes it, and only when that step
 * reports a change. The shadow's own offset and colour are checked at the end of UpdateEntity, so
 * they react to the position, colour and alpha dirty flags set earlier in the pass. The shadow's
 * alpha is the product of its own alpha, the text's alpha and the parent's result alpha.
 */
using UnityEngine;
using System;

namespace ixraLor
{
	public sealed class UIShadowText : UIText {
		/*====================================================================================================
										Serialize
	====================================================================================================*/
		/*====================================================================================================
	Data
====================================================================================================*/
		public Vector3 _ShadowPosition = UIVariable._DefaultTextShadowPosition;
		/// <summary>
		/// Initialise replaces this with UIVariable._DefaultTextShadowColour.
		/// </summary>
		public Color _ShadowColour = new Color (0.0f, 0.0f, 0.0f, 0.5f);
		
	/*====================================================================================================
								Do not modify or use code below
====================================================================================================*/
		/*====================================================================================================
							Cache
	====================================================================================================*/
		private Transform _cachedShadowTransform = null;
		private TextMesh _cachedShadowTextMesh = null;
		
		/*====================================================================================================
							Update
	====================================================================================================*/
		private Vector3 _lastShadowPosition = UIVariable._DefaultTextShadowPosition;
		/// <summary>
		/// Holds the rounded and auto-adjusted offset before the pivot and depth are applied.
		/// </summary>
		private Vector3 _scaledShadowPosition = UIVariable._DefaultTextShadowPosition;
		private Color _lastShadowColour = Color.white;
		
		/*====================================================================================================
							Initialiser
	====================================================================================================*/
		public override void Initialise (UIEntity parent)
		{
			// 1. SuperClass
			base.Initialise (parent);
			
			//. 2. Default
			_type = UI_TYPE.ShadowText;

			// 3. Reset colour
			_ShadowColour = UIVariable._DefaultTextShadowColour;

			// 4. Create child
			GameObject childNode = new GameObject ("shadow");
			// The child sits on the UI layer, is hidden from the hierarchy, and is parented to the
			// text so it follows the text's transform.
			childNode.layer = LayerMask.NameToLayer ("UI");
			childNode.hideFlags = HideFlags.HideInHierarchy;
			_cachedShadowTransform = childNode.transform;
			_cachedShadowTransform.parent = _cachedTransform;
			_cachedShadowTextMesh = childNode.AddComponent <TextMesh> ();
			// Starts with the main text and the same anchor, line spacing and font; later updates
			// copy changed values across.
			_cachedShadowTextMesh.text = _lastText;
			_cachedShadowTextMesh.anchor = TextAnchor.MiddleCenter;
			_cachedShadowTextMesh.alignment = TextAlignment.Left;
			_cachedShadowTextMesh.lineSpacing = UIVariable._DefaultLineSpacing;
			// It must match the main text's character size or the shadow will not line up.
			_cachedShadowTextMesh.characterSize = UIConstant.CHARACTER_SIZE;
			_cachedShadowTextMesh.font = Resources.Load(UIVariable._FontPath) as Font;

			// 5. Fix font for render queue issue
			Material material = _cachedShadowTextMesh.font.material;	// WARRING : Edit this font material will change all same group uiImage
			material.renderQueue = UIConstant.DEFAULT_RENDER_QUEUE;

			// 6. Update layer
			MeshRenderer shadowRenderer = childNode.GetComponent <MeshRenderer>();
			shadowRenderer.sharedMaterial = material;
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
			UpdateIsWordwrap ();
			
			// 2. Check transform
			UpdateSize ();	// Should update before checking position
			UpdatePivot ();	// Should update before checking position
			UpdatePosition ();
			UpdateAngles ();
			UpdateScale ();
			
			// 3. Check text property
			UpdateAlignment ();
			UpdateLineSpacing ();
			
			// 4. Check value
			UpdateText (); // Should update before updating anchor and size ( text mesh has its own method to enlarge font size )
			UpdateWordwrap ();
			UpdateColour ();
			UpdateAlpha ();
			
			// Shadow steps come last: position reacts to the position dirty flag, and colour reads
			// _lastColour.a, so it belongs after UpdateAlpha.
			UpdateShadowPosition ();
			UpdateShadowColour ();
		}
		
		protected override bool UpdatePivot ()
		{
			// connect to (((UpdateSize))) to save performance
			bool result = base.UpdatePivot ();

			if (result == false)
				return false;

			// The anchor is copied only when the base pivot step reports a change, which keeps
			// both meshes anchored alike.
			_cachedShadowTextMesh.anchor = _cachedTextMesh.anchor;
			
			return true;
		}
		
		protected override bool UpdateSize ()
		{
			// connect to (((UpdatePosition))) to save performance
			bool result = base.UpdateSize ();

			if (result == false)
				return false;

			// Font size is mirrored after the base size step, so the shadow renders at the same
			// size as the text and stays an offset copy of it.
			_cachedShadowTextMesh.fontSize = _cachedTextMesh.fontSize;
			
			return true;
		}
		
		protected override bool UpdateAlignment ()
		{
			bool result = base.UpdateAlignment ();

			if (result == false)
				return false;

			_cachedShadowTextMesh.alignment = _cachedTextMesh.alignment;

			return true;
		}
		
		protected override bool UpdateLineSpacing ()
		{
			// 0. Update check
			if (_lastLineSpacing == _LineSpacing)
				return false;
			
			// 1. Update
			_lastLineSpacing = _LineSpacing;
			// Replaces the base step entirely and writes the spacing to both meshes at once.
			_cachedTextMesh.lineSpacing = _lastLineSpacing;
			_cachedShadowTextMesh.lineSpacing = _lastLineSpacing;
			
			return true;
		}
		
		protected override bool UpdateWordwrap ()
		{
			bool result = base.UpdateWordwrap ();
			
			if (result == false)
				return false;
			
			// The shadow takes the main mesh's finished text, so any wrapping the base applied is
			// copied rather than redone.
			_cachedShadowTextMesh.text = _cachedTextMesh.text;
			
			return true;
		}
		
		private bool UpdateShadowPosition ()
		{
			// 0. Update check
			if (_lastShadowPosition == _ShadowPosition && _dirty._IsDirtyPosition == false)
				return false;
			
			// 1. Apply new value
			_lastShadowPosition = _ShadowPosition;

			_scaledShadowPosition = _ShadowPosition;
			// x and y snap to whole pixels and z is kept; with auto adjust on, the whole vector is
			// then scaled, so (1.4, -2.6, 0) becomes (1, -3, 0) and, at a relative scale of 2, (2,
			// -6, 0).
			_scaledShadowPosition.x = Mathf.RoundToInt (_scaledShadowPosition.x);
			_scaledShadowPosition.y = Mathf.RoundToInt (_scaledShadowPosition.y);
			if (_IsAutoAdjustPosition)
				_scaledShadowPosition *= UIVariable._RelativeScale;

			// The offset is applied around the text's pivot in the child's local space and
			// converted from pixels to units.
			Vector3 realPosition = (_scaledShadowPosition + _pixelPivot) * UIVariable._ScreenPerUnit;
			// Depth uses the unscaled z plus a fixed shadow depth, replacing the scaled z computed
			// above.
			realPosition.z = _lastShadowPosition.z + UIConstant.DEFAULT_SHADOW_TEXT_DEPTH;
			_cachedShadowTransform.localPosition = realPosition;

			return true;
		}
		
		private bool UpdateShadowColour ()
		{
			// 0. Update check
			if (_lastShadowColour == _ShadowColour && _dirty._IsDirtyColour == false && _dirty._IsDirtyAlpha == false)
				return false;
			
			// 1. Apply new value
			_lastShadowColour = _ShadowColour;
			Color realShadowColur = _lastShadowColour;
			// A shadow at 0.5 on text at 0.8 under an opaque parent gives 0.4. The colour or alpha
			// dirty flags retrigger this step, so fades on the text reach the shadow.
			realShadowColur.a = _lastShadowColour.a * _lastColour.a * _parentEntity.ResultAlpha;

			_cachedShadowTextMesh.color = realShadowColur;

			return true;
		}
		
		/*====================================================================================================
										For development
	====================================================================================================*/
		protected override void OnDrawGizmos ()
		{
			// Pre-calculate
			Vector3 frameSize = renderer.bounds.size; // Cannot get scaled size from _scaledSize. ex) 100 * 1.4f = 100.19999999999
			Vector3 center = _cachedTransform.position;
			// The pivot is scaled by the rendered bounds, and the icon is drawn that far back from
			// the position.
			Vector3 pixelPivot = Math.Multiply (_pixelPivot, frameSize);

			// Icon
			Gizmos.DrawIcon (center - pixelPivot, "ixraLor/shadow_text.png", false);
			
			// Debug wordwrap
			if (_lastIsWordwrap == false)
				return;
			
			// Plus (+) means right. (-) means left.
			Vector3 halfHeight = Vector3.up * frameSize.y * 0.5f;
			// The marker's x offset is the product of pivot x, the scaled wordwrap width,
			// _ScreenPerUnit, the scaled width and 100; it is drawn as a vertical line as tall as
			// the rendered text.
			Vector3 wordwrapToHere = Vector3.right * _pixelPivot.x * _scaledWordwrapWidth * UIVariable._ScreenPerUnit * _scaledSize.x * 100f;
			Gizmos.color = new Color (0.9f, 0.65f, 0.7f, 1.0f);
			Gizmos.DrawLine (center + pixelPivot + halfHeight + wordwrapToHere, center + pixelPivot + -halfHeight + wordwrapToHere);
		}
	}
}
