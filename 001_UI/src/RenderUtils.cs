/*
 * Recursive helpers that walk a transform hierarchy and set Unity renderer sorting data.
 * SetSortingLayer gives one sorting layer to an object and, optionally, to all of its descendants.
 * SortSortingOrderByTexture derives each renderer's order from its main texture. InitSortingLayer
 * picks city sorting layers by object name. AddUIRenderer gives every renderer in a tree a
 * UIRenderer with one depth.
 */
using UnityEngine;

public static class RenderUtils
{
    public static void SetSortingLayer(GameObject go, int sortingLayerId, bool includeChild=true)
    {
        // Unity's bool test skips null and destroyed objects without error.
        if (go)
        {
            SetSortingLayer(go.transform, sortingLayerId, includeChild);
        }
    }

    public static void SetSortingLayer(Transform transform, int sortingLayerId, bool includeChild=true)
    {
        if (transform)
        {
            // A node without a Renderer is left as is, but its children are still visited when
            // includeChild is set.
            var renderer = transform.GetComponent<Renderer>();
            if (renderer)
            {
                renderer.sortingLayerID = sortingLayerId;
            }

            if (includeChild)
            {
                for (int i = 0; i < transform.childCount; i++)
                {
                    var childTransform = transform.GetChild(i);
                    SetSortingLayer(childTransform, sortingLayerId, includeChild);
                }
            }
        }
    }

    public static void SortSortingOrderByTexture(Transform transform)
    {
        if (transform)
        {
            var renderer = transform.GetComponent<Renderer>();
            if (renderer)
            {
                var sharedMaterial = renderer.sharedMaterial;
                if (sharedMaterial)
                {
                    var texture = sharedMaterial.mainTexture;
                    if (texture)
                    {
                        // C# remainder keeps the sign, so the order falls in -9..9. For example,
                        // ID 12345 gives 5 and ID -24 gives -4. Renderers sharing a texture always
                        // get equal orders, but different textures can collide too.
                        renderer.sortingOrder = texture.GetInstanceID() % 10;
                    }
                }
            }


            // Children are visited even when this node had no renderer, material or texture.
            for (int i = 0; i < transform.childCount; i++)
            {
                var childTransform = transform.GetChild(i);
                SortSortingOrderByTexture(childTransform);
            }
        }
    }

    public static void InitSortingLayer(GameObject root)
    {
        InitSortingLayer(root.transform);
    }

    public static void InitSortingLayer(Transform root)
    {
        // A named node sets the layer for its whole subtree and returns, so names below it are not
        // checked. For example, a "Banner" under "Wall" ends up on CityBuildingWall.
        switch (root.name)
        {
            case "CityBackground":
                RenderUtils.SetSortingLayer(root, SortingLayerDefination.CityBackground);
                return;
            case "BottomEffect":
                RenderUtils.SetSortingLayer(root, SortingLayerDefination.CityBottomEnvironmentEffect);
                return;
            case "CityBuildingBottomEffect":
                RenderUtils.SetSortingLayer(root, SortingLayerDefination.CityBuildingBottomEffect);
                return;
            case "CityEnvironmentAnimation":
                RenderUtils.SetSortingLayer(root, SortingLayerDefination.CityEnvironmentAnimation);
                return;
            case "Main":
                RenderUtils.SetSortingLayer(root, SortingLayerDefination.CityBuildingMain);
                return;
            case "Wall":
                RenderUtils.SetSortingLayer(root, SortingLayerDefination.CityBuildingWall);
                return;
            case "Decoration":
                RenderUtils.SetSortingLayer(root, SortingLayerDefination.CityBuildingDeocration);
                return;
            case "TopEffect":
                RenderUtils.SetSortingLayer(root, SortingLayerDefination.CityTopEnvironmentEffect);
                return;
            case "Banner":
                RenderUtils.SetSortingLayer(root, SortingLayerDefination.CityBuildingBanner);
                return;
            case "SceneUI":
                RenderUtils.SetSortingLayer(root, SortingLayerDefination.CityBuildingUI);
                return;
            case "CityTopMost":
                RenderUtils.SetSortingLayer(root, SortingLayerDefination.CityTopMost);
                return;
            default:
                // An unrecognized name sets the layer on this node only, and the loop below then
                // checks each child by its own name.
                RenderUtils.SetSortingLayer(root, SortingLayerDefination.CityBuildingDeocration, false);
                break;
        }

        for (int i = 0; i < root.childCount; i++)
        {
            var childTransform = root.GetChild(i);
            InitSortingLayer(childTransform);
        }
    }

    public static void AddUIRenderer(GameObject root, int depth)
    {
        AddUIRenderer(root.transform, depth);
    }

    public static void AddUIRenderer(Transform root, int depth)
    {
        // Children are handled before their parent (post-order), and every descendant with a
        // Renderer gets the same depth.
        for (int i = 0; i < root.childCount; i++)
        {
            var childTransform = root.GetChild(i);
            AddUIRenderer(childTransform.transform, depth);
        }

        var renderer = root.GetComponent<Renderer>();
        if (renderer)
        {
            // An existing UIRenderer is reused, so calling this again only updates the depth and
            // never adds a duplicate component.
            var ur = renderer.GetComponent<UIRenderer>();
            if (!ur)
            {
                ur = root.gameObject.AddComponent<UIRenderer>();
            }
            ur.depth = depth;
        }
    }
}
