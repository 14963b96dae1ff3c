/// <summary>
/// Shows a variable number of copies of a template under a root, taken from a GameObject pool.
/// Initialize must run first: it stores the callbacks, hides the template and prepares the pool.
/// SetData returns the previous copies to the pool, then takes count fresh ones and runs the init,
/// set and reposition callbacks for each index. The grid arranges the copies unless a reposition
/// callback is set. Clear releases the copies, and Dispose also runs the dispose callback and
/// empties the pool; the empty object marks a list with no entries.
/// </summary>
public class UIComponentList : UnityEngine.MonoBehaviour
{
    [UnityEngine.SerializeField]
    private UnityEngine.Transform _root;
    [UnityEngine.SerializeField]
    private UnityEngine.GameObject _template;
    [UnityEngine.SerializeField]
    private UIScrollView _scrollView;
    [UnityEngine.SerializeField]
    private UIGrid _grid;
    [UnityEngine.SerializeField]
    private UnityEngine.GameObject _empty;

    private GameObjectPool _pool = new GameObjectPool();
    private System.Collections.Generic.List<UnityEngine.GameObject> _list = new System.Collections.Generic.List<UnityEngine.GameObject>();

    private System.Action<int, UnityEngine.GameObject> _init;
    private System.Action<int, UnityEngine.GameObject> _dispose;
    private System.Action<int, UnityEngine.GameObject> _set;
    private bool _isInitialized;

    public void Initialize(System.Action<int, UnityEngine.GameObject> callbackSet, System.Action<int, UnityEngine.GameObject> callbackInit = null, System.Action<int, UnityEngine.GameObject> callbackDispose = null)
    {
        _init = callbackInit;
        _dispose = callbackDispose;
        _set = callbackSet;
        _template.SetActive(false);
        _pool.Initialize(_template, _root.gameObject);
    }

    public void Dispose()
    {
        Clear(true);
        _pool.Clear();
    }

    public void SetData(long count, bool resetPosition = false)
    {
        // Releases without the dispose callback, which only runs through Dispose or Clear(true).
        Clear(false);

        for (int i = 0; i < count; i++)
        {
            UnityEngine.GameObject child =_pool.AddChild(_root.gameObject);
            child.SetActive(true);
            _list.Add(child);

            if (!_isInitialized && _init != null)
            {
                _init(i, child);
            }

            if (_set != null)
            {
                _set(i, child);
            }

            if (_reposition != null)
            {
                _reposition(i, child.transform);
            }
        }

        // A reposition callback replaces the grid: when one is set, the grid is not repositioned.
        if (_reposition == null)
        {
            _grid.Reposition();
        }

        if (resetPosition)
        {
            _scrollView.ResetPosition();
        }

        if (_empty != null)
        {
            // Hidden again when entries exist, since Clear has just shown it.
            _empty.SetActive(count == 0);
        }
    }

    public void Clear(bool dispose = false)
    {
        for (int i = 0; i < _list.Count; i++)
        {
            UnityEngine.GameObject child = _list[i];

            if (dispose && _dispose != null)
            {
                _dispose(i, child);
            }

            // The indices passed to the dispose callback match the ones SetData gave.
            _pool.Release(child);
        }

        _list.Clear();

        if (_empty != null)
        {
            _empty.SetActive(true);
        }
    }

    public void FocusChild(int index)
    {
        // Indexes _list, not the transform's children, so pooled inactive children do not count
        // toward the index.
        UnityEngine.GameObject cell = GetChild(index);
        // Out-of-range indices give null, so nothing is focused.
        UnityEngine.Transform child = cell != null ? cell.transform : null;

        if (child != null)
        {
            Utils.FocusOnChildCenter(_scrollView, child);
        }
    }

    public UnityEngine.GameObject GetChild(int index)
    {
        if (index >= 0 && index <= _list.Count - 1)
        {
            return _list[index];
        }

        return null;
    }

    private System.Action<int, UnityEngine.Transform> _reposition;

    public void SetReposition(System.Action<int, UnityEngine.Transform> action)
    {
        _reposition = action;
    }
}
