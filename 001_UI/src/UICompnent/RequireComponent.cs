using UnityEngine;

namespace UICompnent
{
    /// <summary>
    /// A list of a thing's requirements (resources, items, buildings).
    /// </summary>
    public class RequireComponent : MonoBehaviour
    {
        public const string TagName = "Tag";

        public UIGrid grid;             // holds one row per requirement
        public GameObject itemPrefab;   // a requirement row, its label shows the amount needed

        /// <summary>
        /// Adds a row under the grid for each requirement of the data; callers clear the old rows
        /// and reposition the grid.
        /// </summary>
        public void FeedData(RequireComponentData data)
        {
            foreach (RequireComponentData.RequireElement element in data.requires)
            {
                GameObject row = itemPrefab != null ? NGUITools.AddChild(grid.gameObject, itemPrefab) : NGUITools.AddChild(grid.gameObject);
                row.name = element.requirement + "_" + element.internalID;
                UILabel label = row.GetComponentInChildren<UILabel>();
                if (label != null)
                    label.text = element.need.ToString();
            }
        }

        /// <summary>
        /// Shows the requirement's "Tag" child (a package badge) when the item is sold in a store
        /// package (iapID set), hides it otherwise.
        /// </summary>
        public static void AddTagLabel(GameObject go, long iapID)
        {
            if (go == null)
                return;
            Transform tag = go.transform.Find(TagName);
            if (tag != null)
                tag.gameObject.SetActive(iapID != 0);
        }
    }
}
