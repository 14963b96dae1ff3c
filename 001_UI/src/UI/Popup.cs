using UnityEngine;

namespace UI
{
    /// <summary>
    /// A window shown over the dialogs. UIManager stacks the open popups, each under the ID it was
    /// given when opened; only the top one has the focus.
    /// </summary>
    public class Popup : UIControler
    {
        public class PopupParameter : UIParameter { }

        [System.NonSerialized]
        public int ID;

        /// <summary>
        /// The path the popup was opened by (below Prefab/UI/Popups/).
        /// </summary>
        [System.NonSerialized]
        public string popupPath;

        public virtual void OnClickCloseBtn()
        {
            UIManager.inst.ClosePopup(ID);
        }
    }
}
