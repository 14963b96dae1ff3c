/*
 * Builds a flat mesh of diamond-shaped tiles over an area given by a start tile and a count along
 * two axes. Awake marks the object dirty, and Update rebuilds once each time the flag is set.
 * UpdateGeometry clears the scratch lists, walks the area in the diamond or rectangle pattern
 * calling AppendTile for each position, and loads the lists into one cached Mesh on the
 * MeshFilter. When a material is present, it is moved to just after the background render queue.
 */
using System.Collections.Generic;
using IxneLix.Map.Sample;
using UnityEngine;
using UnityEngine.Rendering;

[ExecuteInEditMode]
[RequireComponent(typeof(MeshFilter), typeof(MeshRenderer))]
public class GroundDecoration : MonoBehaviour
{
    [SerializeField]
    int _x;
    [SerializeField]
    int _y;
    [SerializeField]
    int _xSize = 1;
    [SerializeField]
    int _YSize = 1;
    [SerializeField]
    GroundShape _shape;
    [SerializeField]
    bool _dirty;

    MeshFilter _meshFilter;
    MeshRenderer _meshRenderer;
    Mesh _mesh;

    List<Vector3> _allVertex = new List<Vector3>();
    List<Vector2> _allUV = new List<Vector2>();
    List<int> _allIndex = new List<int>();

    const float TILE_WIDTH = 300;
    const float TILE_HEIGHT = 150;
    MeshFilter CachedMeshFilter
    {
        get
        {
            if (_meshFilter == null)
            {
                _meshFilter = GetComponent<MeshFilter>();
            }
            return _meshFilter;
        }
    }
    public MeshRenderer CachedMeshRenderer
    {
        get
        {
            if (_meshRenderer == null)
            {
                _meshRenderer = GetComponent<MeshRenderer>();
            }
            return _meshRenderer;
        }
    }
    public Mesh CachedMesh
    {
        get
        {
            if (_mesh == null)
            {
                _mesh = new Mesh();
            }
            return _mesh;
        }
    }

    void Awake()
    {
        _dirty = true;
    }

    void Update()
    {
        if (_dirty)
        {
            _dirty = false;
            UpdateGeometry();
        }
    }

    void AppendTile(int tileX, int tileY)
    {
        // Tiles with a negative coordinate add nothing, and so do tiles whose x and y have
        // different parity. Only same-parity pairs name a tile here.
        if (tileX < 0 || tileY < 0)
        {
            return;
        }

        if (tileX % 2 != tileY % 2)
        {
            return;
        }

        // Each tile's quad is 300 wide (two half-widths of 150) and 150 tall (two half-heights of
        // 75).
        var halfWidth = TILE_HEIGHT;
        var halfHeight = TILE_WIDTH * 0.5f * 0.5f;
        Vector3 center = Vector3.zero;
        // Even tiles sit on whole columns and rows, while odd tiles sit half a column right and
        // half a row down. For example, (2, 2) is centred at (300, -150), and (3, 3) at (450,
        // -225), because -3 / 2 truncates to -1.
        switch (tileX % 2)
        {
            case 0:
                center.x = tileX / 2 * TILE_WIDTH;
                center.y = -tileY / 2 * TILE_HEIGHT;
                break;
            case 1:
                center.x = tileX / 2 * TILE_WIDTH + TILE_HEIGHT;
                center.y = -tileY / 2 * TILE_HEIGHT - halfHeight;
                break;
        }

        // All tiles share one vertex list, so this tile's indices start from the current vertex
        // count.
        var offset = _allVertex.Count;
        _allVertex.Add(new Vector3(center.x - halfWidth, center.y));
        _allVertex.Add(new Vector3(center.x, center.y + halfHeight));
        _allVertex.Add(new Vector3(center.x + halfWidth, center.y));
        _allVertex.Add(new Vector3(center.x, center.y - halfHeight));

        _allUV.Add(new Vector2(0, 0));
        _allUV.Add(new Vector2(0, 1));
        _allUV.Add(new Vector2(1, 1));
        _allUV.Add(new Vector2(1, 0));

        _allIndex.Add(offset);
        _allIndex.Add(offset + 1);
        _allIndex.Add(offset + 2);
        _allIndex.Add(offset);
        _allIndex.Add(offset + 2);
        _allIndex.Add(offset + 3);
    }

    void GenerateDiamond()
    {
        // Each outer step moves one along x and one back along y, and each inner step moves one
        // along both. Both kinds of step keep the parity match between x and y, so every position
        // is kept when _x and _y share parity, and every position is skipped when they do not. For
        // example, starting from (2, 2) with sizes 2 by 2 appends (2, 2), (3, 3), (3, 1) and (4,
        // 2).
        int tx = _x;
        int ty = _y;
        for(int i = 0; i < _xSize; i++)
        {
            int tty = ty;
            int ttx = tx;
            for (int j = 0; j < _YSize; j++)
            { 
                AppendTile(ttx, tty);
                ttx += 1;
                tty += 1;
            }
            tx += 1;
            ty -= 1;
        }
    }

    void GenerateRectangle()
    {
        int tx = _x;
        for (int i = 0; i < _xSize; i++)
        {
            int ty = _y;
            // Each column starts at _y, or at _y + 1 when that fixes the parity. Stepping y by 1
            // then alternates the parity, so AppendTile drops every second row. For example, _x 0,
            // _y 0 with sizes 2 by 2 appends only (0, 0) and (1, 1).
            if (tx % 2 != ty % 2)
            {
                ty = ty + 1;
            }
            int ttx = tx;
            int tty = ty;
            for (int j = 0; j < _YSize; j++)
            {
                AppendTile(ttx, tty);
                tty += 1;
            }
            tx += 1;
        }
    }

    void UpdateGeometry()
    {
        // The lists have to be cleared on every rebuild because AppendTile only ever appends.
        CachedMesh.Clear();
        _allVertex.Clear();
        _allUV.Clear();
        _allIndex.Clear();

        switch(_shape)
        {
            case GroundShape.Diamond:
                GenerateDiamond();
                break;
            case GroundShape.Rectangle:
                GenerateRectangle();
                break;
        }
        CachedMeshFilter.mesh = CachedMesh;  
        // Vertices are set before the triangles, so the indices refer to points the mesh already
        // holds.
        CachedMesh.SetVertices(_allVertex);
        CachedMesh.SetUVs(0, _allUV);
        CachedMesh.SetTriangles(_allIndex, 0);

        var material = CachedMeshRenderer.sharedMaterial;
        if (material != null)
        {
            // Background + 1 makes this ground draw right after the background queue and before
            // ordinary geometry.
            material.renderQueue = (int)RenderQueue.Background + 1;
        }
    }
}
