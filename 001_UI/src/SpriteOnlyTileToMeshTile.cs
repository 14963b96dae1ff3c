/*
 * Flattens a tile prefab built from sprite renderers into one GameObject. The result has a single
 * mesh with one material per texture run, plus a StaticPVETile carrying the original tile's size
 * and center flag. DoConvert(string) maps the tile name to a prefab path, loads and converts the
 * prefab, and releases the asset; when loading fails, it returns an empty 1x1 tile instead.
 * DoGenerateMesh sorts the sprites by order in layer and then texture, places their vertices
 * through each sprite's transform at rising z, and starts a new submesh when the texture changes
 * or the current index list passes 600. Materials are cached by texture instance ID until Reset
 * destroys them.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 静态Tile创建器。只出现静态不运动的地形（地图为前景，背景为天空盒子），水（海岸背景为天空盒子），山（天空为天空盒子），世界奇迹（全部为前景）
/// pros: 渲染效率高
/// </summary>
public class SpriteOnlyTileToMeshTile
{
    /// <summary>
    /// Total z depth shared out evenly over all sprites of one prefab.
    /// </summary>
    readonly float ZRange = 1f;

    /// <summary>
    /// Read on every conversion, so later changes to SortingLayerDefination.StaticTile are
    /// honoured.
    /// </summary>
    private int SortingLayerId
    {
        get
        {
            return SortingLayerDefination.StaticTile;
        }
    }

    /// <summary>
    /// Material cache keyed by texture instance ID and shared by every tile this converter
    /// produces.
    /// </summary>
    private Dictionary<int, Material> _allMaterial = new Dictionary<int, Material>();

    public SpriteOnlyTileToMeshTile()
    {

    }

    public GameObject DoConvert(GameObject originalPrefab)
    {
        // The result is named "<prefab>__mesh" and keeps the original's GameObject layer.
        var gameObject = new GameObject(string.Format("{0}__mesh", originalPrefab.name)) { layer = originalPrefab.layer };
        List<UnityEngine.Material> allMaterial = new List<UnityEngine.Material>();

        var mesh = DoGenerateMesh(originalPrefab, allMaterial);

        // A prefab with no sprite renderers yields an object with no MeshFilter or MeshRenderer,
        // but it still gets a StaticPVETile below.
        if (mesh)
        {
            var meshFilter = gameObject.AddComponent<MeshFilter>();
            var meshRenderer = gameObject.AddComponent<MeshRenderer>();
            meshRenderer.sortingLayerID = SortingLayerId;

            meshFilter.mesh = mesh;
            meshRenderer.materials = allMaterial.ToArray();
        }

        // The prefab root is expected to carry a PVETile, whose size and center flag are copied
        // onto the new StaticPVETile.
        var originalTileController = originalPrefab.GetComponent<PVETile>();
        var tile = gameObject.AddComponent<StaticPVETile>();
        tile.xSize = originalTileController.xSize;
        tile.ySize = originalTileController.ySize;
        tile.IsCenter = originalTileController.IsCenter;
        return gameObject;
    }

    public GameObject DoConvert(string tileName)
    {
        string prefabPath = PrefabManagerEx.Instance.GetRouteMapping(tileName);
        GameObject ret = null;

        var prefab = AssetManager.Instance.Load(prefabPath) as GameObject;
        if (prefab)
        {
            ret = DoConvert(prefab);
            // The loaded asset is released once the converted copy exists.
            AssetManager.Instance.UnLoadAsset(prefabPath);
        }
        else
        {
            D.Error("Convert Static Tile Error: Can Not Found Prefab: {0}", prefabPath);
            // The fallback is an unrendered 1x1 tile that is not centered, so a missing prefab
            // still produces a tile object that callers can pool.
            ret = new GameObject(string.Format("{0}__mesh", tileName));
            StaticPVETile tile = ret.AddComponent<StaticPVETile>();
            tile.xSize = 1;
            tile.ySize = 1;
            tile.IsCenter = false;
        }
        return ret;
    }

    /// <summary>
    /// 重新生成Mesh和Material （不支持SpriteRenderer.enbale/.Flip）
    /// </summary>
    /// <returns></returns>
    private Mesh DoGenerateMesh(GameObject originalPrefab, List<UnityEngine.Material> allMaterial)
    {
        // Prepare
        var allSpriteRenderer = new List<SpriteRenderer>();
        // This includes the root and, with Unity's default, skips renderers on inactive objects.
        allSpriteRenderer.AddRange(originalPrefab.GetComponentsInChildren<SpriteRenderer>());
        Texture2D currentSpriteTexture2D = null;

        if (allSpriteRenderer.Count > 0)
        {
            var mesh = new Mesh();

            // 根据spriteRenderer的orderInLayer排序，如果orderInLayer一样，那就按照材质的ID排序。
            SortSpriteRendererByOrderInLayer(allSpriteRenderer);

            List<UnityEngine.Vector3> allVertices = new List<UnityEngine.Vector3>();
            List<List<int>> allTriangles = new List<List<int>>();
            List<Vector2> allUVs = new List<Vector2>();

            List<int> triangles = new List<int>();

            // For example, 4 sprites give zStep 0.25, so the sprites sit at z 0, 0.25, 0.5 and
            // 0.75 in sorted order.
            float zStep = ZRange / allSpriteRenderer.Count;
            float vectices_z = 0f;

            int totalLength = 0;
            int subMeshCount = 0;
            for (int i = 0; i < allSpriteRenderer.Count; i++)
            {
                var spriteRenderer = allSpriteRenderer[i];

                // A skipped renderer still counts in zStep's divisor but does not advance z or the
                // vertex offset.
                if (!spriteRenderer || !spriteRenderer.sprite)
                {
                    D.Error("{0} Has Sprite Error！", originalPrefab.name);
                    continue;
                }

                // OptiMap: Mesh的顶点数量不能超过65000
                Vector2[] vertices = spriteRenderer.sprite.vertices;
                ushort[] submeshTriangles = spriteRenderer.sprite.triangles;
                Vector2[] uvs = spriteRenderer.sprite.uv;

                for (int j = 0; j < vertices.Length; ++j)
                {
                    // Sprite vertices are in the sprite's local space. TransformPoint applies the
                    // renderer's position, rotation and scale, and z is then overwritten, so any
                    // original depth is discarded.
                    var point = new UnityEngine.Vector3(vertices[j].x, vertices[j].y, 0);
                    point = spriteRenderer.transform.TransformPoint(point);
                    point.z = vectices_z;
                    allVertices.Add(point);
                }

                allUVs.AddRange(uvs);

                // OptiMap: 创建subMesh的时候，发现杂兵和虫子导致体积太大：9000+个triangles
                if ((currentSpriteTexture2D != null && currentSpriteTexture2D != spriteRenderer.sprite.texture) || triangles.Count > 600)
                {
                    subMeshCount++;
                    allTriangles.Add(triangles);
                    triangles = new List<int>();

                    allMaterial.Add(CreateMaterial(currentSpriteTexture2D));
                }

                foreach (ushort submeshTriangle in submeshTriangles)
                {
                    // Sprite indices point into that sprite's own vertex array, so they are
                    // shifted by the vertices already collected. For example, after a 4-vertex
                    // sprite, index 0 becomes 4.
                    triangles.Add(submeshTriangle + totalLength);
                }

                totalLength += vertices.Length;

                vectices_z += zStep;

                currentSpriteTexture2D = spriteRenderer.sprite.texture;
            }

            mesh.SetVertices(allVertices);
            mesh.SetUVs(0, allUVs);

            // The last open list is flushed here. allTriangles and allMaterial always grow
            // together, so submesh i is drawn with material i.
            if (triangles.Count > 0)
            {
                allTriangles.Add(triangles);
                allMaterial.Add(CreateMaterial(currentSpriteTexture2D));
            }

            mesh.subMeshCount = allTriangles.Count;

            for (int i = 0; i < allTriangles.Count; i++)
            {
                var lastOne = allTriangles[i];
                mesh.SetTriangles(lastOne, i);
            }

            return mesh;
        }

        return null;
    }

    private Material CreateMaterial(Texture texture)
    {
        Material material;
        int instanceId = texture.GetInstanceID();
        // A cached entry whose material has been destroyed tests false under Unity's bool rule, so
        // it is dropped and rebuilt below.
        if (_allMaterial.TryGetValue(instanceId, out material) && !material)
        {
            _allMaterial.Remove(instanceId);
        }

        if (!material)
        {
            // Each texture gets one material with the "Unlit/Transparent Colored" shader, reused
            // across all later conversions.
            material = new Material(Shader.Find("Unlit/Transparent Colored")) { mainTexture = texture };
            _allMaterial.Add(instanceId, material);
        }

        return material;
    }

    /// <summary>
    /// Converted objects still hold these materials after they are destroyed, so this belongs with
    /// discarding those objects, as StaticTileCreater.Reset does.
    /// </summary>
    public void Reset()
    {
        foreach (var current in _allMaterial)
        {
            if (current.Value)
            {
                GameObject.Destroy(current.Value);
            }
        }
        _allMaterial.Clear();
    }


    private void SortSpriteRendererByOrderInLayer(List<SpriteRenderer> allSpriteRenderer)
    {
        // List.Sort is not stable, so renderers with equal order and equal texture may end up in
        // either order.
        allSpriteRenderer.Sort(SortSpriteRendererByOrderInLayerFunc);

        for (int i = 0; i < allSpriteRenderer.Count; i++)
        {
            var spriteRenderer = allSpriteRenderer[i];
            // Each transform gets its position in the sorted list as its sibling index within its
            // own parent.
            spriteRenderer.transform.SetSiblingIndex(i);
        }
    }

    private int SortSpriteRendererByOrderInLayerFunc(SpriteRenderer a, SpriteRenderer b)
    {
        // Equal orders fall back to texture instance ID. For example, two order-2 sprites with IDs
        // -50 and 30 sort -50 first. If either sprite or texture is missing, the order comparison
        // below returns 0.
        if (a.sortingOrder == b.sortingOrder)
        {
            if (a.sprite != null && a.sprite.texture != null && b.sprite != null && b.sprite.texture != null)
            {
                return a.sprite.texture.GetInstanceID().CompareTo(b.sprite.texture.GetInstanceID());
            }
        }

        return a.sortingOrder.CompareTo(b.sortingOrder);
    }
}
