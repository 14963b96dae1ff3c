using System.Collections.Generic;

namespace UI
{
    /// <summary>
    /// Popups that the game opens by itself wait here until no popup is on screen, then open one
    /// at a time, the highest priority first and, within a priority, in the order they came.
    /// </summary>
    public class PriorityPopupQueue
    {
        class Entry
        {
            public string path;
            public UIControler.UIParameter param;
            public int priority;
        }

        readonly List<Entry> _waiting = new List<Entry>();

        public void OpenPopup(string popupPath, UIControler.UIParameter param, int priority)
        {
            int index = _waiting.FindIndex(e => e.priority < priority);
            var entry = new Entry { path = popupPath, param = param, priority = priority };
            if (index < 0)
                _waiting.Add(entry);
            else
                _waiting.Insert(index, entry);
            if (UIManager.inst.IsPopupClear)
                OpenNext();
        }

        /// <summary>
        /// Opens the first waiting popup; UIManager calls it when the last popup closes.
        /// </summary>
        public void OpenNext()
        {
            if (_waiting.Count == 0)
                return;
            var entry = _waiting[0];
            _waiting.RemoveAt(0);
            UIManager.inst.OpenPopup(entry.path, entry.param);
        }

        public bool Contains(string popupPath)
        {
            return _waiting.Exists(e => e.path == popupPath);
        }

        public void Clear()
        {
            _waiting.Clear();
        }
    }
}
