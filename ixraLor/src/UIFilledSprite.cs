/*
 * Draws a sprite that is partly cut away, either as a shrinking rectangle (horizontal or vertical)
 * or as a pie-shaped fan swept clockwise from the top centre (radial). Each UpdateEntity pass
 * first settles the fill flags, type and amount, and may rebuild the mesh. It then runs the
 * inherited size, transform and colour steps, and ends by writing vertex positions and UVs into
 * the current mesh. The radial mesh has 7 - _radialPart vertices. It is rebuilt whenever the
 * perimeter segment holding the moving edge changes, and otherwise its arrays are reused in place.
 */
using UnityEngine;

namespace ixraLor
{
//------------------------------------------------------------------------------
// UIFilledSprite
public sealed class UIFilledSprite : UISprite
{
    /// <summary>
    /// Decides what _FillAmount means. When false, the amount is the hidden fraction: 0 shows
    /// everything and 1 shows nothing. When true, it is the visible fraction, and the radial fan is
    /// also mirrored horizontally.
    /// </summary>
    public bool             _IsFillUp;
    public UI_FILLED_TYPE   _FillType = UI_FILLED_TYPE.Radial;
    /// <summary>
    /// Clamped to 0..1 by UpdateFillAmount, which writes the clamped value back into this field.
    /// </summary>
    public float            _FillAmount = 1;
    
    /// <summary>
    /// Index 0..4 of the perimeter segment that holds the moving edge. Segment 0 runs from the top
    /// centre to the top-right corner, 1 to 3 are the right, bottom and left sides, and 4 runs from
    /// the top-left corner back to the top centre.
    /// </summary>
    private int             _radialPart;
    /// <summary>
    /// The segment the current radial mesh was built for. It starts at 0, which matches the
    /// 7-vertex mesh built for _radialPart 0.
    /// </summary>
    private int             _lastRadialPart;
    private bool            _lastIsFillUp;
    private UI_FILLED_TYPE  _lastFillType = UI_FILLED_TYPE.Radial;
    private float           _lastFillAmount = 1;
    /// <summary>
    /// Position 0..1 of the moving edge along segment _radialPart.
    /// </summary>
    private float           _subFillAmount = 1;

    public override void Initialise(UIEntity parent)
    {
        base.Initialise(parent);
        // Set after the base call so that it replaces any type the base initialisation assigned.
        _type           = UI_TYPE.FilledSprite;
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
        UpdateIsUseAdd();
        UpdateIsUseAlpha();
        UpdateIsAnimateSprite();
        // These three run before the size and mesh steps because they mark the mesh dirty and can
        // rebuild it. UpdateMeshVertex and UpdateMeshUV must then write into arrays sized for the
        // current _radialPart.
        UpdateIsFillUp();
        UpdateFilledType();
        UpdateFillAmount();
        UpdateSize();
        UpdatePivot();
        UpdatePosition();
        UpdateAngles();
        UpdateScale();
        UpdateTexture();
        UpdateColour();
        UpdateAlpha();
        UpdateSpriteSize();
        UpdateSpriteIndex();
        UpdateMeshVertex();
        UpdateMeshUV();
    }

    protected override bool UpdateMeshVertex()
    {
        // Returns false and leaves the mesh alone unless the mesh or the size changed this pass.
        if(!_dirty._IsDirtyMesh && !_dirty._IsDirtySize)
        {
            return false;
        }

        // After the vertices move, the box collider is resized to the full scaled size, whatever
        // the fill amount.
        switch(_FillType)
        {
            case UI_FILLED_TYPE.Horizontal:
            case UI_FILLED_TYPE.Vertical:   UpdateRectangleMeshVertex();    break;
            case UI_FILLED_TYPE.Radial:     UpdateRadialMeshVertex();       break;
        }

        (_cachedCollider as BoxCollider).size = _scaledSize * UIVariable._ScreenPerUnit;
        
        return true;
    }

    protected override void UpdateMeshUV()
    {
        // Size changes alone do not need new UVs, so only a mesh change triggers this.
        if(!_dirty._IsDirtyMesh)
        {
            return;
        }
        
        switch(_FillType)
        {
            case UI_FILLED_TYPE.Horizontal:
            case UI_FILLED_TYPE.Vertical:   UpdateRectangleMeshUV();    break;
            case UI_FILLED_TYPE.Radial:     UpdateRadialMeshUV();       break;
        }
    }

    protected override void CreateMesh()
    {
        if(_cachedMesh)
        {
            // The old mesh is destroyed straight away, so repeated rebuilds on type or segment
            // changes do not pile up unused Mesh objects.
            Object.DestroyImmediate(_cachedMesh);
        }
        
        _cachedMesh = CreateFilledMesh(_scaledSize * UIVariable._ScreenPerUnit);
        _cachedFilter.sharedMesh = _cachedMesh;
    }

    private bool UpdateIsFillUp()
    {
        if(_lastIsFillUp == _IsFillUp)
        {
            return false;
        }
        
        // Marking the mesh dirty also makes UpdateFillAmount recompute the segment in the same
        // pass.
        _dirty._IsDirtyMesh = true;
        _lastIsFillUp = _IsFillUp;
        
        return true;
    }

    private bool UpdateFilledType()
    {
        if(_lastFillType == _FillType)
        {
            return false;
        }
        
        _dirty._IsDirtyMesh = true;
        _lastFillType = _FillType;
        // Rectangle and radial meshes have different vertex counts, so a type change rebuilds at
        // once. The rebuild uses the old _radialPart, and UpdateFillAmount, which runs next,
        // rebuilds again if the segment differs.
        CreateMesh();
        _cachedFilter.sharedMesh = _cachedMesh;
        return true;
    }

    private bool UpdateFillAmount()
    {
        // Also runs whenever the mesh is dirty, so a fill-up or type change recomputes the segment
        // even if the amount did not move.
        if(_lastFillAmount == _FillAmount && !_dirty._IsDirtyMesh)
        {
            return false;
        }
        
        if(_FillAmount < 0)
        {
            _FillAmount = 0;
        }
        if(_FillAmount > 1)
        {
            _FillAmount = 1;
        }
        
        _dirty._IsDirtyMesh = true;
        _lastFillAmount = _FillAmount;
        
        float val = _lastFillAmount;

        // From here on val is the hidden fraction of the perimeter or edge.
        if(_lastIsFillUp)
        {
            val = 1 - val;
        }

        // The perimeter has eighths at the two halves of the top edge and quarters for each other
        // side. For example, val 0.1 gives part 0 with sub 0.8, and val 0.5 gives part 2 with sub
        // (0.5 - 0.375) / 0.25 = 0.5. Val exactly 1 gives part 4 with sub 1.
        if(_lastFillType == UI_FILLED_TYPE.Radial)
        {
            if(val >= 0 && val < 0.125f)
            {
                _radialPart = 0;
                _subFillAmount = val / 0.125f;
            }
            else if(val >= 0.125f && val < 0.375f)
            {
                _radialPart = 1;
                _subFillAmount = (val - 0.125f) / 0.25f;
            }
            else if(val >= 0.375f && val < 0.625f)
            {
                _radialPart = 2;
                _subFillAmount = (val - 0.375f) / 0.25f;
            }
            else if(val >= 0.625f && val < 0.875f)
            {
                _radialPart = 3;
                _subFillAmount = (val - 0.625f) / 0.25f;
            }
            else if(val >= 0.875f && val <= 1)
            {
                _radialPart = 4;
                _subFillAmount = (val - 0.875f) / 0.125f;
            }

            // A new segment changes the vertex count, so the mesh is rebuilt. Within a segment,
            // only the positions written later by UpdateRadialMeshVertex change.
            if(_lastRadialPart != _radialPart)
            {
                _lastRadialPart = _radialPart;
                CreateMesh();
                _cachedFilter.sharedMesh = _cachedMesh;
            }
        }
        
        return true;
    }

    private void UpdateRectangleMeshVertex()
    {
        Vector3[] vertices = _cachedMesh.vertices;
        Vector3 offset = GetOddAdjustedOffset();
        Vector3 size = _scaledSize * UIVariable._ScreenPerUnit * 0.5f;
        // The corners are in the order top-left, top-right, bottom-left, bottom-right, at half the
        // scaled size around the adjusted offset.
        vertices[0] = new Vector3(-size.x, size.y) + offset;
        vertices[1] = new Vector3(size.x, size.y) + offset;
        vertices[2] = new Vector3(-size.x, -size.y) + offset;
        vertices[3] = new Vector3(size.x, -size.y) + offset;
        
        int val = 0;
        
        // One edge slides toward the opposite corner. Take an amount of 0.3. Without fill-up, the
        // left edge moves 30% across and the right 70% shows. With fill-up, the right edge moves
        // to 30% and the left 30% shows.
        if(_FillType == UI_FILLED_TYPE.Horizontal)
        {
            if(_IsFillUp)
            {
                val = 1;
            }

            vertices[0 + val] = Vector3.Lerp(vertices[0], vertices[1], _lastFillAmount);
            vertices[2 + val] = Vector3.Lerp(vertices[2], vertices[3], _lastFillAmount);
        }
        else
        {
            // Same as the horizontal case, but with the top edge (or the bottom edge when filling
            // up) sliding between the top and bottom corners.
            if(_IsFillUp)
            {
                val = 2;
            }

            vertices[0 + val] = Vector3.Lerp(vertices[0], vertices[2], _lastFillAmount);
            vertices[1 + val] = Vector3.Lerp(vertices[1], vertices[3], _lastFillAmount);
        }
        
        _cachedMesh.vertices = vertices;
        _cachedMesh.RecalculateBounds();
    }

    private void UpdateRadialMeshVertex()
    {
        // These are the current mesh's arrays, sized for _radialPart by CreateFilledMesh, so the
        // loops below stay within them.
        Vector3[] vertices = _cachedMesh.vertices;
        Vector3[] model = new Vector3[6];
        int[] triangles = _cachedMesh.triangles;
        Vector3 offset = GetOddAdjustedOffset();
        Vector3 size = _scaledSize * UIVariable._ScreenPerUnit * 0.5f;
        
        // Perimeter points go clockwise from the top centre and close back at the top centre, so
        // the fan can end exactly where it began.
        model[0] = new Vector3(0, size.y) + offset;
        model[1] = new Vector3(size.x, size.y) + offset;
        model[2] = new Vector3(size.x, -size.y) + offset;
        model[3] = new Vector3(-size.x, -size.y) + offset;
        model[4] = new Vector3(-size.x, size.y) + offset;
        model[5] = new Vector3(0, size.y) + offset;
        
        // Copies the 6 - _radialPart perimeter points from model[_radialPart] onward into vertices
        // 1 and up, mirroring them about offset.x when filling up. Vertex 0, the fan centre, is
        // not rewritten here and keeps the value it was given in CreateFilledMesh.
        for(int i=1; i < 7 - _radialPart; i++)
        {
            vertices[i] = model[i - 1 + _radialPart];
            
            if(_lastIsFillUp)
            {
                vertices[i].x = 2 * offset.x - vertices[i].x;
            }
        }
        
        // Slides the first perimeter point along its segment by _subFillAmount to form the moving
        // edge. With part 2 and sub 0.5, it moves from the bottom-right corner to the bottom
        // centre, so the fan covers the left half.
        vertices[1] = Vector3.Lerp(vertices[1], vertices[2], _subFillAmount);
        
        // A fan of 5 - _radialPart triangles around vertex 0. Mirroring flips the winding, so the
        // index order is swapped to keep every face pointing the same way.
        for(int i=0; i < 5 - _radialPart; i++)
        {
            int index = i * 3;
            
            triangles[index] = 0;
            
            if(_lastIsFillUp)
            {
                triangles[index + 1] = i + 2;
                triangles[index + 2] = i + 1;
            }
            else
            {
                triangles[index + 1] = i + 1;
                triangles[index + 2] = i + 2;
            }
        }
        
        _cachedMesh.vertices = vertices;
        _cachedMesh.triangles = triangles;
        _cachedMesh.RecalculateBounds();
    }

    private void UpdateRectangleMeshUV()
    {
        // The UV corners follow the same order as the vertices, anchored at v = 1 and spanning
        // _uvSize from _uvOffset. They are cut by the same fraction, so the texture is cropped
        // rather than squashed.
        Vector2[] uvs = new Vector2[4];
        
        uvs[0] = new Vector2(0, 1) + _uvOffset;
        uvs[1] = new Vector2(_uvSize.x, 1) + _uvOffset;
        uvs[2] = new Vector2(0, 1 - _uvSize.y) + _uvOffset;
        uvs[3] = new Vector2(_uvSize.x, 1 - _uvSize.y) + _uvOffset;
        
        int val = 0;
        
        if(_FillType == UI_FILLED_TYPE.Horizontal)
        {
            if(_IsFillUp)
            {
                val = 1;
            }
            
            uvs[0 + val] = Vector2.Lerp(uvs[0], uvs[1], _lastFillAmount);
            uvs[2 + val] = Vector2.Lerp(uvs[2], uvs[3], _lastFillAmount);
        }
        else
        {
            if(_IsFillUp)
            {
                val = 2;
            }
            
            uvs[0 + val] = Vector2.Lerp(uvs[0], uvs[2], _lastFillAmount);
            uvs[1 + val] = Vector2.Lerp(uvs[1], uvs[3], _lastFillAmount);
        }
        
        _cachedMesh.uv = uvs;
    }

    private void UpdateRadialMeshUV()
    {
        Vector2[] uvs = _cachedMesh.uv;
        Vector2[] model = new Vector2[6];
        
        // The same clockwise perimeter as the vertex model, in UV space. Mirroring happens within
        // 0.._uvSize.x, before _uvOffset is added.
        model[0] = new Vector2(_uvSize.x / 2, 1);
        model[1] = new Vector2(_uvSize.x, 1);
        model[2] = new Vector2(_uvSize.x, 1 - _uvSize.y);
        model[3] = new Vector2(0, 1 - _uvSize.y);
        model[4] = new Vector2(0, 1);
        model[5] = new Vector2(_uvSize.x / 2, 1);
        
        for(int i=1; i < 7 - _radialPart; i++)
        {
            uvs[i] = model[i - 1 + _radialPart];
            
            if(_lastIsFillUp)
            {
                uvs[i].x = _uvSize.x - uvs[i].x;
            }
            
            uvs[i] += _uvOffset;
        }
        
        // The fan centre UV is reset on each call to the middle of the sprite's UV rectangle.
        uvs[0] = new Vector2(_uvSize.x / 2, 1 - _uvSize.y / 2) + _uvOffset;
        // Matches the vertex lerp above, so the cut edge samples the texture where it lies.
        uvs[1] = Vector2.Lerp(uvs[1], uvs[2], _subFillAmount);
        
        _cachedMesh.uv = uvs;
    }

    /// <summary>
    /// Builds a fresh mesh for the current _FillType and _radialPart, coloured with _lastColour.
    /// Radial meshes are built around the origin with full 0..1 UVs and no offset, and
    /// UpdateMeshVertex and UpdateMeshUV overwrite those values in the same pass.
    /// </summary>
    private Mesh CreateFilledMesh(Vector2 size)
    {
        Mesh mesh = null;
        Color[] colours = null;
        
        switch(_FillType)
        {
            case UI_FILLED_TYPE.Horizontal:
            case UI_FILLED_TYPE.Vertical:
                mesh            = Geometry.CreateRectangle(size, true, true);
                mesh.name       = "mesh";
                colours         = new Color[mesh.vertexCount];
                
                for(int i=0; i < mesh.vertexCount; i++)
                {
                    colours[i] = _lastColour;
                }

                mesh.colors     = colours;
                
                return mesh;
            
            default:
                // Part 0 gives 7 vertices and 15 triangle indices, while part 4 gives 3 vertices
                // and 3 indices, a single triangle.
                int vertexCount = 7 - _radialPart;
                int triangleNum = (5 - _radialPart) * 3;
            
                colours         = new Color[vertexCount];
                Vector3[] vertices      = new Vector3[vertexCount];
                Vector3[] normals       = new Vector3[vertexCount];
                Vector2[] uvs           = new Vector2[vertexCount];
                int[] triangles         = new int[triangleNum];
                
                Vector3[] model = new Vector3[6];
                Vector2[] uvModel = new Vector2[6];
                
                size *= 0.5f;
                
                model[0] = new Vector3(0, size.y);
                model[1] = new Vector3(size.x, size.y);
                model[2] = new Vector3(size.x, -size.y);
                model[3] = new Vector3(-size.x, -size.y);
                model[4] = new Vector3(-size.x, size.y);
                model[5] = new Vector3(0, size.y);
                
                uvModel[0] = new Vector2(0.5f, 1);
                uvModel[1] = new Vector2(1, 1);
                uvModel[2] = new Vector2(1, 0);
                uvModel[3] = new Vector2(0, 0);
                uvModel[4] = new Vector2(0, 1);
                uvModel[5] = new Vector2(0.5f, 1);
                
                vertices[0] = Vector3.zero;
                uvs[0] = new Vector2(0.5f, 0.5f);
                
                for(int i=1; i < vertexCount; i++)
                {
                    vertices[i] = model[i - 1 + _radialPart];
                    uvs[i] = uvModel[i - 1 + _radialPart];
                    
                    // Here the mirroring is about x = 0 and u = 0.5, because no offset or UV
                    // rectangle has been applied yet.
                    if(_lastIsFillUp)
                    {
                        vertices[i].x *= -1;
                        uvs[i].x = 1 - uvs[i].x;
                    }
                }
                
                for(int i=0; i < vertexCount; i++)
                {
                    normals[i] = -Vector3.forward;
                    colours[i] = _lastColour;
                }
                
                for(int i=0; i < 5 - _radialPart; i++)
                {
                    int index = i * 3;
                    
                    triangles[index] = 0;
                    
                    if(_lastIsFillUp)
                    {
                        triangles[index + 1] = i + 2;
                        triangles[index + 2] = i + 1;
                    }
                    else
                    {
                        triangles[index + 1] = i + 1;
                        triangles[index + 2] = i + 2;
                    }
                }
                
                mesh = new Mesh();
                mesh.name = "mesh";
                mesh.vertices = vertices;
                mesh.normals = normals;
                mesh.colors = colours;
                mesh.uv = uvs;
                mesh.triangles = triangles;
                mesh.RecalculateBounds();
                
                vertices = null;
                normals = null;
                colours = null;
                uvs = null;
                triangles = null;
                model = null;
                uvModel = null;
                
                return mesh;
        }
    }
}
}
