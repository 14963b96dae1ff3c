using UnityEngine;

namespace UICompnent
{
    /// <summary>
    /// A list of a thing's requirements (resources, items, buildings).
    /// </summary>
    public class RequireComponent : MonoBehaviour
    {
        public const string TagName = "Tag";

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
