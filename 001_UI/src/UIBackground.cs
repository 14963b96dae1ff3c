/*
 * Centers and sizes the attached widget so it covers a grid's or table's content plus a margin on
 * each side, recomputing whenever that container repositions. Awake prefers Grid over Table and
 * throws if neither is set, and OnDestroy removes the same subscription.
 */
using UnityEngine;

// The Background widget will automatically be set to the bounds of the grid or table beyond the margin set.
[RequireComponent(typeof(UIWidget))]
public class UIBackground : MonoBehaviour {

    public UIGrid Grid;
    public UITable Table;

    private Transform _root;
    private UIWidget _background;

    public int MarginX = 10;
    public int MarginY = 10;

    void Awake()
    {
        _background = GetComponent<UIWidget>();
        if (Grid != null)
        {
            _root = Grid.transform;
            Grid.onReposition += UpdateSize;
        }
        else if (Table != null)
        {
            _root = Table.transform;
            Table.onReposition += UpdateSize;
        }
        else
        {
            throw new System.Exception("No grid or table is bound to UIBackground!");
        }
    }

    void OnDestroy()
    {
        if (Grid != null)
        {
            Grid.onReposition -= UpdateSize;
        }
        else if (Table != null)
        {
            Table.onReposition -= UpdateSize;
        }
    }

	private void UpdateSize()
	{
        Bounds b = NGUIMath.CalculateAbsoluteWidgetBounds(_root);
        
        // A center pivot makes placing localPosition at the bounds center put the widget's middle
        // over the content.
        _background.pivot = UIWidget.Pivot.Center;
        // The bounds are in world space, so they are converted into the parent's local space to
        // match localPosition.
        var center = _background.transform.parent.InverseTransformPoint(b.center);
        var min = _background.transform.parent.InverseTransformPoint(b.min);
        var max = _background.transform.parent.InverseTransformPoint(b.max);
        _background.transform.localPosition = center;
        // For example, content 200 units wide with MarginX 10 gives a width of 220.
        _background.width = Mathf.RoundToInt(Mathf.Abs(max.x - min.x)) + 2 * MarginX;
        _background.height = Mathf.RoundToInt(Mathf.Abs(max.y - min.y)) + 2 * MarginY;
    }
}
