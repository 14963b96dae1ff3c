/*
 * Builds a border mesh around a rectangle or diamond of tiles and scrolls its texture. Start, and
 * Update whenever _dirty is set, convert the tile centre and size into local units, build one quad
 * per enabled side between an outer ring and the inner outline, and merge those quads into the
 * MeshFilter's mesh. Every side reuses the shared scratch lists: it clears _allUV and _allVertex
 * and refills them, AddSubMesh copies them into a new Mesh queued in _meshes, and UpdateMesh
 * combines the queue and empties it. On every frame, the texture offset moves along v by _speed.
 */
using System.Collections.Generic;
using IxneLix.Map.Sample;
using UnityEngine;

[ExecuteInEditMode]
public class GroundBorderRenderer : MonoBehaviour
{
    [SerializeField]
    private GroundShape _shape;
    [SerializeField]
    Vector3 _tileCenter;
    [SerializeField]
    Vector3 _tileSize;
    /// <summary>
    /// Sets the width of the border strip. Rectangle outer corners sit _offset further out on both
    /// axes, while the diamond adds _offset only to the y of each outer point.
    /// </summary>
    [SerializeField]
    float _offset;
    /// <summary>
    /// Sets the u coordinate at the far end of each quad, so the texture runs from 0 to _worldToUv
    /// across a side.
    /// </summary>
    [SerializeField]
    float _worldToUv = 1.0f;
    [SerializeField]
    float _speed = 1.0f;
    [SerializeField]
    Material _material;

    [SerializeField]
    bool drawTop = true;
    [SerializeField]
    bool drawRight = true;
    [SerializeField]
    bool drawBottom = true;
    [SerializeField]
    bool drawLeft = true;
    /// <summary>
    /// Setting this rebuilds the mesh on the next Update. It starts true, so the first Update
    /// rebuilds once more after Start.
    /// </summary>
    [SerializeField]
    bool _dirty = true;

    const float TILE_WIDTH = 300;
    const float TILE_HEIGHT = 150;

    Mesh _mesh;
    Renderer _renderer;
    Vector3 _center;
    Vector2 _size;
    /// <summary>
    /// Holds the running texture offset. Only y changes, and the modulo in Update keeps it within
    /// (-1, 1).
    /// </summary>
    Vector2 _uvCache;

    /// <summary>
    /// Holds the per-side meshes waiting to be combined. UpdateMesh empties this list after merging
    /// them.
    /// </summary>
    List<CombineInstance> _meshes = new List<CombineInstance>();
    List<Vector2> _allUV = new List<Vector2>();
    List<int> _allIndex = new List<int>();
    List<Vector3> _allVertex = new List<Vector3>();

    void Start() 
    {
        _renderer = GetComponent<Renderer>();
        _renderer.material = _material;
        // This has to run before either regenerate method, because both read _center and _size.
        UpdateCenterAndSize();
        
        if (_shape == GroundShape.Rectangle)
        {
            RegenerateRectangle();
        }
        else
        {
            RegenerateDiamond();
        }
        UpdateMesh();
    }

    void RegenerateRectangle()
    {
        // The eight UV entries match the eight points by index. Entries 0-3 belong to the outer
        // corners with v = 1, and entries 4-7 to the inner corners with v = 0. Even indices use u
        // = 0 and odd indices use u = _worldToUv.
        List<Vector2> uvs = new List<Vector2>();

        uvs.Add(new Vector2(0, 1));
        uvs.Add(new Vector2(1 * _worldToUv, 1));
        uvs.Add(new Vector2(0, 1));
        uvs.Add(new Vector2(1 * _worldToUv, 1));
        uvs.Add(new Vector2(0, 0));
        uvs.Add(new Vector2(1 * _worldToUv, 0));
        uvs.Add(new Vector2(0, 0));
        uvs.Add(new Vector2(1 * _worldToUv, 0));

        // The bounds named z lie on the local y axis, because every point has z = 0. For example,
        // _tileSize (2, 2) gives _size (300, 150), so the inner outline runs from x -300 to 300
        // and from y -150 to 150 around _center.
        var xMin = -_size.x;
        var xMax = _size.x;
        var zMax = _size.y;
        var zMin = -_size.y;
        List<Vector3> points = new List<Vector3>();
        // Points 0-3 are the outer corners, going clockwise from top-left and pushed out by
        // _offset. Points 4-7 are the matching inner corners in the same order.
        points.Add(new Vector3(xMin - _offset, zMax + _offset, 0) + _center);
        points.Add(new Vector3(xMax + _offset, zMax + _offset, 0) + _center);
        points.Add(new Vector3(xMax + _offset, zMin - _offset, 0) + _center);
        points.Add(new Vector3(xMin - _offset, zMin - _offset, 0) + _center);
        points.Add(new Vector3(xMin, zMax, 0) + _center);
        points.Add(new Vector3(xMax, zMax, 0) + _center);
        points.Add(new Vector3(xMax, zMin, 0) + _center);
        points.Add(new Vector3(xMin, zMin, 0) + _center);

        // Every side quad uses the same two triangles over its four vertices, so this index list
        // is built once and each AddSubMesh call reuses it.
        _allIndex.Clear();
        _allIndex.Add(0);
        _allIndex.Add(1);
        _allIndex.Add(2);
        _allIndex.Add(0);
        _allIndex.Add(2);
        _allIndex.Add(3);

        // Each side is a quad running from an outer edge to the matching inner edge. Turning a
        // side off leaves its quad out of the combined mesh.
        if (drawTop)
        {
            _allUV.Clear();
            _allUV.Add(uvs[0]);
            _allUV.Add(uvs[4]);
            _allUV.Add(uvs[5]);
            _allUV.Add(uvs[1]);

            _allVertex.Clear();
            _allVertex.Add(points[0]);
            _allVertex.Add(points[4]);
            _allVertex.Add(points[5]);
            _allVertex.Add(points[1]);
            AddSubMesh();
        }

        if (drawRight)
        {
            _allUV.Clear();
            _allUV.Add(uvs[5]);
            _allUV.Add(uvs[6]);
            _allUV.Add(uvs[2]);
            _allUV.Add(uvs[1]);

            _allVertex.Clear();
            _allVertex.Add(points[5]);
            _allVertex.Add(points[6]);
            _allVertex.Add(points[2]);
            _allVertex.Add(points[1]);
            AddSubMesh();
        }

        if (drawBottom)
        {
            _allUV.Clear();
            _allUV.Add(uvs[7]);
            _allUV.Add(uvs[3]);
            _allUV.Add(uvs[2]);
            _allUV.Add(uvs[6]);

            _allVertex.Clear();
            _allVertex.Add(points[7]);
            _allVertex.Add(points[3]);
            _allVertex.Add(points[2]);
            _allVertex.Add(points[6]);
            AddSubMesh();
        }

        if (drawLeft)
        {
            _allUV.Clear();
            _allUV.Add(uvs[0]);
            _allUV.Add(uvs[3]);
            _allUV.Add(uvs[7]);
            _allUV.Add(uvs[4]);

            _allVertex.Clear();
            _allVertex.Add(points[0]);
            _allVertex.Add(points[3]);
            _allVertex.Add(points[7]);
            _allVertex.Add(points[4]);
            AddSubMesh();
        }
    }

    void RegenerateDiamond()
    {
        List<Vector2> uvs = new List<Vector2>();

        uvs.Add(new Vector2(0, 1));
        uvs.Add(new Vector2(1 * _worldToUv, 1));
        uvs.Add(new Vector2(0, 1));
        uvs.Add(new Vector2(1 * _worldToUv, 1));
        uvs.Add(new Vector2(0, 0));
        uvs.Add(new Vector2(1 * _worldToUv, 0));
        uvs.Add(new Vector2(0, 0));
        uvs.Add(new Vector2(1 * _worldToUv, 0));

        _allIndex.Clear();
        _allIndex.Add(0);
        _allIndex.Add(1);
        _allIndex.Add(2);
        _allIndex.Add(0);
        _allIndex.Add(2);
        _allIndex.Add(3);

        var xMin = -_size.x;
        var xMax = _size.x;
        var zMax = _size.y;
        var zMin = -_size.y;
        // The UV table, index list and side order are the same as for the rectangle. Here, points
        // 4-7 are the diamond's top, right, bottom and left tips, and points 0-3 are those tips
        // moved up by _offset along y.
        List<Vector3> points = new List<Vector3>();
        points.Add(new Vector3(0,         zMax + _offset,    0) + _center);
        points.Add(new Vector3(xMax,    _offset,            0) + _center);
        points.Add(new Vector3(0,        zMin + _offset,     0) + _center);
        points.Add(new Vector3(xMin,    _offset,             0) + _center);
        points.Add(new Vector3(0,        zMax,               0) + _center);
        points.Add(new Vector3(xMax,    0,                  0) + _center);
        points.Add(new Vector3(0,        zMin,               0) + _center);
        points.Add(new Vector3(xMin,    0,                  0) + _center);
         
        if (drawTop)
        {
            _allUV.Clear();
            _allUV.Add(uvs[0]);
            _allUV.Add(uvs[4]);
            _allUV.Add(uvs[5]);
            _allUV.Add(uvs[1]);

            _allVertex.Clear();
            _allVertex.Add(points[0]);
            _allVertex.Add(points[4]);
            _allVertex.Add(points[5]);
            _allVertex.Add(points[1]);
            AddSubMesh();
        }

        if (drawRight)
        {
            _allUV.Clear();
            _allUV.Add(uvs[5]);
            _allUV.Add(uvs[6]);
            _allUV.Add(uvs[2]);
            _allUV.Add(uvs[1]);

            _allVertex.Clear();
            _allVertex.Add(points[5]);
            _allVertex.Add(points[6]);
            _allVertex.Add(points[2]);
            _allVertex.Add(points[1]);
            AddSubMesh();
        }

        if (drawBottom)
        {
            _allUV.Clear();
            _allUV.Add(uvs[7]);
            _allUV.Add(uvs[3]);
            _allUV.Add(uvs[2]);
            _allUV.Add(uvs[6]);

            _allVertex.Clear();
            _allVertex.Add(points[7]);
            _allVertex.Add(points[3]);
            _allVertex.Add(points[2]);
            _allVertex.Add(points[6]);
            AddSubMesh();
        }

        if (drawLeft)
        {
            _allUV.Clear();
            _allUV.Add(uvs[0]);
            _allUV.Add(uvs[3]);
            _allUV.Add(uvs[7]);
            _allUV.Add(uvs[4]);

            _allVertex.Clear();
            _allVertex.Add(points[0]);
            _allVertex.Add(points[3]);
            _allVertex.Add(points[7]);
            _allVertex.Add(points[4]);
            AddSubMesh();
        }
    }

    void UpdateCenterAndSize()
    {
        if (_shape == GroundShape.Rectangle)
        {
            // The rectangle centre is shifted one tile column left (x - 1) compared with the
            // diamond. For example, _tileCenter (4, 2) gives (450, -150, 0) for a rectangle and
            // (600, -150, 0) for a diamond.
            _center = new Vector3((_tileCenter.x - 1) * TILE_WIDTH * 0.5f, -_tileCenter.y * TILE_HEIGHT * 0.5f, 0);
        }
        else
        {
            _center = new Vector3(_tileCenter.x * TILE_WIDTH * 0.5f, -_tileCenter.y * TILE_HEIGHT * 0.5f, 0);
        }
        // A Vector3 is built here, but _size is a Vector2, so the implicit conversion keeps only x
        // and y.
        _size = new Vector3(_tileSize.x * TILE_WIDTH * 0.5f, _tileSize.y * TILE_HEIGHT * 0.5f);
    }

    void AddSubMesh()
    {
        // Copies the current scratch lists into a new Mesh, so the next side can clear and refill
        // them. The identity transform keeps the points in this object's local space when the
        // meshes are combined.
        Mesh mesh = new Mesh();
        mesh.SetVertices(_allVertex);
        mesh.SetUVs(0, _allUV);
        mesh.SetIndices(_allIndex.ToArray(), MeshTopology.Triangles, 0);
        var cb = new CombineInstance();
        cb.mesh = mesh;
        cb.transform = Matrix4x4.identity;
        _meshes.Add(cb);
    }

    void UpdateMesh()
    {
        // create mesh
        MeshFilter mf = GetComponent<MeshFilter>();
        // The old mesh's data is cleared before a new empty Mesh replaces it, and the combine
        // below writes into that new mesh.
        mf.mesh.Clear();
        mf.mesh = new Mesh();

        // combine the meshes into one combined mesh
        mf.mesh.CombineMeshes(_meshes.ToArray(), true, true);
        // Emptying the queue after the combine stops the next rebuild from adding these sides a
        // second time.
        _meshes.Clear();
    }

    // Update is called once per frame
    void Update()
    {
        if (_dirty)
        {
            _dirty = false;
            UpdateCenterAndSize();
            if (_shape == GroundShape.Rectangle)
            {
                RegenerateRectangle();
            }
            else
            {
                RegenerateDiamond();
            }
            UpdateMesh();
        }
        // The offset moves down in v by _speed per second. The modulo keeps its sign but drops
        // whole units, so -1.2 becomes -0.2.
        _uvCache.y -= _speed * Time.deltaTime;
        _uvCache.y %= 1.0f;

        // _renderer is set only in Start, so no offset is applied until Start has run.
        if (_renderer)
        {
            // Because the change goes through sharedMaterial, the scroll affects every renderer
            // that uses this material.
            _renderer.sharedMaterial.SetTextureOffset("_MainTex", _uvCache);
        }
    }
}
