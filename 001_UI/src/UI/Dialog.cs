using UnityEngine;

namespace UI
{
    /// <summary>
    /// A full-screen window. UIManager keeps the open dialogs on a stack: one is shown at a time,
    /// and going back closes the top one and shows the one below it again.
    /// </summary>
    public class Dialog : UIControler
    {
        public class DialogParameter : UIParameter { }

        /// <summary>The back and close buttons of the dialog's frame.</summary>
        public class UIManagerPanel
        {
            public UIButton BT_Back;
            public UIButton BT_Close;
        }

        public UIManagerPanel uiManagerPanel = new UIManagerPanel();

        /// <summary>
        /// The path the dialog was opened by (below Prefab/UI/Dialogs/).
        /// </summary>
        [System.NonSerialized]
        public string dialogPath;

        public virtual void OnBackButtonPress()
        {
            UIManager.inst.BackToPreDlg();
        }

        public virtual void OnCloseButtonPress()
        {
            UIManager.inst.CloseDlg();
        }
    }
}
