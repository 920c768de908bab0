/*
 * Shows a textured quad whose material is chosen by texture name plus additive and alpha flags.
 * Each UpdateEntity pass compares the public fields with cached _last copies and sets dirty flags,
 * and later steps act on those flags. Size or pivot changes rewrite the four vertex positions.
 * Colour and alpha are written per vertex, and alpha is multiplied by the parent's ResultAlpha and
 * passed down to children.
 */
using UnityEngine;

namespace ixraLor
{
//------------------------------------------------------------------------------
// UIImage
public class UIImage : UIBoard
{
    public bool _IsUseColourAdd;
    public bool _IsUseAlpha;
    public string _Texture = "white";

    protected MeshFilter    _cachedFilter;
    protected MeshRenderer  _cachedRenderer;
    protected Material      _cachedMaterial;
    protected Mesh          _cachedMesh;
    
    /// <summary>
    /// These start equal to the first material request in Initialise, so UpdateTexture fetches
    /// nothing until a field changes.
    /// </summary>
    protected string        _lastTexture = "white";
    protected bool          _lastIsUseColourAdd;
    protected bool          _lastIsUseAlpha;
    
    public override void Initialise(UIEntity parent)
    {
        // Returns at once when already set up, so a repeated call adds no second set of
        // components.
        if(_cachedTransform)
        {
            return;
        }
        
        _type = UI_TYPE.Image;
        InitialiseEssential(parent);
        
        _cachedFilter = gameObject.AddComponent<MeshFilter>();
        _cachedRenderer = gameObject.AddComponent<MeshRenderer>();
        _cachedMaterial = UIManager.GetMaterial("white", false, false);
        
        _cachedRenderer.sharedMaterial = _cachedMaterial;
        _cachedCollider = gameObject.AddComponent<BoxCollider>();
        // The collider only takes input when the entity is a button.
        _cachedCollider.enabled = _lastIsButton;
        
        // This is a virtual call, so subclasses build their own mesh shape here.
        CreateMesh();
    }

    protected override void UpdateEntity(UIDirty forceUpdate)
    {
        CheckForceUpdate(forceUpdate);
        
        UpdateIsAutoAdjustPosition();
        UpdateIsAutoAdjustSize();
        UpdateIsScreenBasePosition();
        UpdateIsScreenBaseSize();
        UpdateIsButton();
        UpdateIsBePressed();
        // The flag checks run before UpdateTexture, so a flag change marks the type dirty and the
        // material is fetched again in the same pass.
        UpdateIsUseAdd();
        UpdateIsUseAlpha();
        UpdateSize();
        UpdatePivot();
        UpdatePosition();
        UpdateAngles();
        UpdateScale();
        UpdateTexture();
        UpdateColour();
        UpdateAlpha();
    }

    protected override bool UpdateIsBePressed()
    {
        if(_lastIsBePressed == _IsBePressed)
        {
            return false;
        }
        
        // Only flags the scale as dirty rather than changing anything itself.
        _dirty._IsDirtyScale = true;
        _lastIsBePressed = _IsBePressed;
        
        return true;
    }

    protected virtual bool UpdateIsUseAdd()
    {
        if(_lastIsUseColourAdd == _IsUseColourAdd)
        {
            return false;
        }
        
        // The type dirty flag makes UpdateTexture fetch a new material even though the texture
        // name did not change.
        _dirty._IsDirtyType = true;
        _lastIsUseColourAdd = _IsUseColourAdd;
        
        return true;
    }

    protected virtual bool UpdateIsUseAlpha()
    {
        if(_lastIsUseAlpha == _IsUseAlpha)
        {
            return false;
        }
        
        _dirty._IsDirtyType = true;
        _lastIsUseAlpha = _IsUseAlpha;
        
        return true;
    }

    protected override bool UpdateSize()
    {
        // Vertex positions are rewritten only when the base reports that the size actually
        // changed.
        bool ret = base.UpdateSize();
        
        if(ret)
        {
            UpdateMeshVertex();
        }
        
        return ret;
    }

    protected override bool UpdatePivot()
    {
        bool ret = base.UpdatePivot();
        
        if(ret)
        {
            UpdateMeshVertex();
        }
        
        return ret;
    }

    protected virtual bool UpdateTexture()
    {
        if(_lastTexture == _Texture && !_dirty._IsDirtyType)
        {
            return false;
        }

        _lastTexture = _Texture;
        _cachedMaterial = UIManager.GetMaterial(_lastTexture, _lastIsUseColourAdd, _lastIsUseAlpha);
        _cachedRenderer.sharedMaterial = _cachedMaterial;
        
        return true;
    }

    protected virtual bool UpdateColour()
    {
        // Only RGB is handled here. Alpha is left to UpdateAlpha, which combines it with the
        // parent's alpha.
        if(!_dirty._IsDirtyColour && _lastColour.r == _Colour.r && _lastColour.g == _Colour.g && _lastColour.b == _Colour.b)
        {
            return false;
        }
        
        _lastColour.r = _Colour.r;
        _lastColour.g = _Colour.g;
        _lastColour.b = _Colour.b;
        
        Color[] colours = _cachedMesh.colors;
        
        for(int i=0; i < _cachedMesh.vertexCount; i++)
        {
            colours[i].r = _lastColour.r;
            colours[i].g = _lastColour.g;
            colours[i].b = _lastColour.b;
        }
        
        _cachedMesh.colors = colours;
        
        return true;
    }

    protected override bool UpdateAlpha()
    {
        if(_lastColour.a == _Colour.a && !_dirty._IsDirtyAlpha)
        {
            return false;
        }
        
        // Children are marked so they recompute their alpha against this entity's new ResultAlpha.
        _childrenDirty._IsDirtyAlpha = true;
        _lastColour.a = _Colour.a;
        
        Color[] colours = _cachedMesh.colors;
        
        // For example, an own alpha of 0.5 under a parent ResultAlpha of 0.8 gives 0.4 on every
        // vertex.
        _resultAlpha = _lastColour.a * _parentEntity.ResultAlpha;
        
        for(int i=0; i < _cachedMesh.vertexCount; i++)
        {
            colours[i].a = _resultAlpha;
        }
        
        _cachedMesh.colors = colours;
        
        return true;
    }

    protected virtual bool UpdateMeshVertex()
    {
        Vector3 size        = _scaledSize * UIVariable._ScreenPerUnit * 0.5f;
        // Writes into the existing array, so the mesh must already have at least four vertices, in
        // the order top-left, top-right, bottom-left, bottom-right.
        Vector3[] vertices  = _cachedMesh.vertices;
        Vector3 offset      = GetOddAdjustedOffset();
        
        vertices[0] = new Vector3(-size.x, size.y) + offset;
        vertices[1] = new Vector3(size.x, size.y) + offset;
        vertices[2] = new Vector3(-size.x, -size.y) + offset;
        vertices[3] = new Vector3(size.x, -size.y) + offset;

        _cachedMesh.vertices = vertices;
        
        _cachedMesh.RecalculateBounds();
        
        return true;
    }

    protected virtual void CreateMesh()
    {
        if(_cachedMesh)
        {
            // The previous mesh is destroyed before it is replaced, so rebuilding does not leave
            // unused Mesh objects behind.
            Object.DestroyImmediate(_cachedMesh);
        }
        
        _cachedMesh = Geometry.CreateRectangle(_scaledSize * UIVariable._ScreenPerUnit, true, true);
        _cachedFilter.sharedMesh = _cachedMesh;
    }
}
}
